// Stand-in for Unity's WWW: a download over file:// (as Unity writes them, with three or four
// slashes; ".." in the path is resolved), done on the frame after it starts. A missing file sets
// error; other schemes are not served. assetBundle opens the downloaded bytes as an AssetBundle.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class WWW : IDisposable, IAsyncWait
    {
        readonly string m_Url;
        readonly int m_DoneFrame;
        byte[] m_Bytes;
        readonly string m_Error;
        AssetBundle m_Bundle;

        public WWW(string url)
        {
            m_Url = url;
            m_DoneFrame = Time.frameCount + 1;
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

        public bool isDone { get { return Time.frameCount >= m_DoneFrame; } }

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
