using System;

namespace Beltelio.Practices.ServiceLocation
{
    /// <summary>
    ///  Thrown when a service can't be created or found.
    /// </summary>
    [Serializable]
    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message)
        {
        }
    }
}
