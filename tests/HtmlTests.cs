/*
 * Checks that Htm2XmlFile turns loose HTML into well-formed XML. The root element becomes zxrdxml,
 * unclosed p and li elements are closed, and br and img become empty elements. Text is lower-cased
 * and entities are decoded. A control character that XML forbids raises SgmlParseException with
 * its position, and no output file is written.
 */
using System.IO;
using System.Xml;
using Xunit;

namespace Common.Tests
{
    public class HtmlTests
    {
        /// <summary>
        /// The page has unquoted attributes, unclosed p and li tags, br and img without a closing
        /// slash, and an upper-case HTML tag.
        /// </summary>
        const string Page = "<!DOCTYPE html><HTML><head><title>A &amp; B</title><meta charset=utf-8></head><body><p class=x>One<br>two<p>Three<img src=a.png><ul><li>a<li>b</ul></body></html>";

        [Fact]
        public void TurnsAnHtmlPageIntoXml()
        {
            using (TempDir dir = new TempDir())
            {
                File.WriteAllText(dir.File("page.htm"), Page);
                FileSystemOperation.Htm2XmlFile(dir.File("page.htm"), dir.File("page.xml"));
                XmlDocument doc = new XmlDocument();
                doc.Load(dir.File("page.xml"));
                Assert.Equal("zxrdxml", doc.DocumentElement.Name);
                // The entity is decoded and the text is lower-cased: "A &amp; B" becomes "a & b".
                Assert.Equal("a & b", doc.SelectSingleNode("/zxrdxml/head/title").InnerText);
                XmlNodeList paragraphs = doc.SelectNodes("/zxrdxml/body/p");
                // The second <p> closes the first, giving two sibling paragraphs.
                Assert.Equal(2, paragraphs.Count);
                Assert.Equal("x", paragraphs[0].Attributes["class"].Value);
                Assert.Equal("one", paragraphs[0].FirstChild.Value);
                Assert.True(((XmlElement)paragraphs[0].SelectSingleNode("br")).IsEmpty);
                Assert.True(((XmlElement)doc.SelectSingleNode("//img")).IsEmpty);
                Assert.Equal(2, doc.SelectNodes("/zxrdxml/body/ul/li").Count);
                // Convert returns an empty string for input that is only spaces.
                Assert.Equal(string.Empty, FileSystemOperation.Convert("   "));
            }
        }

        [Fact]
        public void ACharacterXmlForbidsIsReportedWithItsPlace()
        {
            using (TempDir dir = new TempDir())
            {
                // U+0001 is not allowed in XML 1.0.
                File.WriteAllText(dir.File("bad.htm"), Page.Replace("Three", "Th\u0001ree"));
                SgmlParseException e = Assert.Throws<SgmlParseException>(() => FileSystemOperation.Htm2XmlFile(dir.File("bad.htm"), dir.File("bad.xml")));
                // The context ends with "( line - column )"; the line is 1 because the page has no
                // line breaks.
                Assert.Matches(@"\( 1 - \d+ \)$", e.EntityContext);
                // No partial output file is left behind.
                Assert.False(File.Exists(dir.File("bad.xml")));
            }
        }
    }
}
