using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace WebMon.Common.Utils
{
    /// <summary>
    /// Extension methods shared by the WebMon assemblies.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Compresses data in the GZip format.
        /// </summary>
        public static byte[] Compress(this byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                    gzip.Write(data, 0, data.Length);
                return output.ToArray();
            }
        }
        /// <summary>
        /// Reverses <see cref="Compress"/>.
        /// </summary>
        public static byte[] Decompress(this byte[] data)
        {
            using (var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }
        /// <summary>
        /// Tells whether a sequence is null or holds no element.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }
    }
}
