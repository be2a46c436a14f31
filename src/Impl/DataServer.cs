using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using GenTool_CsDataServerBase.FallbackDomain;
using GenTool_CsDataServerBase.Events;
namespace GenTool_CsDataServerBase.Impl
{
    /// \brief DataServer is the top-level domain for all configurations.
///        It provides access to all other domain managers and their domain creators.
[ClassInterface(ClassInterfaceType.None)]
 [ComVisible(false)]
 [Guid("9800E44F-F8D8-4f10-8A30-CA25A4078456")]
 [ComSourceInterfaces(typeof(IDataServerEvents))]
 [Serializable]

public class DataServer : IDataServer, IDomainManager, IVersionInfo, IFinalReleaseComObject
    {
        /// <summary>
        /// Guards the project-list event's add and remove only; raising the event does not take
        /// this lock.
        /// </summary>
        private object mLock = new object();

        public DataServer()
        {
            try
            {
                mManagers = new DomainManagerList();

                // Create child domainmanagers
                DomainManagerCreator creator
                    = new DomainManagerCreator(
                        GenTool_CsDataServerBase.Config.Config.Instance.Children);
                // Replaces the empty list made above. If CreateChildManagers throws, the outer
                // catch wraps the error and no DataServer is returned.
                mManagers = (DomainManagerList)creator.CreateChildManagers(this);

                // Create FallbackDomainManager
                mFallbackDomainManager = new FallbackDomain.FallbackDomainManager(this, creator);

                mProjects = new ProjectList();
            }
            catch (Exception ex)
            {
                // Every construction failure comes out as a DataServerException, with the original
                // exception kept as the inner exception.
                throw new DataServerException("Error while creating DataServer-object: " + ex.Message, ex);
            }
        }
        ~DataServer()
        {
        }

        public virtual void Dispose()
        {

        }

        /// \brief Accessor for the internal FallbackDomainManager
        public FallbackDomainManager FallbackDomainManager
        {
            get { return mFallbackDomainManager; }
        }

        /// \brief [IDataServer] Accessor for the projects
        public IProjectList Projects
        {
            get { return mProjects; }
        }

        /// \brief [IDataServer] Accessor for the ProjectListChanged event
        public event GenTool_CsDataServerBase.Events.ListPropertyChanged ProjectListChanged
        {
            add
            {
                lock (mLock)
                {
                    mProjectListChanged += value;
                }
            }
            remove
            {
                lock (mLock)
                {
                    mProjectListChanged -= value;
                }
            }
        }

        #region IManager
        /// \brief [IManager] Accessor for the root of the domain tree
        public IDomainManager Parent
        {
            // This is the root of the domain tree, so it never has a parent.
            get { return null; }
        }
        /// \brief [IManager] Accessor for the child domain managers
        public IDomainManagerList Managers
        {
            get { return mManagers; }
        }
        /// \brief [IManager] Accessor for a manager's type
        public string ManagerType
        {
            // Gives the namespace, not the class name, so every manager in one namespace reports
            // the same type.
            get { return GetType().Namespace; }
        }

        /// \brief [IManager] Creates a domain creator
		///  \brief Creates a domain creator
		///  \returns IDomainCreator
        public IDomainCreator CreateDomainCreator()
        {
            return new ProjectCreator(this);
        }
        /// \brief [IManager] Creates a domain cloner, which copies a source project
        public IDomainCloner CreateDomainCloner()
        {
            return new ProjectCloner(this);
        }
        /// \brief [IManager] Creates a domain loader
		///  \brief Creates a domain loader
		///  \returns IDomainLoader
        public IDomainLoader CreateDomainLoader()
        {
            return new ProjectLoader(this);
        }
        #endregion IManager

        #region internal

        /// \brief Adds a project
        public void AddProject(IProject project)
        {
            mProjects.Add(project);
            // The list is changed before the event is raised, so handlers already see the new
            // project.
            Events.Events.OnListPropertyChanged(mProjectListChanged, this, project, ChangeType.added);
        }

        /// \brief Removes a project
        public void RemoveProject(IProject project)
        {
            // The removed-event is raised even when the project was not in the list.
            mProjects.Remove(project);

            Events.Events.OnListPropertyChanged(mProjectListChanged, this, project, ChangeType.removed);
        }
        #endregion internal

        // Private members
        #region members
        private DomainManagerList mManagers;
        private ProjectList mProjects;
        private FallbackDomainManager mFallbackDomainManager;
        private event ListPropertyChanged mProjectListChanged;
        #endregion members

        public string VersionAsString
        {
            get
            {
                // Gives the version of the assembly that holds this code.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
        #region COM
        void IFinalReleaseComObject.DeregisterComClient(object comClient)
        {
            // Drops every reference the runtime wrapper holds on the COM client, not just one. The
            // client must not be used through this wrapper afterwards.
            Marshal.FinalReleaseComObject(comClient);
        }
        #endregion COM
    } // DataServer
}
