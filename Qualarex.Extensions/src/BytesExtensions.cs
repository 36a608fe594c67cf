/*
 * Extension methods that turn a byte array into hex text and round-trip bytes through GZip
 * compression in memory. Decompress reverses Compress, and ToHexString also formats the hash bytes
 * produced by the string encryption extensions.
 */
namespace Qualarex.Extensions
{
    using System.Linq;
    using System.Text;
    using System.Security.Cryptography;
    using System.IO;
    using System.IO.Compression;

    public static class BytesExtensions
    {
        /// <summary>
        /// 字节数组16进制格式化(x2 或 X2)
        /// </summary>
        /// <param name="caseSensitive">0：小写(x2)；1：大写(X2)</param>
        public static string ToHexString(this byte[] bytes, int caseSensitive = 0)
        {
            // A null array gives an empty string rather than an exception. An empty array also
            // gives an empty string, because the loop never runs.
            if (bytes != null)
            {
                // Any nonzero value selects uppercase. Each byte becomes exactly two digits, so
                // {0x0A, 0xFF} gives "0aff" or "0AFF".
                var format = caseSensitive == 0 ? "{0:x2}" : "{0:X2}";
                var s = new StringBuilder();
                foreach (var b in bytes)
                {
                    s.AppendFormat(format, b);
                }
                return s.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        public static byte[] Compress(this byte[] bytes)
        {
            using (var msData = new MemoryStream())
            {
                // leaveOpen is true so that closing the GZip stream does not dispose msData before
                // its bytes are read.
                using (var gzip = new GZipStream(msData, CompressionMode.Compress, true))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                    // Closing flushes the remaining compressed data and the GZip footer into
                    // msData. Reading the array before this would return incomplete output.
                    gzip.Close();
                    return msData.ToArray();
                }
            }
        }

        public static byte[] Decompress(this byte[] bytes)
        {
            // Input must be GZip data such as Compress produces. The decompressed length is not
            // known in advance, so the data is copied out in 1024-byte chunks until Read returns
            // 0.
            using (var msData = new MemoryStream(bytes))
            {
                using (var gzip = new GZipStream(msData, CompressionMode.Decompress))
                {
                    using (var ms = new MemoryStream())
                    {
                        var buffer = new byte[1024];
                        while (true)
                        {
                            int read = gzip.Read(buffer, 0, buffer.Length);
                            if (read <= 0)
                                break;
                            ms.Write(buffer, 0, read);
                        }
                        return ms.ToArray();
                    }
                }
            }
        }
    }
}
