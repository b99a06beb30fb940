/*
 * Finds gallery files in a system directory and a user directory, decrypts each one and turns its
 * XML into a Gallery object with its shapes. LoadGalleries drives the work: it stores both
 * directory paths, has GetGalleryXmlFilePaths collect matching file paths into the two path lists,
 * then passes each path through LoadGallery. LoadGallery decrypts the file with
 * GetDecryptedStringFromXml and parses the result with ReadXmlString. System galleries and user
 * galleries are kept in separate public lists, which are rebuilt on every load.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using Common.Utilities;
using System.Xml;
using System.Windows.Media.Imaging;


namespace Common.Gallery
{
    public class Galleries
    {
        public List<Gallery> SysGalleriesList { get; set; }
        public List<Gallery> UserGalleriesList { get; set; }
        /// <summary>
        /// A null path makes GetGalleryXmlFilePaths skip that directory, so LoadGalleries can be
        /// called with only one of the two directories.
        /// </summary>
        private string _sysGalleryPath = null;
        private string _userGalleryPath = null;
        private const string GalleryPicExt = Constants.sGalleryPicExt;
        /// <summary>
        /// Filled by GetGalleryXmlFilePaths and read by LoadGalleries; no other method here uses
        /// these lists.
        /// </summary>
        private List<string> _userFilesPath = new List<string>();
        private List<string> _sysFilesPath = new List<string>();
        public Galleries() { }

        /// <summary>
        /// Scans the system and the user gallery directories and reads each gallery file found
        /// into its list. A file that fails to decrypt or read is left out.
        /// </summary>
        public void LoadGalleries(string sysGalleryPath, string userGalleryPath, string key, byte[] iv)
        {
            _sysGalleryPath = sysGalleryPath;
            _userGalleryPath = userGalleryPath;
            // New list objects are created on every load, so a caller holding a reference to an
            // earlier list keeps its old contents.
            SysGalleriesList = new List<Gallery>();
            UserGalleriesList = new List<Gallery>();
            _sysFilesPath.Clear();
            _userFilesPath.Clear();
            GetGalleryXmlFilePaths();
            // System files load before user files; within each list the order follows the
            // directory listing.
            foreach (var file in _sysFilesPath)
            {
                LoadGallery(file, key, iv, false, SysGalleriesList);
            }
            foreach (var file in _userFilesPath)
            {
                LoadGallery(file, key, iv, true, UserGalleriesList);
            }
        }

        private void LoadGallery(string file, string key, byte[] iv, bool isUserGallery, List<Gallery> galleries)
        {
            try
            {
                // The user flag is passed to the decryptor as is and inverted for ReadXmlString,
                // so a file from the system directory produces a gallery with IsSystemGallery
                // true.
                var gallery = ReadXmlString(GetDecryptedStringFromXml(file, key, iv, true, isUserGallery), !isUserGallery);
                // ReadXmlString returns null on any parse failure, so only fully read galleries
                // reach the list.
                if (gallery != null)
                {
                    galleries.Add(gallery);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Scans gallery directory and get paths of the Gallery xml.
        /// </summary>
        private void GetGalleryXmlFilePaths()
        {
            FileSystemInfo[] fileInfo;
            
            //Get file paths in System Gallery Directory.
            if (_sysGalleryPath != null)
            {
                try
                {
                    DirectoryInfo dr = new DirectoryInfo(_sysGalleryPath);
                    //Contents are typically xml file, directories and others.
                    if (dr.Exists)
                    {
                        // The listing covers both files and subdirectories; only the extension
                        // test below filters them.
                        fileInfo = dr.GetFileSystemInfos();
                        for (int i = 0; i < fileInfo.Length; i++)
                        {
                            var f = fileInfo[i];
                            // Extension includes the leading dot, and string.Equals compares
                            // ordinally, so a file whose extension differs only in letter case is
                            // not picked up.
                            if (f.Extension.Equals(GalleryPicExt))
                            {
                                // LoadGalleries clears the list before each scan.
                                _sysFilesPath.Add(f.FullName);
                            }
                        }
                    }
                }
                catch (Exception) { }
            }
            //Get file paths in User Gallery Directory.
            if (_userGalleryPath != null)
            {
                // The user scan has its own try block, so a failure reading the system directory
                // does not stop the user directory from being scanned.
                try
                {
                    DirectoryInfo dr = new DirectoryInfo(_userGalleryPath);
                    //Contents are typically xml file, directories and others.
                    if (dr.Exists)
                    {
                        fileInfo = dr.GetFileSystemInfos();
                        for (int i = 0; i < fileInfo.Length; i++)
                        {
                            var f = fileInfo[i];
                            if (f.Extension.Equals(GalleryPicExt))
                            {
                                _userFilesPath.Add(f.FullName);
                            }
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Encrypts the input string and saves to the file.
        /// </summary>
        public static void EncryptXmlString(string xmlString, string key, byte[] iv, string saveFilename, long picSize=-1, string picBase64=null, bool isGallery=false, bool isUserGallery=false)
        {
            // Always passes the gallery root element name and gallery attribute name, so files
            // written here have the layout that GetDecryptedStringFromXml reads back.
            XmlCrypter.EncryptXmlStringAndSave(xmlString, Constants.XmlRoot, Constants.XmlAttributeGallery, key, iv, saveFilename, picSize, picBase64, isGallery, isUserGallery);
        }

        /// <summary>
        /// Read xml on the path specified by the parameter and return the decrypted string.
        /// </summary>
        public static string GetDecryptedStringFromXml(string filename, string key, byte[] iv, bool isGallery = false, bool isUserGallery = false)
        {
            return XmlCrypter.GetDecryptedStringFromXml(filename, Constants.XmlRoot, Constants.XmlAttributeGallery, key, iv, isGallery, isUserGallery);
        }


        /// <summary>
        /// Read the contents in the xml string and return the gallery.
        /// </summary>
        private Gallery ReadXmlString(string xmlString, bool isSystemGallery)
        {
            Gallery gallery = new Gallery();
            gallery.IsSystemGallery = isSystemGallery;
            try
            {
                System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                xDoc.LoadXml(xmlString);

                //Read the gallery info - name, author, date.
                gallery.NameZh = xDoc[Constants.XmlRoot][Constants.XmlGalleryNameZh].InnerText.Trim();
                gallery.NameEn = xDoc[Constants.XmlRoot][Constants.XmlGalleryNameEn].InnerText.Trim();
                gallery.AuthorZh = xDoc[Constants.XmlRoot][Constants.XmlGalleryAuthorZh].InnerText.Trim();
                gallery.AuthorEn = xDoc[Constants.XmlRoot][Constants.XmlGalleryAuthorEn].InnerText.Trim();
                gallery.Date = xDoc[Constants.XmlRoot][Constants.XmlGalleryDate].InnerText.Trim();
                var shapes = xDoc[Constants.XmlRoot][Constants.XmlShapes];

               
                // A file with no shapes element still yields a gallery, just one with no shapes.
                if (shapes != null)
                {
                    foreach (System.Xml.XmlNode shape in shapes.ChildNodes)
                    {
                        // The left and top attributes are passed to GetSimplifiedString together
                        // with a count of 12 before being stored.
                        var left = Common.Utilities.Utilities.GetSimplifiedString(shape.Attributes[Constants.XmlLeft].InnerText.Trim(), 12);
                        var top = Common.Utilities.Utilities.GetSimplifiedString(shape.Attributes[Constants.XmlTop].InnerText.Trim(), 12);

                        // The culture name is upper-cased before the comparison, so the Chinese
                        // name is used only when the current thread culture matches sCultureStrZh;
                        // any other culture gets the English name.
                        var name = (System.Threading.Thread.CurrentThread.CurrentCulture.Name.ToUpper().Equals(Constants.sCultureStrZh)) ? shape.Attributes[Constants.XmlGalleryNameZh].InnerText.Trim() : shape.Attributes[Constants.XmlGalleryNameEn].InnerText.Trim();
                        
                        //If the picture is svg code, keep its path.

                        bool isSvg = Convert.ToBoolean(shape.Attributes[Constants.XmlReadWriteIsSVGPropertyName].InnerText.Trim());
                        if (isSvg)
                        {
                            var path = shape.Attributes[Constants.XmlPath].InnerText.Trim();
                            // SVG shapes store only their path, with null for the base64 text and
                            // the bitmap.
                            ShapeInfo info = new ShapeInfo(left, top, name, path, isSvg, null, null);
                            gallery.AddShape(info);
                        }
                        //Otherwise, create a MemoryStream object, make it into BitmapSource.
                        else
                        {
                            var base64 = shape.Attributes[Constants.XmlBase64].InnerText.Trim();
                            MemoryStream memStream = null;
                            BitmapImage bitmap = null;

                            try
                            {
                                memStream = new MemoryStream(Convert.FromBase64String(base64));
                                bitmap = new BitmapImage();
                                bitmap.BeginInit();
                                bitmap.StreamSource = memStream;
                                // OnLoad makes EndInit read the whole stream at once, which is why
                                // the finally block can close the stream while the bitmap stays
                                // usable.
                                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                                bitmap.EndInit();
                                // Freezing makes the bitmap read-only, so it can be used from
                                // threads other than the one that created it.
                                bitmap.Freeze();

                                ShapeInfo info = new ShapeInfo(left, top, name, null, isSvg, base64, bitmap);
                                gallery.AddShape(info);
                            }
                            catch (Exception)
                            {
                                // The new exception is caught by the outer handler at the end of
                                // this method, so a single bad image, for example the second of
                                // three shapes, makes the method return null and the gallery is
                                // not loaded.
                                throw new Exception(Constants.sGalleryBitmapImageCreationErrorMsg);
                            }
                            finally
                            {
                                if (memStream != null)
                                {
                                    memStream.Close();
                                }
                            }
                        }


                    }
                }
                // Reached only when every listed element and every shape has been read without an
                // exception.
                return gallery;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

    }
}
