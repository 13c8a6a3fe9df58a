/*
 * Stores an ordered list of string key/value pairs in a ScriptableObject asset and reads them back
 * as text, integers, booleans or floats. Current loads the asset named by Path from Resources once
 * and caches it. Every typed getter goes through GetString, which scans the list, and then parses
 * the text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Beltelio
{
	[Serializable]
	public class ConfigurationEntry
	{
		public string Key;
		public string Value;
	}

	public class Configuration : ScriptableObject
	{
		public static readonly string Location = "Assets/Beltelio/Resources/Config.asset";
		private const string Path = "Config";

		/// <summary>
		/// Cached by Current; if no Config resource exists, this holds a new empty in-memory
		/// instance, so every lookup returns its default.
		/// </summary>
		private static Configuration _sCurrent;
		
		[SerializeField]
		private List<ConfigurationEntry> _entries = new List<ConfigurationEntry>();

		public static Configuration Current {
			get {
				if (_sCurrent == null) {
					_sCurrent = (Configuration)Resources.Load(Path, typeof(Configuration));

					if (_sCurrent == null) {
						_sCurrent = CreateInstance<Configuration>();
					}
				}

				return _sCurrent;
			}
		}

		public IList<ConfigurationEntry> Entries { get { return _entries; } }

		public bool ContainsKey(string key)
		{
			foreach (ConfigurationEntry cfg in _entries) {
				if (cfg.Key == key) {
					return true;
				}
			}

			return false;
		}

		public int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		/// <summary>
		/// An absent key or text that does not parse returns defaultValue, so " 42 " gives 42 while
		/// "1,000" gives defaultValue.
		/// </summary>
		public int GetInt(string key, int defaultValue)
		{
			string val = GetString(key);
			int result;

			if (int.TryParse(val, out result)) {
				return result;
			}

			return defaultValue;
		}

		public bool GetBoolean(string key)
		{
			return GetBoolean(key, false);
		}

		public bool GetBoolean(string key, bool defaultValue)
		{
			string val = GetString(key);
			bool result;

			if (bool.TryParse(val, out result)) {
				return result;
			}

			return defaultValue;
		}

		public float GetSingle(string key)
		{
			return GetSingle(key, 0f);
		}

		/// <summary>
		/// float.TryParse follows the current culture, so "1.5" may fall back to defaultValue where
		/// the decimal separator is a comma.
		/// </summary>
		public float GetSingle(string key, float defaultValue)
		{
			string val = GetString(key);
			float result;
			
			if (float.TryParse(val, out result)) {
				return result;
			}

			return defaultValue;
		}

		public string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public string GetString(string key, string defaultValue)
		{
			// A linear scan with ordinal equality; when keys are duplicated, the first matching
			// entry wins.
			foreach (ConfigurationEntry cfg in _entries) {
				if (cfg.Key == key) {
					return cfg.Value;
				}
			}

			return defaultValue;
		}
	}
}
