/*
 * Holds two static helpers. One shortens a string to a maximum display length, and the other turns
 * an XmlDocument into indented text by way of an in-memory stream.
 */
using System.Xml ;
using System.Text ;
using System.IO ;  

namespace Common.Utilities
{
	public class Utilities
	{
		/// <summary>
		/// 获取简化的字符串
		/// </summary>
		/// <param name="str">要提取的字符串</param>
		/// <param name="maxLen">提取后的最大长度</param>
		/// <returns>需要的字符串</returns>
		public static string GetSimplifiedString(string str, int maxLen)
		{
			// Strings of four characters or fewer come back unchanged whatever maxLen is. Longer
			// strings are cut to maxLen-3 characters and get "..." added, so "abcdefghij" with
			// maxLen 8 becomes "abcde...".
			if (null == str || str.Length <= 4)
			{
				return str;
			}
			if (str.Length <= maxLen)
			{
				return str;
			}
			StringBuilder sb = new StringBuilder();
			sb.Append(str.Substring(0, maxLen - 3));
			sb.Append(@"...");
			return sb.ToString();
		}

        /// <summary>
        /// 将一个XML文档对象转化为字符串
        /// </summary>
        /// <param name="xmlDoc">要转化的XML文档对象</param>
        /// <returns>返回结果字符串</returns>
        public static string XmlToString(XmlDocument xmlDoc)
        {
            var ms           = new MemoryStream();
            var xmlTextWriter = new XmlTextWriter(ms, null) {Formatting = Formatting.Indented};

            xmlDoc.Save(xmlTextWriter);

            // The reader decodes as UTF-8 because the writer was given no encoding.
            var reader = new StreamReader(ms, Encoding.UTF8);

            // Saving leaves the position at the end of the stream, so it is rewound here;
            // otherwise ReadToEnd would return an empty string.
            ms.Position = 0;

            string xmlstr = reader.ReadToEnd();

            reader.Close();

            ms.Close();
            return xmlstr;
        }
	}
}
