using System;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Qualarex.FileResources
{
    public class XmlResourceReader
    {
        /// <summary>
        /// 读取.Resources文件为XDocument(Xml)
        /// </summary>
        public static XDocument ReadToXDocument(Assembly asm, string xmlPath)
        {
            // Disposing the stream after Load is fine because XDocument holds no reference to it.
            using (Stream stream = FileResourceReader.ReadToStream(asm, xmlPath))
            {
                return XDocument.Load(stream);
            }
        }

        /// <summary>
        /// 读取.Resources文件XmlDocument(Xml)
        /// </summary>
        public static XmlDocument ReadToXmlDocument(Assembly asm, string xmlPath)
        {
            using (Stream stream = FileResourceReader.ReadToStream(asm, xmlPath))
            {
                XmlDocument doc = new XmlDocument();
                // A null resolver keeps the parser from fetching external DTDs or entities.
                doc.XmlResolver = null;

                doc.Load(stream);
                return doc;
            }
        }

        /// <summary>
        /// 读取.Resources文件JObject(Xml to Json)
        /// </summary>
        public static JObject ReadToJson(Assembly asm, string xmlPath)
        {
            
            var xml = ReadToXmlDocument(asm, xmlPath);
            // Strips the "@" attribute and "#" text prefixes that SerializeXmlNode adds to
            // property names, so "@id" becomes "id"; values such as "#ff0000" keep theirs.
            var jsonText = Regex.Replace(JsonConvert.SerializeXmlNode(xml, Newtonsoft.Json.Formatting.None), "(?<=\")(@|#)(?=[^\"]*\":)", string.Empty, RegexOptions.IgnoreCase);
            return JObject.Parse(jsonText);
        }
    }
}
