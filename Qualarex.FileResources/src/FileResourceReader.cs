/*
 * Reads one entry from the assembly's "<name>.g.resources" manifest resource and returns it as a
 * stream, a byte array or UTF-8 text. The public readers all go through ReadToAllBytes and then
 * drop its first 4 bytes, which for stream and byte-array entries hold the length prefix that
 * ResourceReader includes.
 */
using System;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Text;
using System.Resources;

namespace Qualarex.FileResources
{
    public class FileResourceReader
    {
        /// <summary>
        /// 读取.Resources文件为Stream
        /// </summary>
        public static Stream ReadToStream(Assembly asm, string resPath)
        {
            var bytes = ReadToAllBytes(asm, resPath);

            // Wraps the same array from offset 4 without copying.
            return new MemoryStream(bytes, 4, bytes.Length-4);

        }
        /// <summary>
        /// 读取.Resources文件为Byte[]
        /// </summary>
        public static Byte[] ReadToBytes(Assembly asm, string resPath)
        {
            var bytes= ReadToAllBytes(asm, resPath);

            // Unlike ReadToStream, this copies the bytes into a new array.
            return bytes.Skip(4).ToArray();
        }
        /// <summary>
        /// 读取.Resources文件为string
        /// </summary>
        public static string ReadToString(Assembly asm, string resPath)
        {
            return Encoding.UTF8.GetString(ReadToBytes(asm, resPath));
        }

        /// <summary>
        /// 读取.Resources文件为Byte[]
        /// </summary>
        private static Byte[] ReadToAllBytes(Assembly asm, string resPath)
        {
            // Keys are matched lowercased and without a leading slash, so "/Images/Logo.png" is
            // looked up as "images/logo.png".
            resPath = resPath.ToLower();
            if (resPath[0] == '/')
            {
                resPath = resPath.Substring(1);
            }

            var resourceName = asm.GetName().Name + ".g.resources";

            using (Stream stream = asm.GetManifestResourceStream(resourceName))
            {
                using (ResourceReader reader = new ResourceReader(stream))
                {
                    String type = null;
                    Byte[] bytes = null;
                    reader.GetResourceData(resPath, out type, out bytes);
                    return bytes;
                }
            }

        }
    }
}
