/*
 * Pairs an index with a filename and orders pairs by index alone, so sorting them lists filenames
 * in ascending index order.
 */
using System;

namespace Common.Gallery
{
    public class FileIndexInfo : IComparable
    {
        public int Index { get; set; }
        public string Filename { get; set; }

        public FileIndexInfo(int index, string filename)
        {
            Index = index;
            Filename = filename;
        }

        public int CompareTo(object obj)
        {
            // This instance sorts before anything that is not a FileIndexInfo, null included.
            if (!(obj is FileIndexInfo))
            {
                return -1;
            }

            FileIndexInfo other = (FileIndexInfo)obj;

            if (Index > other.Index)
            {
                return 1;
            }

            if (Index == other.Index)
            {
                return 0;
            }

            return -1;
        }
    }
}
