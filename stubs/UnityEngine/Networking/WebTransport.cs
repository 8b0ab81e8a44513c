// Plain stand-in plumbing shared by WWW and UnityWebRequest: real HTTP through System.Net.Http on a
// background task. UNITY_WEB_REDIRECT ("prefix=replacement,...") rewrites the start of a URL first.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal class WebResult
    {
        public volatile bool done;
        public long status;
        public string reason;
        public byte[] body;
        public string failure;

        /// The body as text (UTF-8, without a byte order mark).
        public string text
        {
            get
            {
                if (!done || body == null) return "";
                int start = body.Length >= 3 && body[0] == 0xEF && body[1] == 0xBB && body[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(body, start, body.Length - start);
            }
        }
    }

    internal static class WebTransport
    {
        /// <summary>
        /// Every request times out after 30 seconds; UnityWebRequest's default timeout of 0 waits
        /// without limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        internal static int pending;

        internal static string redirect(string url)
        {
            string setting = Environment.GetEnvironmentVariable("UNITY_WEB_REDIRECT");
            if (string.IsNullOrEmpty(setting) || url == null) return url;
            foreach (string pair in setting.Split(','))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0) continue;
                string prefix = pair.Substring(0, eq).Trim();
                if (url.StartsWith(prefix, StringComparison.Ordinal)) return pair.Substring(eq + 1).Trim() + url.Substring(prefix.Length);
            }
            return url;
        }

        internal static WebResult send(string method, string url, byte[] body, IDictionary<string, string> headers)
        {
            WebResult result = new WebResult();
            Interlocked.Increment(ref pending);
            Task.Run(() => run(result, method, url, body, headers));
            return result;
        }

        static async Task run(WebResult result, string method, string url, byte[] body, IDictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), new Uri(redirect(url)));
                string content_type = null;
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) content_type = h.Value;
                        else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                if (body != null)
                {
                    request.Content = new ByteArrayContent(body);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", content_type ?? "application/octet-stream");
                }
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    result.status = (long)response.StatusCode;
                    result.reason = response.ReasonPhrase;
                    result.body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                result.failure = e.GetBaseException().Message;
                if (string.IsNullOrEmpty(result.failure)) result.failure = "Cannot connect to destination host";
            }
            finally
            {
                result.done = true;
                Interlocked.Decrement(ref pending);
            }
        }
    }
}
