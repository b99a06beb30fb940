/*
 * Turns shape files into strings for a gallery: a MetroStudio XAML file yields the ClipGeometry
 * text of its third nested DrawingGroup, an image file yields its bytes as base64, and an
 * SVG-derived XAML document yields one path-markup string. For the SVG case, GetSvgXamlShapeInfo
 * takes the Geometry list from GetXamlDrawingGroupsGeometries, which hands each DrawingGroup under
 * the root's Children node to GetGroupGeometry. That method recurses into nested groups, asks
 * GetGeometryOfGeometryDrawing for each drawing node, then clips or unions the results. Node names
 * are matched after upper-casing, and all combining uses the same absolute tolerance from Consts.
 */
namespace Common.Gallery
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Media;
    using System.Xml;
    public class GalleryShapeHelper
    {
        /// <summary>
        /// 获取图形文件的xaml
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string GetMetroStudioXamlShapeInfo(string filename)
        {
            XmlDocument xmlXaml = new XmlDocument();
            // Clearing the resolver keeps Load from fetching external resources such as DTDs or
            // entities referenced by the document.
            xmlXaml.XmlResolver = null;
            XmlAttributeCollection rootNodeAttributes;

            // Any failure is swallowed and reported as null: a missing file, malformed XML, or a
            // missing element or attribute that surfaces as a NullReferenceException.
            try
            {
                xmlXaml.Load(filename);

                XmlNode rootNode = xmlXaml["DrawingGroup"];
                // The XmlNode indexer returns the first child element with that exact,
                // case-sensitive name, so only the first DrawingGroup at each of the three levels
                // is followed.
                rootNodeAttributes = rootNode["DrawingGroup"]["DrawingGroup"].Attributes;

                return rootNodeAttributes["ClipGeometry"].InnerText.Trim();
            }
            catch (Exception)
            {
                return null;
            }
        }



        /// <summary>
        /// 获取图片文件的base64编码
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string GetImageShapeInfo(string filename)
        {
            string base64Img = null;
            try
            {
                // Load the file
                FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                if (stream != null)
                {
                    BinaryReader b = new BinaryReader(stream);
                    // The whole file is read in one call, with the byte count taken from the
                    // stream length.
                    base64Img = Convert.ToBase64String(b.ReadBytes((int)stream.Length));
                    b.Close();
                }
                stream.Close();
            }
            catch (Exception)
            {
                // The original exception is replaced, whatever its cause (missing file, denied
                // access, I/O error), so callers see only this message naming the file.
                throw new Exception("找不到图片文件：" + filename);
            }
            return base64Img;
        }

        /// <summary>
        /// 获取svg文件的xaml
        /// </summary>
        /// <param name="xmlXaml"></param>
        /// <returns></returns>
        public static string GetSvgXamlShapeInfo(XmlDocument xmlXaml)
        {
            // Stays empty when no geometry is found, so callers get an empty string rather than
            // null.
            string retXaml="";
            // Exceptions for a missing DrawingGroup or Children node propagate from here to the
            // caller.
            var groups = GetXamlDrawingGroupsGeometries(xmlXaml);
            PathGeometry pathGeometry = null;
            foreach (var geo in groups)
            {
                // Flattening turns the curves of the first geometry into line segments within the
                // tolerance; later geometries are unioned onto it, and Combine returns a
                // PathGeometry, so pathGeometry stays a PathGeometry throughout.
                if (pathGeometry == null)
                {
                    // Make the first geometry a path geometry to collect the geometries into one geometry
                    pathGeometry = geo.GetFlattenedPathGeometry(Consts.ToleranceOfSvg2Xaml, ToleranceType.Absolute);
                }
                else
                {
                    // Combine the geometry and the first path geometry.
                    pathGeometry = Geometry.Combine(pathGeometry, geo, GeometryCombineMode.Union, null, Consts.ToleranceOfSvg2Xaml, ToleranceType.Absolute);
                }
            }
            if (pathGeometry != null)
            {
                // Figures.ToString() gives the figures as path markup text that Geometry.Parse can
                // read back.
                retXaml = pathGeometry.Figures.ToString();
            }

            return retXaml;
        }

        /// <summary>
        /// 获取svg Xaml中的所有DrawingGroup
        /// </summary>
        /// <param name="xmlXaml"></param>
        /// <returns></returns>
        public static List<Geometry> GetXamlDrawingGroupsGeometries(XmlDocument xmlXaml )
        {
            List<Geometry> listRet = new List<Geometry>();
            XmlNode DrawingGroupNode = null;
            XmlNode ChildrenNode = null;
            // Only the document's own children are scanned, so the DrawingGroup must be a
            // top-level node; upper-casing lets "drawinggroup" and "DrawingGroup" both match.
            foreach (var item in xmlXaml.ChildNodes)
            {
                if (item is System.Xml.XmlNode && ((System.Xml.XmlNode)item).Name.ToUpper().Equals("DRAWINGGROUP"))
                {
                    DrawingGroupNode = (System.Xml.XmlNode)item;
                    break;
                }
            }
            if (DrawingGroupNode == null)
            {
                throw (new Exception("没有发现DrawingGroup节点"));
            }

            // 节点存在
            foreach (var item in DrawingGroupNode.ChildNodes)
            {
                // The upper-cased name is compared with Consts.CHILDREN_NODENAME, and only the
                // first matching child is used.
                if (item is System.Xml.XmlNode && ((System.Xml.XmlNode)item).Name.ToUpper().Equals(Consts.CHILDREN_NODENAME))
                {
                    ChildrenNode = (System.Xml.XmlNode)item;
                    break;
                }
            }
            if (ChildrenNode == null)
            {
                throw (new Exception("没有发现DrawingGroup.Children节点"));
            }
            //  DrawingGroup.Children节点存在
            foreach (var item in ChildrenNode.ChildNodes)
            {
                // Only DrawingGroup elements directly under Children become entries; a group whose
                // geometry comes back null is dropped, so the list can be shorter than the group
                // count or empty.
                if (item is System.Xml.XmlNode && ((System.Xml.XmlNode)item).Name.ToUpper().Equals("DRAWINGGROUP"))
                {
                    Geometry pathGeometry = GetGroupGeometry((System.Xml.XmlNode)item);
                    if (pathGeometry != null){
                        listRet.Add(pathGeometry);
                    }
                }
            }
            return listRet;
        }

        /// <summary>
        /// 获取一个组中的Geometry，可能是一个也可能是多个
        /// </summary>
        /// <param name="groupNode">一组节点</param>
        /// <returns>Geometry中图形数据对象</returns>
        public static Geometry GetGroupGeometry(XmlNode groupNode)
        {
            Geometry retGeometry = null;
            string clipGeometry;
            List<Geometry> geometries = new List<Geometry>();
            Geometry currGeometry;
            if (groupNode == null)
            {
                return null;
            }
            try
            {
                // A missing attribute makes the indexer return null and the InnerText access
                // throw; the catch treats that as no clip.
                clipGeometry = groupNode.Attributes["ClipGeometry"].InnerText;
            }
            catch (Exception)
            {
                clipGeometry = null;
            }

            foreach (var item in groupNode.ChildNodes)
            {
                currGeometry = null;
                if (item is System.Xml.XmlNode && ((System.Xml.XmlNode)item).Name.ToUpper().Equals(Consts.GEOMETRYDRAWING_NODENAME))
                {
                    currGeometry = GetGeometryOfGeometryDrawing((System.Xml.XmlNode)item);
                    if (currGeometry != null)
                    {
                        geometries.Add(currGeometry);
                    }
                }
                // 多个图形，递归并累加
                else if (item is System.Xml.XmlNode && ((System.Xml.XmlNode)item).Name.ToUpper().Equals("DRAWINGGROUP"))
                {
                    // Nested groups are handled recursively, each applying its own clip or union
                    // before being added here as one geometry.
                    currGeometry = GetGroupGeometry((System.Xml.XmlNode)item);
                    if (currGeometry != null)
                    {
                        geometries.Add(currGeometry);
                    }
                }
            }
            retGeometry = null;
            // When the attribute is present, the child geometries are added side by side without a
            // union and clipped to it. When it is absent, they are unioned one by one.
            if (clipGeometry != null)
            {
                // With a clip, an empty child list still gives a non-null result, an empty
                // PathGeometry intersected with the clip.
                PathGeometry pathGeometry = new PathGeometry();
                foreach (var item in geometries)
                {
                    pathGeometry.AddGeometry(item);
                }
                // Geometry.Parse of the clip text is outside any try block, so clip text that does
                // not parse throws to the caller.
                retGeometry = Geometry.Combine(pathGeometry, Geometry.Parse(clipGeometry), GeometryCombineMode.Intersect, null, Consts.ToleranceOfSvg2Xaml, ToleranceType.Absolute);
            }
            else
            {
                // Example: children A, B, C give Union(Union(A, B), C); a single child is returned
                // as is, and no children give null.
                foreach (var item in geometries)
                {
                    if (retGeometry == null)
                    {
                        retGeometry = item;
                    }
                    else
                    {
                        // Combine the geometry and the first path geometry.
                        retGeometry = Geometry.Combine(retGeometry, item, GeometryCombineMode.Union, null, Consts.ToleranceOfSvg2Xaml, ToleranceType.Absolute);
                    }
                }
            }

            return retGeometry;  
        }
        /// <summary>
        /// 获取一个GeometryDrawing中一个Geometry
        /// </summary>
        /// <param name="geometryDrawingNode"> GeometryDrawing节点</param>
        /// <returns> 一个图形对象</returns>
        public static Geometry GetGeometryOfGeometryDrawing(XmlNode geometryDrawingNode)
        {
            Geometry retGeometry = null;

            if (geometryDrawingNode == null)
            {
                return null;
            }
            // 若设置标签
            string retTransform;
            try
            {
                // Same pattern as ClipGeometry above: a missing attribute throws inside the try
                // and becomes null.
                retTransform = geometryDrawingNode.Attributes["Transform"].InnerText;
            }
            catch (Exception)
            {
                retTransform = null;
            }

            // 若设置则根据Transform，
            if (retTransform != null)
            {
                try
                {
                    // The Transform text itself is parsed as path markup and returned as the
                    // geometry, and child nodes are not examined; text that does not parse yields
                    // null.
                    retGeometry = Geometry.Parse(retTransform);

                }
                catch (Exception)
                {
                    return null;
                }
                return retGeometry;
            }
            else
            {
                // 若没设置Transform,则根据PathGeometry得出图形对象
                try
                {
                    // Walks children matched by GEOMETRY_NODENAME and their children matched by
                    // PATHGEOMETRY_NODENAME; each match overwrites retGeometry, so with several
                    // PathGeometry nodes the last one wins.
                    foreach (var item in geometryDrawingNode.ChildNodes)
                    {
                        if (item is System.Xml.XmlNode && ((System.Xml.XmlNode)item).Name.ToUpper().Equals(Consts.GEOMETRY_NODENAME))
                        {
                            var geometryNode = (XmlNode)item;
                            foreach (var gItem in geometryNode.ChildNodes)
                            {
                                if (gItem is System.Xml.XmlNode && ((System.Xml.XmlNode)gItem).Name.ToUpper().Equals(Consts.PATHGEOMETRY_NODENAME))
                                {
                                    // 找到PathGeometry节点
                                    var pathGeometryNode = (XmlNode)gItem;
                                    // Both ClipGeometry and Figures must be present and parsable;
                                    // if either is missing or malformed, the catch below discards
                                    // everything and returns null for the whole drawing.
                                    retTransform = pathGeometryNode.Attributes["ClipGeometry"].InnerText.Trim();
                                    Geometry figures = Geometry.Parse(pathGeometryNode.Attributes["Figures"].InnerText.Trim());
                                    PathGeometry pathGeometry = new PathGeometry();
                                    pathGeometry.AddGeometry(figures);
                                    // The figures are clipped by intersecting them with the
                                    // ClipGeometry shape.
                                    retGeometry = Geometry.Combine(pathGeometry, Geometry.Parse(retTransform), GeometryCombineMode.Intersect, null, Consts.ToleranceOfSvg2Xaml, ToleranceType.Absolute);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
            // Null when no matching PathGeometry node was found.
            return retGeometry;
        }
    }
}
