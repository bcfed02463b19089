/*
 * Calls an echo server (httpbin) through the library's IHttpClientFactory extension methods and
 * prints each reply, which tells what the server received. The first argument is the server's
 * base address, http://127.0.0.1:5080 when none is given.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace ALVOVIA.HttpExtensions.Example
{
    public class Item
    {
        public string Name { get; set; }
        public int Age { get; set; }
    }

    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var baseAddress = (args.Length > 0 ? args[0] : "http://127.0.0.1:5080").TrimEnd('/');
            // A bare service collection with AddHttpClient is enough to get the default factory,
            // and every call below passes this factory rather than a client.
            var factory = new ServiceCollection().AddHttpClient().BuildServiceProvider()
                .GetRequiredService<IHttpClientFactory>();
            var item = new Item { Name = "x", Age = 5 };

            // With string as the result type, the raw reply body comes back unparsed, so the
            // echoed request is printed as the server wrote it.
            Print("GET /get with X-Example and a Bearer token", await factory.GetAsync<string>(baseAddress + "/get",
                new HttpClientExtraInfo
                {
                    Headers = new Dictionary<string, string> { ["X-Example"] = "1" },
                    Authenication = new AuthenicationHeader("example-token"),
                }));
            // Going over every value of MediaTypes sends one POST per encoding, so a media type
            // added to the enum is shown here without changing this loop.
            foreach (MediaTypes mediaType in Enum.GetValues(typeof(MediaTypes)))
                Print($"POST /post as {mediaType}", await factory.PostAsync<string, Item>(baseAddress + "/post", item, mediaType));
            Print("PUT /put", await factory.PutAsync<string, Item>(baseAddress + "/put", item));
            Print("DELETE /delete", await factory.DeleteAsync<string>(baseAddress + "/delete"));
            // The two-argument AuthenicationHeader supplies a user name and password, which this
            // endpoint compares against the a and b in its path.
            Print("GET /basic-auth/a/b as a:b", await factory.GetAsync<string>(baseAddress + "/basic-auth/a/b",
                new HttpClientExtraInfo { Authenication = new AuthenicationHeader("a", "b") }));
            try
            {
                // A failed status makes the call throw before any result exists, so nothing is
                // printed on this line's path.
                await factory.GetAsync<string>(baseAddress + "/status/404");
            }
            catch (HttpRequestException e)
            {
                // The exception message carries the reply body, as the library's tests also
                // assert.
                Print("GET /status/404 threw HttpRequestException, whose message is the reply body", $"\"{e.Message}\"");
            }
        }

        static void Print(string call, string reply)
        {
            Console.WriteLine($"== {call}");
            Console.WriteLine(reply);
        }
    }
}
