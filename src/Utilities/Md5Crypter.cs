/*
 * Turns a string or a file's contents into an MD5 digest written as lowercase hex. The string
 * overloads first encode the text with an encoding picked by name or by code page, while the file
 * method reads the raw bytes. Every path then hashes through the private MD5 helper and
 * hex-formats the digest with the same per-byte loop. All members are static and share no state.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Common.Utilities
{
    public class Md5Crypter
    {
        /// <summary>
        /// 计算字符串的MD5值(UTF8方式)
        /// </summary>
        /// <param name="str">要处理的字符</param>
        /// <returns>返回计算后的字符</returns>
        public static string MD5OfStringUTF8(string str)
        {
            // Passes the encoding name "UTF-8" to the name-based overload, so the result is the
            // same as calling that overload directly with that name.
            return MD5OfString(str, "UTF-8");
        }

        /// <summary>
        /// 计算字符串的MD5值
        /// </summary>
        /// <param name="str">要处理的字符串</param>
        /// <param name="encodingName">编码名字</param>
        /// <returns>返回计算后的字符串</returns>
        public static string MD5OfString(string str, string encodingName)
        {
            try
            {
                // An encoding name that Encoding.GetEncoding does not recognise throws here, and
                // the catch below rethrows it unchanged to the caller.
                byte[]       result = MD5(Encoding.GetEncoding(encodingName).GetBytes(str));
                string       md5Str = "";
                string       hex    = null;
                for (int i = 0; i < result.Length; i++)
                {
                    // The "x" format drops leading zeros, so byte 0x0A becomes "a" and is padded
                    // to "0a"; every byte then adds two characters, giving a 32-character result
                    // for the 16-byte digest.
                    hex     = result[i].ToString("x");
                    hex     = hex.Length < 2 ? "0" + hex : hex;
                    md5Str += hex;
                }
                return md5Str;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 计算文件的MD5值
        /// </summary>
        /// <param name="filename">要进行计算的文件名(全路径)</param>
        /// <returns>计算后的十六进制字符串</returns>
        public static string MD5OfFile(string filename)
        {
            // The whole file is read into one byte array sized from the stream length, so the
            // entire file is held in memory before it is hashed.
            var       fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            byte[]    result;
            var       md5Str = "";
            string    hex;
            int       i;
            result = new byte[fileStream.Length];

            new BinaryReader(fileStream).Read(result, 0, (int)fileStream.Length);
            // The stream is closed before hashing because the bytes are already buffered in
            // result.
            fileStream.Close();

            result = MD5(result);

            for (i = 0; i < result.Length; i++)
            {
                hex     = result[i].ToString("x");
                hex     = hex.Length < 2 ? "0" + hex : hex;
                md5Str += hex;
            }
            return md5Str;
        }

        /// <summary>
        /// 计算字符串的MD5值
        /// </summary>
        /// <param name="str">要处理的字符串</param>
        /// <param name="encodingCodepage">编码代码页</param>
        /// <returns>返回计算后的字符串</returns>
        public static string MD5OfString(string str, int encodingCodepage)
        {
            try
            {
                // This works the same way as the name-based overload, except that the encoding is
                // looked up by its numeric code page.
                byte[] result = MD5(Encoding.GetEncoding(encodingCodepage).GetBytes(str));
                string md5Str = "";
                string hex;
                for (int i = 0; i < result.Length; i++)
                {
                    hex = result[i].ToString("x");
                    hex = hex.Length < 2 ? "0" + hex : hex;
                    md5Str += hex;
                }
                return md5Str;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 计算MD5字符码
        /// </summary>
        /// <param name="bytes">要进行计算的字节数组</param>
        /// <returns>计算后生成的字节数组</returns>
        private static byte[] MD5(byte[] bytes)
        {
            // A new provider is created on every call, so no hashing state carries over between
            // calls.
            return new MD5CryptoServiceProvider().ComputeHash(bytes);
        }
    }
}
