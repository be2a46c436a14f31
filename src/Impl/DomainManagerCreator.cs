using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase.Config;
namespace GenTool_CsDataServerBase.Impl
{
    /// \brief Creates the domain managers configured at one level of the manager tree. Each
    ///        manager is constructed as (IDomainManager parent, DomainManagerCreator creator),
    ///        where creator makes the manager's own children.
    [ComVisible(false)]
    public class DomainManagerCreator
    {
        internal DomainManagerCreator(IList<IConfigDomainManager> configManagers)
        {
            mConfigManagers = configManagers;
        }

        /// \brief Creates one instance of each configured manager, with the given parent.
        public IDomainManagerList CreateChildManagers(IDomainManager parent)
        {
            DomainManagerList managers = new DomainManagerList();
            foreach (IConfigDomainManager configManager in mConfigManagers)
            {
                // The configured type comes from a reflection-only load; the type to construct is
                // taken by name from the loaded assembly.
                Type managerType = configManager.Assembly.GetType(configManager.Type.FullName, true);
                managers.Add((IDomainManager)Activator.CreateInstance(managerType,
                    parent, new DomainManagerCreator(configManager.Children)));
            }
            return managers;
        }

        #region private
        private IList<IConfigDomainManager> mConfigManagers;
        #endregion private
    }
}
