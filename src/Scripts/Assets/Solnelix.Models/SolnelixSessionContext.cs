/*
 * Holds the client's session state on top of SessionContext: a player token stored in PlayerPrefs,
 * in-memory challenge, mission, player and team values, and a lazily created key/value bag. Token
 * drives IsRegistered, so registration survives app restarts, while the bag, session id and
 * sign-in flag live only in memory. ResetSession clears the in-memory session pieces, and
 * ResetToken does the same and also removes the stored token. ModelBase installs an instance as
 * SessionContext.Current when no context of this type is present.
 */
using System.Collections.Generic;
using Beltelio;
using Beltelio.Util;
using UnityEngine;


namespace Solnelix.Models
{
    public class SolnelixSessionContext : SessionContext
    {
        /// <summary>
        /// PlayerPrefs key under which Token is stored; tokens saved under a different key read
        /// back as empty, which makes IsRegistered false.
        /// </summary>
        private const string TokenPrefsKey = "SolnelixSessionContext_PlayerToken";

        /// <summary>
        /// Created on the first SetValue and null until then, which GetValue treats as an empty
        /// bag.
        /// </summary>
        private Dictionary<string, object> _sessionData;

        public SolnelixSessionContext()
        {
            
        }

        public string ChallengeCode
        {
            get;
            set;
        }

        public string Token
        {
            get
            {
                // Read from PlayerPrefs on every access, returning an empty string when nothing is
                // stored.
                return PlayerPrefs.GetString(TokenPrefsKey, string.Empty);
            }

            set
            {
                PlayerPrefs.SetString(TokenPrefsKey, value);
                // Saved at once, so the token is on disk without waiting for a later
                // PlayerPrefs.Save.
                PlayerPrefs.Save();
            }
        }

        public PlayerProfile CurrentPlayer
        {
            get;
            set;
        }

        public Team CurrentTeam
        {
            get;
            set;
        }

        public override bool IsRegistered
        {
            get
            {
                return !string.IsNullOrEmpty(Token);
            }
        }

        public string MissionToken { get; internal set; }
        public string MissionKey { get; internal set; }

        public T GetValue<T>(string key)
        {
            return GetValue(key, default(T));
        }

        public T GetValue<T>(string key, T defaultValue)
        {
            if (_sessionData == null || !_sessionData.ContainsKey(key))
            {
                return defaultValue;
            }
            
            // This is an explicit cast from object, so a value stored as int and read with
            // GetValue<long> throws InvalidCastException, because unboxing needs the exact type.
            return (T)_sessionData[key];
        }

        public T SetValue<T>(string key, T value)
        {
            if (_sessionData == null)
            {
                _sessionData = new Dictionary<string, object>();
            }

            // Overwrites any existing value for the key; the value is returned so the call can be
            // used inline.
            _sessionData[key] = value;

            return value;
        }

        public void ResetToken()
        {
            // Clears the session id, the sign-in flag and the bag first, then the token and the
            // challenge code; the key is deleted and saved so the next launch starts unregistered.
            ResetSession();
            IsRegistered = false;
            Token = null;
            ChallengeCode = null;
            PlayerPrefs.DeleteKey(TokenPrefsKey);
            PlayerPrefs.Save();
        }

        public void ResetSession()
        {
            IsSignedIn = false;
            SessionId = null;
            if (_sessionData != null)
            {
                _sessionData.Clear();
            }
        }

        public void SetSessionId(string sessionId)
        {
            SessionId = sessionId;
        }

        public void SetSignInStatus(bool isSignedIn)
        {
            IsSignedIn = isSignedIn;
        }

        public string GetChallengeResponse()
        {
            var key = "YOUR_CHALLENGE_KEY";
            // Passes ChallengeCode and the fixed key to DigestUtill.HmacSha256Hex; ChallengeCode
            // must be set beforehand, because ResetToken clears it.
            var response = DigestUtill.HmacSha256Hex(ChallengeCode, key);
            return response;
        }
    }
}
