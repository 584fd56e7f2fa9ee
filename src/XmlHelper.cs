/*
 * Loads XML files or copies of nodes into XmlDocument instances and reads nodes, text and
 * attributes by XPath. Up to four prefix/URI pairs can be passed, and the string "0" marks a pair
 * as unused. Public file readers load with XmlResolver set to null and hand the document to
 * private XPath helpers, which build an XmlNamespaceManager and turn any exception into null. Many
 * string readers return sentinels beginning with "NULL_" instead of null, and ResultIsNULL and
 * ResultIsNULLOrSpace test for them. Writers load a file, change one node or attribute found by
 * XPath, and save the whole document back to the same path.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// All members except SetNodeTxt are static, so SetNodeTxt is the only one that needs an
    /// instance.
    /// </summary>
    public class XMLHelper
    {
        //创建命名空间1
        private static XmlNamespaceManager getNameSpace(XmlDocument xmlDoc, string na = "0", string nSt = "0",
            string na2 = "0", string nSt2 = "0", string na3 = "0", 
            string nSt3 = "0", string na4 = "0", string nSt4 = "0")
        {
            // Prefixes are registered as a chain: a pair is added only when every earlier prefix
            // is not "0", so na2 is ignored whenever na is "0", and so on down to na4.
            // HasNamespace skips a prefix the manager already knows, such as the built-in "xml"
            // and "xmlns", so such a prefix is never remapped.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);

            try
            {
                if (na != "0")
                {
                    if (!nsmgr.HasNamespace(na))
                    {
                        nsmgr.AddNamespace(na, nSt);
                    }
                    if (na2 != "0")
                    {
                        if (!nsmgr.HasNamespace(na2))
                        {
                            nsmgr.AddNamespace(na2, nSt2);
                        }
                        if (na3 != "0")
                        {
                            if (!nsmgr.HasNamespace(na3))
                            {
                                nsmgr.AddNamespace(na3, nSt3);
                            }
                            if (na4 != "0")
                            {
                                if (!nsmgr.HasNamespace(na4))
                                {
                                    nsmgr.AddNamespace(na4, nSt4);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                // An AddNamespace failure, for example a reserved prefix or URI, discards the
                // partly built manager.
                return null;
            }

            return nsmgr;
        }

        private static XmlNodeList GetNodeListByXpath(XmlDocument xmlDoc, string xPath, string na = "0", string nSt = "0",
            string na2 = "0", string nSt2 = "0", string na3 = "0",
            string nSt3 = "0", string na4 = "0", string nSt4 = "0")
        {
            try
            {
                XmlNamespaceManager nsmgr = getNameSpace(xmlDoc, na, nSt, na2, nSt2, na3, nSt3
                                                         , na4, nSt4);
                // SelectNodes gives an empty list when nothing matches, so null from this method
                // means the namespace setup or the query itself failed.
                return xmlDoc.SelectNodes(xPath, nsmgr);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        private static XmlNode GetNodeByXpath(XmlDocument xmlDoc, string xPath, string na = "0", string nSt = "0",
            string na2 = "0", string nSt2 = "0", string na3 = "0",
            string nSt3 = "0", string na4 = "0", string nSt4 = "0")
        {
            try
            {
                XmlNamespaceManager nsmgr = getNameSpace(xmlDoc, na, nSt, na2, nSt2, na3, nSt3
                                                         , na4, nSt4);
                // SelectSingleNode gives null for no match, and the catch also gives null for a
                // failed query, so callers cannot tell the two apart.
                return xmlDoc.SelectSingleNode(xPath, nsmgr);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public static XmlNode GetRootNodeByFile(string xmlFileName)
        {
            //根节点
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops Load from fetching external DTDs or entities that the file
            // refers to.
            xmlDoc.XmlResolver = null;
            //加载指定的xml文件 URL
            try{xmlDoc.Load(xmlFileName); }catch{return null;}
            // A failed load returns null before this point, and DocumentElement is null when the
            // document has no root element.
            XmlNode rootNode = xmlDoc.DocumentElement;

            return rootNode;
        }

        public static XmlNodeList GetXmlNodeListByXpath(string xmlFileName, string xPath, string na = "0", string nSt = "0",
            string na2 = "0", string nSt2 = "0", string na3 = "0",
            string nSt3 = "0", string na4 = "0", string nSt4 = "0")
        {
            // A missing file, a failed load and a failed query all give null, while an empty list
            // means the query ran and matched nothing.
            if (File.Exists(xmlFileName))
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                //加载指定的xml文件 URL
                try { xml.Load(xmlFileName); } catch { return null; }
                return GetNodeListByXpath(xml, xPath, na, nSt, na2, nSt2, na3, nSt3, na4, nSt4);
            }
            else
            {
                return null;
            }
        }

        public static XmlNode GetXmlNodeByXpath(string xmlFileName, string xPath, string na = "0", string nSt = "0",
            string na2 = "0", string nSt2 = "0", string na3 = "0",
            string nSt3 = "0", string na4 = "0", string nSt4 = "0")
        {
            if (File.Exists(xmlFileName))
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                //加载指定的xml文件 URL
                try { xml.Load(xmlFileName); } catch { return null; }

                return GetNodeByXpath(xml, xPath, na, nSt, na2, nSt2, na3, nSt3, na4, nSt4);
            }
            else
            {
                return null;
            }
        }

        public static string GetXmlNodeTextByXPath(string xmlFileName, string xPath, string na = "0", string nSt = "0",
            string na2 = "0", string nSt2 = "0", string na3 = "0",
            string nSt3 = "0", string na4 = "0", string nSt4 = "0")
        {
            XmlNode resultNode0 = GetXmlNodeByXpath(xmlFileName, xPath, na, nSt, na2, nSt2, na3, nSt3, na4, nSt4);

            // The sentinel "NULL_Node" covers a missing file, a failed load, a failed query and no
            // match alike; for an attribute node, InnerText is the attribute's value.
            if (resultNode0 == null) return "NULL_Node";
            else
            {
                return resultNode0.InnerText;
            }
        }

        public static XmlNodeList GetSonNodeListByXpath(XmlNode fatherNode, string xPath, string na = "0", string nSt = "0",
            string na2 = "0", string nSt2 = "0", string na3 = "0",
            string nSt3 = "0", string na4 = "0", string nSt4 = "0")
        {
            if (fatherNode == null) return null;
            // The trimmed path is prefixed with "//", and the three Replace passes fold leading
            // slashes back to "//". For example, "/a/b" becomes "///a/b" and then "//a/b", while
            // "//a" becomes "////a", then "///a", then "//a".
            string xPath0 = StringOper.DelRightChar(xPath, '/');
            if (xPath0 == "") return null;
            xPath0 = ("//" + xPath0).Replace("///","//");
            xPath0 = xPath0.Replace("///", "//");
            xPath0 = xPath0.Replace("///", "//");
            // This check runs after the path is built, so a text or attribute parent gives a null
            // list.
            if (fatherNode.NodeType != XmlNodeType.Element) return null;
            // The parent's outer XML is loaded into a document of its own, so the caller's
            // document is left as it is.
            XmlDocument xmlDoc = new XmlDocument(); //第一步: 创建xml对象
            // The query runs on the copy, so the nodes returned belong to the new document, and
            // their ParentNode chain ends at the copied parent.
            xmlDoc.InnerXml = fatherNode.OuterXml; //第二步: 在xml文档中加载xml

            XmlNodeList result = GetNodeListByXpath(xmlDoc, xPath0, na, nSt, na2, nSt2, na3, nSt3
                                                    , na4, nSt4);

            return result;
        }

        public static XmlNode GetSonNodeByXpath(XmlNode fatherNode, string xPath, string na = "0", string nSt = "0",
            string na2 = "0", string nSt2 = "0", string na3 = "0",
            string nSt3 = "0", string na4 = "0", string nSt4 = "0")
        {

            // A path without "|" is handled as a single path. Otherwise each part is tried in
            // order, and the first part that finds a node wins, so the parts act as a priority
            // list. XPath's own union would instead return the first match in document order.
            if (xPath.IndexOf("|") < 0)
            {
                return GetSonNodeBySimXpath(fatherNode, xPath, na, nSt, na2, nSt2, na3, nSt3
                    , na4, nSt4);
            }
            else
            {
                // If every part fails this stays null, and null is returned.
                XmlNode xmlNode0 = null;
                List<string> xPathList = StringOper.StrToList(xPath, 0, '|');
                foreach (string xPathPart in xPathList)
                {
                    xmlNode0 = GetSonNodeBySimXpath(fatherNode,
                        xPathPart, na, nSt, na2, nSt2, na3, nSt3
                        , na4, nSt4);
                    if (xmlNode0 != null)
                    {
                        break;
                    }
                }
                return xmlNode0;
            }
        }


        public static XmlNode GetSonNodeByXpath0(XmlNode fatherNode, string xPath, string na = "0", string nSt = "0",
            string na2 = "0", string nSt2 = "0", string na3 = "0",
            string nSt3 = "0", string na4 = "0", string nSt4 = "0")
        {
            // A non-element parent is returned unchanged rather than null. A null parent throws
            // NullReferenceException here, because NodeType is read before any null check.
            if (fatherNode.NodeType != XmlNodeType.Element) return fatherNode;
            XmlDocument xmlDoc = new XmlDocument(); //第一步: 创建xml对象

                        

            // The parent's outer XML is loaded into a document of its own, and unlike
            // GetSonNodeBySimXpath the path is used as given, without adding "//" or stripping
            // trailing slashes.
            xmlDoc.InnerXml = fatherNode.OuterXml; //第二步: 在xml文档中加载xml
            // The copied parent is the document element, so an absolute path must start with the
            // parent's own name; for a parent element named item, "/item/name" reaches its name
            // child.
            XmlNode result = GetNodeByXpath(xmlDoc, xPath, na, nSt, na2, nSt2, na3, nSt3
                                            , na4, nSt4);
            return result;
        }

        private static XmlNode GetSonNodeBySimXpath(XmlNode fatherNode, string xPath, string na = "0", string nSt = "0",
            string na2 = "0", string nSt2 = "0", string na3 = "0",
            string nSt3 = "0", string na4 = "0", string nSt4 = "0")
        {
            if (fatherNode == null) return null;
            string xPath0 = StringOper.DelRightChar(xPath, '/');
            // An empty path here returns the parent itself, whereas GetSonNodeListByXpath returns
            // null in the same case.
            if (xPath0 == "") return fatherNode;
            xPath0 = ("//" + xPath0).Replace("///", "//");
            xPath0 = xPath0.Replace("///", "//");
            xPath0 = xPath0.Replace("///", "//");
            // As in GetSonNodeByXpath0, a non-element parent is returned unchanged rather than
            // null.
            if (fatherNode.NodeType != XmlNodeType.Element) return fatherNode;
            XmlDocument xmlDoc = new XmlDocument(); //第一步: 创建xml对象



            // Same as in GetSonNodeListByXpath: the parent's outer XML is loaded into a document
            // of its own, so the caller's document keeps all its content.
            xmlDoc.InnerXml = fatherNode.OuterXml; //第二步: 在xml文档中加载xml
            // Because of the "//" prefix, the first match in document order is returned from the
            // copied root and all its descendants. For example, "b" on <a><c><b/></c><b/></a>
            // returns the b nested in c.
            XmlNode result = GetNodeByXpath(xmlDoc, xPath0, na, nSt, na2, nSt2, na3, nSt3
                                            , na4, nSt4);
            return result;
        }

        public static XmlNode GetChildNodeByName(XmlNode fatherNode, string sonName)
        {
            if (fatherNode == null) return null;
            if (fatherNode.NodeType != XmlNodeType.Element) return null;

            // Only direct children are scanned, including text and comment nodes, and the first
            // hit is returned.
            foreach (XmlNode sonNode in fatherNode.ChildNodes)
            {
                // Matching on either LocalName or the qualified Name lets a caller pass "t" or
                // "p:t" for a prefixed element.
                if (sonNode.LocalName == sonName || sonNode.Name == sonName)
                {
                    return sonNode;
                }
                // When the name contains '*', every asterisk is removed and the rest is matched as
                // a substring of LocalName. For example, "*Pr" matches a child whose local name is
                // "rPr".
                if (sonName.IndexOf('*') >= 0)
                {
                    if (sonNode.LocalName.IndexOf(sonName.Replace("*","")) >=0) return sonNode;
                }
            }
            return null;
        }

        public static string GetXmlStringByNode(XmlNode xmlNode)
        {
            if (xmlNode == null) return "NULL_Node";
            // Unlike GetXmlStringOutByNode, this leaves out the node's own tag, and the inner
            // markup is passed through StringOper.ZhuanyiXml2Str before it is returned.
            return StringOper.ZhuanyiXml2Str(xmlNode.InnerXml);
        }

        public static string GetXmlStringOutByNode(XmlNode xmlNode)
        {
            if (xmlNode == null) return "NULL_Node";
            return xmlNode.OuterXml;
        }

        public static string GetXmlStringAttrByNode(XmlNode xmlNode)
        {
            if (xmlNode == null) return "NULL_Node";
            StringBuilder sb = new StringBuilder();
            // Builds name="value" pairs, each followed by a space, so two attributes give a="1"
            // b="2" with a trailing space. Values are written as the DOM holds them, with entities
            // already resolved. A non-element node has a null Attributes collection, so the
            // foreach throws.
            foreach (XmlAttribute xmlAttr in xmlNode.Attributes)
            {
                sb.Append(xmlAttr.Name);
                sb.Append("=");
                sb.Append("\"");
                sb.Append(xmlAttr.Value);
                sb.Append("\"");
                sb.Append(" ");
            }
            return sb.ToString();
        }



        public static string GetTextChildNodeAttr(XmlNode fatherNode, string sonName, string sonAttr)
        {
            if (fatherNode == null) return "NULL_Father";
            if (fatherNode.NodeType != XmlNodeType.Element) return "NULL_N";

            // Returns at the first direct child whose LocalName equals sonName, even if that child
            // lacks the attribute ("NULL_SA") and a later sibling of the same name has it. When no
            // child matches, the method returns null rather than a sentinel; ResultIsNULL treats
            // both as empty.
            foreach (XmlNode sonNode in fatherNode.ChildNodes)
            {
                if (sonNode.LocalName == sonName)
                {
                    XmlAttribute xmlAttr = sonNode.Attributes[sonAttr];
                    if (xmlAttr == null) return "NULL_SA";
                    return xmlAttr.Value;
                }
            }
            return null;
        }
        public static string GetTextAttrByNameAndNode(XmlNode node, string xmlAttributeName)
        {
            if (node == null) return "NULL_N";
            if (node.NodeType != XmlNodeType.Element) return "NULL_N";
            // The indexer matches the attribute's qualified name, so a prefixed attribute must be
            // requested as "prefix:name".
            XmlAttribute nodeAttribute = node.Attributes[xmlAttributeName];
            if (nodeAttribute == null) return "NULL_A"; //不存在这个属性；
            return nodeAttribute.Value;
        }

        public static string GetSonStringByXpath(XmlNode fatherNode, string xPath, string na = "0", string nSt = "0",
            string na2 = "0", string nSt2 = "0", string na3 = "0",
            string nSt3 = "0", string na4 = "0", string nSt4 = "0")
        {
            if (fatherNode == null) return "NULL_N";
            if (fatherNode.NodeType != XmlNodeType.Element) return "NULL_Father";

            // The lookup runs before the blank-path and "@" checks, and those checks only set the
            // fallback that is returned when no node is found.
            XmlNode resultNode0 = GetSonNodeByXpath(fatherNode, xPath, na, nSt, na2, nSt2, na3, nSt3
                                                    , na4, nSt4);

            string result = "NULL_N";
            if (xPath.Trim() == "")
            {
                result = GetXmlStringByNode(fatherNode);
            }
            // An "@" after the first character marks an attribute query, so a missing "item/@id"
            // gives "NULL_A" instead of "NULL_N". This check overwrites any fallback set by the
            // blank-path check.
            if (xPath.IndexOf("@") > 0) result = "NULL_A";
            if (resultNode0 == null) return result;
            // An attribute node gives its Value; any other node gives its InnerText, which joins
            // all descendant text with no separator.
            if (resultNode0.NodeType == XmlNodeType.Attribute)
            {
                result = resultNode0.Value;
            }
            else
            {
                result = resultNode0.InnerText;
            }

            return result;
        }

        public static string ReadNodeText(XmlNode node, string split = "")
        {
            // Walks element children recursively and turns them into text with markers. A t
            // element gives its text; cr, br and tab give <cr>, <br> and <t>; p gives its content
            // followed by <p>; lastRenderedPageBreak gives <lrpb>. Every marker except the
            // attribute markers after <br> is followed by split. Non-element children are skipped,
            // so text held directly by an element, outside any t child, is dropped.
            if (node == null || node.NodeType != XmlNodeType.Element) return "";
            var sb = new StringBuilder();
            foreach (XmlNode current in node.ChildNodes)
            {
                if (current.NodeType != XmlNodeType.Element)
                {
                }
                else
                {
                    string name = current.LocalName;
                    string text;
                    if (name != null)
                    {
                        switch (name)
                        {
                            case "t":
                                // TrimEnd with an empty array trims trailing whitespace. With
                                // xml:space="preserve", one space is added back, so "Hi " with
                                // preserve gives "Hi" + split + " " + split.
                                sb.Append(current.InnerText.TrimEnd(new char[0]) + split);
                                text = ((XmlElement)current).GetAttribute("xml:space");
                                if (!string.IsNullOrEmpty(text) && text == "preserve")
                                {
                                    sb.Append(' ' + split);
                                }
                                continue;
                            case "cr":
                                sb.Append("<cr>" + split);
                                continue;
                            case "br":
                                sb.Append("<br>" + split);
                                // After <br>, each attribute whose name contains "type" adds a
                                // marker such as <w:type_X> for value X, and no split follows it.
                                foreach (XmlAttribute xmlAttr in current.Attributes)
                                {
                                    if (xmlAttr.Name.IndexOf("type")>=0)
                                    {
                                        sb.Append("<"+ xmlAttr.Name + "_"+xmlAttr.Value+">");
                                    }
                                }
                                continue;
                            case "tab":
                                sb.Append("<t>" + split);
                                continue;
                            case "p":
                                // The paragraph's content comes first and its <p> marker after, so
                                // each marker closes a paragraph.
                                sb.Append(ReadNodeText(current, split));
                                sb.Append("<p>" + split);
                                continue;
                            case "lastRenderedPageBreak":
                                sb.Append("<lrpb>" + split);
                                continue;
                        }
                    }
                    // Elements that no case matches are read recursively, so t elements nested
                    // inside them still contribute their text.
                    sb.Append(ReadNodeText(current, split));
                }
            }
            return sb.ToString();
        }

        public static string Node2SingleText(string nodetxt,int all=1)
        {
            // The <lrpb> markers are always removed. With all == 1, the <br>, <t>, <p> and <cr>
            // markers are removed as well; with any other value those markers stay. In both cases
            // the split strings and the attribute markers added after <br> remain.
            string result = nodetxt.Replace("<lrpb>", "");
            if (all == 1)
            {
                result = result.Replace("<br>", "");
                result = result.Replace("<t>", "");
                result = result.Replace("<p>", "");
                result = result.Replace("<cr>", "");
            }

            return result;
        }



        public static string GetLayerTxtByXmlKeys(string xmlStr,string keys, bool delAttribute=true)
        {
            string beginKey = "<"+keys+">";
            string endKey = "</" + keys + ">";
            string attribute = "";

            string xmlStr0 = xmlStr;
            System.Text.StringBuilder resultSb = new StringBuilder();
            // Pieces are gathered with StringOper.GetRightStr and GetLeftStr, and the loop repeats
            // while the closing tag still occurs in the text that is left.
            while (xmlStr0.IndexOf(endKey) >=0)
            {
                if (delAttribute)
                {
                    // Each pass captures the attributes of the first opening tag that remains, so
                    // the begin key matches that tag exactly. For example, keys "a" and '<a
                    // x="1">v</a>' give the begin key '<a x="1">'. The pattern requires whitespace
                    // after the name, so "<ab>" is not taken for "a". Regex.Escape keeps special
                    // characters in keys literal, and a tag without attributes gives "<a>".
                    attribute = Regex.Match(xmlStr0, "<" + Regex.Escape(keys) + @"(\s[^>]*)?>").Groups[1].Value;
                    beginKey = "<" + keys+attribute + ">";
                }

                xmlStr0 = StringOper.GetRightStr(xmlStr0, beginKey);
                resultSb.Append(StringOper.GetLeftStr(xmlStr0,endKey));
                xmlStr0 = StringOper.GetRightStr(xmlStr0, endKey);
            }

            return resultSb.ToString();
        }

        public static string ReadTextById(string sourceText, string id, string endStr = " ")
        {
            System.Text.StringBuilder sb = new StringBuilder();
            int len = id.Length;
            string result;

            string sourceText0 = sourceText;

            // For each occurrence of id, the text after it is cut, and the piece
            // StringOper.GetLeftStr returns for endStr is appended followed by "-". Two hits
            // therefore give two pieces, each ending with "-", and the result is empty when id
            // never occurs.
            int strPos = sourceText0.IndexOf(id);
            while (strPos >= 0)
            {
                sourceText0 = sourceText0.Substring(strPos + len);
                result = StringOper.GetLeftStr(sourceText0, endStr);
                sb.Append(result);
                sb.Append("-");
                sourceText0 = StringOper.GetRightStrDel(sourceText0, endStr);
                strPos = sourceText0.IndexOf(id);
            }

            return sb.ToString();
        }


        /// <summary>
        /// 获取xml节点的全路径（类似xpath）
        /// </summary>
        /// <param name="xmlNode">xml节点</param>
        /// <returns>全路径</returns>
        public static string getXpathByNode(XmlNode xmlNode)
        {
            // Prepends each ancestor's Name up to the top, so element b under root a in a loaded
            // document gives "#document/a/b", keeping the "#document" that GetXMLAbsolutePath
            // removes. An attribute node has a null ParentNode, so only its own name comes back.
            string result = "";
            if (xmlNode == null) return result;
            try
            {
                result = xmlNode.Name;
                XmlNode parentNode = xmlNode;
                while (true)
                {
                    if (parentNode.ParentNode != null)
                    {
                        result = String.Format("{0}/{1}", parentNode.ParentNode.Name,result);
                    }
                    else
                    {
                        return result;
                    }
                    parentNode = parentNode.ParentNode;
                }

            }
            catch
            {
            }

            return result;
        }
        
        public int SetNodeTxt(string xmlFileName, string xmlPath, string nodeValue)
        {
            //根节点
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            //加载指定的xml文件 URL
            try { xmlDoc.Load(xmlFileName); } catch { return 0; }
            try
            {
                // No namespace manager is passed, so a path with a prefix throws and the catch
                // returns 0. A path that matches nothing leaves xmlNode null, and the next line
                // then throws, which also returns 0 without saving.
                XmlNode xmlNode = xmlDoc.SelectSingleNode(xmlPath);
                // Setting InnerText replaces all children with a single text node, so markup in
                // nodeValue is stored as escaped text.
                xmlNode.InnerText = nodeValue;
                // Saving rewrites the whole file, and 1 is returned only after the save succeeds.
                xmlDoc.Save(xmlFileName);
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        

        /// <summary>
        /// 遍历节点获得xml节点的全路径（类似xpath）
        /// </summary>
        /// <param name="e">xml节点</param>
        /// <returns>全路径</returns>
        private static string getXMLAbsolutePath(XmlNode e)
        {
            // Recursion climbs to the top node, whose LocalName starts the string; for a node in a
            // loaded document that is "#document", giving "#document/a/b".
            if (e.ParentNode != null)
            {
                return getXMLAbsolutePath(e.ParentNode) + "/" + e.Name;
            }
            else
            {
                //#document
                return e.LocalName;
            }
        }

        /// <summary>
        /// 获得xml节点的全路径（类似xpath）
        /// </summary>
        /// <param name="xmlNode">xml节点</param>
        /// <returns>全路径</returns>
        public static string GetXMLAbsolutePath(XmlNode xmlNode)
        {
            if (xmlNode == null) return "noPath";
            string result = getXMLAbsolutePath(xmlNode);
            // Every "#document/" is removed, so "#document/a/b" becomes "a/b" with no leading
            // slash. Nodes returned by the GetSon methods give paths that start at the copied
            // parent.
            result = result.Replace("#document/", "");
            return result;
        }


        /// <summary>
        /// Only direct child elements of the root element are searched, with a case-sensitive
        /// "Id" attribute; comments and text between them are passed over.
        /// </summary>
        public static XmlElement GetElementById(XmlDocument xmlDocument, string id)
        {
            //适用于id可以唯一的定位xml document中的节点

            foreach (XmlElement e in xmlDocument.DocumentElement.SelectNodes("*"))
            {
                // SelectNodes("*") yields only elements, so Attributes is never null here, and the
                // first element whose "Id" value equals id is returned.
                XmlAttribute idAttr = e.Attributes["Id"];
                if (idAttr != null && idAttr.Value == id)
                    return e;
            }

            // An absent id throws ArgumentException instead of returning null, so callers must
            // catch it.
            throw new ArgumentException("xml 文档中无此标识: " + id);
        }

        public static bool ResultIsNULL(string myValue0)
        {
            if (myValue0 == null) return true;
            string myValue = myValue0.Trim();
   
            // Recognises the "NULL_Node", "NULL_N", "NULL_A", "NULL_SA" and "NULL_Father"
            // sentinels used by this class. Leading spaces are trimmed first, so " NULL_A" counts
            // too, and the comparison is case-sensitive.
            if (myValue.IndexOf("NULL_")==0) return true;
            return false;
        }

        public static bool ResultIsNULLOrSpace(string myValue0)
        {
            if (ResultIsNULL(myValue0)) return true;
            string myValue = myValue0.Trim();

            // On top of the sentinels and null, whitespace-only text also counts as empty.
            if (myValue =="") return true;
            return false;
        }

        /// <summary>
        /// 新建Xml文件
        /// </summary>
        /// <param name="xmlFileName">Xml文件路径名</param>
        /// <param name="rootNodeName">根节点名</param>
        /// <param name="version">版本号</param>
        /// <param name="encoding">编码格式</param>
        /// <param name="standalone">引用类型</param>
        /// <returns>bool</returns>
        public static bool CreateXmlDocument(string xmlFileName, string rootNodeName, string version, string encoding, string standalone)
        {
            bool creatResult = false;
            try
            {
                //创建类XmlDocument的一个实例   
                XmlDocument xmlDoc = new XmlDocument();
                //创建XML的声明语句   
                XmlDeclaration xmldecl;
                // CreateXmlDeclaration accepts only version "1.0" and a standalone value of "yes",
                // "no" or null; any other value throws ArgumentException, which the catch
                // rethrows.
                xmldecl = xmlDoc.CreateXmlDeclaration(version, encoding, standalone);

                XmlNode root = xmlDoc.CreateElement(rootNodeName);

                //加入XML的声明段落,<?xml version="1.0" encoding="gb2312"?>
                xmlDoc.AppendChild(xmldecl);
                //加入一个根元素
                xmlDoc.AppendChild(root);
                // Save overwrites any existing file at the path, writing with the encoding named
                // in the declaration.
                xmlDoc.Save(xmlFileName);
                creatResult = true;
            }
            catch (Exception ex)
            {
                // Every error is rethrown, so this method either returns true or throws and never
                // returns false.
                throw ex;
            }
            return creatResult;
        }

        /// <summary>
        /// 根据xPath向指定节点,完成节点的插入xml文件操作
        /// </summary>
        /// <param name="xmlFileName">xml文件路径名</param>
        /// <param name="xpath">xpath</param>
        /// <param name="xmlNodeName">要插入的节点名称</param>
        /// <param name="innerText">要插入的节点值</param>
        /// <param name="xmlAttributeName">新增节点的属性名称</param>
        /// <param name="value">属性值</param>
        public static bool CreateXmlNodeByXPath(string xmlFileName, string xpath, string xmlNodeName, string innerText = "", string xmlAttributeName = "", string value = "")
        {
            bool addResult = false;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            //加载指定的xml文件 URL
            try { xmlDoc.Load(xmlFileName); } catch { return false; }

            // A load failure gives false, but any failure from here on is rethrown, so callers
            // must handle both outcomes.
            try
            {
                //根据xpath路径得到节点XMLNode.
                XmlNode node = xmlDoc.SelectSingleNode(xpath);
                // When xpath matches nothing, the file is still saved unchanged and true is
                // returned, so true does not prove that a node was added.
                if (node != null)
                {
                    XmlElement element = xmlDoc.CreateElement(xmlNodeName);
                    // InnerXml parses innerText as markup, so "<b>x</b>" becomes a child element,
                    // and malformed text throws before the file is saved.
                    element.InnerXml = innerText;
                    // The attribute is added only when both its name and its value are non-empty.
                    if (!string.IsNullOrEmpty(xmlAttributeName) && !string.IsNullOrEmpty(value))
                    {
                        XmlAttribute attribute = xmlDoc.CreateAttribute(xmlAttributeName);
                        attribute.Value = value;
                        element.Attributes.Append(attribute);
                    }

                    // The new element is appended as the last child of the first match only.
                    node.AppendChild(element);
                }

                xmlDoc.Save(xmlFileName);
                addResult = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return addResult;
        }

        public static bool CreateXmlNodeByXPath(string xmlFileName, string xpath, string xmlNodeName, object innerText0=null, string xmlAttributeName="", object value0=null)
        {
            string innerText = "";
            // Null objects become empty text, so a null value0 leads the string overload to skip
            // the attribute.
            if (innerText0 != null) innerText = innerText0.ToString();

            string value = "";
            if (value0 != null) value = value0.ToString();
            // Both text arguments are strings at this point, so this call binds to the string
            // overload and not back to this one.
            return CreateXmlNodeByXPath(xmlFileName, xpath, xmlNodeName, innerText, xmlAttributeName, value);
        }

        public static bool CreateOrUpdateXmlNodeByXPath(string xmlFileName, string xpath, string xmlNodeName, object innerText0)
        {
            // ToString is called before the file is read, so a null innerText0 throws
            // NullReferenceException here.
            string innerText = innerText0.ToString();
            bool updateResult = false;
            bool isUpdated = false;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            //加载指定的xml文件 URL
            try { xmlDoc.Load(xmlFileName); } catch { return false; }
            try
            {
                //根据xpath路径得到节点XMLNode.
                XmlNode node = xmlDoc.SelectSingleNode(xpath);
                if (node != null)
                {
                    foreach (XmlNode sonNode in node.ChildNodes)
                    {
                        // Child names are compared case-insensitively through ToLower, so updating
                        // "Name" changes an existing "name" child. Only the first such child is
                        // changed, and its content is parsed as markup.
                        if (sonNode.Name.ToLower() == xmlNodeName.ToLower())
                        {
                            sonNode.InnerXml = innerText;
                            isUpdated = true;
                            break;
                        }
                    }
                    // When no child matches, a new element is appended last, using the caller's
                    // spelling of the name.
                    if (!isUpdated)
                    {
                        XmlElement element = xmlDoc.CreateElement(xmlNodeName);
                        element.InnerXml = innerText;
                        node.AppendChild(element);
                    }
                }

                // The file is saved and true is returned even when xpath matched nothing.
                xmlDoc.Save(xmlFileName);
                updateResult = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return updateResult;
        }

        public static bool CreateOrUpdateXmlAttributeByXPath(string xmlFileName, string xpath, string xmlAttributeName, object value0)
        {
            // As with the node variant, a null value0 throws here, before the file is read.
            string value = value0.ToString();
            bool updateResult = false;
            bool isUpdated = false;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            //加载指定的xml文件 URL
            try { xmlDoc.Load(xmlFileName); } catch { return false; }
            try
            {
                //根据xpath路径得到节点XMLNode.
                XmlNode node = xmlDoc.SelectSingleNode(xpath);
                if (node != null)
                {
                    foreach (XmlAttribute sonNode in node.Attributes)
                    {
                        // Attribute qualified names are compared case-insensitively, so "ID"
                        // updates an existing "id", and only the first match is changed.
                        if (sonNode.Name.ToLower() == xmlAttributeName.ToLower())
                        {
                            sonNode.Value = value;
                            isUpdated = true;
                            break;
                        }
                    }
                    if (!isUpdated)
                    {
                        // A new attribute keeps the caller's spelling and is appended after the
                        // existing ones.
                        XmlAttribute sonNode = xmlDoc.CreateAttribute(xmlAttributeName);
                        sonNode.Value = value;
                        node.Attributes.Append(sonNode);
                    }
                }

                xmlDoc.Save(xmlFileName);
                updateResult = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return updateResult;
        }

    }

    /// <summary>
    /// Default is 0, so a default-initialised value of this type is Default.
    /// </summary>
    public enum AttributePresence
    {
        Default = 0,
        Fixed = 1,
        Required = 2,
        Implied = 3,
    }

    /// <summary>
    /// The members run from 0 to 16 in declaration order, so each code matches its position in the
    /// list.
    /// </summary>
    public enum AttributeType
    {
        Default = 0,
        CDATA = 1,
        ENTITY = 2,
        ENTITIES = 3,
        ID = 4,
        IDREF = 5,
        IDREFS = 6,
        NAME = 7,
        NAMES = 8,
        NMTOKEN = 9,
        NMTOKENS = 10,
        NUMBER = 11,
        NUMBERS = 12,
        NUTOKEN = 13,
        NUTOKENS = 14,
        NOTATION = 15,
        ENUMERATION = 16,
    }

    /// <summary>
    /// None is 0, so a default-initialised field of this type means no folding.
    /// </summary>
    public enum CaseFolding
    {
        None = 0,
        ToUpper = 1,
        ToLower = 2,
    }

    public enum DeclaredContent
    {
        Default = 0,
        CDATA = 1,
        RCDATA = 2,
        EMPTY = 3,
    }

    public enum GroupType
    {
        None = 0,
        And = 1,
        Or = 2,
        Sequence = 3,
    }

    public enum LiteralType
    {
        CDATA = 0,
        SDATA = 1,
        PI = 2,
    }

    /// <summary>
    /// Required is 0, so default(Occurrence) is Required rather than Optional.
    /// </summary>
    public enum Occurrence
    {
        Required = 0,
        Optional = 1,
        ZeroOrMore = 2,
        OneOrMore = 3,
    }

    /// <summary>
    /// Being internal limits State to this assembly, unlike the public enums above; Initial is 0,
    /// so a default-initialised State is Initial.
    /// </summary>
    internal enum State
    {
        Initial = 0,
        Markup = 1,
        EndTag = 2,
        Attr = 3,
        AttrValue = 4,
        Text = 5,
        PartialTag = 6,
        AutoClose = 7,
        CData = 8,
        PartialText = 9,
        PseudoStartTag = 10,
        Eof = 11,
    }
}
