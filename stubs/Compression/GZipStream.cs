// Stand-in for the compression library's GZipStream, handing on to System.IO.Compression (the mode enum lives in src).
using System;
using System.IO;

namespace Unity.IO.Compression
{
    public class GZipStream : System.IO.Compression.GZipStream
    {
        public GZipStream(Stream stream, Enum mode) : base(stream, (System.IO.Compression.CompressionMode)Convert.ToInt32(mode)) { }
    }
}
