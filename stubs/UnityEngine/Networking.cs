// Stand-in for Unity's networking: UnityWebRequest (a real HTTP request through HttpClient, 10 s timeout,
// waited for before anyone reads its outcome so runs stay deterministic), its download handlers, the
// texture request (no request: a blank texture), and the legacy WWW.EscapeURL and WWWForm.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request here times out after 10 s, while a UnityWebRequest's own timeout in Unity
        /// defaults to none.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private sealed class Outcome
        {
            public string text = "";
            public string error;
        }

        private readonly string requestUrl;
        private readonly string requestMethod;
        private readonly byte[] body;
        private readonly bool offline;      // texture requests: nothing is fetched
        private Task<Outcome> task;
        private Outcome outcome;
        private UnityWebRequestAsyncOperation operation;

        private UnityWebRequest(string url, string method, byte[] body, bool offline, DownloadHandler handler)
        {
            requestUrl = url;
            requestMethod = method;
            this.body = body;
            this.offline = offline;
            downloadHandler = handler;
            handler.request = this;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET", null, false, new DownloadHandler());
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST", formData == null ? new byte[0] : formData.data, false, new DownloadHandler());
        }

        internal static UnityWebRequest Offline(string uri)
        {
            return new UnityWebRequest(uri, "GET", null, true, new DownloadHandlerTexture());
        }

        public string url
        {
            get { return requestUrl; }
        }

        public string method
        {
            get { return requestMethod; }
        }

        public DownloadHandler downloadHandler { get; set; }

        public string error
        {
            get { return Wait() ? outcome.error : null; }
        }

        /// <summary>
        /// Reading this blocks until the response is in, so it is never false once the request has
        /// been sent. In Unity it returns at once and turns true in a later frame.
        /// </summary>
        public bool isDone
        {
            get { return Wait(); }
        }

        // The old name of SendWebRequest.
        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Sending a second time returns the first operation here, while Unity throws
            // InvalidOperationException when a request is sent twice.
            if (operation != null)
            {
                return operation;
            }
            operation = new UnityWebRequestAsyncOperation(this);
            task = offline ? Task.FromResult(new Outcome()) : Task.Run(() => Fetch());
            return operation;
        }

        /// <summary>
        /// This does nothing here, whereas Unity frees the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }

        // Blocks until the request has finished (the client's 10 s timeout bounds it). False if never sent.
        internal bool Wait()
        {
            if (outcome != null)
            {
                return true;
            }
            if (task == null)
            {
                return false;
            }
            if (!task.Wait(TimeSpan.FromSeconds(15)))
            {
                outcome = new Outcome { error = "Request timeout" };
            }
            else
            {
                outcome = task.Result;
            }
            return true;
        }

        internal string Text
        {
            get { return Wait() ? outcome.text : ""; }
        }

        private async Task<Outcome> Fetch()
        {
            Outcome result = new Outcome();
            try
            {
                HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(requestMethod), requestUrl);
                if (body != null)
                {
                    message.Content = new ByteArrayContent(body);
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false))
                {
                    int code = (int)response.StatusCode;
                    result.text = await response.Content.ReadAsStringAsync().ConfigureAwait(false) ?? "";
                    if (code >= 400)
                    {
                        result.error = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (TaskCanceledException)
            {
                result = new Outcome { error = "Request timeout" };
            }
            catch (HttpRequestException)
            {
                result = new Outcome { error = "Cannot connect to destination host" };
            }
            catch (Exception e)
            {
                result = new Outcome { error = e.Message };
            }
            return result;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            this.request = request;
        }

        internal override bool CheckDone()
        {
            return request.Wait();
        }
    }

    public class DownloadHandler
    {
        internal UnityWebRequest request;

        // "" until the request is sent, and when it failed without a response.
        public string text
        {
            get { return request == null ? "" : request.Text; }
        }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public static Texture2D GetContent(UnityWebRequest www)
        {
            Texture2D texture = new Texture2D(100, 100);
            texture.name = www.url;
            return texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return UnityWebRequest.Offline(uri);
        }
    }
}

namespace UnityEngine
{
    public class WWW
    {
        // Form-style escaping: spaces become "+".
        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s ?? "").Replace("%20", "+");
        }
    }

    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        // application/x-www-form-urlencoded
        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in fields)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append('&');
                    }
                    sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
