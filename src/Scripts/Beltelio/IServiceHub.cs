using System;

namespace Beltelio
{
	/// <summary>
	/// A set of services that registers itself into the service locator.
	/// </summary>
	public interface IServiceHub : IDisposable
	{
		bool IsRegistered { get; }

		void RegisterServices();
	}
}
