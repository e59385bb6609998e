// Stand-in for UnityEngine.WWW, offline: every request is done at once; a file:// URL reads the local file, any other fails with no data.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        readonly byte[] data;
        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://") && System.IO.File.Exists(url.Substring(7))) data = System.IO.File.ReadAllBytes(url.Substring(7));
        }
        public string url { get; }
        public bool isDone => true;
        public override bool keepWaiting => false;
        public string error => data == null ? "offline: no network in this build" : null;
        public byte[] bytes => data ?? new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public void Dispose() { }
    }
}
