/*
 * Runs a debug startup. Awake creates the app, authentication and debug models and starts a
 * coroutine. The coroutine waits for app boot and resets the user. If no user is then registered,
 * it signs up "debug-user" with the first default haircut, face, body and foot entries. It then
 * syncs time and fetches the monthly login-bonus pack. OnLaunched sets the error context and a
 * Unity synchronization context, initializes SR and gets or creates the navigation root.
 */
using UnityEngine;
using System.Collections;
using System.Threading;
using Beltelio;
using Beltelio.UI;
using Beltelio.Threading;
using Solnelix;
using Solnelix.Models;

namespace ZendeTra
{
    sealed class DebugApp : Beltelio.UI.App
    {
	    AuthenticationModel _auth;
        AppModel _app;
        DebugModel _debug;
		int state = 0;

        // Use this for initialization
        public void Awake()
        {
            _app = new AppModel();
            _auth = new AuthenticationModel();
			_debug = new DebugModel();

			StartCoroutine(DebugRun());
        }

        // Update is called once per frame
        public void Update()
        {
        }

        IEnumerator DebugRun()
        {
			// Each yield waits for its operation to finish before the next step runs, so sign-up
			// begins only after boot completes.
			yield return _app.BootAsync().AsCoroutine();

			_auth.ResetUser();

            if (!_auth.IsRegistered)
			{
                // Element 0 is read from each defaults list, so each list must contain at least
                // one entry.
                var hairId  = Beltelio.Data.GameDb.From<AvatarPartsData>().GetDefaults(AvatarPartsType.Haircut)[0].Id;
                var faceId  = Beltelio.Data.GameDb.From<AvatarPartsData>().GetDefaults(AvatarPartsType.Face)[0].Id;
                var upperEqId = Beltelio.Data.GameDb.From<EquipmentData>().GetDefaults(EquipmentType.Body)[0].Id;
                var lowerEqId = Beltelio.Data.GameDb.From<EquipmentData>().GetDefaults(EquipmentType.Foot)[0].Id;

				var auth_app = _auth.SignUpAsync(
                    "debug-user",
                    hairId,
                    faceId,
                    upperEqId,
                    lowerEqId
                );

				yield return auth_app.AsCoroutine();
			}

            /* デバッグ用ノックで使うので時刻補正はデバッグ中もすることにした*/
            yield return _debug.SyncTime().AsCoroutine();

			yield return LoginBonusModel.Instance.GetMonthlyPack();
        }

        protected override void OnLaunched()
        {
			Debug.Log("OnLaunched");
            base.OnLaunched();

            Beltelio.ErrorContext.SetErrorContext(new SolnelixErrorContext());
            // Makes UnitySynchronizationContext the current context, so code that captures the
            // current context posts its continuations through it.
            SynchronizationContext.SetSynchronizationContext(new UnitySynchronizationContext());

            SR.Initialize();

            GetOrCreateNavigationRoot();
        }
    }
}
