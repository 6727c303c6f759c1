// Stand-in for the Unity engine: the old WWW download class, built on the UnityWebRequest stand-in.
using System;
using System.Net;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public override bool keepWaiting => !request.isDone;
        public bool isDone => request.isDone;

        // An HTTP error reads "404 Not Found", as the old class wrote it.
        public string error
        {
            get
            {
                if (!request.isDone) return null;
                if (request.isHttpError)
                    return request.responseCode + " " + request.error.Substring(request.error.IndexOf(' ', 9) + 1);
                return request.error;
            }
        }

        public byte[] bytes => request.isDone ? (request.downloadHandler.data ?? new byte[0]) : new byte[0];

        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                LoadImageIntoTexture(tex);
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            byte[] b = bytes;
            if (b.Length > 0) texture.LoadImage(b);
        }

        public static string EscapeURL(string s) => s == null ? null : WebUtility.UrlEncode(s);

        public void Dispose() => request.Dispose();
    }
}
