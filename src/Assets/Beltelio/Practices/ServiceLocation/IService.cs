namespace Beltelio.Practices.ServiceLocation
{
    /// <summary>
    ///  Marker of a service registered in the service locator.
    /// </summary>
    public interface IService
    {
    }
}
