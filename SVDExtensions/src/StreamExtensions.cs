/*
 * Converts data in memory: ReadToEnd copies a stream into a byte array in 16 KB chunks, and
 * ToStream writes a string into a new memory stream rewound for reading.
 */
using System.IO;
using System.Linq;

namespace SVD.Extensions
{
    public static class StreamExtensions
    {
        public static byte[] ReadToEnd(this Stream stream)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                // Reads from the stream's current position until Read returns 0.
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        public static Stream ToStream(this string str)
        {
            MemoryStream s = new MemoryStream();
            StreamWriter sw = new StreamWriter(s);
            sw.Write(str);
            sw.Flush();
            // Writing leaves the position at the end, so without this a reader would get no data.
            s.Position = 0;
            return s;
        }
    }
}
