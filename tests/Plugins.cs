/*
 * Declares two plug-in domain managers through assembly Domain attributes, with the second named
 * as a child of the first by full type name, and turns off parallel test runs.
 */
using GenTool_CsDataServerBase;
using GenTool_CsDataServerBase.Config;
using GenTool_CsDataServerBase.FallbackDomain;
using GenTool_CsDataServerBase.Impl;

// Plug-in domain managers that the data server finds in this assembly, beside the library.
[assembly: Domain(typeof(PluginDomain.PluginManager))]
[assembly: Domain(typeof(PluginChildDomain.PluginChildManager), "PluginDomain.PluginManager")]
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PluginDomain
{
    public class PluginManager : FallbackDomainManager
    {
        public PluginManager(IDomainManager parent, DomainManagerCreator creator) : base(parent, creator)
        {
            // The creator passed in makes this manager's configured children, with this manager as
            // their parent.
            Children = creator.CreateChildManagers(this);
        }
        public IDomainManagerList Children;
    }
}

namespace PluginChildDomain
{
    public class PluginChildManager : FallbackDomainManager
    {
        public PluginChildManager(IDomainManager parent, DomainManagerCreator creator) : base(parent, creator) { }
    }
}
