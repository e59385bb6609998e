// L5: CopyEncoder's stored deflate blocks inflate back to the input.
using System.IO;
using System.IO.Compression;
using Unity.IO.Compression;
using Xunit;

public class CompressionTests
{
    [Fact]
    public void CopyEncoderBlocksInflateBackToInput()
    {
        var data = new byte[100000];
        for (int i = 0; i < data.Length; i++) data[i] = (byte)(i * 31 + i / 256);
        // Stored blocks add header bytes to what they copy, so the output needs room beyond the
        // input's length.
        var buffer = new byte[data.Length + 100];
        var output = new OutputBuffer(buffer);
        var input = new DeflateInput { Buffer = data, Count = data.Length };
        var encoder = new CopyEncoder();
        // A call that is not final writes one stored block and advances StartIndex past what it
        // took.
        encoder.GetBlock(input, output, false);
        Assert.Equal(65531, input.StartIndex);
        encoder.GetBlock(input, output, true);
        Assert.Equal(0, input.Count);

        var inflated = new MemoryStream();
        // The framework's own inflater reads back what CopyEncoder wrote.
        using (var stream = new DeflateStream(new MemoryStream(buffer, 0, output.BytesWritten), System.IO.Compression.CompressionMode.Decompress))
            stream.CopyTo(inflated);
        Assert.Equal(data, inflated.ToArray());
    }
}
