// Stand-in for the compression library's DeflateInput: the unread window of an input array.
namespace Unity.IO.Compression
{
    public class DeflateInput
    {
        public byte[] Buffer { get; set; }
        public int StartIndex { get; set; }
        public int Count { get; set; }
        public void ConsumeBytes(int n) { StartIndex += n; Count -= n; }
    }
}
