// Stand-in for the compression library's OutputBuffer: deflate output, bits packed least significant first.
using System;

namespace Unity.IO.Compression
{
    public class OutputBuffer
    {
        readonly byte[] buffer;
        uint bitBuf;
        int bitCount;
        public OutputBuffer(byte[] buffer) { this.buffer = buffer; }
        public int BytesWritten { get; private set; }
        public int FreeBytes => buffer.Length - BytesWritten;
        public int BitsInBuffer => (bitCount + 7) / 8;
        public void WriteBits(int n, uint bits)
        {
            bitBuf |= bits << bitCount;
            for (bitCount += n; bitCount >= 8; bitCount -= 8, bitBuf >>= 8) buffer[BytesWritten++] = (byte)bitBuf;
        }
        public void FlushBits()
        {
            if (bitCount > 0) buffer[BytesWritten++] = (byte)bitBuf;
            bitBuf = 0;
            bitCount = 0;
        }
        public void WriteUInt16(ushort value) { buffer[BytesWritten++] = (byte)value; buffer[BytesWritten++] = (byte)(value >> 8); }
        public void WriteBytes(byte[] bytes, int offset, int count) { Array.Copy(bytes, offset, buffer, BytesWritten, count); BytesWritten += count; }
    }
}
