namespace Beltelio.Practices.ServiceLocation
{
    /// <summary>
    ///  A plain object whose [Inject] fields are filled when it is constructed.
    /// </summary>
    public abstract class InjectableObject : IInjectable
    {
        protected InjectableObject()
        {
            ((IInjectable)this).InjectDependencies();
        }

        void IInjectable.InjectDependencies()
        {
            Injector.InjectDependencies(this);
        }
    }
}
