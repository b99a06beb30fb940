/*
 * Command-line tool that encrypts a plain gallery XML file into a system gallery file and prints
 * the output file's MD5, or decrypts such a file and prints its text. Both modes use one fixed key
 * and IV, so a file reads back only with the values it was written with. Exit code 0 means
 * success, 2 means bad arguments and 1 means an exception, which is also mailed.
 */
using System;
using System.IO;
using System.Text;
using Common.Gallery;
using Common.Net;
using Common.Utilities;

namespace Example
{
    /// <summary>
    /// Saves a plain gallery as an encrypted system gallery file, or reads one back.
    /// </summary>
    internal class Program
    {
        private const string Key = "example-gallery-key";
        /// <summary>
        /// Sixteen ASCII characters give 16 IV bytes.
        /// </summary>
        private static readonly byte[] Iv = Encoding.ASCII.GetBytes("example-gallery!");

        private static int Main(string[] args)
        {
            try
            {
                if (args.Length == 3 && args[0] == "encrypt")
                {
                    Galleries.EncryptXmlString(File.ReadAllText(args[1]), Key, Iv, args[2], isGallery: true);
                    Console.WriteLine(Md5Crypter.MD5OfFile(args[2]));
                }
                else if (args.Length == 2 && args[0] == "decrypt")
                {
                    Console.WriteLine(Galleries.GetDecryptedStringFromXml(args[1], Key, Iv, true));
                }
                else
                {
                    Console.WriteLine("usage: Example encrypt PLAIN.xml GALLERY.xml | Example decrypt GALLERY.xml");
                    return 2;
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Email.SendExceptionMail("user@mail.example", ex);
                return 1;
            }
        }
    }
}
