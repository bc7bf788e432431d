// Stand-in for the game engine (UnityEngine): WWW, a web request that a coroutine waits for.
// The request is sent for real: a POST with the form bytes, or a GET without them.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Sends the request on a background task at construction; until it completes, text is empty,
    /// error null and size zero, then error holds any exception message or failing status.
    /// </summary>
    public sealed class WWW : YieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        string replyText = string.Empty, replyError;
        byte[] replyBytes = new byte[0];

        public WWW(string url) : this(url, null) { }
        public WWW(string url, byte[] postData)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage reply;
                    if (postData == null) reply = await client.GetAsync(url);
                    else
                    {
                        ByteArrayContent body = new ByteArrayContent(postData);
                        body.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        reply = await client.PostAsync(url, body);
                    }
                    replyBytes = await reply.Content.ReadAsByteArrayAsync();
                    replyText = System.Text.Encoding.UTF8.GetString(replyBytes);
                    if (!reply.IsSuccessStatusCode) replyError = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                }
                catch (Exception e) { replyError = e.Message; }
            });
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string text { get { return isDone ? replyText : string.Empty; } }
        public string error { get { return isDone ? replyError : null; } }
        public int size { get { return isDone ? replyBytes.Length : 0; } }
    }
}
