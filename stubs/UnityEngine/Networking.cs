// Stand-in for Unity's UnityWebRequest on HttpClient: only the members that src/ calls.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Unity's UnityWebRequest.Result also has a DataProcessingError member, which this stub
        /// omits, so no request here ever ends in that state.
        /// </summary>
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        private static readonly HttpClient client = new HttpClient();
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public readonly string url, method;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public Result result { get; private set; }
        public string error { get; private set; }

        /// <summary>A URL without a scheme gets http://, as in Unity.</summary>
        public UnityWebRequest(string url, string method)
        {
            this.url = url.Contains("://") ? url : "http://" + url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public void SetRequestHeader(string name, string value) => headers[name] = value;
        /// <summary>Releases the handlers, as Unity does.</summary>
        public void Dispose() => (uploadHandler, downloadHandler) = (null, null);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            Send(operation);
            return operation;
        }

        private async void Send(AsyncOperation operation)
        {
            try
            {
                var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null) message.Content = new ByteArrayContent(uploadHandler.data);
                foreach (var h in headers)
                    if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (var response = await client.SendAsync(message))
                {
                    downloadHandler?.Receive(await response.Content.ReadAsByteArrayAsync());
                    result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                    if (!response.IsSuccessStatusCode) error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e.GetBaseException().Message;
            }
            operation.isDone = true;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        internal virtual void Receive(byte[] bytes) => data = bytes;
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Sizes the texture from the PNG header it received.</summary>
    public class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D texture;

        internal override void Receive(byte[] bytes)
        {
            base.Receive(bytes);
            // Only the width and height are read, as big-endian integers at bytes 16 and 20 of the
            // PNG IHDR chunk, and no pixels are decoded, unlike Unity, which decodes the whole
            // image. Data shorter than 24 bytes leaves the texture null.
            if (bytes.Length >= 24) texture = new Texture2D(BigEndian(bytes, 16), BigEndian(bytes, 20));
        }

        private static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }
}
