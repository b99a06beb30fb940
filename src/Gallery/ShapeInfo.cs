using System.Windows.Media.Imaging;

namespace Common.Gallery
{
    /// <summary>
    /// A shape of a gallery: an SVG path, or an image with its base64 text and bitmap.
    /// </summary>
    public class ShapeInfo
    {
        public string Left { get; set; }
        public string Top { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public bool IsSvg { get; set; }
        public string Base64 { get; set; }
        public BitmapSource Bitmap { get; set; }

        public ShapeInfo(string left, string top, string name, string path, bool isSvg, string base64, BitmapSource bitmap)
        {
            Left = left;
            Top = top;
            Name = name;
            Path = path;
            IsSvg = isSvg;
            Base64 = base64;
            Bitmap = bitmap;
        }
    }
}
