/*
 * String extensions for hashing (MD5, SHA-1, SHA-256) to hex text, for Base64 encoding and
 * decoding, and for DES encryption with Base64 output. Each method turns the string into bytes
 * with the given encoding, or UTF-8 when none is passed. Because of this, both sides of a pair
 * (encode and decode, encrypt and decrypt) must use the same encoding to round-trip. Hash bytes go
 * through ToHexString, where caseSensitive 0 gives lowercase and any other value gives uppercase.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Qualarex.Extensions
{
    public static class StringEncryptionExtensions
    {
        #region Encryption
        /// <summary>
        /// 字符串MD5值
        /// </summary>
        /// <param name="caseSensitive">0：小写(x2)；1：大写(X2)</param>
        public static string ToMD5(this string str, int caseSensitive = 0, Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            var bytes = encoding.GetBytes(str);
            // MD5 yields 16 bytes, so the result is 32 hex characters.
            var md5 = MD5.Create().ComputeHash(bytes);

            return md5.ToHexString(caseSensitive);
        }
        /// <summary>
        /// 字符串SHA256值
        /// </summary>
        /// <param name="caseSensitive">0：小写(x2)；1：大写(X2)</param>
        public static string ToSHA256(this string str, int caseSensitive = 0, Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            var bytes = encoding.GetBytes(str);
            // SHA-256 yields 32 bytes, so the result is 64 hex characters.
            var sha256 = new SHA256CryptoServiceProvider().ComputeHash(bytes);

            return sha256.ToHexString(caseSensitive);
        }
        /// <summary>
        /// 字符串SHA1值
        /// </summary>
        /// <param name="caseSensitive">0：小写(x2)；1：大写(X2)</param>
        public static string ToSHA1(this string str, int caseSensitive = 0, Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            var bytes = encoding.GetBytes(str);
            // SHA-1 yields 20 bytes, so the result is 40 hex characters.
            var sha1 = new SHA1CryptoServiceProvider().ComputeHash(bytes);

            return sha1.ToHexString(caseSensitive);
        }
        /// <summary>
        /// Base64编码
        /// </summary>
        public static string EncodeBase64(this string encodeString,Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            return Convert.ToBase64String(encoding.GetBytes(encodeString));
        }
        /// <summary>
        /// Base64解码
        /// </summary>
        public static string DecodeBase64(this string decodeString, Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            // Throws FormatException if the text is not valid Base64.
            byte[] bytes = Convert.FromBase64String(decodeString);
            return encoding.GetString(bytes);
        }
        /// <summary>
        /// DES加密
        /// </summary>
        public static string EncryptDES(this string encryptString, string encryptKey, Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            // Only the first eight characters of the key are used, and a key shorter than eight
            // throws from Substring. DES needs an 8-byte key, which UTF-8 yields when those
            // characters are ASCII. The same bytes also serve as the IV, so the same key and text
            // always produce the same ciphertext.
            byte[] rgbKey = encoding.GetBytes(encryptKey.Substring(0, 8));
            byte[] rgbIV = rgbKey;
            byte[] inputByteArray = encoding.GetBytes(encryptString);
            var dCSP = new DESCryptoServiceProvider();
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock pads and writes the last block. Without it, the final partial block
            // would be missing from mStream.
            cStream.FlushFinalBlock();
            return Convert.ToBase64String(mStream.ToArray());
        }
        /// <summary>
        /// DES解密
        /// </summary>
        public static string DecryptDES(this string decryptString, string decryptKey, Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            // The key bytes must be derived exactly as in EncryptDES, and the input must be the
            // Base64 text that method produced. Otherwise decoding fails or gives the wrong text.
            byte[] rgbKey = encoding.GetBytes(decryptKey.Substring(0, 8));
            byte[] rgbIV = rgbKey;
            byte[] inputByteArray = Convert.FromBase64String(decryptString);
            var dCSP = new DESCryptoServiceProvider();
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            return encoding.GetString(mStream.ToArray());
        }
        #endregion

    }
}
