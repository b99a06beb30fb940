/*
 * Encrypts and decrypts strings with AES, using a key string padded or cut to 32 bytes and an IV
 * set by the caller. Setting Key derives the key bytes at once, so the constructor sets it before
 * the IV. Encrypt writes the text through an encrypting CryptoStream and returns the cipher bytes
 * as Base64. Decrypt decodes the Base64 and reads the text back through a decrypting stream with
 * the same key and IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Common.Utilities
{
    public class AesCrypter
    {
        private byte[] keyBytes;
        private byte[] keyiv;

        private string key;

        /// <summary>
        /// The IV must be 16 bytes, the AES block size, or assigning it to aes.IV throws. The same
        /// IV is used for every call until it is replaced.
        /// </summary>
        public byte[] KeyIv
        {
            get { return keyiv; }
            set { keyiv = value; }
        }

        public string Key
        {
            get { return key; }
            // Setting the key recomputes the derived key bytes at once, so Encrypt and Decrypt
            // always use the latest string. A null key string throws in GetKeyBytes.
            set
            {
                key = value;
                keyBytes = GetKeyBytes(key);
            }
        }

        /// <summary>
        /// Key is assigned before KeyIv, so a null key throws before the IV is stored.
        /// </summary>
        public AesCrypter(string key, byte[] keyIv)
        {
            Key = key;
            KeyIv = keyIv;
        }

        /// <summary>
        /// An empty or null message throws ArgumentNullException in Encryptor and is never
        /// encrypted.
        /// </summary>
        public string Encrypt(string message)
        {
            if (keyBytes == null)
            {
                throw new Exception("请指定AES-KEY!");
            }
            if (keyiv == null)
            {
                throw new Exception("请指定AES-KEY-IV!");
            }
            return Convert.ToBase64String(Encryptor(message, keyBytes, keyiv));
        }

        public string Decrypt(string encryptedString)
        {
            if (keyBytes == null)
            {
                throw new Exception("请指定AES-KEY!");

            }
            if (keyiv == null)
            {
                throw new Exception("请指定AES-KEY-IV!");
            }

            // Throws FormatException if the input is not valid Base64, before any decryption is
            // tried.
            var cipher = Convert.FromBase64String(encryptedString);
            return Decryptor(cipher, keyBytes, keyiv);
        }

        /// <summary>
        /// Pads the string with '0' characters until it reaches at least 32 characters, then cuts
        /// it to exactly 32. For example, "abc" becomes "abc" followed by 29 zeros. Its UTF-8 bytes
        /// are cut to 32, a 256-bit AES key, so a key with non-ASCII characters works as well.
        /// </summary>
        private byte[] GetKeyBytes(string keyString)
        {
            // Appending 32 characters always brings the length to at least 32, so the loop runs at
            // most twice. A 40-character key is cut to its first 32 characters and gets no
            // padding.
            while (true)
            {
                if (keyString.Length < 32)
                {
                    keyString = keyString + "00000000000000000000000000000000";
                }
                else
                {
                    keyString = keyString.Substring(0, 32);
                    break;
                }
            }
            var bytes = Encoding.UTF8.GetBytes(keyString);
            // 32 characters encode to at least 32 UTF-8 bytes, so this call can only shorten the
            // array and never pads it with zero bytes.
            Array.Resize(ref bytes, 32);
            return bytes;
        }

        private byte[] Encryptor(string message, byte[] aesKey, byte[] aesIv)
        {
            byte[] encrypted = null;
            if (message == null || message.Length <= 0)
            {
                throw new ArgumentNullException("Data");
            }
            if (aesKey == null || aesKey.Length <= 0)
            {
                throw new ArgumentNullException("KEY");
            }
            if (aesIv == null || aesIv.Length <= 0)
            {
                throw new ArgumentNullException("AES-KEY-IV");
            }
            using (var aes = Aes.Create())
            {
                // If Aes.Create returns null, nothing is encrypted and the method returns null.
                if (aes != null)
                {
                    aes.Key = aesKey;
                    aes.IV = aesIv;
                    var enc = aes.CreateEncryptor(aes.Key, aes.IV);
                    using (var ms = new MemoryStream())
                    {
                        using (var cs = new CryptoStream(ms, enc, CryptoStreamMode.Write))
                        {
                            using (var sw = new StreamWriter(cs))
                            {
                                sw.Write(message);
                            }
                            // The StreamWriter is disposed first, which closes the CryptoStream
                            // and writes the final padded block. Reading the MemoryStream before
                            // that would leave the last block out.
                            encrypted = ms.ToArray();
                        }
                    }
                }
            }
            return encrypted;
        }

        /// <summary>
        /// With a wrong key, a wrong IV or damaged cipher bytes, this may throw
        /// CryptographicException while the padding is removed, or it may return unreadable text.
        /// </summary>
        private string Decryptor(byte[] cipher, byte[] aesKey, byte[] aesIv)
        {
            string text = null;
            if (cipher == null || cipher.Length <= 0)
            {
                throw new ArgumentNullException("Data");
            }
            if (aesKey == null || aesKey.Length <= 0)
            {
                throw new ArgumentNullException("KEY");
            }
            if (aesIv == null || aesIv.Length <= 0)
            {
                throw new ArgumentNullException("AES-KEY-IV");
            }
            using (var aes = Aes.Create())
            {
                if (aes != null)
                {
                    aes.Key = aesKey;
                    aes.IV = aesIv;
                    var dec = aes.CreateDecryptor(aes.Key, aes.IV);
                    using (var ms = new MemoryStream(cipher))
                    {
                        using (var cs = new CryptoStream(ms, dec, CryptoStreamMode.Read))
                        {
                            using (var sr = new StreamReader(cs))
                            {
                                // Reads the whole decrypted stream as text. StreamReader decodes
                                // UTF-8 by default, which matches the StreamWriter that Encryptor
                                // uses.
                                text = sr.ReadToEnd();
                            }
                        }
                    }
                }
            }
            return text;
        }
    }
}
