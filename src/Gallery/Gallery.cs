using System.Collections.Generic;

namespace Common.Gallery
{
    /// <summary>
    /// A gallery read from a gallery file: its name, author, date and shapes.
    /// </summary>
    public class Gallery
    {
        public bool IsSystemGallery { get; set; }
        public string NameZh { get; set; }
        public string NameEn { get; set; }
        public string AuthorZh { get; set; }
        public string AuthorEn { get; set; }
        public string Date { get; set; }
        public List<ShapeInfo> ShapesList { get; } = new List<ShapeInfo>();

        public void AddShape(ShapeInfo shape)
        {
            ShapesList.Add(shape);
        }
    }
}
