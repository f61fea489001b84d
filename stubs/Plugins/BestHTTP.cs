// Stand-in for BestHTTP: HTTPRequest sent with System.Net.Http in the background; the callback runs on the engine's main loop (null response on failure).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace BestHTTP
{
    /// <summary>
    /// Only Post is defined in this stub, while BestHTTP's HTTPMethods also has Get, Head, Put,
    /// Delete, Patch and others.
    /// </summary>
    public enum HTTPMethods
    {
        Post
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// This stub's response carries only the body text, while BestHTTP's HTTPResponse also exposes
    /// the status code, headers and raw data bytes.
    /// </summary>
    public class HTTPResponse
    {
        private readonly string dataAsText;

        internal HTTPResponse(string dataAsText)
        {
            this.dataAsText = dataAsText;
        }

        public string DataAsText { get { return dataAsText; } }
    }

    public class HTTPRequest
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        private readonly Uri uri;
        private readonly HTTPMethods method;
        private readonly OnRequestFinishedDelegate callback;
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.method = methodType;
            this.callback = callback;
        }

        public byte[] RawData { get; set; }

        public void SetHeader(string name, string value)
        {
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public HTTPRequest Send()
        {
            PluginRunner.Ensure();
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), uri);
            message.Content = new ByteArrayContent(RawData ?? new byte[0]);
            foreach (KeyValuePair<string, string> h in headers)
            {
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                else
                    message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    using (HttpResponseMessage reply = await client.SendAsync(message))
                        response = new HTTPResponse(await reply.Content.ReadAsStringAsync());
                }
                catch (Exception)
                {
                    response = null;
                }
                finally
                {
                    message.Dispose();
                }
                PluginRunner.LaterFromThread(() =>
                {
                    if (callback != null)
                        callback(this, response);
                });
            });
            return this;
        }
    }
}
