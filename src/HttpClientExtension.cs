/*
 * Extension methods that send GET, POST, PUT and DELETE requests on an HttpClient and either turn
 * the reply into a typed result or throw. Every public method follows the same order: copy extra
 * headers and the Authorization value onto the client's DefaultRequestHeaders, build the body
 * through GetHttpContent, optionally replace its Content-Type, send, then pass the response to
 * TryParse. Headers go onto the client's defaults rather than onto the single request, so they
 * stay on that client for any later request it sends. A failed call throws HttpRequestException
 * whose message is the reply body.
 */
using System.Collections.Generic;
using System;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace ALVOVIA.HttpExtensions
{
    public static  class HttpClientExtension
    {
        /// <summary>
        /// Executes an Http Get call usinf Httpclient
        /// </summary>
        /// <typeparam name="TResult">The .Net type object to return out of the call. Note this only works with JSON response types</typeparam>
        /// <param name="client">The httpclient object to execute the call</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        /// <param name="checkResponseStatus">When true, an exception is throws if the HTTP response code is not 200. Put false, if this check is not desired</param>
        public static async Task<TResult> GetAsync<TResult>(this HttpClient client,
            string requestUri,HttpClientExtraInfo extraInfo = null, bool checkResponseStatus = true)
        {

            // TryParse assigns this through its out parameter on every path, so the default value
            // set here is never returned as it stands.
            var objResult=default(TResult);
            // With no extraInfo, the client's existing default headers and Authorization are used
            // unchanged.
            if (extraInfo != null)
            {
                // Both steps change the client's shared defaults, so they have to run before the
                // request is sent for this call to carry them.
                AddHeaders(client, extraInfo.Headers);
                SetBearerToken(client, extraInfo.Authenication);
            }
            // GET carries no body, so extraInfo.ContentType has no effect in this method.
            using (HttpResponseMessage response = await client.GetAsync(requestUri))
            {
                // TryParse returns true when TResult can hold the HttpResponseMessage itself, or
                // when the status is 2xx or the check is switched off. For example, a 404 with
                // checkResponseStatus true returns false and leads to the throw below.
                if (TryParse<TResult>(response, checkResponseStatus, out objResult))
                {
                    return objResult;

                }
                else
                {
                    using HttpContent content = response.Content;
                    // The reply body is read synchronously and becomes the exception message. The
                    // status code itself is not put into the message.
                    throw new HttpRequestException($"{response.Content.ReadAsStringAsync().Result}");

                }
            }


        }
        /// <summary>
        /// Executes an Http Post call  usinf Httpclient
        /// </summary>
        /// <typeparam name="TResult">The .Net type object to return out of the call. Note this only works with JSON response types</typeparam>
        /// <typeparam name="TValue">this is the .Net type object in the request_body of the api call. Note this only works with JSON request types</typeparam>
        /// <param name="client">The http client instance to execute the api call with</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="value">The request Object .Net type object in the request_body of the api call. Note this only works with JSON request types</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        /// <param name="checkResponseStatus">When true, an exception is throws if the HTTP response code is not 200. Put false, if this check is not desired</param>
        public static async Task<TResult> PostAsync<TResult,TValue>(this HttpClient client, string requestUri,TValue value,
           MediaTypes mediaType = MediaTypes.Json, HttpClientExtraInfo extraInfo = null, bool checkResponseStatus = true)
        {
            var objResult = default(TResult);

            if (extraInfo != null)
            {
                AddHeaders(client, extraInfo.Headers);
                SetBearerToken(client, extraInfo.Authenication);
            }
            // GetHttpContent builds a JSON, XML, multipart or URL-encoded body from value
            // according to mediaType. The content is disposed when this block ends, after the
            // response has been handled.
            using (var httpContent = GetHttpContent<TValue>(mediaType, value))
            {
                // A non-blank ContentType replaces the media type chosen above; MediaTypes.Json
                // with ContentType "text/plain" sends JSON text labelled text/plain. The
                // MediaTypeHeaderValue constructor throws FormatException unless the string is a
                // bare type/subtype, so a value such as "application/json; charset=utf-8" fails
                // here.
                if (!String.IsNullOrWhiteSpace(extraInfo?.ContentType))
                    httpContent.Headers.ContentType = new MediaTypeHeaderValue(extraInfo.ContentType);
                using (HttpResponseMessage response = await client.PostAsync(requestUri, httpContent))
                {
                    // Same rule as GetAsync: a TResult that can hold HttpResponseMessage gets the
                    // response; otherwise the body is returned as text for string, or
                    // deserialized from JSON.
                    if (TryParse<TResult>(response, checkResponseStatus, out objResult))
                    {
                        return objResult;

                    }
                    else
                    {
                        using (HttpContent content = response.Content)
                        {
                            // The message holds only the reply text, so callers that need the
                            // status code must ask for HttpResponseMessage as TResult.
                            throw new HttpRequestException($"{response.Content.ReadAsStringAsync().Result}");
                        }

                    }
                }
            }


        }
        /// <summary>
        /// Executes an Http Post call  usinf Httpclient
        /// </summary>
        /// <typeparam name="TResult">The .Net type object to return out of the call. Note this only works with JSON response types</typeparam>
        /// <param name="client">The http client instance to execute the api call with</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="httpContent">The HttpContent to send in the request body</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        /// <param name="checkResponseStatus">When true, an exception is throws if the HTTP response code is not 200. Put false, if this check is not desired</param>
        public static async Task<TResult> PostAsync<TResult>(this HttpClient client, string requestUri, HttpContent httpContent,
            HttpClientExtraInfo extraInfo = null, bool checkResponseStatus = true)
        {
            var objResult = default(TResult);

            if (extraInfo != null)
            {
                AddHeaders(client, extraInfo.Headers);
                SetBearerToken(client, extraInfo.Authenication);
            }
            // The caller's content is used as given and is never disposed here, so the caller
            // keeps ownership of it. Its Content-Type is replaced only when both the content and a
            // non-blank ContentType exist. A null content sends the POST with no body.
            if (httpContent != null && !String.IsNullOrWhiteSpace(extraInfo?.ContentType))
                httpContent.Headers.ContentType = new MediaTypeHeaderValue(extraInfo.ContentType);

                using (HttpResponseMessage response = await client.PostAsync(requestUri, httpContent))
                {
                    if (TryParse<TResult>(response, checkResponseStatus, out objResult))
                    {
                        return objResult;

                    }
                    else
                    {
                        using (HttpContent content = response.Content)
                        {
                            // This overload awaits the body read instead of blocking on Result,
                            // but the message is still the raw reply text.
                            throw new HttpRequestException($"{await response.Content.ReadAsStringAsync()}");
                        }

                    }
                }
          


        }
        /// <summary>
        /// Executes an Http Post call  usinf Httpclient
        /// </summary>
        /// <typeparam name="TResult">The .Net type object to return out of the call. Note this only works with JSON response types</typeparam>
        /// <param name="client">The http client instance to execute the api call with</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        /// <param name="checkResponseStatus">When true, an exception is throws if the HTTP response code is not 200. Put false, if this check is not desired</param>
        public static async Task<TResult> PostAsync<TResult>(this HttpClient client, string requestUri, HttpClientExtraInfo extraInfo = null, bool checkResponseStatus = true)
        {
            var objResult = default(TResult);

            if (extraInfo != null)
            {
                AddHeaders(client, extraInfo.Headers);
                SetBearerToken(client, extraInfo.Authenication);
            }

            // An empty StringContent gives the POST a zero-length body. Its default text/plain
            // Content-Type with a UTF-8 charset stays unless ContentType replaces it.
            using (var stringContent = new StringContent(string.Empty))
            {
                if (!String.IsNullOrWhiteSpace(extraInfo?.ContentType))
                    stringContent.Headers.ContentType = new MediaTypeHeaderValue(extraInfo.ContentType);

                using (HttpResponseMessage response = await client.PostAsync(requestUri, stringContent))
                {
                    // Because the body sent is empty, only the reply matters here. With TResult
                    // string, a successful call returns the reply text verbatim.
                    if (TryParse<TResult>(response, checkResponseStatus, out objResult))
                    {
                        return objResult;

                    }
                    else
                    {
                        using (HttpContent content = response.Content)
                        {
                            // A non-2xx reply with checkResponseStatus true ends here, and the
                            // awaited reply text becomes the exception message.
                            throw new HttpRequestException($"{await response.Content.ReadAsStringAsync()}");
                        }

                    }
                }
            }



        }
        /// <summary>
        /// Executes an Http Put api using httpclient
        /// </summary>
        /// <typeparam name="TResult">The .Net type object to return out of the call. Note this only works with JSON response types</typeparam>
        /// <typeparam name="TValue">this is the .Net type object in the request_body of the api call. Note this only works with JSON request types</typeparam>
        /// <param name="client">The http client instance to execute the api call with</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="value">The request Object .Net type object in the request_body of the api call. Note this only works with JSON request types</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        /// <param name="checkResponseStatus">When true, an exception is throws if the HTTP response code is not 200. Put false, if this check is not desired</param>
        public static async Task<TResult> PutAsync<TResult,TValue>(this HttpClient client, string requestUri,TValue value,
            MediaTypes mediaType = MediaTypes.Json, HttpClientExtraInfo extraInfo = null,bool checkResponseStatus = true)
        {
            var objResult = default(TResult);

            if (extraInfo != null)
            {
                AddHeaders(client, extraInfo.Headers);
                SetBearerToken(client, extraInfo.Authenication);
            }

            // The body is built as in the JSON/XML/form POST, so mediaType and ContentType behave
            // the same way for PUT.
            using (var httpContent = GetHttpContent<TValue>(mediaType, value))
            {
                if (!String.IsNullOrWhiteSpace(extraInfo?.ContentType))
                    httpContent.Headers.ContentType = new MediaTypeHeaderValue(extraInfo.ContentType);

                // PUT sends the same headers and Authorization that the calls above placed on the
                // client's defaults.
                using (HttpResponseMessage response = await client.PutAsync(requestUri, httpContent))
                {
                    if (TryParse<TResult>(response, checkResponseStatus, out objResult))
                    {
                        return objResult;

                    }
                    else
                    {
                        using (HttpContent content = response.Content)
                        {
                            // The reply text is read by blocking on Result, as in the other
                            // methods that throw for a failed status.
                            throw new HttpRequestException($"{response.Content.ReadAsStringAsync().Result}");

                        }

                    }
                }
            }


        }
        /// <summary>
        /// Executes an Http Post api using Httpclient, where no response is expected.
        /// </summary>
        /// <typeparam name="TValue">this is the .Net type object in the request_body of the api call. Note this only works with JSON request types</typeparam>
        /// <param name="client">The http client instance to execute the api call with</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="value">The request Object .Net type object in the request_body of the api call. Note this only works with JSON request types</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        public static async Task PostAsync<TValue>(this HttpClient client, string requestUri,TValue value,
            MediaTypes mediaType = MediaTypes.Json, HttpClientExtraInfo extraInfo = null)
        {
            // This method returns no result and has no checkResponseStatus switch, so a failed
            // status always throws.
            if (extraInfo != null)
            {
                AddHeaders(client, extraInfo.Headers);
                SetBearerToken(client, extraInfo.Authenication);
            }
            using (var httpContent = GetHttpContent<TValue>(mediaType, value))
            {
                if (!String.IsNullOrWhiteSpace(extraInfo?.ContentType))
                    httpContent.Headers.ContentType = new MediaTypeHeaderValue(extraInfo.ContentType);
                using (HttpResponseMessage response = await client.PostAsync(requestUri, httpContent))
                {
                    // Success is any status in the 200–299 range. A successful reply body is never
                    // read.
                    if (response.IsSuccessStatusCode)
                    {
                       
                    }
                    else
                    {
                        using (HttpContent content = response.Content)
                        {
                            // Any status outside 2xx ends here with the reply text as the
                            // exception message.
                            throw new HttpRequestException($"{response.Content.ReadAsStringAsync().Result}");
                        }
                    }
                }
            }
            
        }
        /// <summary>
        /// Executes an Http Put api using httpclient, where no response is expected.
        /// </summary>
        /// <typeparam name="TValue">this is the .Net type object in the request_body of the api call. Note this only works with JSON request types</typeparam>
        /// <param name="client">The http client instance to execute the api call with</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="value">The request Object .Net type object in the request_body of the api call. Note this only works with JSON request types</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        public static async Task PutAsync<TValue>(this HttpClient client, string requestUri,TValue value,
            MediaTypes mediaType = MediaTypes.Json, HttpClientExtraInfo extraInfo = null)
        {
            if (extraInfo != null)
            {
                AddHeaders(client, extraInfo.Headers);
                SetBearerToken(client, extraInfo.Authenication);
            }
            // The same GetHttpContent path builds the PUT body, so a null value gives "null" for
            // JSON or XML and an empty form body for the form types.
            using (var httpContent = GetHttpContent<TValue>(mediaType, value))
            {
                if (!String.IsNullOrWhiteSpace(extraInfo?.ContentType))
                    httpContent.Headers.ContentType = new MediaTypeHeaderValue(extraInfo.ContentType);
                using (HttpResponseMessage response = await client.PutAsync(requestUri, httpContent))
                {
                    // This mirrors the void POST: a 2xx status ends the call without reading
                    // anything, and any other status throws with the reply body as the message.
                    if (response.IsSuccessStatusCode)
                    {

                    }
                    else
                    {
                        using (HttpContent content = response.Content)
                        {
                            throw new HttpRequestException($"{response.Content.ReadAsStringAsync().Result}");
                        }

                    }
                }
            }
           
        }
        /// <summary>
        /// Executes an Http Delete api using httpclient
        /// </summary>
        /// <typeparam name="TResult">The .Net type object to return out of the call. Note this only works with JSON response types</typeparam>
        /// <param name="client">The http client instance to execute the api call with</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        /// <param name="checkResponseStatus">When true, an exception is throws if the HTTP response code is not 200. Put false, if this check is not desired</param>
        public static async Task<TResult> DeleteAsync<TResult>(this HttpClient client, string requestUri,HttpClientExtraInfo extraInfo = null, bool checkResponseStatus = true)
        {
            var objResult = default(TResult);

            if (extraInfo != null)
            {
                AddHeaders(client, extraInfo.Headers);
                SetBearerToken(client, extraInfo.Authenication);
            }
            // DELETE has no body, so only the headers and Authorization from extraInfo apply, and
            // ContentType is ignored.
            using (HttpResponseMessage response = await client.DeleteAsync(requestUri))
            {

                // With checkResponseStatus false, a non-2xx reply is still parsed. A non-empty
                // error body must then be valid JSON for TResult, or deserialization throws
                // JsonException.
                if (TryParse<TResult>(response, checkResponseStatus, out objResult))
                    return objResult;
                else
                {
                    using (HttpContent content= response.Content)
                    {
                        throw new HttpRequestException($"{response.Content.ReadAsStringAsync().Result}");

                    }
                }
            }

            
        }
        /// <summary>
        /// Executes an Http Delete api using httpclient where no response is expected
        /// </summary>
        /// <param name="client">The http client instance to execute the api call with</param>
        /// <param name="requestUri">The url endpoint</param>
        /// <param name="extraInfo">Holds token authentication information like a bearer token, or a basic ID/password. Also allows interested parties to place headers into the call</param>
        public static async Task DeleteAsync(this HttpClient client, string requestUri,HttpClientExtraInfo extraInfo = null )
        {
            if (extraInfo != null)
            {
                AddHeaders(client, extraInfo.Headers);
                SetBearerToken(client, extraInfo.Authenication);
            }
            using (HttpResponseMessage response = await client.DeleteAsync(requestUri))
            {
                // A 2xx status ends the call without reading the body. Any other status throws
                // with the reply text, as in the other methods that return no result.
                if (response.IsSuccessStatusCode)
                {

                }
                else
                {
                    using (HttpContent content= response.Content)
                    {
                        throw new HttpRequestException($"{response.Content.ReadAsStringAsync().Result}");

                    }
                }
               
            }
            
        }

      

        #region PrivateMethods

        /// <summary>
        /// Sets each pair on the client's DefaultRequestHeaders, replacing any value already held
        /// under that name, so every later request from that client sends them, not only this
        /// one. A null or empty dictionary adds nothing. Add
        /// throws InvalidOperationException for content header names such as Content-Type, so that
        /// header has to be set through HttpClientExtraInfo.ContentType instead.
        /// </summary>
        private static void AddHeaders(HttpClient httpClient, Dictionary<string,string> headers)
        {
            if (headers != null && headers.Count > 0)
            {
                foreach (var keyValue in headers)
                {
                    httpClient.DefaultRequestHeaders.Remove(keyValue.Key);
                    httpClient.DefaultRequestHeaders.Add(keyValue.Key, keyValue.Value);
                }
            }
        }
        /// <summary>
        /// Replaces the client's default Authorization with "Bearer &lt;token&gt;" or "Basic
        /// &lt;token&gt;"; for example, a header built from "a" and "b" yields "Basic YTpi". A null
        /// header or a blank token leaves whatever Authorization the client already has.
        /// </summary>
        private static void SetBearerToken(HttpClient httpClient, AuthenicationHeader authInfo)
        {
            if (authInfo != null)
            {
                if (!String.IsNullOrWhiteSpace(authInfo.Token))
                {
                    if (authInfo.IsBearer)
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authInfo.Token);
                    else
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authInfo.Token);
                }

            }
        }
        private static HttpContent GetHttpContent<TValue>(MediaTypes mediaType, TValue value)
        {
            // This empty text body is what comes back when mediaType matches none of the four
            // cases below; each case replaces it.
            HttpContent httpContent = new StringContent("");

            switch (mediaType)
            {
                // Json and Xml both go through GetStringContent and differ only in the media type
                // passed to it.
                case MediaTypes.Json:
                    httpContent = GetStringContent(value, Constants.MediaTypeAppJson);
                        break;
                // Multipart and URL-encoded bodies are both built by reflecting over the public
                // properties of value.
                case MediaTypes.MultipartForm:
                    httpContent = GetMultipartFormDataContent(value);
                        break;
                case MediaTypes.FormUrlEncoded:
                    httpContent = GetFormUrlEncodedContent(value);
                        break;
                // For Xml, a string value is sent exactly as written. Any other value is
                // serialized with JsonSerializer, so the body is JSON text labelled
                // application/xml.
                case MediaTypes.Xml:
                    httpContent = GetStringContent(value, Constants.MediaTypeAppXml);
                        break;
            }
            return httpContent;
        }
        /// <summary>
        ///     Creates a FormURLEncodedContent instance using the type object passed in
        /// </summary>
        /// <typeparam name="TValue">The type parm passe in</typeparam>
        /// <param name="value">The type object use to extract the values to FormURLEncodedContent instance</param>
        /// <returns>The new FormURLEncodedContent instance</returns>
        private static FormUrlEncodedContent GetFormUrlEncodedContent<TValue>(TValue value)
        {
            Dictionary<string, string> keyValuePairs= new Dictionary<string, string>();
            if (value != null)
            {
                // Properties are read from the runtime type, not from TValue, so an object passed
                // as a base type also sends its derived type's public properties.
                var properties = value.GetType().GetProperties();
                foreach (var propertyInfo in properties)
                {
                    var propertyValueObj = propertyInfo.GetValue(value);
                    // Null values, and values whose ToString is blank, are left out; new { Name =
                    // "x", Age = 5, Note = " " } becomes Name=x&Age=5. ToString uses the current
                    // culture, so a decimal 1.5 may be sent as "1,5".
                    if (propertyValueObj != null)
                    {
                        var propertyValue = propertyValueObj.ToString();
                        if(!String.IsNullOrWhiteSpace(propertyValue))
                            keyValuePairs.Add(propertyInfo.Name, propertyValue);
                    }
                    
                }
            }
            // FormUrlEncodedContent encodes the keys and values and labels the body
            // application/x-www-form-urlencoded. A null value object gives an empty form.
            var formUrlEncodedContent= new FormUrlEncodedContent(keyValuePairs);
            // Setting CharSet to empty keeps the Content-Type as the bare form media type with no
            // charset parameter.
            formUrlEncodedContent.Headers.ContentType.CharSet = "";
            return formUrlEncodedContent;
        }
        /// <summary>
        /// Creates a MultipartFormDataContent instance using the type object passed in
        /// </summary>
        /// <typeparam name="TValue">The type parm passe in</typeparam>
        /// <param name="value">The type object use to extract the values to MultipartFormDataContent instance</param>
        /// <returns>The new MultipartFormDataContent instance</returns>
        private static MultipartFormDataContent GetMultipartFormDataContent<TValue>(TValue value)
        {
            MultipartFormDataContent multipartFormDataContent = new MultipartFormDataContent();
            if (value != null)
            {
                var properties = value.GetType().GetProperties();
                foreach (var propertyInfo in properties)
                {
                    // Each non-blank property becomes its own text part named after the property.
                    // Parts are StringContent, so each part carries its own text/plain
                    // Content-Type.
                    var propertyValueObj = propertyInfo.GetValue(value);
                    if (propertyValueObj != null)
                    {
                        var propertyValue = propertyValueObj.ToString();
                        if (!string.IsNullOrWhiteSpace(propertyValue))
                            multipartFormDataContent.Add(new StringContent(propertyValue), propertyInfo.Name);
                    }
                        
                }

                

            }
            // Only the outer multipart header is changed here; its boundary parameter stays, and
            // the server needs it to split the parts.
            multipartFormDataContent.Headers.ContentType.CharSet = "";
            return multipartFormDataContent;

        }
        /// <summary>
        /// Abstraction used to create joson and XMl StringContext instances
        /// </summary>
        /// <param name="mediaType">The type of StringContent to create. JSON/XML</param>
        private static StringContent GetStringContent<TValue>(TValue value, string mediaType = Constants.MediaTypeAppJson)
        {
            // A string value is sent unchanged. Everything else is serialized with default
            // JsonSerializer options, so property names keep their .NET casing, such as
            // {"Name":"x"}. A null value serializes to "null".
            string jsonInString = "";
            if(value is string )
                jsonInString = value.ToString();
            else
                jsonInString = JsonSerializer.Serialize<TValue>(value);
            // Encoding.UTF8 together with mediaType gives a header such as "application/json;
            // charset=utf-8". The next line then drops the charset, so only the bare media type is
            // sent.
            var stringContent= new StringContent(jsonInString, Encoding.UTF8, mediaType);
            stringContent.Headers.ContentType.CharSet = "";
            return stringContent;
        }
        private  static bool TryParse<TResult>(HttpResponseMessage response,bool checkResponseStatus,out TResult t)
        {
            t = default(TResult);

            // This check comes first, so such a TResult receives the response whatever its status
            // and whatever checkResponseStatus says.
            if (typeof(TResult).IsAssignableFrom(typeof(HttpResponseMessage)))
            {
                // The caller's using block disposes response, so a new message takes over its
                // status, headers and content, which the caller can still read.
                var result = new HttpResponseMessage(response.StatusCode) { Version = response.Version,
                    ReasonPhrase = response.ReasonPhrase, RequestMessage = response.RequestMessage, Content = response.Content };
                foreach (var header in response.Headers)
                    result.Headers.TryAddWithoutValidation(header.Key, header.Value);
                response.Content = null;
                t = (TResult)Convert.ChangeType(result, typeof(TResult));

                return true;

            }
            else if(!checkResponseStatus || response.IsSuccessStatusCode)
            {
                // The body is read synchronously by blocking on Result.
                string responseBody = response.Content.ReadAsStringAsync().Result;
                // A string target gets the reply text verbatim, with no JSON parsing; a body of
                // "ok" returns "ok".
                if (typeof(TResult).Name == "String")
                {

                    t = (TResult)Convert.ChangeType(responseBody, typeof(TResult));
                }
                else
                {
                    // Deserialization uses default options, so JSON property names must match .NET
                    // property names case-sensitively. An empty body, such as that of a 204, leaves
                    // the default value. A non-JSON body makes Deserialize throw JsonException,
                    // which reaches the caller instead of a false result.
                    if (responseBody.Length > 0)
                        t = JsonSerializer.Deserialize<TResult>(responseBody);
                }
                return true;
            }
            else
                return false;
                    
        }
        /// <summary>
        /// Media type strings. GetStringContent takes MediaTypeAppJson as the default for its
        /// mediaType parameter.
        /// </summary>
        class Constants
        {
            public const string MediaTypeAppJson = "application/json";
            public const string MediaTypeAppXml = "application/xml";
            public const string MediaTypeAppMultipartForm = "multipart/form-data";
            public const string MediaTypeAppFormUrlEncoded = "application/x-www-form-urlencoded";
        }


        #endregion PrivateMethods
    }
}
