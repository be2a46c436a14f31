using System;
using System.Reflection;
using System.IO;
namespace Vector.Util
{
    class VDependentAssemblyLoader
    {
        #region External usage

        internal static void AddDependentAssembly(string assemblyName)
        {
            AddDependentAssembly(assemblyName, false, null, null);
        }
        internal static void AddDependentAssembly(string assemblyName, bool allowNewer)
        {
            AddDependentAssembly(assemblyName, allowNewer, null, null);
        }
        internal static void AddDependentAssembly(string assemblyName, bool allowNewer, string searchDirectory)
        {
            AddDependentAssembly(assemblyName, allowNewer, searchDirectory, null);
        }
        /// <summary>
        /// Every call registers a new AssemblyResolve handler that is never removed. Repeated calls
        /// for the same name stack up handlers.
        /// </summary>
        internal static void AddDependentAssembly(string assemblyName, bool allowNewer, string searchDirectory, string fileNameExtension)
        {
            VDependentAssemblyLoader loader = new VDependentAssemblyLoader(assemblyName, allowNewer, searchDirectory, fileNameExtension);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(loader.Resolve);
        }

        private VDependentAssemblyLoader(string assemblyName, bool allowNewer, string searchDirectory, string fileNameExtension)
        {
            if (searchDirectory == null)
            {
                searchDirectory = ".";
            }
            // A relative directory, including the default ".", is taken relative to this
            // assembly's folder, not the working directory.
            if (!Path.IsPathRooted(searchDirectory))
            {
                searchDirectory = Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                    searchDirectory);
            }

            this.mAllowNewer = allowNewer;
            this.mAssemblyName = assemblyName;
            this.mSearchDirectory = searchDirectory;
            this.mFileNameExtension = fileNameExtension ?? ".dll";
        }

        #endregion External usage

        #region Internal usage and property

        /// <summary>
        /// Only called when the runtime fails to bind a name. It returns null to let other handlers
        /// or the failure go on.
        /// </summary>
        private Assembly Resolve(Object sender, ResolveEventArgs args)
        {
            // This handler is called only when the common language runtime tries
            // to bind to the assembly and fails.

            AssemblyName assmbName = new AssemblyName(args.Name);

            Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in loadedAssemblies)
            {
                if (assmbName.Name.Equals(a.GetName().Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    // An assembly already loaded counts only if its version is equal, or newer
                    // when mAllowNewer is set; a request without a version takes any. This stops
                    // a second copy of the same assembly being loaded.
                    if (assmbName.Version == null || a.GetName().Version.CompareTo(assmbName.Version) == 0 ||
                         (mAllowNewer && a.GetName().Version.CompareTo(assmbName.Version) > 0))
                        return a;
                }
            }

            if (assmbName.Name.Equals(mAssemblyName, StringComparison.InvariantCultureIgnoreCase))
            {
                // Reading Assembly loads the file at this point. If the file is missing, it is null
                // and the request is left to the other handlers.
                if (Assembly != null && (assmbName.Version == null || Assembly.GetName().Version.CompareTo(assmbName.Version) == 0 ||
                     (mAllowNewer && Assembly.GetName().Version.CompareTo(assmbName.Version) > 0)))
                    return Assembly;
            }

            return null;
        }

        // Lazy loader
        private Assembly Assembly
        {
            get
            {
                if (mAssembly == null)
                {
                    // For example, "Foo" with the default extension becomes "Foo.dll" in the
                    // search directory.
                    string assemblyToLoad = Path.Combine(mSearchDirectory, mAssemblyName + mFileNameExtension);

                    if (File.Exists(assemblyToLoad))
                    {
                        mAssembly = Assembly.LoadFrom(assemblyToLoad);
                    }
                }
                return mAssembly;
            }
        }
        #endregion Internal usage and property

        #region private fields
        private string mAssemblyName;
        private string mSearchDirectory;
        private string mFileNameExtension;
        private bool mAllowNewer;
        private Assembly mAssembly;
        #endregion private fields
    }
}
