/*
 * Turns raw HTTP response operations into typed JsonResponse operations and handles server errors
 * in one place. DeserializeAs and Deserialize post NetworkError when the transport fails, read
 * HttpJsonContent into a JsonResponse, and hand it to HandleError. HandleError routes nonzero
 * error codes through ErrorContext.Current and then faults, posts NeedUpdate when the response's
 * data version is newer than VersionContext.Current.DataVersion, and otherwise passes the response
 * through. The optional callback sees the response in each of these cases except a failed parse.
 * Select then projects the Result payload, and HandleServerError reduces an untyped call to
 * success or Faulted by error code.
 */
using System.Collections;
using System.Net;
using Beltelio;
using Beltelio.Diagnostics;
using Beltelio.Net.Http;
using Newtonsoft.Json;
using Solnelix.Net.Http;


namespace Solnelix.Models
{
    public static class HttpResponseOperationExtensions
    {
        /// <summary>
        /// Deserializes without a callback; a zero ErrorCode keeps the deserialized operation, and
        /// any other code becomes Operation.Faulted.
        /// </summary>
        public static Operation HandleServerError(this Operation<HttpResponseMessage> request)
        {
            return request
                .Deserialize(null)
                .Reduce(op =>
                {
                    if (op.Result.ErrorCode == 0)
                    {
                        return op;
                    }
                    else
                    {
                        return Operation.Faulted;
                    }
                });
        }

		
        public static Operation<JsonResponse<TResult>> DeserializeAs<TResult>(this Operation<HttpResponseMessage> request)
        {
            return request.DeserializeAs<TResult>(null);
        }

        public static Operation<JsonResponse<TResult>> DeserializeAs<TResult>(this Operation<HttpResponseMessage> request, System.Action<JsonResponse<TResult>> callback)
        {
            return request
                .Reduce(op =>
                {
                    // On transport failure NetworkError is posted and the original exception is
                    // carried into the typed fault.
                    if (op.Status == OperationStatus.Faulted)
                    {
                        SolnelixErrorContext.PostError(Error.NetworkError);
                        return Operation<JsonResponse<TResult>>.Fault(op.Exception);
                    }

                    var response = op.Result;
                    // Only HttpJsonContent bodies can be parsed; the cast yields null for any
                    // other content type.
                    var jsonContent = response.Content as HttpJsonContent;
                    if (jsonContent != null)
                    {
                        var deserialize = jsonContent.ReadAsObjectAsync<JsonResponse<TResult>>();
                        return deserialize.Reduce(deserialize1 =>
                        {
                            return HandleError(deserialize1, callback);
                        });
                    }

                    // Reached only when the content is not HttpJsonContent; the exception is
                    // thrown inside the reducer rather than returned as a fault.
                    throw new WebException("Response content is not json.");
                });
        }

        public static Operation<JsonResponse> Deserialize(this Operation<HttpResponseMessage> request, System.Action<JsonResponse> callback)
        {
            return request
                .Reduce(op =>
                {
                    if (op.Status == OperationStatus.Faulted)
                    {
                        SolnelixErrorContext.PostError(Error.NetworkError);
                        return Operation<JsonResponse>.Fault(op.Exception);
                    }

                    var response = op.Result;
                    var jsonContent = response.Content as HttpJsonContent;
                    if (jsonContent != null)
                    {
                        var deserialize = jsonContent.ReadAsObjectAsync<JsonResponse>();
                        return deserialize.Reduce(deserialize1 =>
                        {
                            return HandleError(deserialize1, callback);
                        });
                    }

                    throw new WebException("Response content is not json.");
                });
        }

        private static Operation<JsonResponse<TResult>> HandleError<TResult>(Operation<JsonResponse<TResult>> deserialize, System.Action<JsonResponse<TResult>> callback)
        {
            // A failed parse is returned unchanged and the callback is not invoked.
            if (!deserialize.Success)
            {
                return deserialize;
            }

            var resp = deserialize.Result;
            // Error codes are checked before data versions, so an error response never triggers
            // NeedUpdate. The callback runs after ErrorContext has handled the response, and the
            // result is still faulted with WebException, so chained steps see a failure.
            if (resp.ErrorCode != 0)
            {
                return ScriptRunner.Run(HandleErrorInContext(resp, () =>
                    {
                        if (callback != null)
                        {
                            callback(resp);
                        }
                    }))
                    .Reduce(_ => Operation<JsonResponse<TResult>>.Fault(new WebException("Server Error")));
            }

            // Example: local DataVersion 3 and response 5, so NeedUpdate is posted; once that
            // completes, the callback runs and the successful operation is returned unchanged.
            if (resp.DataVersion > VersionContext.Current.DataVersion)
            {
                return SolnelixErrorContext
                    .PostError(Error.NeedUpdate)
                    .Reduce(error =>
                    {
                        if (callback != null)
                        {
                            callback(resp);
                        }
                        return deserialize;
                    });
            }

            if (callback != null)
            {
                callback(resp);
            }
            return deserialize;
        }

        /// <summary>
        /// Untyped twin of the generic HandleError, with the same order of checks.
        /// </summary>
        private static Operation<JsonResponse> HandleError(Operation<JsonResponse> deserialize, System.Action<JsonResponse> callback)
        {
            if (!deserialize.Success)
            {
                return deserialize;
            }

            var resp = deserialize.Result;
			
			
            if (resp.ErrorCode != 0)
            {
                return ScriptRunner.Run(HandleErrorInContext(resp, () =>
                    {
                        if (callback != null)
                        {
                            callback(resp);
                        }
                    }))
                    .Reduce(_ => Operation<JsonResponse>.Fault(new WebException("Server Error")));
            }

            if (resp.DataVersion > VersionContext.Current.DataVersion)
            {
                return SolnelixErrorContext
                    .PostError(Error.NeedUpdate)
                    .Reduce(error =>
                    {
                        if (callback != null)
                        {
                            callback(resp);
                        }
                        return deserialize;
                    });
            }


            if (callback != null)
            {
                callback(resp);
            }
            return deserialize;
        }

        /// <summary>
        /// Waits for ErrorContext.Current to finish handling the response before invoking the
        /// callback; both callers pass a lambda, so the assert holds. The response is yielded last
        /// as the coroutine's final value.
        /// </summary>
        private static IEnumerator HandleErrorInContext(object resp, System.Action callback)
        {
            yield return ErrorContext.Current.Post(resp).AsCoroutine();
            Dbg.Assert(callback != null, "callback should not be null.");
            callback();
            yield return resp;
        }

        public static Operation<TResult> Select<TContract, TResult>(this Operation<JsonResponse<TContract>> deserialize, System.Func<TContract, TResult> selector)
        {
            return deserialize.Reduce(op =>
                {
                    if (op.Success)
                    {
                        // On success the selector receives the inner Result payload, not the
                        // JsonResponse wrapper.
                        return Operation<TResult>.Complete(selector(op.Result.Result));
                    }
                    else
                    {
                        // A fault is rethrown wrapped in AggregateException; any other
                        // unsuccessful status is reported as JsonSerializationException.
                        if (op.Status == OperationStatus.Faulted)
                        {
                            throw new AggregateException(op.Exception);
                        }
                        else
                        {
                            throw new JsonSerializationException("Deserialization failed.");
                        }
                    }
                });
        }
    }
}
