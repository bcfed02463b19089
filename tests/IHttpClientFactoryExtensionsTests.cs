/*
 * The factory calls, through the real IHttpClientFactory of Microsoft.Extensions.Http with a
 * RecordingHandler as its primary handler.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace ALVOVIA.HttpExtensions.Tests
{
    public class IHttpClientFactoryExtensionsTests
    {
        const string Url = "http://test/items/1";
        /// <summary>
        /// One handler backs every client the factory makes, so it records the last request of any
        /// call; xUnit builds a new instance of this class per test, so a Delay set in one test
        /// does not carry over.
        /// </summary>
        readonly RecordingHandler handler = new RecordingHandler { Reply = "{\"Name\":\"ok\"}" };
        readonly IHttpClientFactory factory;

        public IHttpClientFactoryExtensionsTests()
        {
            // ConfigureHttpClientDefaults applies to every client, including the unnamed default
            // one, so no request leaves the process.
            factory = new ServiceCollection().AddHttpClient()
                .ConfigureHttpClientDefaults(builder => builder.ConfigurePrimaryHttpMessageHandler(() => handler))
                .BuildServiceProvider().GetRequiredService<IHttpClientFactory>();
        }

        [Fact]
        public async Task EachCall_RunsOnANewClient()
        {
            // A client shared between calls would carry the header once per call so far.
            var extra = new HttpClientExtraInfo { Headers = new() { ["X-Call"] = "1" } };
            var value = new Item { Name = "x" };
            // Each entry pairs a call with the method and body it must send; GET and DELETE expect
            // null because they send no content.
            var calls = new (Func<Task>, HttpMethod, string)[]
            {
                (() => factory.GetAsync<Item>(Url, extra), HttpMethod.Get, null),
                (() => factory.PostAsync<Item, Item>(Url, value, MediaTypes.FormUrlEncoded, extra), HttpMethod.Post, "Name=x&Age=0"),
                (() => factory.PostAsync<Item>(Url, new StringContent("raw"), extra), HttpMethod.Post, "raw"),
                (() => factory.PostAsync<Item>(Url, extra), HttpMethod.Post, ""),
                (() => factory.PutAsync<Item, Item>(Url, value, MediaTypes.FormUrlEncoded, extra), HttpMethod.Put, "Name=x&Age=0"),
                (() => factory.PostAsync(Url, value, MediaTypes.FormUrlEncoded, extra), HttpMethod.Post, "Name=x&Age=0"),
                (() => factory.PutAsync(Url, value, MediaTypes.FormUrlEncoded, extra), HttpMethod.Put, "Name=x&Age=0"),
                (() => factory.DeleteAsync<Item>(Url, extra), HttpMethod.Delete, null),
                (() => factory.DeleteAsync(Url, extra), HttpMethod.Delete, null),
            };

            foreach (var (call, method, body) in calls)
            {
                await call();
                // The handler joins repeated header values with ", ", so anything other than "1"
                // means headers from an earlier call were still on the client.
                Assert.Equal((method, body, "1"), (handler.Method, handler.Body, handler.Headers["X-Call"]));
            }
        }

        [Fact]
        public async Task Timeout_ThatRunsOut_EndsInTaskCanceledException()
        {
            // Ten seconds is far beyond the 50 ms timeout, and the delay honours the cancellation
            // token, so the request is ended rather than waited out.
            handler.Delay = TimeSpan.FromSeconds(10);

            // The timeout is passed per call, and running out surfaces as TaskCanceledException
            // rather than HttpRequestException.
            await Assert.ThrowsAsync<TaskCanceledException>(() => factory.GetAsync<Item>(Url, timeout: TimeSpan.FromMilliseconds(50)));
        }
    }
}
