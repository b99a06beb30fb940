/*
 * Stores a shape's Index, two names and GeoString, and orders records by ascending Index for
 * sorting.
 */
using System;

namespace Common.Gallery
{
  public class ShapeIndexInfo : IComparable
  {
    public int Index { get; set; }

    public string NameZh { get; set; }

    public string NameEn { get; set; }

    public string GeoString { get; set; }

    public ShapeIndexInfo(int index, string nameZh, string nameEn, string geoString)
    {
      Index = index;
      NameZh = nameZh;
      NameEn = nameEn;
      this.GeoString = geoString;
    }

    public int CompareTo(object obj)
    {
      // Null or any other type returns -1, placing this record first.
      if (!(obj is ShapeIndexInfo))
      {
        return -1;
      }
      ShapeIndexInfo o = (ShapeIndexInfo)obj;
      // Only Index matters: 3 versus 5 gives -1, and equal indexes compare 0 whatever the names.
      if (Index > o.Index)
      {
        return 1;
      }
      if (Index == o.Index)
      {
        return 0;
      }
      return -1;
    }
  }
}
