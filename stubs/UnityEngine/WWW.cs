// Stand-in for Unity's WWW: a download over file:// (as Unity writes them, with three or four
// slashes; ".." in the path is resolved) or http:// (a server on this machine), done on the frame
// after it starts. A missing file or a failed request sets error; other schemes are not served.
// assetBundle opens the downloaded bytes as an AssetBundle.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable, IAsyncWait
    {
        readonly string m_Url;
        readonly int m_DoneFrame;
        byte[] m_Bytes;
        string m_Error;
        AssetBundle m_Bundle;
        Task<byte[]> m_Request;
        static readonly HttpClient s_Http = new HttpClient();

        public WWW(string url)
        {
            m_Url = url;
            m_DoneFrame = Time.frameCount + 1;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                m_Request = s_Http.GetByteArrayAsync(url);
                return;
            }
            if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                m_Error = "Unsupported URL: " + url;
                return;
            }
            string path = url.Substring("file://".Length).TrimStart('/');
            if (!Path.IsPathRooted(path))
                path = "/" + path;
            try
            {
                m_Bytes = File.ReadAllBytes(Path.GetFullPath(path));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                m_Error = "Couldn't open file " + path;
            }
        }

        /// <summary>Unity's disk cache of versioned bundles is not kept: the bundle is read from its URL.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public string url { get { return m_Url; } }

        /// <summary>On its frame, an http request still under way is waited for.</summary>
        public bool isDone
        {
            get
            {
                if (Time.frameCount < m_DoneFrame)
                    return false;
                if (m_Request != null)
                {
                    try { m_Bytes = m_Request.GetAwaiter().GetResult(); }
                    catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException) { m_Error = e.Message; }
                    m_Request = null;
                }
                return true;
            }
        }

        public float progress { get { return isDone ? 1f : 0f; } }

        /// <summary>Null until done.</summary>
        public string error { get { return isDone ? m_Error : null; } }

        public byte[] bytes { get { return isDone ? m_Bytes : null; } }

        /// <summary>The same bundle on each call; null on an error or before done; throws when the bytes are no bundle.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if ((object)m_Bundle == null && isDone && m_Error == null)
                    m_Bundle = new AssetBundle(m_Bytes, m_Url);
                return m_Bundle;
            }
        }

        public void Dispose()
        {
            m_Bytes = null;
        }

        bool IAsyncWait.IsDoneForYield { get { return isDone; } }
    }
}
