// Stand-in for Unity's UnityWebRequest : real HTTP through HttpClient; with the setting GAME_SERVER_URL every request goes to that base address (path and query kept).
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Unity's Result also has DataProcessingError, which this stub lacks, so every failure
        /// that is not an HTTP status ends here as ConnectionError.
        /// </summary>
        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3        }

        public const string kHttpVerbGET = "GET";

        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        static int inFlight;

        // Host-only: requests sent and not answered yet (the start's simulated time waits for them).
        public static int InFlight
        {
            get { return Volatile.Read(ref inFlight); }
        }

        readonly System.Collections.Generic.Dictionary<string, string> headers = new System.Collections.Generic.Dictionary<string, string>();
        UnityWebRequestAsyncOperation operation;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest()
        {
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public void SetRequestHeader(string name, string value)
        {
            // Any name and value are stored and later sent as given, where Unity rejects invalid
            // names and system-set headers such as Content-Length; a second call with the same
            // name replaces the first value.
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; it cannot be sent again.");
            }
            operation = new UnityWebRequestAsyncOperation(this);
            // Completion is handed back to the frame loop's context, as Unity finishes requests on the main thread.
            SynchronizationContext context = SynchronizationContext.Current;
            Interlocked.Increment(ref inFlight);
            Task.Run(Send).ContinueWith(_ =>
            {
                if (context != null)
                {
                    context.Post(state => operation.Complete(), null);
                }
                else
                {
                    operation.Complete();
                }
                // Lowered once the completion has run, or is queued for the frame loop's next frame.
                Interlocked.Decrement(ref inFlight);
            });
            return operation;
        }

        // The address the code names, or the same path and query on GAME_SERVER_URL when that is set.
        internal static Uri Target(string address)
        {
            var uri = new Uri(address, UriKind.Absolute);
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server))
            {
                return uri;
            }
            var baseUri = new Uri(server, UriKind.Absolute);
            return new UriBuilder(uri) { Scheme = baseUri.Scheme, Host = baseUri.Host, Port = baseUri.Port }.Uri;
        }

        async Task Send()
        {
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(method), Target(url)))
                using (var cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource())
                {
                    string contentType = null;
                    if (uploadHandler != null && uploadHandler.data != null)
                    {
                        message.Content = new ByteArrayContent(uploadHandler.data);
                        contentType = uploadHandler.contentType;
                    }
                    foreach (var header in headers)
                    {
                        if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            contentType = header.Value;
                        }
                        else
                        {
                            message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    if (message.Content != null && contentType != null)
                    {
                        message.Content.Headers.Remove("Content-Type");
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    try
                    {
                        using (HttpResponseMessage response = await client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                        {
                            byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                            responseCode = (long)response.StatusCode;
                            downloadHandler?.Receive(body);
                            if (response.IsSuccessStatusCode)
                            {
                                result = Result.Success;
                            }
                            else
                            {
                                result = Result.ProtocolError;
                                error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        Fail("Request timeout");
                    }
                }
            }
            catch (Exception e)
            {
                // The error text is the message of the innermost .NET exception, from a failed
                // name lookup or a malformed address for instance, not Unity's own wording.
                Fail(e.GetBaseException().Message);
            }
        }

        void Fail(string message)
        {
            result = Result.ConnectionError;
            error = message;
        }

        public void Dispose()
        {
            uploadHandler?.Dispose();
            downloadHandler?.Dispose();
        }
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }
    }

    public partial class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }

        public void Dispose()
        {
        }
    }

    public partial class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public partial class DownloadHandler : IDisposable
    {
        public byte[] data { get; protected set; }

        /// <summary>
        /// Bytes are always decoded as UTF-8, where Unity's handler follows a charset named in the
        /// response's Content-Type.
        /// </summary>
        public string text => data != null ? Encoding.UTF8.GetString(data) : "";

        internal virtual void Receive(byte[] body)
        {
            data = body;
        }

        public void Dispose()
        {
        }
    }

    public partial class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
