/*
 * Exercises XMLHelper against files written into a TempDir and against the People document, which
 * Root parses afresh for each call. The file helpers load a path, query it by XPath with optional
 * prefix and namespace pairs, and on a missing file, bad XML or no match return null or the
 * NULL_Node marker. The node helpers work under a given node and report misses with their own
 * markers, NULL_N, NULL_A and NULL_SA. Later tests cover w:-prefixed run text, scanning for keys,
 * node paths, id look-up and edits saved back to a file.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

namespace Common.Tests
{
    public class XmlHelperTests
    {
        /// <summary>
        /// Each item has both id and Id, so the tests can tell which one a helper reads:
        /// GetElementById matches Id values such as b, while the attribute helpers read id.
        /// </summary>
        const string People = "<root><item id=\"1\" Id=\"a\"><name>Ann &amp; Co</name></item><item id=\"2\" Id=\"b\"><name>Bob</name></item><other/></root>";

        /// <summary>
        /// Returns the root of a fresh parse each time, so a test that changes one tree leaves the
        /// next call unaffected.
        /// </summary>
        static XmlElement Root()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(People);
            return doc.DocumentElement;
        }

        [Fact]
        public void QueriesAFileWithPrefixes()
        {
            using (TempDir dir = new TempDir())
            {
                File.WriteAllText(dir.File("ns.xml"), "<r:root xmlns:r=\"urn:r\" xmlns:s=\"urn:s\"><r:item id=\"1\">a</r:item><r:item id=\"2\"><s:v>b</s:v></r:item></r:root>");
                Assert.Equal("r:root", XMLHelper.GetRootNodeByFile(dir.File("ns.xml")).Name);
                // The prefix in the XPath is bound by the pair passed in, not by the file's own r
                // prefix, so x maps to urn:r.
                Assert.Equal(2, XMLHelper.GetXmlNodeListByXpath(dir.File("ns.xml"), "//x:item", "x", "urn:r").Count);
                // Two pairs bind two prefixes, here x to urn:r and y to urn:s.
                Assert.Equal("2", XMLHelper.GetXmlNodeByXpath(dir.File("ns.xml"), "//x:item[y:v]", "x", "urn:r", "y", "urn:s").Attributes["id"].Value);
                Assert.Equal("b", XMLHelper.GetXmlNodeTextByXPath(dir.File("ns.xml"), "//x:item/y:v", "x", "urn:r", "y", "urn:s"));
                // No match gives the NULL_Node marker rather than null.
                Assert.Equal("NULL_Node", XMLHelper.GetXmlNodeTextByXPath(dir.File("ns.xml"), "//x:none", "x", "urn:r"));
                // A second pair is taken only after a first one.
                Assert.Null(XMLHelper.GetXmlNodeByXpath(dir.File("ns.xml"), "//y:v", "0", "0", "y", "urn:s"));
                // An unbound prefix, a missing file and a malformed file all give null.
                Assert.Null(XMLHelper.GetXmlNodeListByXpath(dir.File("ns.xml"), "//z:item"));
                Assert.Null(XMLHelper.GetXmlNodeListByXpath(dir.File("none.xml"), "//item"));
                File.WriteAllText(dir.File("bad.xml"), "<root>");
                Assert.Null(XMLHelper.GetRootNodeByFile(dir.File("bad.xml")));
                Assert.Null(XMLHelper.GetXmlNodeByXpath(dir.File("bad.xml"), "/root"));
            }
        }

        [Fact]
        public void QueriesUnderANode()
        {
            // Both items are still found with a trailing slash, while a path that is only a slash
            // gives null.
            Assert.Equal(2, XMLHelper.GetSonNodeListByXpath(Root(), "item/").Count);
            Assert.Null(XMLHelper.GetSonNodeListByXpath(Root(), "/"));
            // In this union the first branch misses, yet the second still finds the item; when
            // neither branch matches the result is null.
            Assert.Equal("2", XMLHelper.GetSonNodeByXpath(Root(), "missing|item[@id='2']").Attributes["id"].Value);
            Assert.Null(XMLHelper.GetSonNodeByXpath(Root(), "missing|gone"));
            // GetSonNodeByXpath0 follows an absolute path from the owning document, and for a text
            // node it returns that node itself.
            Assert.Equal("Bob", XMLHelper.GetSonNodeByXpath0(Root(), "/root/item[2]/name").InnerText);
            XmlNode text = Root().SelectSingleNode("item/name/text()");
            Assert.Same(text, XMLHelper.GetSonNodeByXpath0(text, "x"));
            XmlNode item = Root().FirstChild;
            // The * in the name acts as a wildcard, so na* finds name.
            Assert.Equal("name", XMLHelper.GetChildNodeByName(item, "na*").Name);
            Assert.Null(XMLHelper.GetChildNodeByName(item, "value"));
            // An element gives its inner text and an attribute gives its value. A path with no
            // match gives NULL_N, and a missing attribute gives NULL_A.
            Assert.Equal("Bob", XMLHelper.GetSonStringByXpath(Root(), "item[@id='2']/name"));
            Assert.Equal("1", XMLHelper.GetSonStringByXpath(Root(), "item/@id"));
            Assert.Equal("NULL_N", XMLHelper.GetSonStringByXpath(Root(), "nothing"));
            Assert.Equal("NULL_A", XMLHelper.GetSonStringByXpath(Root(), "item/@nothing"));
            // The attribute is read from the first matching child. A missing attribute gives
            // NULL_SA and a missing child gives null.
            Assert.Equal("1", XMLHelper.GetTextChildNodeAttr(Root(), "item", "id"));
            Assert.Equal("NULL_SA", XMLHelper.GetTextChildNodeAttr(Root(), "item", "size"));
            Assert.Null(XMLHelper.GetTextChildNodeAttr(Root(), "box", "id"));
            Assert.Equal("2", XMLHelper.GetTextAttrByNameAndNode(Root().ChildNodes[1], "id"));
            Assert.Equal("NULL_A", XMLHelper.GetTextAttrByNameAndNode(Root(), "id"));
            Assert.Equal("NULL_N", XMLHelper.GetTextAttrByNameAndNode(null, "id"));
            // GetXmlStringByNode gives the inner XML with entities decoded, Ann & Co.
            // GetXmlStringOutByNode gives the outer XML, and GetXmlStringAttrByNode writes each
            // attribute as name="value" followed by a space.
            Assert.Equal("<name>Ann & Co</name>", XMLHelper.GetXmlStringByNode(item));
            Assert.Equal("<other />", XMLHelper.GetXmlStringOutByNode(Root().LastChild));
            Assert.Equal("id=\"1\" Id=\"a\" ", XMLHelper.GetXmlStringAttrByNode(item));
            Assert.Equal("NULL_Node", XMLHelper.GetXmlStringByNode(null));
            // The marker is looked for at the start once spaces are trimmed, so NULL_ later in the
            // text does not count.
            Assert.True(XMLHelper.ResultIsNULL(" NULL_Node"));
            Assert.True(XMLHelper.ResultIsNULL(null));
            Assert.False(XMLHelper.ResultIsNULL("value NULL_"));
            Assert.True(XMLHelper.ResultIsNULLOrSpace("  "));
            Assert.False(XMLHelper.ResultIsNULLOrSpace("x"));
            // A query under an inner element leaves the caller's document whole.
            XmlElement whole = Root();
            Assert.Equal("Bob", XMLHelper.GetSonStringByXpath(whole.ChildNodes[1], "name"));
            Assert.Equal(1, XMLHelper.GetSonNodeListByXpath(whole.FirstChild, "name").Count);
            // The document is still whole after queries made under its inner elements.
            Assert.Equal(Root().OuterXml, whole.OwnerDocument.DocumentElement.OuterXml);
        }

        [Fact]
        public void ReadsTheTextOfWordMarkup()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<w:body xmlns:w=\"urn:w\"><w:p><w:r><w:t>Hello</w:t><w:tab/><w:t xml:space=\"preserve\">a </w:t><w:br w:type=\"page\"/><w:lastRenderedPageBreak/></w:r></w:p><w:p><w:r><w:cr/><w:t>B</w:t></w:r></w:p></w:body>");
            // The text of the w:t elements is joined, and the other run elements become marks: <t>
            // for tab, <br> then <w:type_page> for the page break, <lrpb>, <cr>, and <p> after
            // each paragraph.
            string text = XMLHelper.ReadNodeText(doc.DocumentElement);
            Assert.Equal("Hello<t>a <br><w:type_page><lrpb><p><cr>B<p>", text);
            // By default every mark is dropped except <w:type_page>; with 0 only <lrpb> goes.
            Assert.Equal("Helloa <w:type_page>B", XMLHelper.Node2SingleText(text));
            Assert.Equal("Hello<t>a <br><w:type_page><p><cr>B<p>", XMLHelper.Node2SingleText(text, 0));
            // A separator follows each text and mark, although <w:type_page> and <lrpb> come out
            // together.
            Assert.Equal("Hello|<t>|a| |<br>|<w:type_page><lrpb>|<p>|<cr>|B|<p>|", XMLHelper.ReadNodeText(doc.DocumentElement, "|"));
            Assert.Equal("", XMLHelper.ReadNodeText(null));
        }

        [Fact]
        public void TakesTextBetweenKeys()
        {
            // The text of every element named by the key is joined, whether or not it has
            // attributes.
            Assert.Equal("onetwo", XMLHelper.GetLayerTxtByXmlKeys("<a x='1'>one</a><b/><a>two</a>", "a"));
            Assert.Equal("two", XMLHelper.GetLayerTxtByXmlKeys("<a>two</a>", "a", false));
            // The text after each key up to the next space is taken, and each piece ends with a
            // dash.
            Assert.Equal("1-2-", XMLHelper.ReadTextById("x=1 x=2 ", "x="));
            Assert.Equal("", XMLHelper.ReadTextById("none here", "x="));
        }

        [Fact]
        public void GivesNodePathsAndIds()
        {
            XmlElement root = Root();
            XmlNode name = root.SelectSingleNode("item[2]/name");
            // getXpathByNode starts at #document while GetXMLAbsolutePath starts at the root
            // element, and neither keeps positions such as [2].
            Assert.Equal("#document/root/item/name", XMLHelper.getXpathByNode(name));
            Assert.Equal("root/item/name", XMLHelper.GetXMLAbsolutePath(name));
            Assert.Equal("noPath", XMLHelper.GetXMLAbsolutePath(null));
            Assert.Equal("", XMLHelper.getXpathByNode(null));
            // The match is on Id, not id, so looking up the id value 1 throws ArgumentException.
            Assert.Equal("2", XMLHelper.GetElementById(root.OwnerDocument, "b").GetAttribute("id"));
            Assert.Throws<ArgumentException>(() => XMLHelper.GetElementById(root.OwnerDocument, "1"));
            // A comment among the children is passed over.
            root.PrependChild(root.OwnerDocument.CreateComment("note"));
            Assert.Equal("2", XMLHelper.GetElementById(root.OwnerDocument, "b").GetAttribute("id"));
        }

        [Fact]
        public void EditsXmlFiles()
        {
            using (TempDir dir = new TempDir())
            {
                string file = dir.File("edit.xml");
                Assert.True(XMLHelper.CreateXmlDocument(file, "root", "1.0", "utf-8", null));
                // The value is taken as inner XML, which is why the unclosed <open> below throws
                // XmlException.
                Assert.True(XMLHelper.CreateXmlNodeByXPath(file, "/root", "item", "<b>bold</b>", "id", "1"));
                Assert.True(XMLHelper.CreateXmlNodeByXPath(file, "/root", "count", (object)5, "n", (object)7));
                // A parent path that matches nothing still returns true but adds no node, as the
                // final XML shows.
                Assert.True(XMLHelper.CreateXmlNodeByXPath(file, "/nowhere", "lost", "x", "", ""));
                // The child name matches without regard to case, so ITEM replaces the content of
                // item instead of adding a node.
                Assert.True(XMLHelper.CreateOrUpdateXmlNodeByXPath(file, "/root", "ITEM", "new"));
                Assert.True(XMLHelper.CreateOrUpdateXmlNodeByXPath(file, "/root", "extra", 3));
                // Attribute names also match without regard to case: ID updates id to 9, while
                // kind is added as a new attribute.
                Assert.True(XMLHelper.CreateOrUpdateXmlAttributeByXPath(file, "/root/item", "ID", 9));
                Assert.True(XMLHelper.CreateOrUpdateXmlAttributeByXPath(file, "/root/item", "kind", "k"));
                XMLHelper helper = new XMLHelper();
                // SetNodeTxt returns 1 when it sets the text and 0 for a missing node or a missing
                // file.
                Assert.Equal(1, helper.SetNodeTxt(file, "/root/extra", "4"));
                Assert.Equal(0, helper.SetNodeTxt(file, "/root/none", "4"));
                Assert.Equal(0, helper.SetNodeTxt(dir.File("none.xml"), "/root", "4"));
                Assert.False(XMLHelper.CreateXmlNodeByXPath(dir.File("none.xml"), "/root", "item", "", "", ""));

                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                // The reloaded file shows every edit above in order: item updated, count with its
                // attribute, extra set to 4, and no lost node.
                Assert.Equal("<root><item id=\"9\" kind=\"k\">new</item><count n=\"7\">5</count><extra>4</extra></root>", doc.DocumentElement.OuterXml);
                Assert.Throws<XmlException>(() => XMLHelper.CreateXmlNodeByXPath(file, "/root", "bad", "<open>", "", ""));
            }
        }
    }
}
