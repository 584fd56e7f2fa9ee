// Stand-in for the SgmlReader library: only the members that FileSystemOperation.Convert and
// SgmlParseException use. The HTML is parsed by HtmlAgilityPack and served as XML.
using System;
using System.IO;
using System.Xml;
using HtmlAgilityPack;

namespace Common
{
    /// <summary>
    /// Reads an HTML text from InputStream and serves it as well-formed XML: implied end tags
    /// closed, empty elements empty, attribute values quoted and entities in text decoded.
    /// </summary>
    public class SgmlReader : XmlReader
    {
        XmlReader m_reader;
        Entity m_entity;

        public string DocType { get; set; }

        public TextReader InputStream { get; set; }

        public WhitespaceHandling WhitespaceHandling { get; set; } = WhitespaceHandling.All;

        /// <summary>
        /// The input is parsed when the reader is first used.
        /// </summary>
        XmlReader Reader
        {
            get
            {
                if (m_reader == null) m_reader = new XmlNodeReader(Parse());
                return m_reader;
            }
        }

        XmlDocument Parse()
        {
            string html = InputStream.ReadToEnd();
            m_entity = new Entity("InputStream", html);
            HtmlDocument page = new HtmlDocument();
            page.OptionFixNestedTags = true;
            page.LoadHtml(html);
            XmlDocument doc = new XmlDocument();
            // The top-level elements and texts that are not blank.
            HtmlNode root = null;
            int parts = 0;
            foreach (HtmlNode node in page.DocumentNode.ChildNodes)
            {
                if (node.NodeType == HtmlNodeType.Element) root = node;
                if (node.NodeType == HtmlNodeType.Element || (node.NodeType == HtmlNodeType.Text && node.InnerText.Trim() != "")) parts++;
            }
            if (parts == 1 && root != null && IsPlainName(root.Name))
            {
                AddNode(doc, doc, root);
            }
            else
            {
                // Any other content is wrapped in an html element, as the HTML doctype implies.
                XmlElement wrapper = doc.CreateElement("html");
                doc.AppendChild(wrapper);
                foreach (HtmlNode node in page.DocumentNode.ChildNodes) AddNode(doc, wrapper, node);
            }
            return doc;
        }

        void AddNode(XmlDocument doc, XmlNode parent, HtmlNode node)
        {
            if (node.NodeType == HtmlNodeType.Element)
            {
                XmlNode target = parent;
                if (IsPlainName(node.Name))
                {
                    XmlElement element = doc.CreateElement(node.Name);
                    foreach (HtmlAttribute attr in node.Attributes)
                    {
                        if (!IsPlainName(attr.Name) || element.HasAttribute(attr.Name)) continue;
                        string value = HtmlEntity.DeEntitize(attr.Value ?? "");
                        Check(value, attr.Value ?? "", attr.ValueStartIndex);
                        element.SetAttribute(attr.Name, value);
                    }
                    parent.AppendChild(element);
                    target = element;
                }
                foreach (HtmlNode child in node.ChildNodes) AddNode(doc, target, child);
            }
            else if (node.NodeType == HtmlNodeType.Text)
            {
                string raw = ((HtmlTextNode)node).Text;
                // Script and style hold character data, so their text is not decoded.
                string text = (parent.Name == "script" || parent.Name == "style") ? raw : HtmlEntity.DeEntitize(raw);
                if (WhitespaceHandling == WhitespaceHandling.None && text.Trim() == "") return;
                Check(text, raw, node.StreamPosition);
                parent.AppendChild(doc.CreateTextNode(text));
            }
        }

        /// <summary>
        /// Throws when the text holds a character that XML does not allow.
        /// </summary>
        void Check(string text, string raw, int offset)
        {
            int bad = IndexOfNonXmlChar(text);
            if (bad < 0) return;
            int at = IndexOfNonXmlChar(raw);
            m_entity.MoveTo(offset + (at >= 0 ? at : 0));
            throw new SgmlParseException(string.Format("Character 0x{0:X4} is not allowed in XML", (int)text[bad]), m_entity);
        }

        static int IndexOfNonXmlChar(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                if (XmlConvert.IsXmlChar(text[i])) continue;
                if (i + 1 < text.Length && XmlConvert.IsXmlSurrogatePair(text[i + 1], text[i])) { i++; continue; }
                return i;
            }
            return -1;
        }

        static bool IsPlainName(string name)
        {
            return IsName(name) && name.IndexOf(':') < 0;
        }

        public override int AttributeCount { get { return Reader.AttributeCount; } }
        public override string BaseURI { get { return Reader.BaseURI; } }
        public override int Depth { get { return Reader.Depth; } }
        public override bool EOF { get { return Reader.EOF; } }
        public override bool IsEmptyElement { get { return Reader.IsEmptyElement; } }
        public override string LocalName { get { return Reader.LocalName; } }
        public override string NamespaceURI { get { return Reader.NamespaceURI; } }
        public override XmlNameTable NameTable { get { return Reader.NameTable; } }
        public override XmlNodeType NodeType { get { return Reader.NodeType; } }
        public override string Prefix { get { return Reader.Prefix; } }
        public override ReadState ReadState { get { return Reader.ReadState; } }
        public override string Value { get { return Reader.Value; } }
        public override string GetAttribute(int i) { return Reader.GetAttribute(i); }
        public override string GetAttribute(string name) { return Reader.GetAttribute(name); }
        public override string GetAttribute(string name, string namespaceURI) { return Reader.GetAttribute(name, namespaceURI); }
        public override string LookupNamespace(string prefix) { return Reader.LookupNamespace(prefix); }
        public override bool MoveToAttribute(string name) { return Reader.MoveToAttribute(name); }
        public override bool MoveToAttribute(string name, string ns) { return Reader.MoveToAttribute(name, ns); }
        public override bool MoveToElement() { return Reader.MoveToElement(); }
        public override bool MoveToFirstAttribute() { return Reader.MoveToFirstAttribute(); }
        public override bool MoveToNextAttribute() { return Reader.MoveToNextAttribute(); }
        public override bool Read() { return Reader.Read(); }
        public override bool ReadAttributeValue() { return Reader.ReadAttributeValue(); }
        public override void ResolveEntity() { Reader.ResolveEntity(); }
    }

    /// <summary>
    /// The input being read: its name and the line and position reached.
    /// </summary>
    public class Entity
    {
        readonly string m_text;

        public Entity(string name, string text)
        {
            Name = name;
            m_text = text;
            Line = 1;
            LinePosition = 1;
        }

        public string Name { get; private set; }

        public int Line { get; private set; }

        public int LinePosition { get; private set; }

        /// <summary>
        /// Moves to a character offset in the text, counting lines and positions from 1.
        /// </summary>
        internal void MoveTo(int offset)
        {
            Line = 1;
            LinePosition = 1;
            for (int i = 0; i < offset && i < m_text.Length; i++)
            {
                if (m_text[i] == '\n') { Line++; LinePosition = 1; }
                else LinePosition++;
            }
        }

        /// <summary>
        /// Gives the place reached as &lt;name&gt; ( &lt;line&gt; - &lt;position&gt; ).
        /// </summary>
        public string Context()
        {
            return string.Format("{0} ( {1} - {2} )", Name, Line, LinePosition);
        }
    }
}
