// Stand-in for Unity's WWW: a real HTTP GET through HttpClient, which honours HttpClient.DefaultProxy.
// A coroutine that yields it waits until it is done.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    public class WWW {
        static HttpClient client;
        readonly Task done;
        byte[] bytes = new byte[0];
        public string error;

        public WWW(string url) {
            client ??= new HttpClient();
            done = Get(url);
        }

        async Task Get(string url) {
            try {
                HttpResponseMessage answer = await client.GetAsync(url);
                bytes = await answer.Content.ReadAsByteArrayAsync();
                if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
            } catch (Exception e) {
                error = e.Message;
            }
        }

        public bool isDone { get { return done.IsCompleted; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture {
            get {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }
    }
}
