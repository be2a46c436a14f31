using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
namespace GenTool_CsDataServerBase.Impl
{
    /// \brief The tags of a project: plain text values and XML values, kept apart. They are
    ///        stored in the project file as Tag and XmlTag elements of one Tags element.
    [ComVisible(false)]
    [Serializable]
    public class Tags : ITags
    {
        #region ITags
        public void Add(string tag, string value)
        {
            mTags[tag] = value;
        }
        public bool ContainsTag(string tag)
        {
            return mTags.ContainsKey(tag);
        }
        public bool Remove(string tag)
        {
            return mTags.Remove(tag);
        }
        public bool TryGetValue(string tag, out string value)
        {
            return mTags.TryGetValue(tag, out value);
        }
        public void AddAsXml(string tag, string xmlValue)
        {
            mXmlTags[tag] = xmlValue;
        }
        public bool ContainsTagAsXml(string tag)
        {
            return mXmlTags.ContainsKey(tag);
        }
        public bool RemoveAsXml(string tag)
        {
            return mXmlTags.Remove(tag);
        }
        public bool TryGetValueAsXml(string tag, out string xmlValue)
        {
            return mXmlTags.TryGetValue(tag, out xmlValue);
        }
        #endregion ITags

        /// \brief Appends the tags to the given node, in its namespace.
        public void Save(XmlNode parent)
        {
            XmlNode tagsNode = parent.OwnerDocument.CreateElement("Tags", parent.NamespaceURI);
            foreach (KeyValuePair<string, string> tag in mTags)
            {
                AppendTagNode(tagsNode, "Tag", parent.NamespaceURI, tag.Key).InnerText = tag.Value;
            }
            foreach (KeyValuePair<string, string> tag in mXmlTags)
            {
                // An XmlTag is in no namespace, so its value needs no namespace declaration and
                // reads back as it was given.
                AppendTagNode(tagsNode, "XmlTag", "", tag.Key).InnerXml = tag.Value;
            }
            parent.AppendChild(tagsNode);
        }

        /// \brief Replaces the tags with those that Save wrote to the given node.
        public void Load(XmlNode parent)
        {
            mTags.Clear();
            mXmlTags.Clear();
            foreach (XmlElement tagNode in parent.SelectNodes("*[local-name()='Tags']/*[local-name()='Tag']"))
            {
                mTags[tagNode.GetAttribute("Name")] = tagNode.InnerText;
            }
            foreach (XmlElement tagNode in parent.SelectNodes("*[local-name()='Tags']/*[local-name()='XmlTag']"))
            {
                mXmlTags[tagNode.GetAttribute("Name")] = tagNode.InnerXml;
            }
        }

        #region private
        private static XmlElement AppendTagNode(XmlNode tagsNode, string elementName, string namespaceURI, string tag)
        {
            XmlElement tagNode = tagsNode.OwnerDocument.CreateElement(elementName, namespaceURI);
            tagNode.SetAttribute("Name", tag);
            tagsNode.AppendChild(tagNode);
            return tagNode;
        }

        private Dictionary<string, string> mTags = new Dictionary<string, string>();
        private Dictionary<string, string> mXmlTags = new Dictionary<string, string>();
        #endregion private
    }
}
