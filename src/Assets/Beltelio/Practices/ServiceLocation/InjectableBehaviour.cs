using UnityEngine;

namespace Beltelio.Practices.ServiceLocation
{
    /// <summary>
    ///  A MonoBehaviour whose [Inject] fields are filled on Awake.
    /// </summary>
    public abstract class InjectableBehaviour : MonoBehaviour, IInjectable
    {
        protected void Awake()
        {
            OnInjecting();
            ((IInjectable)this).InjectDependencies();
            AwakeOverride();
        }

        protected virtual void OnInjecting()
        {
        }

        protected virtual void AwakeOverride()
        {
        }

        void IInjectable.InjectDependencies()
        {
            Injector.InjectDependencies(this);
        }
    }
}
