using System.Xml;
namespace GenTool_CsDataServerBase.Impl
{
    internal static class XmlHelper
    {
        /// \brief Parses the string and returns its root element.
        public static XmlNode StringToXmlNode(string xml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            return xmlDoc.DocumentElement;
        }
    }
}
