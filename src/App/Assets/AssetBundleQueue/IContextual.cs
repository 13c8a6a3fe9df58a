namespace Beltelio.Assets
{
	/// <summary>
	/// A value loaded within an asset context.
	/// </summary>
	public interface IContextual<TValue>
	{
		AssetContext Context { get; }

		TValue Value { get; }
	}
}
