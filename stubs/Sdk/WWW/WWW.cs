// Stand-in for UnityEngine.WWW and WWWForm. The request is made when the result is first looked at
// (the coroutine that yields it resumes once it is done): file:// URLs read the file; http(s) URLs are
// requested with HttpClient, but only from this machine (localhost, loopback addresses) and only when
// the device has internet: any other host is refused with an error and a "www: refused" log line, so no
// run reaches the outside. error is null on success, else set (a non-2xx answer gives "<code> <reason>").
// responseHeaders' names are upper case and include STATUS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using StandIn;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly string m_url;
        readonly WWWForm m_form;
        bool m_done;
        byte[] m_bytes = new byte[0];
        string m_error;
        readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();

        public WWW(string url) { m_url = url; }
        public WWW(string url, WWWForm form) { m_url = url; m_form = form; }

        public override bool keepWaiting { get { Fetch(); return false; } }
        public string text { get { Fetch(); return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
        public string error { get { Fetch(); return m_error; } }
        public Dictionary<string, string> responseHeaders { get { Fetch(); return m_headers; } }

        public void Dispose() { }

        void Fetch()
        {
            if (m_done) return;
            m_done = true;
            Uri uri;
            if (!Uri.TryCreate(m_url, UriKind.Absolute, out uri)) { m_error = "Malformed URL"; return; }
            try
            {
                if (uri.IsFile) { m_bytes = File.ReadAllBytes(uri.LocalPath); return; }
                if (uri.Scheme != "http" && uri.Scheme != "https") { m_error = "Unsupported protocol"; return; }
                if (!uri.IsLoopback)
                {
                    Log.Write("www", "refused " + m_url + ": not this machine");
                    m_error = "Cannot resolve destination host";
                    return;
                }
                if (!SdkRunner.Online) { m_error = "Cannot connect to destination host"; return; }
                HttpRequestMessage request = new HttpRequestMessage(m_form == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (m_form != null)
                {
                    request.Content = new ByteArrayContent(m_form.data);
                    foreach (KeyValuePair<string, string> h in m_form.headers) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using (HttpResponseMessage response = s_client.Send(request))
                {
                    m_bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    m_headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) m_headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) m_headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is IOException || e is HttpRequestException || e is UnauthorizedAccessException || e is OperationCanceledException)
            {
                m_error = e.Message;
            }
        }
    }

    public class WWWForm
    {
        readonly StringBuilder m_data = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_data.Length > 0) m_data.Append('&');
            m_data.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(m_data.ToString()); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
