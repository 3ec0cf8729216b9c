// Stand-in for the Unity engine: UnityEngine.Networking.UnityWebRequest, DownloadHandler and
// UnityWebRequestAsyncOperation. Requests are real HTTP through .NET's HttpClient, started at once
// on a worker task (5 s timeout) and finished on the frame loop: the operation is done in the
// first frame after the answer arrives. The environment variable MATCHGAME_HOSTS
// ("host:port=host:port;...") rewrites a request's host and port before it is sent.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(5) };
        private static readonly ConcurrentQueue<UnityWebRequest> answered = new ConcurrentQueue<UnityWebRequest>();
        private static int generation;

        static UnityWebRequest()
        {
            EngineLoop.Advance += deltaTime =>
            {
                UnityWebRequest request;
                while (answered.TryDequeue(out request))
                {
                    if (request.sentIn != generation) continue;
                    request.isError = request.answerError != null;
                    request.error = request.answerError;
                    request.downloadHandler.text = request.answerText ?? string.Empty;
                    request.operation.Complete();
                }
            };
            EngineLoop.Resetting += () => { generation++; answered.Clear(); };
        }

        private readonly HttpMethod method;
        private readonly string url;
        private readonly WWWForm form;
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private UnityWebRequestAsyncOperation operation;
        private int sentIn;
        private string answerText;
        private string answerError;

        private UnityWebRequest(HttpMethod method, string url, WWWForm form)
        {
            this.method = method;
            this.url = url;
            this.form = form;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(HttpMethod.Get, uri, null); }

        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(HttpMethod.Post, uri, formData); }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        // True when the request failed to get an answer (no host, no connection, timeout); an HTTP
        // error status still counts as an answer, as in Unity.
        public bool isError { get; private set; }
        public string error { get; private set; }

        public UnityWebRequestAsyncOperation Send()
        {
            if (operation != null) return operation;
            operation = new UnityWebRequestAsyncOperation();
            sentIn = generation;
            HttpRequestMessage message = new HttpRequestMessage(method, MapHost(new Uri(url)));
            if (form != null) message.Content = new FormUrlEncodedContent(form.fields);
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.SendAsync(message, cancel.Token))
                    {
                        answerText = await response.Content.ReadAsStringAsync(cancel.Token);
                    }
                }
                catch (HttpRequestException e)
                {
                    answerError = e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host"
                        : e.HttpRequestError == HttpRequestError.ConnectionError ? "Cannot connect to destination host"
                        : e.Message;
                }
                catch (OperationCanceledException)
                {
                    answerError = cancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
                }
                catch (Exception e)
                {
                    answerError = e.Message;
                }
                answered.Enqueue(this);
            });
            return operation;
        }

        // Aborts the request if it is still under way.
        public void Dispose() { cancel.Cancel(); }

        private static Uri MapHost(Uri uri)
        {
            string hosts = Environment.GetEnvironmentVariable("MATCHGAME_HOSTS");
            if (string.IsNullOrEmpty(hosts)) return uri;
            foreach (string entry in hosts.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                string[] pair = entry.Split('=', 2);
                if (pair.Length != 2 || !string.Equals(pair[0], uri.Host + ":" + uri.Port, StringComparison.OrdinalIgnoreCase)) continue;
                string[] target = pair[1].Split(':', 2);
                UriBuilder builder = new UriBuilder(uri) { Host = target[0] };
                if (target.Length == 2) builder.Port = int.Parse(target[1]);
                return builder.Uri;
            }
            return uri;
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = string.Empty;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal void Complete() { Finish(); }
    }
}
