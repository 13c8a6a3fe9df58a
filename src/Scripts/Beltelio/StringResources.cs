/*
 * Loads a localized key/value table from a Resources text asset chosen by language and answers
 * lookups from it. The constructor picks the asset (the requested language first, then the
 * fallback) and decodes it with the given encoding. It then parses each line as a key, a comma and
 * a value. Get and Format return the key itself when there is no table or no entry, so a missing
 * translation shows its key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Beltelio
{
	/// <summary>
	/// Values are looked up from text file on Assets/Beltelio/Resources/strings/{language-name}.txt
	/// e.g. English : Assets/Beltelio/Resources/strings/en-US.txt
	/// You may have to create UTF-8 text file with CSV format for internationalization.
	/// </summary>
	public class StringResources
	{
		private const char ColumnSeparator = ',';

		private IDictionary<string, string> _dict;

		public StringResources()
			: this(Application.systemLanguage)
		{
		}

		public StringResources(SystemLanguage language)
			: this(language, SystemLanguage.Japanese, System.Text.Encoding.UTF8)
		{
		}

		public StringResources(SystemLanguage language, System.Text.Encoding encoding)
			: this(language, SystemLanguage.Japanese, encoding)
		{
		}

		/// <summary>
		/// Language and Encoding are set first because GetLanguageDictionary reads both. Language
		/// may then change to the fallback, or to Unknown, depending on which asset is found.
		/// </summary>
		public StringResources(SystemLanguage language, SystemLanguage fallbackLang, System.Text.Encoding encoding)
		{
			Language = language;
			Encoding = encoding;
            _dict = GetLanguageDictionary(fallbackLang);
        }

        /// <summary>
        /// Returns current SystemLanguage value.
        /// </summary>
        public SystemLanguage Language { get; private set; }

        /// <summary>
        /// Returns current encoding value.
        /// </summary>
        public System.Text.Encoding Encoding { get; private set; }

        /// <summary>
        /// Retrieves string value from _dict using key.
        /// </summary>
        public string Get(string key)
		{
			if (_dict == null || !_dict.ContainsKey(key)) {
				return key;
			}

			return _dict[key];
		}

		/// <summary>
		/// Format specified string value from _dict.
		/// </summary>
		public string Format(string key, params object[] args)
		{
			if (_dict == null || !_dict.ContainsKey(key)) {
				return key;
			}

			string format = _dict[key];
			// string.Format throws FormatException when the stored text has a placeholder index
			// beyond args, for example "{1}" with one argument.
			return string.Format(format, args);
		}

		private IDictionary<string, string> GetLanguageDictionary(SystemLanguage fallbackLanguage)
		{
			var textAsset = GetStringResourcesTextAsset(fallbackLanguage);

            if (textAsset == null) {
                Language = SystemLanguage.Unknown;
                return null;
            }

            // TrimStart removes a leading byte order mark that decoding may leave as U+FEFF, so it
            // does not become part of the first key.
            string csv = this.Encoding.GetString(textAsset.bytes).TrimStart('\uFEFF');
			return ParseLanguageDictionary(csv);
		}

		/// <summary>
		/// Get TextAsset which contains localized strings. If no string found for specified 
		/// language, will use fallbackLanguage instead.
		/// </summary>
		private TextAsset GetStringResourcesTextAsset(SystemLanguage fallbackLanguage)
		{
			var textAsset = GetTextAssetForLanguage(this.Language);

			// The fallback is tried only when the first load finds nothing, and Language is
			// switched before that second load. A language that GetLanguageCode maps to "default"
			// therefore uses the default asset whenever one exists.
			if (textAsset == null && fallbackLanguage != this.Language) {
				this.Language = fallbackLanguage;
                textAsset = GetTextAssetForLanguage(fallbackLanguage);
            }

			return textAsset;
		}

		private static IDictionary<string, string> ParseLanguageDictionary(string input) 
		{
			Dictionary<string, string> d = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(input)) {
                return d;
            }

			using (var reader = new StringReader(input)) {
                string line;

                while ((line = reader.ReadLine()) != null) {
                    string k, v;

                    if (TryParseLine(line, out k, out v)) {
                        // A later line overwrites an earlier one with the same key; lines that do
                        // not parse are skipped.
                        d[k] = v;
                    }
                }
            }

            return d;
		}
		
		private static bool TryParseLine(string line, out string key, out string value)
		{
            key = null;
            value = null;

            if (string.IsNullOrEmpty(line)) {
                return false;
            }

            // These hold the indexes of the first and last non-whitespace characters. A blank line
            // gives Length and -1, so the loop is skipped and the line is rejected.
            int startIndex = GetTrimIndex(line, fromStart: true);
            int length = GetTrimIndex(line, fromStart: false);

            int firstEOLIndex = 0;
            int secondEOLIndex = 0;
            bool readSecond = false;
            for (int i = startIndex; i <= length; ++i) {
                var c = line[i];

                if (!readSecond) {
                    if (c == ColumnSeparator) {
                        if (i == startIndex) {
                            return false; // Empty key
                        }

                        readSecond = true;
                        // The value 1 marks "comma seen, no value yet". It can never be a real
                        // value start: the comma sits at index 1 or later, which puts any value at
                        // index 2 or later.
                        secondEOLIndex = 1;
                    } else if (!char.IsWhiteSpace(c)) {
                        firstEOLIndex = i;
                    }
                } else {
                    if (char.IsWhiteSpace(c)) {
                        continue;
                    }

                    secondEOLIndex = i;
                    break;
                }
            }

            // A value of 0 means no comma was found, so a line without a separator is rejected.
            if (secondEOLIndex == 0) {
                return false;
            }

            // Only the first comma splits the line, and quoting is not handled. "  hello ,  World
            // " gives key "hello" and value "World", while "a,b,c" gives key "a" and value "b,c".
            key = line.Substring(startIndex, firstEOLIndex - startIndex + 1);
            value = (secondEOLIndex == 1) ? string.Empty
                                 : line.Substring(secondEOLIndex, length - secondEOLIndex + 1);
            return true;
        }

        private static int GetTrimIndex(string line, bool fromStart)
        {
            int result;
            int lineLength = line.Length;

            if (fromStart) {
                for (result = 0; result < lineLength; ++result) {
                    if (!char.IsWhiteSpace(line[result])) {
                        break;
                    }
                }
            } else {
                for (result = lineLength - 1; result >= 0; --result) {
                    if (!char.IsWhiteSpace(line[result])) {
                        break;
                    }
                }
            }

            return result;
        }
		
		/// <summary>
		/// Returns language code.
		/// </summary>
		private static string GetLanguageCode(SystemLanguage language)
		{
			// Every language not listed here shares the "default" asset, and the three Chinese
			// values all load the zh-CN asset.
			switch (language) {
				case SystemLanguage.Japanese:
					return "ja-JP";

				case SystemLanguage.Chinese:
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.ChineseTraditional:
					return "zh-CN";

				case SystemLanguage.English:
					return "en-US";

				default:
					return "default";
			}
		}

        /// <summary>
        /// Retrieves the string resource TextAsset for the given language.
        /// </summary>
        private static TextAsset GetTextAssetForLanguage(SystemLanguage language)
        {
            string languageCode = GetLanguageCode(language);
            var resourcePath = "strings/" + languageCode;
            var textAsset = Resources.Load<TextAsset>(resourcePath);

            return textAsset;
        }
    }
}
