// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm. A WWW hands its request to
// System.Net.Http.HttpClient at once (a POST of the form's body when it has a form, else a GET;
// file:// addresses are read from disk) and is a CustomYieldInstruction, so `yield return www`
// waits for the answer. WWWForm builds its body as Unity does: url-encoded while it holds only
// fields, multipart/form-data once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();

        class Answer
        {
            public byte[] bytes = new byte[0];
            public string error;
        }

        readonly Task<Answer> request;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            byte[] body = form != null ? form.data : null;
            Dictionary<string, string> headers = form != null ? form.headers : null;
            request = Task.Run(() => Send(url, body, headers));
        }

        static async Task<Answer> Send(string url, byte[] body, Dictionary<string, string> headers)
        {
            Answer answer = new Answer();
            try
            {
                if (url.StartsWith("file://"))
                {
                    answer.bytes = await File.ReadAllBytesAsync(new Uri(url).LocalPath);
                    return answer;
                }
                HttpRequestMessage message = new HttpRequestMessage(body != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (body != null)
                {
                    message.Content = new ByteArrayContent(body);
                    foreach (KeyValuePair<string, string> h in headers)
                        if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using (HttpResponseMessage response = await client.SendAsync(message))
                {
                    answer.bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) answer.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                answer.error = e.GetBaseException().Message;
            }
            return answer;
        }

        public override bool keepWaiting { get { return !request.IsCompleted; } }

        public bool isDone { get { return request.IsCompleted; } }

        public string error { get { return isDone ? request.Result.error : null; } }

        public byte[] bytes { get { return isDone ? request.Result.bytes : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public sealed class WWWForm
    {
        class Field
        {
            public string name, fileName, mimeType;
            public byte[] value;
        }

        readonly List<Field> fields = new List<Field>();
        readonly string boundary = Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value)
        {
            fields.Add(new Field { name = fieldName, value = Encoding.UTF8.GetBytes(value), mimeType = "text/plain; charset=\"utf-8\"" });
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            multipart = true;
            fields.Add(new Field { name = fieldName, value = contents, fileName = fileName ?? "file.dat", mimeType = mimeType ?? "application/octet-stream" });
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream body = new MemoryStream();
                Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
                for (int i = 0; i < fields.Count; i++)
                {
                    Field f = fields[i];
                    if (!multipart)
                    {
                        write((i > 0 ? "&" : "") + WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.value)));
                        continue;
                    }
                    write("--" + boundary + "\r\nContent-Type: " + f.mimeType + "\r\nContent-disposition: form-data; name=\"" + f.name + "\""
                        + (f.fileName != null ? "; filename=\"" + f.fileName + "\"" : "") + "\r\n\r\n");
                    body.Write(f.value, 0, f.value.Length);
                    write("\r\n");
                }
                if (multipart) write("--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }
    }
}
