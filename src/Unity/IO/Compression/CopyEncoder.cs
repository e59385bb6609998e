/*
 * Writes deflate stored (uncompressed) blocks: a 3-bit header, alignment to a byte boundary, the
 * 16-bit length and its one's complement, then raw bytes copied from the input. Each call emits
 * one block and consumes only as many input bytes as fit both the output space and the block size
 * limit, leaving the rest for later calls.
 */
using System;

namespace Unity.IO.Compression
{
    internal class CopyEncoder
    {
        private const int PaddingSize = 5;
        private const int MaxUncompressedBlockSize = 65536;

        public CopyEncoder()
        {
        }

        // If input=null or input is empty, we will pad the input to output.
        // otherwise we not pad the input into output buffer.
        public void GetBlock(DeflateInput input, OutputBuffer output, bool isFinal)
        {
            int length = 0;

            // compute how much input we can write. 
            if (input != null)
            {
                // (output.FreeBytes - 5 - output.BitsInBuffer): reserved space.
                length = Math.Min(input.Count, output.FreeBytes - PaddingSize - output.BitsInBuffer); // copyblock will pad null to output - block header, 4 bytes for block size ~pad~ block size inverted.

                // The length field holds 16 bits, and this cap keeps the block at 65531 bytes. For
                // example, 100000 input bytes with ample output space give a 65531-byte block.
                if (length > MaxUncompressedBlockSize - PaddingSize)
                {
                    // We need PaddingSize bytes for header.
                    length = MaxUncompressedBlockSize - PaddingSize;
                }
            }

            if (isFinal)
            {
                // Header value 1 sets the final-block bit with block type 00 (stored); value 0
                // marks a stored block that is not final.
                output.WriteBits(3, 1);
            }
            else
            {
                output.WriteBits(3, 0);
            }

            // Stored-block lengths must start on a byte boundary, so any pending bits are flushed
            // first.
            output.FlushBits();
            // With null or exhausted input, length is 0 and an empty stored block is written.
            WriteLenNLen((ushort)length, output);

            // There might be not enough space. its output.FreeBytes problem.        
            if (input != null && length > 0)
            {
                // Copy data out.
                output.WriteBytes(input.Buffer, input.StartIndex, length);

                // Advances the input past the copied bytes so the next call continues from there.
                input.ConsumeBytes(length);
            }
        }

        private void WriteLenNLen(ushort len, OutputBuffer output)
        {
            output.WriteUInt16(len);
            // NLEN is the one's complement of LEN, so 5 (0x0005) gives 0xFFFA, and a decoder can
            // check the length against it.
            ushort nlen = (ushort)~len;
            output.WriteUInt16(nlen);
        }
    }
}
