/*
 * Direction of a compression stream: 0 decompresses and 1 compresses.
 */
using System.Security;


namespace Unity.IO.Compression

{
    //
    // Exposed enums for the friend APIs.
    //

    public enum CompressionMode
    {
        Decompress = 0,
        Compress = 1,
    }
}
