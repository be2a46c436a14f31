/*
 * Holds a domain data string. On Create, it builds a fallback domain through the base creator and
 * then reloads it from that string, so the new domain's file references and DomainData come from
 * the XML. Parent is inherited from FallbackDomainCreator.
 */
using System;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase.Events;
namespace GenTool_CsDataServerBase.FallbackDomain
{
    /// \brief An IDomainLoader for constructing a FallbackDomain from an xml-string.
[ComVisible(false)]
 [Serializable]

public class FallbackDomainLoader : FallbackDomainCreator, IDomainLoader
    {
        public FallbackDomainLoader(FallbackDomainManager mgr) : base(mgr)
        {
            mDomainData = "";
        }

        /// \brief [IDomainLoader] Accessor for the string containing
        ///        domain information.
        public string DomainData
        {
            get
            {
                return mDomainData;
            }
            set
            {
                // Strings compare by content here, so assigning an equal string raises nothing.
                // Handlers get the old string.
                if (mDomainData != value)
                {
                    string storeString = mDomainData;
                    mDomainData = value;
                    Events.Events.OnStringPropertyChanged(mDomainDataChanged, this, storeString);
                }
            }
        }

        /// \brief [IDomainCreator] Overrides the base class' create
        ///        method.
        /// \returns IDomain
        ///          The created domain.
        public new IDomain Create()
        {
            // Create hides the base method rather than overriding it. A call through a
            // FallbackDomainCreator reference therefore runs the base version and skips the
            // reload.
            IDomain retDomain = base.Create();

            // The domain is already in its parent's Domains before Reload runs, so if Reload
            // throws, it stays attached there without data.
            retDomain.Reload(mDomainData);

            return retDomain;
        }

        #region public-events
        public event GenTool_CsDataServerBase.Events.StringPropertyChanged DomainDataChanged
        {
            add { lock (this) { mDomainDataChanged += value; } }
            remove { lock (this) { mDomainDataChanged -= value; } }
        }
        #endregion public-events

        #region private
        #region events
        private event StringPropertyChanged mDomainDataChanged;
        #endregion events
        private string mDomainData;
        #endregion private
    }
} // GenTool_CsDataServerBase.FallbackDomain
