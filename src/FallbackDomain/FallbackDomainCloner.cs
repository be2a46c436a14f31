/*
 * A creator for FallbackDomainManager that also carries a Source domain. It inherits Parent and
 * Create from FallbackDomainCreator, so Create builds a new, empty fallback domain under Parent.
 * Source is only stored and reported through SourceChanged.
 */
using System;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase.Events;
namespace GenTool_CsDataServerBase.FallbackDomain
{
    [ComVisible(false)]
 [Serializable]

public class FallbackDomainCloner : FallbackDomainCreator, IDomainCloner
    {
        public FallbackDomainCloner(FallbackDomainManager mgr) : base(mgr) { }

        /// \brief [IDomainCloner] Accessor for the domain to clone
        public IDomain Source
        {
            get
            {
                return mSource;
            }
            set
            {
                // The comparison is by reference, so assigning the same domain again raises
                // nothing. Handlers receive the previous source, which is null on the first
                // assignment.
                if (mSource != value)
                {
                    IDomain storeSource = mSource;
                    mSource = value;
                    Events.Events.OnPropertyChanged(mSourceChanged, this, storeSource);
                }
            }
        }

        #region public-events
        public event GenTool_CsDataServerBase.Events.PropertyChanged SourceChanged
        {
            add { lock (this) { mSourceChanged += value; } }
            remove { lock (this) { mSourceChanged -= value; } }
        }
        #endregion public-events

        #region private
        private IDomain mSource;
        #region events
        private event PropertyChanged mSourceChanged;
        #endregion events
        #endregion private
    }
} // GenTool_CsDataServerBase.FallbackDomain
