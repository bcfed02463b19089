/*
 * One test for each job of HttpClientExtension, called as a user's code would, against a
 * RecordingHandler instead of a server.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace ALVOVIA.HttpExtensions.Tests
{
    /// <summary>
    /// Note and Tag exist to show what each encoding does with a whitespace-only string and a null:
    /// JSON keeps both, the form encodings drop both.
    /// </summary>
    public class Item
    {
        public string Name { get; set; }
        public int Age { get; set; }
        public string Note { get; set; }
        public string Tag { get; set; }
    }

    public class HttpClientExtensionTests
    {
        const string Url = "http://test/items/1";

        /// <summary>
        /// Each test gets its own client and handler, and since the handler keeps only the last
        /// request, assertions must follow the call they check.
        /// </summary>
        static (HttpClient, RecordingHandler) Client(HttpStatusCode status = HttpStatusCode.OK, string reply = "")
        {
            var handler = new RecordingHandler { Status = status, Reply = reply };
            return (new HttpClient(handler), handler);
        }

        [Fact]
        public async Task GetAsync_TurnsTheReplyIntoTResult()
        {
            var (client, handler) = Client(reply: "{\"Name\":\"x\",\"Age\":5}");

            var item = await client.GetAsync<Item>(Url);

            Assert.Equal(("x", 5), (item.Name, item.Age));
            Assert.Equal((HttpMethod.Get, Url), (handler.Method, handler.Uri.ToString()));
            // With string as TResult the body is handed back exactly as received, not parsed as
            // JSON.
            Assert.Equal("{\"Name\":\"x\",\"Age\":5}", await client.GetAsync<string>(Url));
        }

        [Fact]
        public async Task GetAsync_FailedStatus_ParsedWhenUnchecked_AndHandedOnAsResponse()
        {
            var (client, _) = Client(HttpStatusCode.NotFound, "{\"Name\":\"missing\"}");

            // Turning checkResponseStatus off lets a 404 reply still be parsed into Item instead
            // of throwing.
            Assert.Equal("missing", (await client.GetAsync<Item>(Url, checkResponseStatus: false)).Name);
            // Asking for HttpResponseMessage itself skips the throw even with the default status
            // check, and the content stays readable afterwards.
            var response = await client.GetAsync<HttpResponseMessage>(Url);
            Assert.Equal((HttpStatusCode.NotFound, "{\"Name\":\"missing\"}"), (response.StatusCode, await response.Content.ReadAsStringAsync()));
        }

        [Fact]
        public async Task FailedStatus_ThrowsHttpRequestExceptionWithTheReplyBody()
        {
            var (client, _) = Client(HttpStatusCode.InternalServerError, "boom");
            // The list holds every overload, with and without a result type, so each one is held
            // to the same failure rule.
            var calls = new Func<Task>[]
            {
                () => client.GetAsync<string>(Url),
                () => client.PostAsync<string, Item>(Url, new Item()),
                () => client.PostAsync<string>(Url, new StringContent("raw")),
                () => client.PostAsync<string>(Url),
                () => client.PutAsync<string, Item>(Url, new Item()),
                () => client.PostAsync(Url, new Item()),
                () => client.PutAsync(Url, new Item()),
                () => client.DeleteAsync<string>(Url),
                () => client.DeleteAsync(Url, new HttpClientExtraInfo()),
            };

            foreach (var call in calls)
                Assert.Equal("boom", (await Assert.ThrowsAsync<HttpRequestException>(call)).Message);
        }

        [Fact]
        public async Task PostAsync_EncodesTheValueByMediaType()
        {
            var (client, handler) = Client(reply: "{\"Name\":\"ok\"}");
            var value = new Item { Name = "x", Age = 5, Note = " " };

            // JSON is the default media type and writes all four properties, with Tag as null and
            // Note kept as " ".
            Assert.Equal("ok", (await client.PostAsync<Item, Item>(Url, value)).Name);
            Assert.Equal((HttpMethod.Post, "{\"Name\":\"x\",\"Age\":5,\"Note\":\" \",\"Tag\":null}", "application/json"),
                (handler.Method, handler.Body, handler.ContentType));

            await client.PostAsync<string, Item>(Url, value, MediaTypes.FormUrlEncoded);
            // Form encoding leaves out Note (whitespace only) and Tag (null), and lists the rest
            // in declaration order.
            Assert.Equal(("Name=x&Age=5", "application/x-www-form-urlencoded"), (handler.Body, handler.ContentType));

            await client.PostAsync<string, Item>(Url, value, MediaTypes.MultipartForm);
            Assert.StartsWith("multipart/form-data; boundary=", handler.ContentType);
            // Splitting on the part header gives three pieces only when there are exactly two
            // parts, Name and Age, so Note and Tag are dropped here too.
            Assert.Equal(3, handler.Body.Split("Content-Disposition").Length);
            Assert.Contains("name=Name\r\n\r\nx\r\n", handler.Body);
            Assert.Contains("name=Age\r\n\r\n5\r\n", handler.Body);

            // For Xml a string value goes out as is rather than being serialized.
            await client.PostAsync<string, string>(Url, "<a>1</a>", MediaTypes.Xml);
            Assert.Equal(("<a>1</a>", "application/xml"), (handler.Body, handler.ContentType));

            // A ContentType in extraInfo replaces the header only; the body is still JSON.
            await client.PostAsync<string, Item>(Url, value, extraInfo: new HttpClientExtraInfo { ContentType = "text/plain" });
            Assert.Equal(("{\"Name\":\"x\",\"Age\":5,\"Note\":\" \",\"Tag\":null}", "text/plain"), (handler.Body, handler.ContentType));
        }

        [Fact]
        public async Task PostAsync_SendsTheCallersContent()
        {
            var (client, handler) = Client(reply: "{\"Name\":\"ok\"}");

            var item = await client.PostAsync<Item>(Url, new StringContent("a,b", Encoding.UTF8, "text/csv"));

            Assert.Equal("ok", item.Name);
            // The caller's content is sent unchanged, including the charset StringContent added.
            Assert.Equal((HttpMethod.Post, "a,b", "text/csv; charset=utf-8"), (handler.Method, handler.Body, handler.ContentType));
        }

        [Fact]
        public async Task PostAsync_WithNoValue_SendsAnEmptyBody()
        {
            var (client, handler) = Client(reply: "done");

            Assert.Equal("done", await client.PostAsync<string>(Url));
            // The body reads as an empty string, not null, so a content object is still sent; the
            // handler records null only when there is none.
            Assert.Equal((HttpMethod.Post, ""), (handler.Method, handler.Body));
        }

        [Fact]
        public async Task PutAsync_SendsTheValue_AndTurnsTheReplyIntoTResult()
        {
            var (client, handler) = Client(reply: "{\"Name\":\"ok\"}");

            var item = await client.PutAsync<Item, Item>(Url, new Item { Name = "x" }, MediaTypes.FormUrlEncoded);

            Assert.Equal("ok", item.Name);
            // Age 0 is still written, since only null and whitespace-only strings are left out.
            Assert.Equal((HttpMethod.Put, "Name=x&Age=0"), (handler.Method, handler.Body));
        }

        [Fact]
        public async Task PostAsync_WithNoResult_EndsQuietlyOnSuccess()
        {
            // A non-JSON reply with a success status must not break the overload that returns no
            // result, because it never parses the body.
            var (client, handler) = Client(HttpStatusCode.Created, "not json");

            await client.PostAsync(Url, new Item { Name = "x" }, MediaTypes.FormUrlEncoded);

            Assert.Equal((HttpMethod.Post, "Name=x&Age=0"), (handler.Method, handler.Body));
        }

        [Fact]
        public async Task PutAsync_WithNoResult_EndsQuietlyOnSuccess()
        {
            var (client, handler) = Client(HttpStatusCode.NoContent);

            await client.PutAsync(Url, "<a>1</a>", MediaTypes.Xml);

            Assert.Equal((HttpMethod.Put, "<a>1</a>", "application/xml"), (handler.Method, handler.Body, handler.ContentType));
        }

        [Fact]
        public async Task DeleteAsync_TurnsTheReplyIntoTResult()
        {
            var (client, handler) = Client(reply: "{\"Name\":\"gone\"}");

            Assert.Equal("gone", (await client.DeleteAsync<Item>(Url)).Name);
            Assert.Equal((HttpMethod.Delete, Url), (handler.Method, handler.Uri.ToString()));
        }

        [Fact]
        public async Task DeleteAsync_WithNoResult_EndsQuietlyOnSuccess()
        {
            var (client, handler) = Client(HttpStatusCode.NoContent);

            await client.DeleteAsync(Url, new HttpClientExtraInfo { Headers = new Dictionary<string, string> { ["X-Why"] = "old" } });

            // Headers from extraInfo are applied to DELETE as well.
            Assert.Equal((HttpMethod.Delete, "old"), (handler.Method, handler.Headers["X-Why"]));
        }

        [Fact]
        public async Task Credentials_AndHeaders_StayOnTheClientDefaults()
        {
            var (client, handler) = Client();

            await client.GetAsync<string>(Url, new HttpClientExtraInfo
            {
                Headers = new Dictionary<string, string> { ["X-Extra"] = "1" },
                Authenication = new AuthenicationHeader("tok"),
            });
            // A single-argument AuthenicationHeader produces the Bearer scheme.
            Assert.Equal(("Bearer tok", "1"), (handler.Headers["Authorization"], handler.Headers["X-Extra"]));

            await client.GetAsync<string>(Url, new HttpClientExtraInfo
            {
                Headers = new Dictionary<string, string> { ["X-Extra"] = "1" },
                Authenication = new AuthenicationHeader(" "),
            });
            // A whitespace-only token is not applied, so the Authorization value from the previous
            // call on this client is still sent.
            Assert.Equal(("Bearer tok", "1"), (handler.Headers["Authorization"], handler.Headers["X-Extra"]));

            // Passing false as the second argument switches to the Basic scheme with the token
            // sent as given.
            await client.GetAsync<string>(Url, new HttpClientExtraInfo { Authenication = new AuthenicationHeader("tok", false) });
            Assert.Equal("Basic tok", handler.Headers["Authorization"]);

            // A user name and password pair is base64-encoded by the library into this fixed
            // value.
            await client.GetAsync<string>(Url, new HttpClientExtraInfo { Authenication = new AuthenicationHeader("a", "b") });
            Assert.Equal("Basic YTpi", handler.Headers["Authorization"]);

            // A non-ASCII user name pins down which byte encoding is used before base64.
            await client.GetAsync<string>(Url, new HttpClientExtraInfo { Authenication = new AuthenicationHeader("é", "b") });
            Assert.Equal("Basic w6k6Yg==", handler.Headers["Authorization"]);
        }
    }
}
