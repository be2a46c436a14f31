/*
 * Creates FallbackDomains for one manager under a settable parent. Each Create call makes a new
 * domain, which adds itself to the current Parent's Domains.
 */
using System;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase.Events;
namespace GenTool_CsDataServerBase.FallbackDomain
{
    [ComVisible(false)]
 [Serializable]

public class FallbackDomainCreator : IDomainCreator
    {
        public FallbackDomainCreator(FallbackDomainManager mgr)
        {
            mDomainManager = mgr;
            mParentDomain = null;
        }

        /// \brief [IDomainCreator] Accessor for the parent domain
        public IDomain Parent
        {
            get
            {
                return this.mParentDomain;
            }
            set
            {
                // The comparison is by reference. Handlers receive the old parent, which is null
                // the first time a parent is set.
                if (mParentDomain != value)
                {
                    IDomain storeParent = mParentDomain;
                    mParentDomain = value;
                    Events.Events.OnPropertyChanged(mParentChanged, this, storeParent);
                }
            }
        }

        /// \brief [IDomainCreator] Creates a domain.
        public IDomain Create()
        {
            // With Parent null, the result is a root domain. It registers with no parent and
            // resolves every relative path to an empty string.
            return new FallbackDomain(mDomainManager, mParentDomain);
        }

        #region public-events
        public event GenTool_CsDataServerBase.Events.PropertyChanged ParentChanged
        {
            add { lock (this) { mParentChanged += value; } }
            remove { lock (this) { mParentChanged -= value; } }
        }
        #endregion public-events

        #region private
        private FallbackDomainManager mDomainManager;
        private IDomain mParentDomain;
        #region events
        private event PropertyChanged mParentChanged;
        #endregion events
        #endregion private
    }
} // GenTool_CsDataServerBase.FallbackDomain
