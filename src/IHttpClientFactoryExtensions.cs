/*
 * Wraps the HttpClient extension calls so that each request runs on a new client from
 * IHttpClientFactory. Each method creates a client, sets its timeout if one is given, awaits the
 * matching HttpClientExtension method, and disposes the client when the call ends, whether it
 * succeeds or throws. Because each call uses a new client, the headers and Authorization that the
 * inner methods write to DefaultRequestHeaders do not carry over to other calls. Results, errors
 * and parameter rules are those of the HttpClientExtension overload being called.
 */
using System.Net.Http;
using System;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Threading;

namespace ALVOVIA.HttpExtensions
{
    public static class IHttpClientFactoryExtensions
    {
        /// <summary>
        /// Executes an Http Get call
        /// </summary>
        /// <typeparam name="TResult">The .Net type object to return out of the call. Note this only works with JSON response types</typeparam>
        /// <param name="httpClientFactory">The httpclientfactory instance to create the httpclient called with the Http calls are executed</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        /// <param name="checkResponseStatus">When true, an exception is throws if the HTTP response code is not 200. Put false, if this check is not desired</param>
        public static async Task<TResult> GetAsync<TResult>(this IHttpClientFactory httpClientFactory, string requestUri,
            HttpClientExtraInfo extraInfo = null, bool checkResponseStatus = true, TimeSpan? timeout = null)
        {
            // CreateClient() with no name uses the factory's default client configuration.
            // Disposing the client does not tear down the handler that the factory pools.
            using(var httpClient = httpClientFactory.CreateClient())
            {
                // The timeout is set before any request is sent, which HttpClient requires. Null
                // keeps the configured timeout, 100 seconds unless the factory changes it. A zero
                // or negative value, other than Timeout.InfiniteTimeSpan, makes the setter throw
                // ArgumentOutOfRangeException.
                if (timeout.HasValue)
                    httpClient.Timeout = timeout.Value;
                // The call is awaited inside the using, so the client is disposed only after the
                // response has been turned into TResult or the exception has been thrown.
                return await httpClient.GetAsync<TResult>(requestUri, extraInfo, checkResponseStatus);
            }
            
        }

        /// <summary>
        /// Executes an Http Post call
        /// </summary>
        /// <typeparam name="TResult">The .Net type object to return out of the call. Note this only works with JSON response types</typeparam>
        /// <typeparam name="TValue">this is the .Net type object in the request_body of the api call. Note this only works with JSON request types</typeparam>
        /// <param name="httpClientFactory">The httpclientfactory instance to create the httpclient called with the Http calls are executed</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="value">The request Object .Net type object in the request_body of the api call. Note this only works with JSON request types</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        /// <param name="checkResponseStatus">When true, an exception is throws if the HTTP response code is not 200. Put false, if this check is not desired</param>
        public static async Task<TResult> PostAsync<TResult, TValue>(this IHttpClientFactory httpClientFactory,
            string requestUri, TValue value, MediaTypes mediaType = MediaTypes.Json, 
            HttpClientExtraInfo extraInfo = null, bool checkResponseStatus = true, TimeSpan? timeout = null)
        {
            // The client is new, so the headers and Authorization applied by the inner POST affect
            // only this request.
            using (var httpClient = httpClientFactory.CreateClient())
            {
                // When the timeout runs out, the inner call fails with TaskCanceledException
                // rather than HttpRequestException.
                if (timeout.HasValue)
                    httpClient.Timeout = timeout.Value;
                // mediaType and extraInfo pass through unchanged, so body encoding and any
                // Content-Type override follow GetHttpContent.
                return await httpClient.PostAsync<TResult, TValue>(requestUri, value, mediaType, extraInfo, checkResponseStatus);
            }
             
        }
        /// <summary>
        /// Executes an Http Post call
        /// </summary>
        /// <typeparam name="TResult">The .Net type object to return out of the call. Note this only works with JSON response types</typeparam>
        /// <param name="httpClientFactory">The httpclientfactory instance to create the httpclient called with the Http calls are executed</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="httpContent">HttpContent</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        /// <param name="checkResponseStatus">When true, an exception is throws if the HTTP response code is not 200. Put false, if this check is not desired</param>
        public static async Task<TResult> PostAsync<TResult>(this IHttpClientFactory httpClientFactory,
            string requestUri, HttpContent httpContent,
            HttpClientExtraInfo extraInfo = null, bool checkResponseStatus = true, TimeSpan? timeout = null)
        {
            // The caller still owns httpContent; only the client created here is disposed when
            // this method ends.
            using(var httpClient = httpClientFactory.CreateClient())
            {
                if (timeout.HasValue)
                    httpClient.Timeout = timeout.Value;
                // The caller's content goes through unchanged, and its Content-Type is replaced
                // only when extraInfo gives a non-blank ContentType.
                return await httpClient.PostAsync<TResult>(requestUri, httpContent, extraInfo, checkResponseStatus);
            }
            

        }
        /// <summary>
        /// Executes an Http Post call
        /// </summary>
        /// <typeparam name="TResult">The .Net type object to return out of the call. Note this only works with JSON response types</typeparam>
        /// <param name="httpClientFactory">The httpclientfactory instance to create the httpclient called with the Http calls are executed</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        /// <param name="checkResponseStatus">When true, an exception is throws if the HTTP response code is not 200. Put false, if this check is not desired</param>
        public static async Task<TResult> PostAsync<TResult>(this IHttpClientFactory httpClientFactory,
        string requestUri,HttpClientExtraInfo extraInfo = null, bool checkResponseStatus = true, TimeSpan? timeout = null)
        {
            // Sends a POST with an empty body on its own client, for endpoints that take their
            // input from the URL or headers.
            using (var httpClient = httpClientFactory.CreateClient())
            { 
                if (timeout.HasValue)
                    httpClient.Timeout = timeout.Value;
                // With TResult string, this returns the reply text; with HttpResponseMessage, it
                // returns the response itself.
                return await httpClient.PostAsync<TResult>(requestUri, extraInfo, checkResponseStatus);
            }
          


        }
        /// <summary>
        /// Executes an Http Put
        /// </summary>
        /// <typeparam name="TResult">The .Net type object to return out of the call. Note this only works with JSON response types</typeparam>
        /// <typeparam name="TValue">this is the .Net type object in the request_body of the api call. Note this only works with JSON request types</typeparam>
        /// <param name="httpClientFactory">The httpclientfactory instance to create the httpclient called with the Http calls are executed</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="value">The request Object .Net type object in the request_body of the api call. Note this only works with JSON request types</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        /// <param name="checkResponseStatus">When true, an exception is throws if the HTTP response code is not 200. Put false, if this check is not desired</param>
        public static async Task<TResult> PutAsync<TResult, TValue>(this IHttpClientFactory httpClientFactory,
            string requestUri, TValue value, MediaTypes mediaType = MediaTypes.Json,
            HttpClientExtraInfo extraInfo = null, bool checkResponseStatus = true, TimeSpan? timeout = null)
        {
            // The PUT runs on a new client, so default headers set by earlier calls are never
            // inherited.
            using(var httpClient = httpClientFactory.CreateClient())
            {
                if (timeout.HasValue)
                    httpClient.Timeout = timeout.Value;
                // Errors surface as HttpRequestException with the reply body when the status check
                // fails and checkResponseStatus is true.
                return await httpClient.PutAsync<TResult, TValue>(requestUri, value, mediaType, extraInfo, checkResponseStatus);
            }
            

           
        }
        /// <summary>
        /// Executes an Http Post where no response is expected
        /// </summary>
        /// <typeparam name="TValue">this is the .Net type object in the request_body of the api call. Note this only works with JSON request types</typeparam>
        /// <param name="httpClientFactory">The httpclientfactory instance to create the httpclient called with the Http calls are executed</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="value">The request Object .Net type object in the request_body of the api call. Note this only works with JSON request types</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        public static async Task PostAsync<TValue>(this IHttpClientFactory httpClientFactory, string requestUri, 
            TValue value, MediaTypes mediaType = MediaTypes.Json, HttpClientExtraInfo extraInfo = null, TimeSpan? timeout = null)
        {

            // This overload returns nothing and cannot switch off the status check, because the
            // inner void POST always throws for a non-2xx reply.
            using (var httpClient = httpClientFactory.CreateClient())
            {
                if (timeout.HasValue)
                    httpClient.Timeout = timeout.Value;
                // The type argument is inferred from value, so this resolves to the void
                // PostAsync<TValue> overload rather than one that returns a result.
                await httpClient.PostAsync(requestUri, value, mediaType, extraInfo);
            }
           
        }
        /// <summary>
        /// Executes an Http Put where no response is expected
        /// </summary>
        /// <typeparam name="TValue">this is the .Net type object in the request_body of the api call. Note this only works with JSON request types</typeparam>
        /// <param name="httpClientFactory">The httpclientfactory instance to create the httpclient called with the Http calls are executed</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="value">The request Object .Net type object in the request_body of the api call. Note this only works with JSON request types</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        public static async Task PutAsync<TValue>(this IHttpClientFactory httpClientFactory, string requestUri,
            TValue value, MediaTypes mediaType = MediaTypes.Json, HttpClientExtraInfo extraInfo = null, TimeSpan? timeout = null)
        {
            // The PUT runs on a new client with the optional timeout and returns nothing on
            // success.
            using (var httpClient = httpClientFactory.CreateClient())
            {
                if (timeout.HasValue)
                    httpClient.Timeout = timeout.Value;
                // A non-2xx reply throws HttpRequestException from the inner call, and the client
                // is still disposed.
                await httpClient.PutAsync(requestUri, value, mediaType, extraInfo);
            }
            

        }
        /// <summary>
        /// Executes an Http Delete
        /// </summary>
        /// <typeparam name="TResult">The .Net type object to return out of the call. Note this only works with JSON response types</typeparam>
        /// <param name="httpClientFactory">The httpclientfactory instance to create the httpclient called with the Http calls are executed</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        /// <param name="checkResponseStatus">When true, an exception is throws if the HTTP response code is not 200. Put false, if this check is not desired</param>
        public static async Task<TResult> DeleteAsync<TResult>(this IHttpClientFactory httpClientFactory, 
            string requestUri, HttpClientExtraInfo extraInfo = null, bool checkResponseStatus = true, TimeSpan? timeout = null)
        {
            // DELETE sends no body, so only extraInfo's headers and Authorization matter;
            // ContentType is ignored.
            using (var httpClient = httpClientFactory.CreateClient())
            {
                if (timeout.HasValue)
                    httpClient.Timeout = timeout.Value;
                // With checkResponseStatus false, an error reply is still parsed as TResult.
                return await httpClient.DeleteAsync<TResult>(requestUri, extraInfo, checkResponseStatus);
            }
           
        }
        /// <summary>
        /// Executes an Http Delete where no response is expceted
        /// </summary>
        /// <param name="httpClientFactory">The httpclientfactory instance to create the httpclient called with the Http calls are executed</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        public static async Task DeleteAsync(this IHttpClientFactory httpClientFactory, string requestUri, HttpClientExtraInfo extraInfo = null, TimeSpan? timeout = null)
        {

            // The void DELETE ends quietly on any 2xx status and throws with the reply text
            // otherwise.
            using (var httpClient = httpClientFactory.CreateClient())
            {
                if (timeout.HasValue)
                    httpClient.Timeout = timeout.Value;
                // The client is disposed after the awaited call, whether it completes or throws.
                await httpClient.DeleteAsync(requestUri, extraInfo);
            }
           
        }

        
    }
}
