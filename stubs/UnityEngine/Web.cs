// Stand-in for the Unity engine's web classes (WWW, WWWForm, UnityWebRequest) and scene loading.
// Requests are real HTTP through .NET's HttpClient, which takes its proxy from http_proxy; a URL
// with no scheme is taken as http://, as the engine does.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal class WebOp
    {
        static HttpClient client;

        Task task;
        public int status;
        public bool networkError;
        public string error, text = "";
        public byte[] bytes;

        public bool isDone => task.IsCompleted;

        public static WebOp Send(HttpMethod method, string url, WWWForm form)
        {
            client ??= new HttpClient();
            var op = new WebOp();
            op.task = Task.Run(async () =>
            {
                try
                {
                    var req = new HttpRequestMessage(method, url.Contains("://") ? url : "http://" + url);
                    if (form != null) req.Content = new FormUrlEncodedContent(form.fields);
                    HttpResponseMessage resp = await client.SendAsync(req);
                    op.bytes = await resp.Content.ReadAsByteArrayAsync();
                    op.text = Encoding.UTF8.GetString(op.bytes);
                    op.status = (int)resp.StatusCode;
                    if (op.status >= 400) op.error = "HTTP/1.1 " + op.status + " " + resp.ReasonPhrase;
                }
                catch (Exception e)
                {
                    op.networkError = true;
                    op.error = e.Message;
                }
            });
            Engine.web.Add(op);
            return op;
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    /// <summary>A GET that a coroutine can wait for.</summary>
    public class WWW : YieldInstruction, IDisposable
    {
        readonly WebOp op;

        public WWW(string url)
        {
            op = WebOp.Send(HttpMethod.Get, url ?? "", null);
        }

        public bool isDone => op.isDone;
        public string error => op.error;
        public string text => op.text;
        public Texture2D texture => Texture2D.FromPng(op.bytes);

        public void Dispose() => op.bytes = null;
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal WebOp op;

        public override bool isDone => op.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        readonly HttpMethod method;
        readonly string url;
        readonly WWWForm form;
        WebOp op;

        UnityWebRequest(HttpMethod method, string url, WWWForm form)
        {
            this.method = method;
            this.url = url;
            this.form = form;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(HttpMethod.Get, uri, null);
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(HttpMethod.Post, uri, formData);

        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation { op = op = WebOp.Send(method, url, form) };

        public bool isHttpError => op.status >= 400;
        public bool isNetworkError => op.networkError;
        public string error => op.error;
        public DownloadHandler downloadHandler => new DownloadHandler { text = op.text };

        /// <summary>
        /// Spaces become %20 here, while Unity's EscapeURL writes them as +.
        /// </summary>
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);

        /// <summary>Drops the answer; the request can't be read after this.</summary>
        public void Dispose() => op = null;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host's part: builds the named scene.</summary>
        public static Action<string> builder;

        internal static AsyncOperation pending;
        static string pendingName;

        /// <summary>The load happens at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pendingName = sceneName;
            return pending = new AsyncOperation();
        }

        internal static bool Ready => pending != null && pending.allowSceneActivation;

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, then has the host build the scene.</summary>
        internal static void Process()
        {
            if (!Ready) return;
            AsyncOperation op = pending;
            pending = null;
            Debug.Log("LoadScene " + pendingName);
            Engine.UnloadScene();
            Engine.Build(() => builder(pendingName));
            op.done = true;
        }
    }
}
