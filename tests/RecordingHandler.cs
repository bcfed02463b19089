/*
 * Answers every request with the status and body it is given, after an optional delay, and keeps
 * what the last request carried: method, URI, headers, body text and Content-Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ALVOVIA.HttpExtensions.Tests
{
    public class RecordingHandler : HttpMessageHandler
    {
        public HttpStatusCode Status { get; set; } = HttpStatusCode.OK;
        public string Reply { get; set; } = "";
        public TimeSpan Delay { get; set; } = TimeSpan.Zero;

        public HttpMethod Method { get; private set; }
        public Uri Uri { get; private set; }
        public Dictionary<string, string> Headers { get; private set; }
        public string Body { get; private set; }
        public string ContentType { get; private set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            await Task.Delay(Delay, cancellationToken);
            Method = request.Method;
            Uri = request.RequestUri;
            Headers = request.Headers.ToDictionary(h => h.Key, h => string.Join(", ", h.Value));
            Body = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
            ContentType = request.Content?.Headers.ContentType?.ToString();
            return new HttpResponseMessage(Status) { Content = new StringContent(Reply) };
        }
    }
}
