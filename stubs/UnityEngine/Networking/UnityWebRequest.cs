// Plain stand-in for UnityEngine.Networking.UnityWebRequest and its handlers: the request is sent
// for real by SendWebRequest (see WebTransport.cs); error is set on failure or a non-2xx status;
// the download handler reads the reply once it is done.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        readonly string url;
        readonly string method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        WebResult result;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return Put(uri, Encoding.UTF8.GetBytes(bodyData));
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "PUT");
            request.uploadHandler = new UploadHandlerRaw(bodyData);
            request.downloadHandler = new DownloadHandlerBuffer();
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call gives another operation over the same reply without sending again;
            // Unity throws when a request is sent twice.
            if (result == null)
            {
                result = WebTransport.send(method, url, uploadHandler == null ? null : uploadHandler.data, headers);
                if (downloadHandler != null) downloadHandler.result = result;
            }
            return new UnityWebRequestAsyncOperation(this);
        }

        public AsyncOperation Send()
        {
            return SendWebRequest();
        }

        public bool isDone
        {
            get { return result != null && result.done; }
        }

        /// Null until done and on success; the failure, or the status line for a non-2xx reply.
        public string error
        {
            get
            {
                if (!isDone) return null;
                if (result.failure != null) return result.failure;
                if (result.status < 200 || result.status > 299) return "HTTP/1.1 " + result.status + " " + result.reason;
                return null;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            this.request = request;
        }

        internal override bool is_done()
        {
            return request.isDone;
        }
    }

    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        internal WebResult result;

        public byte[] data
        {
            get { return result != null && result.done ? result.body : null; }
        }

        public string text
        {
            get { return result == null ? "" : result.text; }
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        /// The downloaded image as a texture (see Texture2D.LoadImage), or null on failure.
        public static Texture2D GetContent(UnityWebRequest www)
        {
            DownloadHandler handler = www.downloadHandler;
            if (www.error != null || handler == null || handler.data == null) return null;
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(handler.data);
            return texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
        {
            // nonReadable is ignored, so the texture stays readable; Unity makes it non-readable
            // when the flag is true.
            UnityWebRequest request = new UnityWebRequest(uri, "GET");
            request.downloadHandler = new DownloadHandlerTexture();
            return request;
        }
    }
}
