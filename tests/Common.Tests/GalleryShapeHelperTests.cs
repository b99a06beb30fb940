/*
 * Tests the two shape readers on temporary files: the geometry text from the XAML reader, and the
 * base64 text from the image reader along with its error for a missing file.
 */
using System;
using System.IO;
using Common.Gallery;
using Xunit;

namespace Common.Tests
{
    public class GalleryShapeHelperTests
    {
        [Fact]
        public void XamlShapeInfoIsTheInnerClipGeometryOrNull()
        {
            var file = Path.GetTempFileName();
            // The ClipGeometry of the DrawingGroup two levels down comes back with its outer
            // spaces trimmed. Without that element the result is null.
            File.WriteAllText(file, "<DrawingGroup><DrawingGroup><DrawingGroup ClipGeometry=\" M0,0 L1,1 \" /></DrawingGroup></DrawingGroup>");
            Assert.Equal("M0,0 L1,1", GalleryShapeHelper.GetMetroStudioXamlShapeInfo(file));

            File.WriteAllText(file, "<DrawingGroup><DrawingGroup /></DrawingGroup>");
            Assert.Null(GalleryShapeHelper.GetMetroStudioXamlShapeInfo(file));
            File.Delete(file);
        }

        [Fact]
        public void ImageShapeInfoIsBase64OfTheFile()
        {
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            // Four bytes fill one 3-byte group and leave one byte over, so the text ends in two
            // padding signs.
            Assert.Equal("iVBORw==", GalleryShapeHelper.GetImageShapeInfo(file));
            File.Delete(file);

            // Once the file is deleted, the reader throws a plain Exception whose message ends
            // with the path.
            var missing = Assert.Throws<Exception>(() => GalleryShapeHelper.GetImageShapeInfo(file));
            Assert.Equal("找不到图片文件：" + file, missing.Message);
        }
    }
}
