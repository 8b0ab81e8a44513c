// Plain stand-in for UnityEngine.WWW and UnityEngine.WWWForm: a GET, or a POST with raw data or a
// form, sent for real (see Networking/WebTransport.cs); a coroutine yielding it waits until done.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly WebResult result;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        /// POST when postData is given, GET otherwise.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Dictionary<string, string> sent = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
            if (postData != null && !sent.ContainsKey("Content-Type")) sent["Content-Type"] = "application/x-www-form-urlencoded";
            result = WebTransport.send(postData == null ? "GET" : "POST", url, postData, sent);
        }

        public bool isDone
        {
            get { return result.done; }
        }

        public override bool keepWaiting
        {
            get { return !result.done; }
        }

        /// Null on success; the failure, or the status line for a non-2xx reply.
        public string error
        {
            get
            {
                if (!result.done) return null;
                if (result.failure != null) return result.failure;
                if (result.status < 200 || result.status > 299) return result.status + " " + result.reason;
                return null;
            }
        }

        public string text
        {
            get { return result.text; }
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        /// The fields URL-encoded (application/x-www-form-urlencoded).
        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }
    }
}
