// Stand-in for UnityEngine.WWW, offline: every request is done at once with an error and no data.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        public WWW(string url) { this.url = url; }
        public string url { get; }
        public bool isDone => true;
        public override bool keepWaiting => false;
        public string error => "offline: no network in this build";
        public byte[] bytes => new byte[0];
        public string text => "";
        public void Dispose() { }
    }
}
