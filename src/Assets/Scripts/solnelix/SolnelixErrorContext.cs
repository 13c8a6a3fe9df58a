using System.Collections;
using Beltelio;
using Solnelix.Models;
using UnityEngine;

namespace Solnelix
{
    /// <summary>
    /// Tells the player of an error: a server answer with an error code (its message in the common prompt, or the
    /// screen its code stands for), or an error of the client's own (Error) with its text.
    /// Where the app stops (maintenance, the end of the pre-release, a required update) the operation never completes,
    /// so the caller goes no further.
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

            var response = error as JsonResponse;
            if (response != null)
            {
                if (response.isMaintenance())
                {
                    NavigationHelper.Instance.Navigate(typeof(MaintenanceSceneController));
                    return ScriptRunner.Run(Stay());
                }

                if (response.isPreReleaseEnd())
                {
                    NavigationHelper.Instance.Navigate(typeof(PrecedingEndSceneController));
                    return ScriptRunner.Run(Stay());
                }

                if (response.isAppVersion())
                {
                    PopUp.CreateCommonPrompt(SR.UpdatePopupTitle, SR.BigUpdateMessage);
                    return ScriptRunner.Run(Stay());
                }

                if (response.isReloadError())
                {
                    PopUp.CreateCommonPrompt(string.Empty, response.ErrorMessage, () => GlobalUIController.Instance.ToTitle());
                }
                else
                {
                    PopUp.CreateCommonPrompt(string.Empty, response.ErrorMessage);
                }
            }
            else if (error is Error)
            {
                switch ((Error)error)
                {
                    case Error.NetworkError:
                        PopUp.CreateCommonPrompt(string.Empty, SR.InternetError);
                        break;
                    case Error.NeedUpdate:
                        PopUp.CreateCommonPrompt(SR.UpdatePopupTitle, SR.BigUpdateMessage);
                        break;
                    case Error.ShopReachPurchaseLimit:
                        PopUp.CreateCommonPrompt(SR.ShopPopupOverAgeLimitTitle, SR.ShopPopupOverAgeLimit);
                        break;
                }
            }

            return Operation.Completed;
        }

        private static IEnumerator Stay()
        {
            while (true)
            {
                yield return null;
            }
        }
    }
}
