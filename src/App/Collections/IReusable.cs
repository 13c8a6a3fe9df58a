namespace Beltelio.Collections
{
	/// <summary>
	/// An object kept in an ObjectPool: cleaned when returned, reset when obtained again.
	/// </summary>
	public interface IReusable
	{
		void Cleanup();

		void Reset();
	}
}
