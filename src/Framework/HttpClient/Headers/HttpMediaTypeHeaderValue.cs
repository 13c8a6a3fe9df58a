/*
 * Represents a media type header such as "text/html; charset=utf-8": a type/subtype pair plus an
 * optional parameter list. Parsing runs on a Lexer in two steps: TryParseMediaType reads type,
 * slash and subtype and hands back the next token, then TryParse accepts either the end of input
 * or a semicolon followed by parameters that must run to the end. The parameter list is created
 * only when needed and stays null otherwise.
 */
using System;
using System.Collections.Generic;

using Beltelio.Net.Http.Internal;


namespace Beltelio.Net.Http.Headers
{
	public class HttpMediaTypeHeaderValue : ICloneable
	{
		List<HttpNameValueHeaderValue> _parameters;
		string _mediaType;

		public HttpMediaTypeHeaderValue(string mediaType)
		{
			MediaType = mediaType;
		}

		protected HttpMediaTypeHeaderValue(HttpMediaTypeHeaderValue source)
		{
			if (source == null) throw new ArgumentNullException("source");

			_mediaType = source._mediaType;

			if (source._parameters != null) {
				foreach (var p in source._parameters) {
					// Each parameter is copied into a new HttpNameValueHeaderValue, so the clone's
					// list does not share entries with the source.
					Parameters.Add(new HttpNameValueHeaderValue(p));
				}
			}
		}

		internal HttpMediaTypeHeaderValue()
		{
		}

		#region Implements ICloneable.

		object ICloneable.Clone()
		{
			return new HttpMediaTypeHeaderValue(this);
		}
		#endregion

		public string CharSet
		{
			get
			{
				if (_parameters == null) {
					return null;
				}

				// The parameter name is matched case-insensitively.
				var charset = _parameters.Find(l => 
					string.Equals(l.Name, "charset", StringComparison.OrdinalIgnoreCase));

				if (charset == null) {
					return null;
				}

				return charset.Value;
			}

			set
			{
				if (_parameters == null) {
					_parameters = new List<HttpNameValueHeaderValue>();
				}

				_parameters.SetValue("charset", value);
			}
		}

		public string MediaType
		{
			get { return _mediaType; }
			set
			{
				if (value == null) {
					throw new ArgumentNullException("MediaType");
				}

				string parsedMediaType;
				// Only a bare type/subtype is accepted: for "text/html; charset=utf-8" the token
				// after the subtype is a semicolon, not End, so this throws FormatException.
				Token? t = TryParseMediaType(new Lexer(value), out parsedMediaType);

				if (!t.HasValue || t.Value.Kind != Token.Type.End) {
					throw new FormatException();
				}

				_mediaType = parsedMediaType;
			}
		}

		public ICollection<HttpNameValueHeaderValue> Parameters
		{
			get
			{
				return _parameters ?? (_parameters = new List<HttpNameValueHeaderValue>());
			}
		}

		public override bool Equals(object obj)
		{
			var mediaTypeHeader = obj as HttpMediaTypeHeaderValue;

			if (mediaTypeHeader == null) {
				return false;
			}

			// Media types compare case-insensitively, and parameters must match in the same order.
			return string.Equals(mediaTypeHeader._mediaType, _mediaType, StringComparison.OrdinalIgnoreCase) &&
			       mediaTypeHeader._parameters.SequenceEqual(_parameters);
		}

		public override int GetHashCode()
		{
			// The media type is lowercased so that values Equals treats as equal also hash alike;
			// a null parameter list contributes 0.
			return _mediaType.ToLowerInvariant().GetHashCode() ^ HashCodeCalculator.Calculate(_parameters);
		}

		public static HttpMediaTypeHeaderValue Parse(string input)
		{
			HttpMediaTypeHeaderValue result;

			if (TryParse(input, out result)) {
				return result;
			}

			throw new FormatException(input);
		}

		public override string ToString()
		{
			if (_parameters != null) {
				return _mediaType + CollectionExtensions.ToString(_parameters);
			}

			return _mediaType;
		}

		public static bool TryParse(string input, out HttpMediaTypeHeaderValue parsedValue)
		{
			parsedValue = null;

			var lexer = new Lexer(input);

			string media;
			List<HttpNameValueHeaderValue> parameters = null;
			Token? t = TryParseMediaType(lexer, out media);
			Token next;

			if (!t.HasValue) {
				return false;
			}

			switch (((Token)t).Kind) {
				case Token.Type.SeparatorSemicolon:
					if (!HttpNameValueHeaderValue.TryParseParameters(lexer, out parameters, out next) || next != Token.Type.End) {
						return false;
					}

					break;
				case Token.Type.End:
					break;
				default:
					return false;
			}

			// Fields are set directly, skipping the MediaType setter, since the media type was
			// already checked above.
			parsedValue = new HttpMediaTypeHeaderValue {
				_mediaType = media,
				_parameters = parameters
			};

			return true;
		}

		internal static Token? TryParseMediaType(Lexer lexer, out string media)
		{
			media = null;

			Token next;
			Token type, subType;
			type = lexer.Scan();

			if (type != Token.Type.Token) {
				return null;
			}

			next = lexer.Scan();

			if (next != Token.Type.SeparatorSlash) {
				return null;
			}

			subType = lexer.Scan();

			if (subType != Token.Type.Token) {
				return null;
			}

			media = lexer.GetStringValue(type) + "/" + lexer.GetStringValue(subType);
			// The token after the subtype is returned so the caller decides whether parameters or
			// the end must follow; null means the type/subtype shape was not found.
			return lexer.Scan();
		}
	}
}
