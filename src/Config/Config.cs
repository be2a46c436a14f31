/*
 * Builds, when Instance is first set up, a tree of domain managers from the assembly-level
 * DomainAttribute entries found in the DLLs next to the executing assembly. Each DLL is loaded
 * reflection-only, so its attributes can be read without running its code. Each matching attribute
 * becomes a ConfigManager, keyed by the full name of its manager type. A second pass then hangs
 * each ConfigManager under the entry whose key equals its Parent string, or under this root when
 * Parent is null or empty. The root reports DataServer as its Type and the executing assembly as
 * its Assembly.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Reflection;
namespace GenTool_CsDataServerBase.Config
{
    internal class Config : IConfigDomainManager
    {
        /// <summary>
        /// The directory scan in the private constructor runs when this field is initialized, so it
        /// happens once per application domain.
        /// </summary>
        public static Config Instance = new Config();
        /// <summary>
        /// Holds the top-level managers, meaning those whose attribute gives no Parent.
        /// </summary>
        private List<IConfigDomainManager> mChildren = new List<IConfigDomainManager>();

        private Config()
        {
            Type domainAttributeType = typeof(DomainAttribute);

            // The key is DomainManager.FullName, so a Parent string must be a manager type's full
            // name. A second attribute with the same manager type makes Add throw.
            Dictionary<string, ConfigManager> configManagers = new Dictionary<string, ConfigManager>();

            string myAssemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Only the top directory is searched, so DLLs in subfolders never contribute managers.
            string[] dllFiles = Directory.GetFiles(myAssemblyDir, "*.dll", SearchOption.TopDirectoryOnly);

            // A reflection-only assembly does not load its dependencies, which reading its
            // attributes needs: they are taken from this folder, else by name.
            ResolveEventHandler resolveDependency = delegate(object sender, ResolveEventArgs args)
            {
                string dependency = Path.Combine(myAssemblyDir, new AssemblyName(args.Name).Name + ".dll");
                return File.Exists(dependency) ? Assembly.ReflectionOnlyLoadFrom(dependency) : Assembly.ReflectionOnlyLoad(args.Name);
            };
            // The handler is attached only for the scan and removed after the loop, so later
            // reflection-only loads do not go through it.
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += resolveDependency;

            foreach (string file in dllFiles)
            {
                // Any exception here is swallowed, and the rest of that file's attributes are
                // skipped. Examples are a native DLL that is not an assembly, or a duplicate key
                // from Add. Entries already added from the same file stay.
                try
                {
                    // Code in a reflection-only assembly cannot run, and the assembly is not
                    // loaded for execution here.
                    Assembly loadedAssembly = Assembly.ReflectionOnlyLoadFrom(file);
                    if (loadedAssembly != null)
                    {
                        // Only the name is kept; ConfigDomainAssembly loads the assembly for
                        // execution later, on demand.
                        ConfigDomainAssembly configAssembly = new ConfigDomainAssembly(loadedAssembly.GetName());

                        IList<CustomAttributeData> attributes = CustomAttributeData.GetCustomAttributes(loadedAssembly);
                        foreach (CustomAttributeData attribute in attributes)
                        {
                            Type attributeType = attribute.Constructor.DeclaringType;
                            // The types are compared by FullName because the attribute type seen
                            // in the reflection-only context is a different Type object from
                            // typeof(DomainAttribute).
                            if (domainAttributeType.FullName.Equals(attributeType.FullName))
                            {
                                IList<CustomAttributeTypedArgument> values = attribute.ConstructorArguments;
                                Type customType = (Type)values[0].Value;
                                DomainAttribute domainAttributeInstance;
                                // A second constructor argument means the two-argument constructor
                                // was used, and that argument is the Parent name.
                                if (values.Count > 1)
                                {
                                    domainAttributeInstance = new DomainAttribute(customType, (string)values[1].Value);
                                }
                                else
                                {
                                    domainAttributeInstance = new DomainAttribute(customType);
                                }
                                configManagers.Add(domainAttributeInstance.DomainManager.FullName, new ConfigManager(domainAttributeInstance, configAssembly));
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= resolveDependency;

            // Linking happens only after every file has been read, so a parent can be declared in
            // any DLL, whatever order GetFiles returns them in.
            foreach (KeyValuePair<string, ConfigManager> cm in configManagers)
            {
                IConfigDomainManager parent = null;
                if (string.IsNullOrEmpty(cm.Value.Attribute.Parent))
                {
                    parent = this;
                }
                else
                {
                    ConfigManager configManager = null;
                    // If Parent names no scanned manager, TryGetValue leaves null. The entry is
                    // then added nowhere and cannot be reached from the root. For example, a
                    // Parent of "X.Y" with no manager type of that full name.
                    configManagers.TryGetValue(cm.Value.Attribute.Parent, out configManager);
                    parent = configManager;
                }
                if (parent != null)
                {
                    parent.Children.Add(cm.Value);
                }
            }
        } // Config

        #region IConfigDomainManager
        public Assembly Assembly
        {
            get { return Assembly.GetExecutingAssembly(); }
        }
        public Type Type
        {
            // The root of the tree stands for DataServer itself.
            get { return typeof(GenTool_CsDataServerBase.Impl.DataServer); }
        }
        public IList<IConfigDomainManager> Children
        {
            get { return mChildren; }
        }
        #endregion IConfigDomainManager
    }
} // GenTool_CsDataServerBase.Config
