using Beltelio;
using UnityEngine;

namespace Solnelix
{
    /// <summary>
    /// Reports errors: logs them, and tells the player of a network error with a prompt.
    /// </summary>
    public class SolnelixErrorContext : ErrorContext
    {
        public static Operation PostError(Error error)
        {
            return Current.Post(error);
        }

        public override Operation Post(object error)
        {
            Debug.LogWarning("[ERR:r]" + error);

            if (error is Error && (Error)error == Error.NetworkError)
            {
                PopUp.CreateCommonPrompt(string.Empty, SR.InternetError);
            }

            return Operation.Completed;
        }
    }
}
