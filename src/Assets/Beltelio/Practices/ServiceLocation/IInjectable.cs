namespace Beltelio.Practices.ServiceLocation
{
    /// <summary>
    ///  An object whose [Inject] fields are filled from the service locator.
    /// </summary>
    public interface IInjectable
    {
        void InjectDependencies();
    }
}
