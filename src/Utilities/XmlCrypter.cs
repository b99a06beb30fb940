/*
 * Encrypts a string with AES and writes it to an XML file together with a header string and an MD5
 * of the ciphertext, and reads such files back. Saving can append a gallery tag before encryption
 * and can add a Picture element. Reading checks the header and the MD5 before decrypting, then
 * checks and strips the tag. A round trip needs the same key, iv, root element name, header string
 * and gallery flags on both sides.
 */
using System;
using System.Xml;
using Common.Exceptions;

namespace Common.Utilities
{
    /// <summary>
    /// Read or Save Picture/Video to encrypted file
    /// </summary>
    public class XmlCrypter
    {
        public static void EncryptXmlStringAndSave(string xmlString, string fileHeaderString, string rootElementName,
            string key, byte[] iv, string saveFilename, long picSize = -1, string picBase64 = null,
            bool isGallery = false, bool isUserGallery = false)
        {
            //
            // 1. Encrypt string and compute md5 code
            //
            string encryptedXmlString;
            string md5Code;
            {
                var aesCrypter = new AesCrypter(key, iv);

                // The tag is "<*>" for a system gallery and "<User>" for a user gallery. It is
                // appended only when isGallery is true, so isUserGallery on its own changes
                // nothing.
                string galleryType = "<*>";
                if(isUserGallery)
                    galleryType = "<User>";
                string xmlStringNew;
                if (isGallery)
                {
                    xmlStringNew = xmlString + galleryType;
                }
                else
                {
                    xmlStringNew = xmlString;
                }
                // The trim runs after the tag is appended, so leading whitespace is always
                // removed, but trailing whitespace survives when a tag follows it. The MD5 below
                // is computed over the ciphertext text, which is what the reader recomputes and
                // compares.
                encryptedXmlString = aesCrypter.Encrypt(xmlStringNew.Trim());
                // add md5 code for integrity check
                md5Code = Md5Crypter.MD5OfStringUTF8(encryptedXmlString);
            }

            //
            // 2. build xml document
            //
            XmlDocument xmlDoc = null;
            {
                // The header XML is built by concatenation, so rootElementName must be a valid
                // element name and fileHeaderString must be text that LoadXml accepts. The reader
                // compares the trimmed header text, so a fileHeaderString with surrounding
                // whitespace would fail verification.
                var xmlHeader = "<" + rootElementName + ">\n<FileHeader>" + fileHeaderString + "</FileHeader></" +
                                rootElementName + ">";
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlHeader);
            }

            {
                //
                // Add elements to xml document
                //
                try
                {
                    var rootNode = xmlDoc[rootElementName];
                    XmlElement tmpXmlElement;

                    // md5 code
                    {
                        tmpXmlElement = xmlDoc.CreateElement("Md5Code");
                        tmpXmlElement.InnerText = md5Code;
                        rootNode.AppendChild(tmpXmlElement);
                    }
                    // encrypted string
                    {
                        tmpXmlElement = xmlDoc.CreateElement("EncryptedData");
                        tmpXmlElement.InnerText = encryptedXmlString;
                        rootNode.AppendChild(tmpXmlElement);
                    }
                    // save picture size and picture to xml if need
                    if (picSize > 0 && picBase64 != null)
                    {
                        // The Picture block is written only when picSize is positive and picBase64
                        // is non-null. For example, picSize 0 omits it. GetDecryptedStringFromXml
                        // never reads it.
                        var pictureElement = xmlDoc.CreateElement("Picture");

                        tmpXmlElement = xmlDoc.CreateElement("Size");
                        tmpXmlElement.InnerText = picSize.ToString();
                        pictureElement.AppendChild(tmpXmlElement);

                        tmpXmlElement = xmlDoc.CreateElement("Content");
                        tmpXmlElement.InnerText = picBase64;
                        pictureElement.AppendChild(tmpXmlElement);

                        rootNode.AppendChild(pictureElement);
                    }
                }
                catch (Exception e)
                {
                    // The failure is rethrown as a plain Exception that carries only the original
                    // message plus a suffix.
                    throw new Exception(e.Message + " : Save Xml to file failed!");
                }

            }

            //
            // 3. Save xmlDoc to file
            //
            try
            {
                // XmlDocument.Save creates the file or overwrites an existing one at this path.
                xmlDoc.Save(saveFilename);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + " : Save Xml to file failed!");
            }

        }

        public static string GetDecryptedStringFromXml(string filename, string fileHeaderString,
            string rootElementName, string key, byte[] iv, bool isGallery = false, bool isUserGallery = false)
        {
            //
            // 1. Read from xml file
            //
            string decryptedString;
            {
                var xmlDoc = new XmlDocument();
                try
                {
                    xmlDoc.Load(filename);
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message + " : Load Xml from file failed!");
                }
                // If the root or FileHeader element is absent, the indexer yields null and the
                // dereference throws NullReferenceException instead of the header message.
                if (
                    !xmlDoc[rootElementName]["FileHeader"].InnerText.Trim().Equals(fileHeaderString))
                {
                    throw new Exception("File header verify failed!");
                }

                var md5String = xmlDoc[rootElementName]["Md5Code"].InnerText.Trim();

                var encryptedData = xmlDoc[rootElementName]["EncryptedData"].InnerText.Trim();


                // A mismatch means the ciphertext text no longer matches its stored MD5. In that
                // case decryption is never attempted.
                if (md5String.Equals(Md5Crypter.MD5OfStringUTF8(encryptedData)))
                {
                    var aesCrypter = new AesCrypter(key, iv);
                    decryptedString = aesCrypter.Decrypt(encryptedData);
                }
                else
                {
                    throw new Md5VerifyFailedException("Bitmap Source MD5 verify failed!"); // check sum error
                }

            }

            // 2. check gallery type and remove gallery type suffix
            if (isGallery)
            {
                // Example: for a user gallery, tagLength is 6, and "abc<User>" yields the tag
                // "<User>" and the result "abc". A system-tagged file read with isUserGallery true
                // fails the check below. A string shorter than the tag makes Substring throw
                // ArgumentOutOfRangeException.
                var tagLength = isUserGallery ? "<User>".Length : "<*>".Length;
                var galleryType = decryptedString.Substring(decryptedString.Length - tagLength);

                if (isUserGallery)
                {
                    if (!galleryType.Equals("<User>"))
                    {
                        throw new GalleryTypeWrongException(GalleryTypeWrongType.User, filename, "");
                    }
                }
                else if (!galleryType.Equals("<*>"))
                {
                    throw new GalleryTypeWrongException(GalleryTypeWrongType.System, filename, "");
                }

                decryptedString = decryptedString.Substring(0, decryptedString.Length - tagLength);
            }

            // When isGallery is false, any tag written at save time stays at the end of the
            // returned string.
            return decryptedString;   

        }


    }
}
