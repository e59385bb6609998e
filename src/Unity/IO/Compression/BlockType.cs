/*
 * Deflate block kinds: stored uncompressed, with static Huffman codes, or with dynamic Huffman
 * codes.
 */
namespace Unity.IO.Compression

{
   internal enum BlockType { Uncompressed = 0, Static = 1, Dynamic = 2 }
}
