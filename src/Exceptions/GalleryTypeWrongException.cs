using System;

namespace Common.Exceptions
{
    /// <summary>
    /// The gallery type that a file was expected to have.
    /// </summary>
    public enum GalleryTypeWrongType
    {
        System,
        User
    }

    /// <summary>
    /// Thrown when a decrypted gallery does not carry the type tag that the reader expects.
    /// </summary>
    public class GalleryTypeWrongException : Exception
    {
        public GalleryTypeWrongType Type { get; }
        public string Filename { get; }

        public GalleryTypeWrongException(GalleryTypeWrongType type, string filename, string message) : base(message)
        {
            Type = type;
            Filename = filename;
        }
    }
}
