/*
 * Names used by the gallery file format: the XML element names for a gallery's names, author, date
 * and shapes, plus the file extension, a culture string and an error message.
 */
namespace Common
{
    /// <summary>
    /// Names of the gallery file format.
    /// </summary>
    public class Constants
    {
        public const string sGalleryPicExt = ".xml";
        public const string XmlRoot = "Gallery";
        /// <summary>
        /// The tests load an encrypted gallery file, take its element by this name, and then read
        /// that element's EncryptedData child.
        /// </summary>
        public const string XmlAttributeGallery = "GalleryFile";
        public const string XmlGalleryNameZh = "NameZh";
        public const string XmlGalleryNameEn = "NameEn";
        public const string XmlGalleryAuthorZh = "AuthorZh";
        public const string XmlGalleryAuthorEn = "AuthorEn";
        public const string XmlGalleryDate = "Date";
        public const string XmlShapes = "Shapes";
        public const string XmlLeft = "Left";
        public const string XmlTop = "Top";
        public const string XmlPath = "Path";
        public const string XmlBase64 = "Base64";
        public const string XmlReadWriteIsSVGPropertyName = "IsSvg";
        public const string sCultureStrZh = "ZH-CN";
        public const string sGalleryBitmapImageCreationErrorMsg = "Creating the bitmap image of a gallery shape failed!";
    }
}
