/*
 * Checks reading of files embedded in the test assembly: stream, bytes and string must match the
 * file exactly, and the XML reader must load it as XDocument, XmlDocument and JSON.
 */
using System.IO;
using System.Text;
using Qualarex.FileResources;
using Xunit;

namespace Qualarex.Tests
{
    public class FileResourcesTests
    {
        private const string Xml = "<item id=\"7\" color=\"#ff0000\">Qualarex</item>";
        private static readonly System.Reflection.Assembly Asm = typeof(FileResourcesTests).Assembly;

        [Fact]
        public void FileResourceReaderGivesTheEmbeddedFileExactly()
        {
            using (var stream = FileResourceReader.ReadToStream(Asm, "/Data/Item.XML"))
            using (var reader = new StreamReader(stream))
            {
                Assert.Equal(Xml, reader.ReadToEnd());
            }
            Assert.Equal(Encoding.UTF8.GetBytes(Xml), FileResourceReader.ReadToBytes(Asm, "/Data/Item.XML"));
            // The lookup accepts a path without the leading slash and in another letter case.
            Assert.Equal(Xml, FileResourceReader.ReadToString(Asm, "data/item.xml"));
        }

        [Fact]
        public void XmlResourceReaderLoadsTheFileAsXmlAndJson()
        {
            Assert.Equal("7", XmlResourceReader.ReadToXDocument(Asm, "/Data/Item.xml").Root.Attribute("id").Value);
            Assert.Equal("Qualarex", XmlResourceReader.ReadToXmlDocument(Asm, "/Data/Item.xml").DocumentElement.InnerText);
            var json = XmlResourceReader.ReadToJson(Asm, "/Data/Item.xml");
            // In the JSON the root name becomes the outer key, attributes become properties of its
            // object, and the element's text goes under the key text.
            Assert.Equal("{\"item\":{\"id\":\"7\",\"color\":\"#ff0000\",\"text\":\"Qualarex\"}}", json.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
