/*
 * Keeps an assembly name found by the reflection-only scan, and loads that assembly for execution
 * on the first read of DomainAssembly, caching the result.
 */
using System.Reflection;
using Vector.Util;
namespace GenTool_CsDataServerBase.Config
{
    internal class ConfigDomainAssembly
    {
        public ConfigDomainAssembly(AssemblyName assemblyName)
        {
            mAssemblyName = assemblyName;
        }

        public Assembly DomainAssembly
        {
            get
            {
                if (mDomainAssembly == null)
                {
                    // The resolver is registered before Load, so a failed bind of this name can be
                    // met from the executing assembly's folder.
                    VDependentAssemblyLoader.AddDependentAssembly(mAssemblyName.Name);
                    mDomainAssembly = Assembly.Load(mAssemblyName);
                }
                return mDomainAssembly;
            }
        }

        private Assembly mDomainAssembly;
        private AssemblyName mAssemblyName;
    }
}
