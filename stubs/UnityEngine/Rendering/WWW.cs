// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm. A WWW hands its request to
// System.Net.Http.HttpClient at once (a POST when it has a form, else a GET) and is a
// CustomYieldInstruction, so `yield return www` waits for the answer. No code adds fields to a
// form, so a form's body is always empty (url-encoded, as Unity sends it).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction, IDisposable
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
            bool post = form != null;
            request = Task.Run(() => Send(url, post));
        }

        static async Task<Answer> Send(string url, bool post)
        {
            Answer answer = new Answer();
            try
            {
                HttpRequestMessage message = new HttpRequestMessage(post ? HttpMethod.Post : HttpMethod.Get, url);
                if (post)
                {
                    message.Content = new ByteArrayContent(new byte[0]);
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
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

        bool isDone { get { return request.IsCompleted; } }

        public string error { get { return isDone ? request.Result.error : null; } }

        public byte[] bytes { get { return isDone ? request.Result.bytes : new byte[0]; } }

        // The answer is already read into memory, so nothing is left to release.
        public void Dispose() { }
    }

    public sealed class WWWForm { }
}
