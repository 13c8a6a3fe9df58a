/*
 * Tracks client, data and agreement versions, restoring the data version and the accepted
 * agreement version from PlayerPrefs at construction and saving them whenever they change. Latest
 * and required versions are set from outside and kept only in memory. SetLatestDataVersion resets
 * a stored data version that is ahead of the server's to 0. HandleError in
 * HttpResponseOperationExtensions compares each response's master data version with DataVersion to
 * decide whether to post NeedUpdate.
 */
using System;
using Beltelio;
using UnityEngine;


namespace Solnelix.Models
{
    public class SolnelixVersionContext : VersionContext
    {
        private const string DataVersionPrefsKey = "SolnelixVersionContext_DataVersion";
        private const string AcceptedAgreementVersionPrefsKey = "SolnelixVersionContext_AcceptedAgreementVersion";

        public SolnelixVersionContext()
        {
            try
            {			

                ClientVersion = new Version("1.0.6");
                // Missing keys default to 0; any exception here is discarded and construction
                // still completes.
                DataVersion = PlayerPrefs.GetInt(DataVersionPrefsKey, 0);
                AcceptedAgreementVersion = PlayerPrefs.GetInt(AcceptedAgreementVersionPrefsKey, 0);
            }
            catch
            {
            }
        }

        public int LatestAgreementVersion
        {
            get;
            private set;
        }

        public int AcceptedAgreementVersion
        {
            get;
            private set;
        }

        public void SetLatestClientVersion(Version version)
        {
            LatestClientVersion = version;
        }

        public void SetLatestDataVersion(int version)
        {
            LatestDataVersion = version;
            // Example: stored 12 and server reports 10, so DataVersion becomes 0 and is saved; any
            // response version above 0 then triggers NeedUpdate.
            if (DataVersion > LatestDataVersion)
            {
                SetDataVersion(0);
            }
        }

        public void SetLatestAgreementVersion(int version)
        {
            LatestAgreementVersion = version;
        }

		public void SetRequiredClientVersion(Version version)
		{
			RequiredClientVersion = version;
		}

        public void SetDataVersion(int version)
        {
            Debug.Log("====================");
            DataVersion = version;
            PlayerPrefs.SetInt(DataVersionPrefsKey, DataVersion);
            PlayerPrefs.Save();
            Debug.Log(DataVersion);
            Debug.Log(PlayerPrefs.GetInt(DataVersionPrefsKey, 0));
        }

        public void SetAcceptedAgreementVersion(int version)
        {
            AcceptedAgreementVersion = version;
            PlayerPrefs.SetInt(AcceptedAgreementVersionPrefsKey, version);
            PlayerPrefs.Save();
        }
    }
}
