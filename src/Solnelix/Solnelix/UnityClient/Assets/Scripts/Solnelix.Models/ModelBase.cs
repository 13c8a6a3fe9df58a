/*
 * Base for API model classes: it makes sure SessionContext.Current and VersionContext.Current are
 * the Solnelix types, and it sends requests through one shared, lazily built HttpClient. Each
 * CallApi overload finds its caller with StackFrame and reads the UseApiAttribute on that caller
 * for the HTTP method and relative URI. CallApiImpl then joins the URI to NetworkSettings.HostUri,
 * appends any query, substitutes empty content, and sends the request. CallApiToCdn follows the
 * same path but resolves the URI through ResourceManager.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using Beltelio;
using Beltelio.Net.Http.Filters;
using Solnelix.Net;
using Solnelix.Net.Http;


namespace Solnelix.Models
{
    public abstract class ModelBase
    {
        protected const string GET = "GET";
        protected const string POST = "POST";

        protected ModelBase()
        {
            // A current context of any other type is replaced as well as a missing one, because
            // the cast yields null in both cases.
            var sessionContext = SessionContext.Current as SolnelixSessionContext;
            if (sessionContext == null)
            {
                sessionContext = new SolnelixSessionContext();
                SessionContext.SetCurrentSessionContext(sessionContext);
            }

            var versionContext = VersionContext.Current as SolnelixVersionContext;
            if (versionContext == null)
            {
                versionContext = new SolnelixVersionContext();
                VersionContext.SetCurrentVersionContext(versionContext);
            }
        }

        /// <summary>
        /// Shared by every model instance and created on first use of ApiClient.
        /// </summary>
        private static Beltelio.Net.Http.HttpClient _sClient;
        public static Beltelio.Net.Http.HttpClient ApiClient
        {
            get
            {
                if (_sClient == null)
                {
                    // Filters are chained from inner to outer, so a request enters at the
                    // signature filter and passes the session, app version, JSON, retry, loading
                    // and log filters before reaching the Unity protocol filter. The loading
                    // filter sits inside the retry filter, so it wraps each request the retry
                    // filter forwards.
                    IHttpFilter unityBaseProtocol = new Beltelio.Net.Http.Filters.HttpUnityBaseProtocolFilter();
                    unityBaseProtocol = new HttpLogFilter(unityBaseProtocol);
                    var loading = new LoadingFilter(unityBaseProtocol);
                    var httpRetry = new HttpRetryFilter(loading);
                    var httpHeader = new HttpJsonFilter(httpRetry);
                    var appVersion = new HttpAppVersionFilter(httpHeader);
                    var session = new HttpSessionFilter(appVersion);
                    var signeture = new HttpSignetureFilter(session);

                    _sClient = new Beltelio.Net.Http.HttpClient(signeture);
                    // NetworkSettings.HttpTimeout is taken as a number of seconds.
                    _sClient.Timeout = TimeSpan.FromSeconds(NetworkSettings.HttpTimeout);
                }


                return _sClient;
            }
        }

        protected SolnelixSessionContext Session
        {
            // Uses the same fallback as the constructor, so Session is never null even if another
            // context was installed after construction.
            get
            {
                var sessionContext = SessionContext.Current as SolnelixSessionContext;
                if (sessionContext == null)
                {
                    sessionContext = new SolnelixSessionContext();
                    SessionContext.SetCurrentSessionContext(sessionContext);
                }
                return sessionContext;
            }
        }

        protected SolnelixVersionContext Versions
        {
            get
            {
                var versionContext = VersionContext.Current as SolnelixVersionContext;
                if (versionContext == null)
                {
                    versionContext = new SolnelixVersionContext();
                    VersionContext.SetCurrentVersionContext(versionContext);
                }
                return versionContext;
            }
        }

        /// <summary>
        /// NoInlining keeps this method in its own stack frame, so frame 1 is the model method that
        /// called it; that method must carry UseApiAttribute or GetApiAttribute throws
        /// ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static Operation<Beltelio.Net.Http.HttpResponseMessage> CallApi()
        {
            var method = new StackFrame(1).GetMethod();
            var api = GetApiAttribute(method);
            return CallApiImpl(api, null, null);
        }

        /// <summary>
        /// Same caller lookup as CallApi, but the URI comes from ResourceManager, and the request
        /// still goes through ApiClient's full filter chain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static Operation<Beltelio.Net.Http.HttpResponseMessage> CallApiToCdn()
        {
            var method = new StackFrame(1).GetMethod();
            var api = GetApiAttribute(method);
            return CallApiImplCdn(api, null, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static Operation<Beltelio.Net.Http.HttpResponseMessage> CallApi(Beltelio.Net.Http.HttpQueryString query)
        {
            var method = new StackFrame(1).GetMethod();
            var api = GetApiAttribute(method);
            return CallApiImpl(api, query, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static Operation<Beltelio.Net.Http.HttpResponseMessage> CallApi(Beltelio.Net.Http.HttpQueryString query, Beltelio.Net.Http.IHttpContent content)
        {
            var method = new StackFrame(1).GetMethod();
            var api = GetApiAttribute(method);
            return CallApiImpl(api, query, content);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static Operation<Beltelio.Net.Http.HttpResponseMessage> CallApi(Beltelio.Net.Http.IHttpContent content)
        {
            var method = new StackFrame(1).GetMethod();
            var api = GetApiAttribute(method);
            return CallApiImpl(api, null, content);
        }

        private static Operation<Beltelio.Net.Http.HttpResponseMessage> CallApiImpl(UseApiAttribute api, Beltelio.Net.Http.HttpQueryString query, Beltelio.Net.Http.IHttpContent content)
        {
            // System.Uri joining: a base path ending in v1/ joined with user/get keeps v1, while a
            // base ending in v1 without the slash has that segment replaced.
            var uri = ResolveUri(api.RequestUri);
            if (query != null)
            {
                uri = query.AppendToUri(uri);
            }

            if (content == null)
            {
                // Every request gets a content object, even a GET with no body.
                content = new Solnelix.Net.Http.HttpEmptyContent();
            }

            var request = ApiClient.CreateRequest(uri, api.HttpMethod);
            request.Content = content;

            return ApiClient.SendRequestAsync(request);
        }

        private static Operation<Beltelio.Net.Http.HttpResponseMessage> CallApiImplCdn(UseApiAttribute api, Beltelio.Net.Http.HttpQueryString query, Beltelio.Net.Http.IHttpContent content)
        {
            var uri = ResolveUriCdn(api.RequestUri);
			UnityEngine.Debug.Log(uri);
			
            if (query != null)
            {
                uri = query.AppendToUri(uri);
            }

            if (content == null)
            {
                content = new Solnelix.Net.Http.HttpEmptyContent();
            }

            var request = ApiClient.CreateRequest(uri, api.HttpMethod);
            request.Content = content;

            return ApiClient.SendRequestAsync(request);
        }

        private static UseApiAttribute GetApiAttribute(MethodBase method)
        {
            if (!Attribute.IsDefined(method, typeof(UseApiAttribute)))
            {
                // AttributeUsage forbids multiple instances, so a single attribute is returned.
                throw new ArgumentException(string.Format("Method '{0}' has no ApiAttribute.", method.Name));
            }
            return (UseApiAttribute)Attribute.GetCustomAttribute(method, typeof(UseApiAttribute));
        }

        private static Uri ResolveUri(Uri requestUri)
        {
            return new Uri(NetworkSettings.HostUri, requestUri);
        }

        private static Uri ResolveUriCdn(Uri requestUri)
        {
            // Passes the attribute's original relative string to ResourceManager.GetUri instead of
            // joining it to HostUri.
            return ResourceManager.Instance.GetUri(requestUri.OriginalString);
        }

    }
}
