/*
 * One node of the manager tree that Config builds. It pairs a DomainAttribute with the assembly
 * that declared it and holds the child nodes whose Parent names this node's manager type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
namespace GenTool_CsDataServerBase.Config
{
    internal class ConfigManager : IConfigDomainManager
    {
        public ConfigManager(DomainAttribute attribute, ConfigDomainAssembly assembly)
        {
            mAttribute = attribute;
            mAssembly = assembly;
        }

        public DomainAttribute Attribute
        {
            get { return mAttribute; }
        }
        public Assembly Assembly
        {
            // Reading this loads the declaring assembly for execution through ConfigDomainAssembly
            // the first time.
            get { return mAssembly.DomainAssembly; }
        }
        public Type Type
        {
            // This is the manager type as read from the reflection-only attribute data.
            get { return mAttribute.DomainManager; }
        }
        public IList<IConfigDomainManager> Children
        {
            get { return mChildren; }
        }

        private DomainAttribute mAttribute;
        private ConfigDomainAssembly mAssembly;
        private List<IConfigDomainManager> mChildren = new List<IConfigDomainManager>();
    }
}
