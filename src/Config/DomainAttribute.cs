/*
 * An assembly-level attribute that may appear several times per assembly. Each use names a domain
 * manager type and, optionally, its parent manager. Config reads it from the constructor arguments
 * rather than by creating it.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
namespace GenTool_CsDataServerBase.Config
{
    [ComVisible(false)]
 [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]

    public class DomainAttribute : Attribute
    {
        #region member fields
        private Type mDomainManager;
        private string mParent;
        #endregion member fields

        public DomainAttribute(Type domainManager)
        {
            mDomainManager = domainManager;
        }
        public DomainAttribute(Type domainManager, string parent)
        {
            mDomainManager = domainManager;
            // Config links the manager only when this equals the parent manager type's FullName.
            // Null or empty places it at the top level.
            mParent = parent;
        }

        public Type DomainManager
        {
            get { return mDomainManager; }
        }
        public string Parent
        {
            get { return mParent; }
        }
    }

} // GenTool_CsDataServerBase.Config
