/*
 * A domain created by FallbackDomainManager. It keeps child domains, file references and the XML
 * of its domain data. Reload fills the file references and XML from a string. Save returns the XML
 * only from the topmost domain in an unbroken chain of domains with the same manager type.
 * Relative paths are resolved up through the parent chain. Construction adds the domain to its
 * parent's Domains, and changes are raised through private event fields that subscribers reach via
 * the public event accessors.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using GenTool_CsDataServerBase.Events;
namespace GenTool_CsDataServerBase.FallbackDomain
{
    [ComVisible(false)]
 [Serializable]

public class FallbackDomain : IDomain, IPathResolver
    {
        public FallbackDomain(FallbackDomainManager mgr, IDomain parentDomain)
        {
            mDomainManager = mgr;
            mParentDomain = parentDomain;
            // The lambdas read the event fields when called, not now, so the lists see handlers
            // subscribed after construction.
            mDomainList = new GenTool_CsDataServerBase.Impl.DomainList(() => mDomainListChanged, this);
            mFileReferenceList = new GenTool_CsDataServerBase.Impl.FileReferenceList(() => mFileReferenceListChanged, this);
            // A new domain has no domain data, so Save needs DomainData set first, either by
            // Reload or by the setter.
            mReadOnly = true;
            mDomainData = null;
            if (mParentDomain != null)
            {
                // The domain enters its parent's Domains during construction, before any Reload
                // gives it data.
                mParentDomain.Domains.Add(this);
            }
        }

        /// \brief Accessor for the child domains
        public IDomainList Domains
        {
            get
            {
                return mDomainList;
            }
        }
        /// \brief Accessor for the file references
        public IFileReferenceList Files
        {
            get
            {
                return mFileReferenceList;
            }
        }
        /// \brief Accessor for the domain's manager
        public IDomainManager Manager
        {
            get
            {
                return mDomainManager;
            }
        }
        /// \brief Accessor for the parent domain
        public IDomain Parent
        {
            get
            {
                return mParentDomain;
            }
        }
        /// \brief Accessor for the ReadOnly property
        public bool ReadOnly
        {
            get
            {
                return this.mReadOnly;
            }
            set
            {
                if (mReadOnly != value)
                {
                    mReadOnly = value;
                    // After the assignment, !mReadOnly equals the previous value. For example,
                    // setting false when it was true sends true to handlers. OnBoolPropertyChanged
                    // starts each handler with BeginInvoke, so handlers may run after this setter
                    // returns.
                    Events.Events.OnBoolPropertyChanged(mReadOnlyChanged, this, !mReadOnly);
                }
            }
        }

        public XmlNode DomainData
        {
            get
            {
                return mDomainData;
            }
            set
            {
                // Setting this raises no event and leaves the file references unchanged.
                mDomainData = value;
            }
        }
        public void AddFileReference(IFileReference fr)
        {
            // A reference already in the list is skipped and raises no event. fr must be an
            // Impl.FileReference, or the cast below throws.
            if (!mFileReferenceList.Contains(fr))
            {
                mFileReferenceList.Add((GenTool_CsDataServerBase.Impl.FileReference)fr);
                // Unlike the other list events, this passes the list itself as the object, as it
                // is after the change.
                Events.Events.OnListPropertyChanged(mFileReferenceListChanged, this, mFileReferenceList, ChangeType.added);
            }
        }

        public string Save()
        {
            FallbackDomain highestDomain = GetHighestFallbackDomain(this);

            if (highestDomain == this)
            {
                // Only the topmost domain of the chain returns XML. For example, take B under A,
                // both fallback domains, with A under a domain of another manager type. A.Save()
                // returns A's XML, and B.Save() returns an empty string.
                return mDomainData.OuterXml;
            }

            return "";
        }

        public FallbackDomain GetHighestFallbackDomain(FallbackDomain domain)
        {
            // The walk upward stops at a missing parent or the first parent with a different
            // ManagerType.
            if (mParentDomain == null || !mParentDomain.Manager.ManagerType.Equals(mDomainManager.ManagerType))
            {
                return this;
            }

            // This assumes that a parent whose manager has the same ManagerType is a
            // FallbackDomain, or the cast throws.
            return ((FallbackDomain)mParentDomain).GetHighestFallbackDomain(this);
        }

        // Private fields
        private GenTool_CsDataServerBase.Impl.DomainList mDomainList;
        private FallbackDomainManager mDomainManager;
        private IDomain mParentDomain;
        private GenTool_CsDataServerBase.Impl.FileReferenceList mFileReferenceList;
        private bool mReadOnly;
        private XmlNode mDomainData;

        #region private
        #region events

        /// \brief [IDomain] Event holder
        private event ListPropertyChanged mDomainListChanged;
        private event ListPropertyChanged mFileReferenceListChanged;
        private event PropertyChanged mDomainManagerChanged;
        private event PropertyChanged mParentChanged;
        private event BoolPropertyChanged mReadOnlyChanged;
        #endregion events
        #endregion private

        /// \brief [IDomain] Resolves a file reference to a full path
        ///        if necessary.
		///  \brief Resolves a file reference to a full path(if necessary)
		///  \param[in] path file reference to resolve
		///  \returns string
        public string ResolvePath(string path)
        {
            // A rooted path, such as "C:\x.cfg", is returned unchanged. A relative path, such as
            // "x.cfg", is passed to the parent. With no parent, the result is an empty string.
            if (!System.IO.Path.IsPathRooted(path))
            {
                if (mParentDomain != null)
                {
                    return mParentDomain.ResolvePath(path);
                }
                // Missing parent, cannot resolve
                return "";
            }

            return path;
        }

        /// \brief [IDomain] Reloads the domain
        public void Reload(string projectData)
        {
            // The list is cleared first, so a reload replaces references rather than appending to
            // them. If parsing then throws, the domain keeps its old DomainData but no file
            // references.
            mFileReferenceList.Clear();

            XmlNode domainDataNode = Impl.XmlHelper.StringToXmlNode(projectData);

            // The path is relative to the node StringToXmlNode returns. Each element under a
            // FileReferences child becomes one reference, with the element's inner text as the
            // path, and each raises FileReferenceListChanged.
            XmlNodeList files = domainDataNode.SelectNodes("FileReferences/*");
            foreach (XmlNode fileRefNode in files)
            {
                Impl.FileReference fr = new Impl.FileReference(fileRefNode.InnerText, this);

                // Add file reference to domain
                this.AddFileReference(fr);
            }

            // DomainData is replaced only after every reference was added.
            mDomainData = domainDataNode;
        }


        // \ifnot OMIT_FILTER
        /// \brief [IDomain] Tags
        public ITags Tags
        {
            get
            {
                return null;
            }
        }
        // \endif
        #region public-events
        public event GenTool_CsDataServerBase.Events.ListPropertyChanged DomainListChanged
        {
            // Subscribing and unsubscribing are serialized on this object's monitor, and the same
            // holds for the accessors below.
            add { lock (this) { mDomainListChanged += value; } }
            remove { lock (this) { mDomainListChanged -= value; } }
        }
        public event GenTool_CsDataServerBase.Events.ListPropertyChanged FileReferenceListChanged
        {
            add { lock (this) { mFileReferenceListChanged += value; } }
            remove { lock (this) { mFileReferenceListChanged -= value; } }
        }
        public event GenTool_CsDataServerBase.Events.PropertyChanged DomainManagerChanged
        {
            add { lock (this) { mDomainManagerChanged += value; } }
            remove { lock (this) { mDomainManagerChanged -= value; } }
        }
        public event GenTool_CsDataServerBase.Events.PropertyChanged ParentChanged
        {
            add { lock (this) { mParentChanged += value; } }
            remove { lock (this) { mParentChanged -= value; } }
        }
        public event GenTool_CsDataServerBase.Events.BoolPropertyChanged ReadOnlyChanged
        {
            add { lock (this) { mReadOnlyChanged += value; } }
            remove { lock (this) { mReadOnlyChanged -= value; } }
        }
        #endregion public-events
    }
}
