/*
 * Outcome a popup reports when closed: how it was closed, as a CloseType, plus caller-defined
 * data; only this assembly constructs it.
 */
namespace Beltelio.UI
{
    public sealed class PopupResult
    {
        #region Constructors

        internal PopupResult(CloseType result, object userData)
        {
            Result = result;
            UserData = userData;
        }

        #endregion Constructors

        #region Properties

        public CloseType Result { get; private set; }

        public object UserData { get; private set; }

        #endregion Properties
    }
}
