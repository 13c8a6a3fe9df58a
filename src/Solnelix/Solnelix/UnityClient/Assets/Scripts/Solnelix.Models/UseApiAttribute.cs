/*
 * Marks a model method with the HTTP method and relative URI that ModelBase.CallApi reads from its
 * caller; a method can carry at most one, and overrides do not inherit it.
 */
using System;
using Beltelio;


namespace Solnelix.Models
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class UseApiAttribute : Attribute
    {
        private readonly string _httpMethod;
        private readonly string _requestUri;
        private Uri _uri;
        private Beltelio.Net.Http.HttpMethod _method;

        public UseApiAttribute(string method, string requestUri)
        {
            _httpMethod = method;
            _requestUri = requestUri;
        }

        public UseApiAttribute(string method, string requestUriFormat, params string[] args)
        {
            _httpMethod = method;
            // The URI is formatted once at construction; for example, user/{0}/items with 7 gives
            // user/7/items.
            _requestUri = string.Format(requestUriFormat, args);
        }

        public Beltelio.Net.Http.HttpMethod HttpMethod
        {
            get
            {
                if (_method == null)
                {
                    _method = new Beltelio.Net.Http.HttpMethod(_httpMethod);
                }
                return _method;
            }
        }

        public Uri RequestUri
        {
            get 
            {
                if (_uri == null)
                {
                    // UriKind.Relative makes an absolute string throw UriFormatException here, on
                    // first access rather than at construction.
                    _uri = new Uri(_requestUri, UriKind.Relative);
                }
                return _uri; 
            }
        }
    }
}
