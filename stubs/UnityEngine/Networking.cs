// Stand-in for UnityEngine.Networking: UnityWebRequest really sent through HttpClient, download handlers, multimedia and asset-bundle requests.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// A request built from a URL, a method and its handlers is sent once, through a shared
    /// HttpClient, on a worker task. Run reads the whole body and hands it to the download handler.
    /// Finish then records the result, code, headers and byte count and marks the operation done.
    /// The audio and asset-bundle factories only pair a GET with the matching handler.
    /// </summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] payload;

        public string contentType;
        public byte[] data { get { return payload; } }

        public virtual void Dispose()
        {
        }
    }

    public class DownloadHandler : IDisposable
    {
        private byte[] received;

        public bool isDone { get; private set; }
        public string error { get; internal set; }

        /// <summary>Takes the whole body once it has arrived; returns false if it cannot be used.</summary>
        internal bool Complete(byte[] body, string url)
        {
            received = body;
            bool ok = ProcessData(body, url);
            isDone = true;
            return ok;
        }

        protected virtual bool ProcessData(byte[] body, string url)
        {
            return true;
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>Builds a clip from the body: WAV headers give its length; other formats are not decoded (length 0).</summary>
    public class DownloadHandlerAudioClip : DownloadHandler
    {
        private readonly AudioType audioType;

        public AudioClip audioClip { get; private set; }
        public bool streamAudio;

        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
            this.audioType = audioType;
        }

        protected override bool ProcessData(byte[] body, string url)
        {
            int samples = 0, channels = 1, frequency = 44100;
            if (audioType == AudioType.WAV && !ReadWav(body, ref samples, ref channels, ref frequency))
            {
                error = "Error: Cannot create FMOD::Sound instance for clip \"" + url + "\" (FMOD error: Unsupported file or audio format. )";
                return false;
            }
            // The clip takes only the length, channel count and rate read from a WAV header, and
            // no samples from the body are ever passed to it, whereas Unity decodes the audio
            // data.
            audioClip = AudioClip.Create("", samples, channels, frequency, streamAudio);
            return true;
        }

        private static bool ReadWav(byte[] b, ref int samples, ref int channels, ref int frequency)
        {
            if (b == null || b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
            {
                return false;
            }
            int pos = 12;
            int bitsPerSample = 16;
            bool haveFormat = false;
            while (pos + 8 <= b.Length)
            {
                string id = Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                int body = pos + 8;
                if (id == "fmt " && body + 16 <= b.Length)
                {
                    channels = Math.Max(1, (int)BitConverter.ToInt16(b, body + 2));
                    frequency = BitConverter.ToInt32(b, body + 4);
                    bitsPerSample = Math.Max(8, (int)BitConverter.ToInt16(b, body + 14));
                    haveFormat = true;
                }
                else if (id == "data" && haveFormat)
                {
                    int dataSize = Math.Min(size, b.Length - body);
                    samples = dataSize / (channels * (bitsPerSample / 8));
                    return true;
                }
                pos = body + size + (size & 1);
            }
            return false;
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            DownloadHandlerAudioClip handler = www.downloadHandler as DownloadHandlerAudioClip;
            if (handler == null)
            {
                throw new InvalidOperationException("The UnityWebRequest does not have a DownloadHandlerAudioClip");
            }
            return handler.audioClip;
        }
    }

    /// <summary>The Unity asset-bundle format cannot be read here, so any body is a data-processing error.</summary>
    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        public AssetBundle assetBundle { get; private set; }

        public DownloadHandlerAssetBundle(string url, uint crc)
        {
        }

        protected override bool ProcessData(byte[] body, string url)
        {
            // Unity's binary bundle format is not readable by the stand-in.
            assetBundle = null;
            error = "Failed to decompress data for the AssetBundle '" + url + "'.";
            return false;
        }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            DownloadHandlerAssetBundle handler = www.downloadHandler as DownloadHandlerAssetBundle;
            if (handler == null)
            {
                throw new InvalidOperationException("The UnityWebRequest does not have a DownloadHandlerAssetBundle");
            }
            return handler.assetBundle;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
            DataProcessingError = 4
        }

        public const string kHttpVerbGET = "GET";

        private static readonly HttpClient client = new HttpClient();

        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        private Dictionary<string, string> responseHeaders;
        private CancellationTokenSource cancel;
        private UnityWebRequestAsyncOperation operation;
        private volatile bool done;
        private bool sent;

        public string url;
        public string method = kHttpVerbGET;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;
        /// <summary>Seconds; 0 means no limit.</summary>
        public int timeout;
        public bool disposeDownloadHandlerOnDispose = true;
        public bool disposeUploadHandlerOnDispose = true;

        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; } = -1;
        public bool isDone { get { return done; } }
        /// <summary>
        /// This stays 0 while the request is in flight and jumps to 1 at the end, whereas Unity
        /// reports the fraction of the body received so far.
        /// </summary>
        public float downloadProgress { get { return done ? 1f : (sent ? 0f : -1f); } }
        public ulong downloadedBytes { get; private set; }

        public UnityWebRequest()
        {
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
            : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        /// <summary>Starts the request on a worker; isDone and the operation turn true when it has finished.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            }
            sent = true;
            operation = new UnityWebRequestAsyncOperation();
            operation.webRequest = this;
            cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            HttpRequestMessage message;
            try
            {
                message = BuildMessage();
            }
            catch (Exception e) when (e is UriFormatException || e is ArgumentException || e is InvalidOperationException)
            {
                Finish(Result.ConnectionError, "Cannot resolve destination host", -1, null, null);
                return operation;
            }
            // Run and Finish execute on a thread-pool thread, unlike Unity, which completes
            // requests on the main thread, so result, error and isDone can change in the middle of
            // a frame.
            Task.Run(() => Run(message, cancel.Token));
            return operation;
        }

        private HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), new Uri(url));
            string contentType = null;
            foreach (KeyValuePair<string, string> kv in requestHeaders)
            {
                if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    contentType = kv.Value;
                }
                else
                {
                    message.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                }
            }
            if (uploadHandler != null && uploadHandler.data != null)
            {
                ByteArrayContent content = new ByteArrayContent(uploadHandler.data);
                string type = contentType ?? uploadHandler.contentType ?? "application/octet-stream";
                content.Headers.TryAddWithoutValidation("Content-Type", type);
                message.Content = content;
            }
            return message;
        }

        private async Task Run(HttpRequestMessage message, CancellationToken token)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(message, token).ConfigureAwait(false))
                {
                    // The body is read in full before the handler sees any of it, so nothing
                    // reaches the handler progressively as it does in Unity.
                    byte[] body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                    {
                        headers[h.Key] = string.Join(", ", h.Value);
                    }
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                    {
                        headers[h.Key] = string.Join(", ", h.Value);
                    }
                    long code = (long)response.StatusCode;
                    if (code >= 400)
                    {
                        string reason = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                        // The body of an error response is still handed to the download handler.
                        if (downloadHandler != null)
                        {
                            downloadHandler.Complete(body, url);
                        }
                        Finish(Result.ProtocolError, reason, code, headers, body);
                        return;
                    }
                    if (downloadHandler != null && !downloadHandler.Complete(body, url))
                    {
                        Finish(Result.DataProcessingError, downloadHandler.error ?? "Data Processing Error", code, headers, body);
                        return;
                    }
                    Finish(Result.Success, null, code, headers, body);
                }
            }
            catch (OperationCanceledException)
            {
                Finish(Result.ConnectionError, timeout > 0 && !aborted ? "Request timeout" : "Request aborted", 0, null, null);
            }
            catch (HttpRequestException)
            {
                Finish(Result.ConnectionError, "Cannot connect to destination host", 0, null, null);
            }
            catch (Exception e)
            {
                Finish(Result.ConnectionError, e.Message, 0, null, null);
            }
            finally
            {
                message.Dispose();
            }
        }

        private bool aborted;

        private void Finish(Result r, string err, long code, Dictionary<string, string> headers, byte[] body)
        {
            result = r;
            error = err;
            responseCode = code;
            responseHeaders = headers;
            downloadedBytes = body != null ? (ulong)body.Length : 0;
            done = true;
            operation.MarkDone();
        }

        public void Abort()
        {
            if (sent && !done)
            {
                aborted = true;
                cancel.Cancel();
            }
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null)
            {
                downloadHandler.Dispose();
            }
            if (disposeUploadHandlerOnDispose && uploadHandler != null)
            {
                uploadHandler.Dispose();
            }
        }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return GetAssetBundle(uri, 0u);
        }

        public static UnityWebRequest GetAssetBundle(string uri, uint crc)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);
        }
    }
}
