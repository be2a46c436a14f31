using System;
using System.Reflection;
using System.Runtime.InteropServices;
namespace GenTool_CsDataServerBase.FallbackDomain
{
    /// \brief Domain manager for domains that no other manager handles.
[ComVisible(false)]
 [Serializable]

public class FallbackDomainManager : IDomainManager, IVersionInfo
    {
        /// <summary>
        /// The fallback manager puts itself in its own Managers list, so FindSubDomainManager can
        /// find it by its type.
        /// </summary>
        public FallbackDomainManager(IDomainManager mgr, Impl.DomainManagerCreator creator)
        {
            mParentManager = mgr;
            mCreator = creator;
            mDomainManagerList = new Impl.DomainManagerList();
            mDomainManagerList.Add(this);
        }

        /// \brief [IManager] Accessor for the child domain managers
        public IDomainManagerList Managers
        {
            get
            {
                return mDomainManagerList;
            }
        }
        /// \brief [IManager] Accessor for the parent manager
        public IDomainManager Parent
        {
            get
            {
                return mParentManager;
            }
        }
        /// \brief [IManager] Accessor for a manager's type
        public string ManagerType
        {
            get
            {
                return GetType().Namespace;
            }
        }

        /// \brief Finds a managed domain manager by its manager type
        ///  \param[in] domainMgrString manager type to look for
        ///  \returns IDomainManager or null if none matches
        public IDomainManager FindSubDomainManager(string domainMgrString)
        {
            foreach (IDomainManager manager in mDomainManagerList)
            {
                // Compares namespaces, as ManagerType returns them. The first match wins.
                if (manager.ManagerType.Equals(domainMgrString))
                {
                    return manager;
                }
            }
            return null;
        }

        /// \brief [IManager] Creates a domain creator
        public IDomainCreator CreateDomainCreator()
        {
            return new FallbackDomainCreator(this);
        }

        /// \brief [IManager] Creates a domain cloner
        public IDomainCloner CreateDomainCloner()
        {
            return new FallbackDomainCloner(this);
        }

        /// \brief [IManager] Creates a domain loader
        ///  \returns IDomainLoader
        public IDomainLoader CreateDomainLoader()
        {
            return new FallbackDomainLoader(this);
        }

        public string VersionAsString
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        #region private
        private IDomainManager mParentManager;
        private Impl.DomainManagerCreator mCreator;
        private Impl.DomainManagerList mDomainManagerList;
        #endregion private
    }
} // GenTool_CsDataServerBase.FallbackDomain
