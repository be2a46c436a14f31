/*
 * Writes three version attributes on a domain's XML element and, when loading, reads two of them
 * back and refuses data below a lowest loadable version. Both methods cast the node to XmlElement,
 * so they need an element node.
 */
using System;
using System.Xml;
using GenTool_CsDataServerBase.Impl;
namespace GenTool_CsDataServerBase.Util
{
    /// \brief Writes and checks the version attributes of stored domain data.
    public static class DomainHelper
    {
        public static void SaveVersion(XmlNode node, Version assemblyVersion, int persistencyVersion, int persistencyLCVersion)
        {
            XmlElement element = (XmlElement)node;
            element.SetAttribute("Version", assemblyVersion.ToString());
            element.SetAttribute("PersistencyVersion", persistencyVersion.ToString());
            element.SetAttribute("PersistencyLCVersion", persistencyLCVersion.ToString());
        }

        /// \brief Reads the persistency versions; data older than lcVersion is refused. Missing
        ///        versions read as 0.
        public static void LoadCheckVersion(XmlNode node, int lcVersion, string name, out int persistencyVersion, out int persistencyLCVersion)
        {
            XmlElement element = (XmlElement)node;
            // A missing or non-numeric attribute makes TryParse fail and leave 0, so such data is
            // refused by any lcVersion above 0.
            int.TryParse(element.GetAttribute("PersistencyVersion"), out persistencyVersion);
            int.TryParse(element.GetAttribute("PersistencyLCVersion"), out persistencyLCVersion);
            // Example: with lcVersion 1, a PersistencyVersion of 0 throws; PersistencyLCVersion is
            // returned to the caller but not checked here.
            if (persistencyVersion < lcVersion)
            {
                throw new DataServerException("The data of '" + name + "' has persistency version "
                    + persistencyVersion + ", but " + lcVersion + " is the lowest version that can be loaded.");
            }
        }
    }
}
