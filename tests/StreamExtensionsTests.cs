/*
 * Checks two stream helpers: ReadToEnd reading from the current position, and ToStream giving a
 * readable stream of a string.
 */
using System.IO;
using SVD.Extensions;
using Xunit;

namespace Tests
{
    public class StreamExtensionsTests
    {
        [Fact]
        public void ReadToEndCopiesFromThePositionAndLeavesTheStreamOpen()
        {
            var stream = new MemoryStream(new byte[40000]);
            stream.WriteByte(7);
            // WriteByte overwrote the first byte and moved the position to 1; from position 3, the
            // 40000-byte stream must yield 39997 bytes.
            stream.Position = 3;
            byte[] read = stream.ReadToEnd();
            Assert.Equal(40000 - 3, read.Length);
            Assert.True(stream.CanRead);
            Assert.Equal(40000, stream.Position);
        }

        [Fact]
        public void ToStreamReadsBackTheStringFromTheStart()
        {
            Stream stream = "héllo wörld".ToStream();
            Assert.Equal(0, stream.Position);
            Assert.Equal("héllo wörld", new StreamReader(stream).ReadToEnd());
        }
    }
}
