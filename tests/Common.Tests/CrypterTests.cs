/*
 * Tests the crypto helpers end to end: AES round trips and their argument errors, MD5 digests of
 * strings and files, and gallery files written by EncryptXmlString and read back by
 * GetDecryptedStringFromXml. The gallery tests share one key, IV and sample text. They write
 * temporary files and delete them afterwards.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Common.Exceptions;
using Common.Gallery;
using Common.Utilities;
using Xunit;

namespace Common.Tests
{
    public class CrypterTests
    {
        private const string Key = "test-key";
        /// <summary>
        /// Sixteen ASCII characters give a 16-byte IV.
        /// </summary>
        private static readonly byte[] Iv = Encoding.ASCII.GetBytes("0123456789abcdef");
        private const string GalleryText = "<Gallery><NameEn>Arrows</NameEn></Gallery>";

        [Fact]
        public void AesEncryptThenDecryptGivesTheTextBack()
        {
            var crypter = new AesCrypter(Key, Iv);
            const string text = "Shapes 图形";
            Assert.Equal(text, crypter.Decrypt(crypter.Encrypt(text)));
            // A key made of non-ASCII characters must round-trip the text as well as an ASCII key
            // does.
            var chineseKey = new AesCrypter("图形密钥", Iv);
            Assert.Equal(text, chineseKey.Decrypt(chineseKey.Encrypt(text)));

            // Assert.Throws needs the exact type, so a missing IV must raise a plain Exception
            // with this message, and empty text must raise an ArgumentNullException.
            var noIv = Assert.Throws<Exception>(() => new AesCrypter(Key, null).Encrypt(text));
            Assert.Equal("请指定AES-KEY-IV!", noIv.Message);
            Assert.Throws<ArgumentNullException>(() => crypter.Encrypt(""));
        }

        [Fact]
        public void Md5DigestsAgreeAcrossStringAndFileAndFollowTheEncoding()
        {
            // This is the well-known MD5 digest of "abc", in lowercase hex.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Md5Crypter.MD5OfStringUTF8("abc"));

            const string text = "图形 shapes";
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, Encoding.UTF8.GetBytes(text));
            var utf8 = Md5Crypter.MD5OfString(text, "UTF-8");
            // Naming UTF-8 by name or by code page 65001, or hashing a file of its UTF-8 bytes,
            // must all give the same digest.
            Assert.Equal(utf8, Md5Crypter.MD5OfString(text, 65001));
            Assert.Equal(utf8, Md5Crypter.MD5OfFile(file));
            // Code page 936 encodes the Chinese characters as other bytes, so the digest differs.
            Assert.NotEqual(utf8, Md5Crypter.MD5OfString(text, 936));
            File.Delete(file);
        }

        [Fact]
        public void SystemAndUserGalleriesAreSavedAndReadBack()
        {
            var system = Path.GetTempFileName();
            var user = Path.GetTempFileName();
            Galleries.EncryptXmlString(GalleryText, Key, Iv, system, isGallery: true);
            Galleries.EncryptXmlString(GalleryText, Key, Iv, user, isGallery: true, isUserGallery: true);

            Assert.Equal(GalleryText, Galleries.GetDecryptedStringFromXml(system, Key, Iv, true, false));
            Assert.Equal(GalleryText, Galleries.GetDecryptedStringFromXml(user, Key, Iv, true, true));

            // Reading with the wrong user flag throws, and Type reports the type the reader
            // expected, which is User here.
            var wrongType = Assert.Throws<GalleryTypeWrongException>(() => Galleries.GetDecryptedStringFromXml(system, Key, Iv, true, true));
            Assert.Equal(GalleryTypeWrongType.User, wrongType.Type);
            Assert.Throws<GalleryTypeWrongException>(() => Galleries.GetDecryptedStringFromXml(user, Key, Iv, true, false));
            File.Delete(system);
            File.Delete(user);
        }

        [Fact]
        public void AlteredEncryptedDataFailsTheMd5Check()
        {
            var file = Path.GetTempFileName();
            Galleries.EncryptXmlString(GalleryText, Key, Iv, file, isGallery: true);
            var doc = new XmlDocument();
            doc.Load(file);
            var data = doc[Constants.XmlAttributeGallery]["EncryptedData"];
            // Replacing the first character of the ciphertext leaves the stored MD5 unmatched, so
            // the read must throw.
            data.InnerText = "A" + data.InnerText.Substring(1);
            doc.Save(file);

            Assert.Throws<Md5VerifyFailedException>(() => Galleries.GetDecryptedStringFromXml(file, Key, Iv, true, false));
            File.Delete(file);
        }
    }
}
