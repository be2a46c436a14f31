using System;
using System.Collections.Generic;
using System.Linq;
using GenTool_CsDataServerBase;
using GenTool_CsDataServerBase.Events;
using GenTool_CsDataServerBase.Util;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;

namespace GenTool_CsDataServerBase.Impl
{
    /// <summary>
    /// A project implements the data-model for the parsing tables and the projects properties
    /// as defined in SDK_DataServer_Specification.doc.
    /// </summary>
    /// 
    [ComVisible(false)]
    [ComSourceInterfaces(typeof(IProjectEvents))]
    [Serializable]
    public class Project : IProject, IDomain, IPathResolver
    {
        #region private members

        private object mLock = new object();

        private const string sDomainNamespace = "http://www.configdata.example/GenTool_CsDataServerBase";

        private static DataServer sServer;
        private DomainList mDomains;

        private FileReferenceList mFiles; //First entry is project file (dsxml-file)
        private string mProjectName;
        private string mProjectVersion;
        private string mProjectAuthor;
        private string mProjectDescription;

        private string mWorkingDir;

        private List<ISubDomainLoader> mSubDomains; //caches already loaded domains of the project

        private Tags mTags = new Tags();

        private Dictionary<string, PathResolverFct> mShortCutPaths;

        #region Event Members

        //Event Delegates
        private ListPropertyChanged mDomainListChanged;
        private PropertyChanged mDomainManagerChanged;
        private ListPropertyChanged mFileReferenceListChanged;
        private PropertyChanged mParentChanged;
        private BoolPropertyChanged mReadOnlyChanged;
        private StringPropertyChanged mProjectNameChanged;
        private StringPropertyChanged mProjectVersionChanged;
        private StringPropertyChanged mProjectAuthorChanged;
        private StringPropertyChanged mProjectDescriptionChanged;
        private MessageReceiver mMessageReceiver;

        public event ListPropertyChanged DomainListChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { mDomainListChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { mDomainListChanged -= value; }
        }

        public event PropertyChanged DomainManagerChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { mDomainManagerChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { mDomainManagerChanged -= value; }
        }

        public event ListPropertyChanged FileReferenceListChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { mFileReferenceListChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { mFileReferenceListChanged -= value; }
        }

        public event PropertyChanged ParentChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { mParentChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { mParentChanged -= value; }
        }

        public event BoolPropertyChanged ReadOnlyChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { mReadOnlyChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { mReadOnlyChanged -= value; }
        }

        public event StringPropertyChanged ProjectNameChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { mProjectNameChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { mProjectNameChanged -= value; }
        }

        public event StringPropertyChanged ProjectVersionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { mProjectVersionChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { mProjectVersionChanged -= value; }
        }

        public event StringPropertyChanged ProjectAuthorChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { mProjectAuthorChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { mProjectAuthorChanged -= value; }
        }

        public event StringPropertyChanged ProjectDescriptionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { mProjectDescriptionChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { mProjectDescriptionChanged -= value; }
        }

        public event MessageReceiver MessageEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { mMessageReceiver += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { mMessageReceiver -= value; }
        }

        #endregion Event Members

        #endregion


        #region constructor / destructor

        private List<KeyValuePair<IMessage,object>> mDelayMessageEventList;
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="server">Data server the project is registered at</param>
        /// <param name="filePath">Path + FileName of project File  e.g. C:/Project1/Project1.vdsxml</param>
        /// <param name="workingDir">Working directory used to resolve a relative project file path</param>
        /// <param name="additionalShortCutPaths">Additional shortcut paths (name and directory)</param>
        /// 
        public Project(DataServer server, string filePath, string workingDir,
            IDictionary<string, string> additionalShortCutPaths)
        {
            //Predefine shorcut paths
            mShortCutPaths = new Dictionary<string, PathResolverFct>(2 + additionalShortCutPaths.Count);
            // The built-in shortcuts are resolved when used, so ProjectDir still follows the
            // project file after SaveAs. A key in additionalShortCutPaths that repeats a key
            // already added throws from Dictionary.Add.
            mShortCutPaths.Add("ProjectDir", delegate() { return this.ProjectDir; });
            mShortCutPaths.Add("WorkingDir", delegate() { return this.WorkingDir; });
            foreach (KeyValuePair<string, string> item in additionalShortCutPaths)
            {
                // A per-iteration copy, so each delegate returns its own entry's directory and not
                // the last one.
                string path = item.Value;
                mShortCutPaths.Add(item.Key,
                    delegate()
                    {
                        return path;
                    });
            }

            mWorkingDir = workingDir;

            // sServer is static, so the last project constructed sets the server that every
            // Project instance uses.
            sServer = server;

            mDomains = new DomainList(delegate() { return mDomainListChanged; }, this);

            //Build filelist
            mFiles = new FileReferenceList(delegate() { return mFileReferenceListChanged; }, this);
            
            if (filePath != null)
            {
                // note: it doesn't work to combine 'mWorkingDir = ""' with a relative path because Path.Combine uses Directory.GetCurrentDirectory() as base
                //       so we make the path absolute ourselves
                if(string.IsNullOrEmpty(mWorkingDir))
                {
                    filePath = new FileInfo(filePath).FullName;
                }
                else if(!Path.IsPathRooted(filePath))
                {
                    filePath = Path.Combine(mWorkingDir, filePath);
                }
                mFiles.Add(new FileReference(filePath, this));
            }

            #region build project values
            // filePath must not be null here: FileInfo throws on null. The project name is the
            // file name without its last extension, for example "Project1.vdsxml" gives
            // "Project1".
            FileInfo fileInfo = new FileInfo(filePath);
            mProjectName = fileInfo.Name.Substring(0, fileInfo.Name.LastIndexOf(fileInfo.Extension));
            mProjectVersion = "";
            mProjectAuthor = System.Environment.UserName;
            mProjectDescription = "";
            #endregion

            // The project file path must be unique on the server; paths are compared ignoring
            // case. A duplicate throws before the project is registered.
            if (sServer != null)
            {
                // check for uniqueness of project
                string myFilePath = mFiles[0].ResolvedFilePath;
                if (sServer.Projects.Find(delegate(IProject prj)
                    {
                        return prj.Files[0].ResolvedFilePath.Equals(myFilePath, StringComparison.InvariantCultureIgnoreCase);
                    }) != null)
                {
                    throw new DataServerException("DataServer already contains the project '" + myFilePath + "'. Only one project of this file is allowed.");
                }

                sServer.AddProject(this);
            }

            mSubDomains = new List<ISubDomainLoader>();
        }

        /// <summary>
        /// An empty finalizer: cleanup happens only through Dispose or Close.
        /// </summary>
        ~Project()
        {
        }

        /// <summary>
        /// Executes object clean up by disposing the file references of the project and of all its domains.
        /// </summary>
        public virtual void Dispose()
        {
            DisposeFileReferences(this);
        }

        /// <summary>
        /// Disposes file references. This will ensure that all file references are stopped, FileReferenceChanged events are unregistered
        /// and all file monitors are stopped.
        /// </summary>
        /// <param name="domain">owner of files (files of the owner are disposed afterwards)</param>
        private void DisposeFileReferences(IDomain domain)
        {
            foreach (IFileReference fileRef in domain.Files)
            {
                IDisposable dispFileRef = fileRef as IDisposable;
                if (dispFileRef != null)
                {
                    dispFileRef.Dispose();
                }
            }
            foreach (IDomain childDomain in domain.Domains)
            {
                DisposeFileReferences(childDomain);
            }
        }

        #endregion


        #region IProject Members

        /// <summary>
        /// List of Domains defined in this project
        /// </summary>
        public IDomainList Domains
        {
            get { return mDomains; }
        }

        /// <summary>
        /// List of file references
        /// </summary>
        public IFileReferenceList Files
        {
            get { return mFiles; }
        }

        /// <summary>
        /// Points to one of the Domain Managers.
        /// </summary>
        public IDomainManager Manager
        {
            get { return sServer; }
        }

        #region IDomain Members

        public IDomain Parent
        {
            get { return null; }
        }

        /// <summary>
        /// ReadOnly reflects the first file reference, the project file. The event receives the
        /// negation of the value read after the change, which is the old value.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                //Since the first Property file entry is mostly the project file, we assume that we have the readOnly property
                //set on this!!
                return FileReference.IsReadOnly(mFiles[0]);
            }
            set
            {
                bool oldValue = FileReference.IsReadOnly(mFiles[0]);
                if (oldValue != value)
                {
                    mFiles[0].ReadOnly = value;
                    Events.Events.OnBoolPropertyChanged(this.mReadOnlyChanged, this, !FileReference.IsReadOnly(mFiles[0]) /*Old Value*/);  
                }
            }
        }

        #endregion



        #region ProjectInfo
        //For the IProject Interface
        /// <summary>
        /// Project name
        /// </summary>
        public string ProjectName
        {
            get { return mProjectName; }
            set
            {
                if (mProjectName != value)
                {
                    string oldValue = mProjectName;
                    mProjectName = value;
                    Events.Events.OnStringPropertyChanged(this.mProjectNameChanged, this, oldValue);
                }
            }
        }

        /// <summary>
        /// Project version
        /// </summary>
        public string ProjectVersion
        {
            get { return mProjectVersion; }
            set
            {
                if (mProjectVersion != value)
                {
                    string oldValue = mProjectVersion;
                    mProjectVersion = value;
                    Events.Events.OnStringPropertyChanged(this.mProjectVersionChanged, this, oldValue);
                }
            }
        }

        /// <summary>
        /// Autor of the project
        /// </summary>
        public string ProjectAuthor
        {
            get { return mProjectAuthor; }
            set
            {
                if (mProjectAuthor != value)
                {
                    string oldValue = mProjectAuthor;
                    mProjectAuthor = value;
                    Events.Events.OnStringPropertyChanged(this.mProjectAuthorChanged, this, oldValue);
                }
            }
        }

        /// <summary>
        /// Description of the project
        /// </summary>
        public string ProjectDescription
        {
            get { return mProjectDescription; }
            set
            {
                if (mProjectDescription != value)
                {
                    string oldValue = mProjectDescription;
                    mProjectDescription = value;
                    Events.Events.OnStringPropertyChanged(this.mProjectDescriptionChanged, this, oldValue);
                }
            }
        }
        #endregion

        #region add, save and close
        /// <summary>
        /// Returns the directory in which the project is located
        /// </summary>
        public string ProjectDir
        {
            get
            {
                if (mFiles.Count > 0)
                {
                    return Path.GetDirectoryName(mFiles[0].ResolvedFilePath);
                }
                return WorkingDir;
            }
        }

        public string WorkingDir
        {
            get { return mWorkingDir; }
        }

         

        /// <summary>
        /// Saves the project properties.
        /// </summary>
        public string Save()
        {
            mFiles[0].WatchingEnabled = false;

            XmlDocument xmlDoc = new XmlDocument();

            XmlNode projectDataNode = xmlDoc.CreateElement(
                "VectorConfigurationData", sDomainNamespace);

            DomainHelper.SaveVersion(projectDataNode, sServer.GetType().Assembly.GetName().Version,
                sPersistencyVersion, sPersistencyLCVersion);

            //Save Domains
            if (mDomains.Count > 0)
            {
                XmlNode domains = xmlDoc.CreateElement(
                    "Domains", sDomainNamespace);

                for (int i = 0; i < mDomains.Count; i++)
                {
                    string domainData = mDomains[i].Save();
                    domains.InnerXml += domainData;
                }

                projectDataNode.AppendChild(domains);
            }

            //Save ProjectInfo-Block
            XmlNode projInfo = xmlDoc.CreateElement(
                "ProjectInfo", sDomainNamespace);

            XmlNode projName = xmlDoc.CreateElement(
                "ProjectName", sDomainNamespace);
            projName.InnerText = mProjectName;
            projInfo.AppendChild(projName);

            XmlNode projVers = xmlDoc.CreateElement(
                "ProjectVersion", sDomainNamespace);
            projVers.InnerText = mProjectVersion;
            projInfo.AppendChild(projVers);

            XmlNode projAuth = xmlDoc.CreateElement(
                "ProjectAuthor", sDomainNamespace);
            projAuth.InnerText = mProjectAuthor;
            projInfo.AppendChild(projAuth);

            XmlNode projDesc = xmlDoc.CreateElement(
                "ProjectDescription", sDomainNamespace);
            projDesc.InnerText = mProjectDescription;
            projInfo.AppendChild(projDesc);

            projectDataNode.AppendChild(projInfo);


            //Save Shorcut Directories
            if (mShortCutPaths.Count > 0)
            {
                XmlNode shorcutDirsNode = xmlDoc.CreateElement(
                    "ShortcutDirectories", sDomainNamespace);

                foreach (KeyValuePair<string, PathResolverFct> item in mShortCutPaths)
                {
                    XmlElement shortcutDirNode = xmlDoc.CreateElement(
                        "ShortcutDirectory", sDomainNamespace);
                    shortcutDirNode.SetAttribute("Shortcut", item.Key);
                    shortcutDirNode.SetAttribute("LastKnownDirectory", item.Value());

                    shorcutDirsNode.AppendChild(shortcutDirNode);
                }

                projectDataNode.AppendChild(shorcutDirsNode);
            }


            //Save Tags
            mTags.Save(projectDataNode);


            xmlDoc.AppendChild(projectDataNode);


            xmlDoc.Save(mFiles[0].ResolvedFilePath);
            ((FileReference)mFiles[0]).Modified = false;
            mFiles[0].WatchingEnabled = true;

            return "";
        }

        /// <summary>
        /// This emthod will resolve the path of all occurances of ShortCutPaths (e.g. $(Foo)\Hello\World will
        /// be resolved to C:\MyWorkDir\Hello\World if ShortcutPath 'Foo' is defined as 'c:\MyWorkDir'.
        /// </summary>
        /// <param name="path">path</param>
        /// <returns>resolved absolute path</returns>
        public string ResolvePath(string path)
        {
            path = ResolveShortCutPaths(path);
            return MakeAbsolutePath(path);
        }

        /// <summary>
        /// Any occurance of shortCutpath is replaced by the corresponding value (looked up in mShortCutPaths). If a shortcut path is undefined
        /// a warning is sent as message event.
        /// </summary>
        /// <param name="path">path that may start with a shortcut path</param>
        /// <returns>path with resolved shortcut path</returns>
        private string ResolveShortCutPaths(string path)
        {
            GroupCollection groups = sRegExShortCutPath.Match(path).Groups;
            // A successful match of this regex always has three groups: the whole match plus two
            // captures. A failed match has only one group.
            if(groups.Count == 3)
            {
                PathResolverFct shortCutPath = null;
                if (!mShortCutPaths.TryGetValue(groups[1].Value,
                    out shortCutPath))
                {
                    Message msg = new Message(
                            "GenTool_CsDataServer", "Load",
                            MessageType.tWarn, "ShortCutPathMissing",
                            "ShortCutPath '" + groups[1].Value + "' doesn't exist!");
                    FireMessageEvent(msg, this);

                    // The second lookup is made after the message is sent. It sees the same
                    // dictionary and gives the same result.
                    mShortCutPaths.TryGetValue(groups[1].Value,
                    out shortCutPath);
                }
                if (shortCutPath != null)
                {
                    string resolvedShortCutPath = ResolveShortCutPaths(shortCutPath());
                    // For example, "$(ProjectDir)\gen\a.xml" with ProjectDir "C:\P" becomes
                    // "C:\P\gen\a.xml".
                    return Path.Combine(resolvedShortCutPath, groups[2].Value);
                }
            }
            return path;
        }

        /// <summary>
        /// Utility method to calculate an absolutepath from relative path. If the passed path is absolute it is
        /// returned unchanged.
        /// </summary>
        /// <param name="relPath">relative or absolute path</param>
        /// <returns>absolute path</returns>
        private string MakeAbsolutePath(string relPath)
        {
            string path = relPath;
            if (!Path.IsPathRooted(path))
            {
                path = Path.Combine(ProjectDir, path);
            }

            //remove all path combinations of e.g. 'c:\foo\..\' or 'c:\foo\..\path' => 'c:\path'
            int indexOfJumpBackPos = path.IndexOf("\\..\\");
            while (indexOfJumpBackPos > 0)
            {
                // Searches backwards from just before "\..\" for the start of the preceding
                // directory name.
                int indexOfSubDirStart = path.LastIndexOf('\\', indexOfJumpBackPos - 1, indexOfJumpBackPos);
                if (indexOfSubDirStart < 0)
                {
                    break;
                }

                // Keeps the text up to the preceding backslash and joins it to the text after
                // "\..". The "\" of the "\..\" stays in place as the separator.
                path = path.Substring(0, indexOfSubDirStart) + path.Substring(indexOfJumpBackPos + 3);
                indexOfJumpBackPos = path.IndexOf("\\..\\");
            }


            path = Path.GetFullPath(path);
            return path;
        }

        /// <summary>
        /// Delegates an exceptions and warning to the dataserver object. Depending on the DelayMessageEvent property the
        /// message is directly send or it is regestered so ONLY when the property is disabled the event is send. More precisely
        /// when the property is set from true to false all cached events are fired.
        /// </summary>
        /// <param name="msg">message</param>
        /// <param name="obj">sender object</param>
        public void FireMessageEvent(IMessage msg, object obj)
        {
            bool fireNow = true;
            lock (mLock)
            {
                if (DelayMessageEvent)
                {
                    mDelayMessageEventList.Add(new KeyValuePair<IMessage, object>(msg, obj));
                    fireNow = false;
                }
            }

            if (fireNow)
            {
                //data is initialized and no delay is needed so we are allowed to send it
                Events.Events.FireMessageEvent(mMessageReceiver, obj, msg);
            }
        }

        public bool DelayMessageEvent
        {
            get
            {
                bool isDelayed;
                lock (mLock)
                {
                    isDelayed = mDelayMessageEventList != null;
                }
                return isDelayed;
            }
            // Setting true starts a new queue only when none exists, so queued messages are kept
            // when it is set true again. Setting false sends the queued messages in their original
            // order. The flush happens after the lock is released, and delaying is already off by
            // then, so each re-send goes out at once instead of being queued again.
            set
            { 
                List<KeyValuePair<IMessage, object>> flushList = null;
                lock (mLock)
                {
                    // Reads DelayMessageEvent again while mLock is held. This works because lock
                    // is re-entrant on the same thread.
                    if (DelayMessageEvent && !value)
                    {
                        //har data has been initialized and no delay is needed so we are allowed to send it
                        flushList = mDelayMessageEventList;
                        mDelayMessageEventList = null;
                    }
                    else if (!DelayMessageEvent)
                    {                        
                        if (value)
                        {
                            mDelayMessageEventList = new List<KeyValuePair<IMessage, object>>();
                        }
                    }
                }
                if (flushList != null)
                {
                    foreach (KeyValuePair<IMessage, object> entry in flushList)
                    {
                        FireMessageEvent(entry.Key, entry.Value);
                    }
                }
            }
        }


        #endregion


        #region add and reload SubDomains

        /// <summary>
        /// Rebuilds the sub-domain tree from freshly read data and reuses existing domains where
        /// they can be matched. Loaders are processed in sorted order, so a parent's Domain is set
        /// before its children need it. Loaders left over in mSubDomains at the end no longer
        /// appear in the data, and their domains are removed from their parents.
        /// </summary>
        private void CreateSubDomains(XmlNode domainData)
        {
            List<ISubDomainLoader> newSubDomains = GetSubDomainList(domainData);

            ISubDomainLoader lastParent = null;
            uint currentDomainOfParentNumber = 0;
            // The position reached under each parent, so returning to a parent goes on from there.
            Dictionary<ISubDomainLoader, uint> domainOfParentNumbers = new Dictionary<ISubDomainLoader, uint>();

            // The project loader has no parent and is skipped; its Domain is the project itself.
            foreach (ISubDomainLoader newDomain in newSubDomains)
            {
                IDomain existingDomain = null;
                if (newDomain.Parent != null)
                {
                    //for fallback domain managers try to find domains in same order
                    if (newDomain.Manager.ManagerType == sServer.FallbackDomainManager.ManagerType)
                    {
                        //try to find all domains of the fallback domain mgr type in the 
                        //same order as defined in configuration data, thus remember last parent
                        //and the nubmer of processed domains
                        if (lastParent != newDomain.Parent)
                        {
                            if (lastParent != null)
                            {
                                domainOfParentNumbers[lastParent] = currentDomainOfParentNumber;
                            }
                            lastParent = newDomain.Parent;
                            domainOfParentNumbers.TryGetValue(lastParent, out currentDomainOfParentNumber);
                        }
                        // i counts only the existing domains of the same manager type, so i is the
                        // position among those, starting at 0.
                        int i = -1;
                        foreach (IDomain existing in newDomain.Parent.Domain.Domains)
                        {
                            if (existing.Manager.ManagerType == newDomain.Manager.ManagerType)
                            {
                                i++;
                                if (i == currentDomainOfParentNumber)
                                {
                                    existingDomain = existing;
                                    currentDomainOfParentNumber++;
                                    break;
                                }
                            }
                        }

                        //not found? Idea: maybe a fallback domain manager protected domain has been deleted
                        if (existingDomain == null)
                        { 
                            // The position still advances when nothing matches, so later loaders
                            // of the same parent keep their own positions instead of shifting onto
                            // the wrong domain.
                            currentDomainOfParentNumber++; //advance so that remaining domains can be properly found
                        }
                    }
                    else // 'normal' specialized domain managers are only interested in finding domains from the given type
                    {
                        //there shouldn't be more than one existing domain of the given manager type
                        existingDomain = newDomain.Parent.Domain.Domains.FindByManagerType(newDomain.Manager.ManagerType);
                    }


                    if (existingDomain != null)
                    {
                        existingDomain.Reload(newDomain.DomainData);
                        newDomain.Domain = existingDomain;
                    }
                    else
                    {
                        newDomain.Create();
                    }

                    // Drops the old loader with the same path, so the cleanup loop below does not
                    // remove a domain that is still present. Paths that are empty never match, so
                    // they are never dropped here.
                    foreach (ISubDomainLoader domain in mSubDomains)
                    {
                        // Path comparison uses string ==, so paths match exactly and are
                        // case-sensitive.
                        if (domain.GetPath() == newDomain.GetPath() && domain.GetPath() != "")
                        {
                            mSubDomains.Remove(domain);
                            break;
                        }
                    }

                }
            }

            // Whatever remains are old loaders with no counterpart in the new data. Their domains
            // are detached from their parents.
            foreach (ISubDomainLoader domain in mSubDomains)
            {
                if (domain.Parent != null)
                {
                    domain.Parent.Domain.Domains.Remove(domain.Domain);
                }
            }

            // The new loaders become the cache compared against on the next reload.
            mSubDomains.Clear();
            foreach (ISubDomainLoader domain in newSubDomains)
            {
                this.mSubDomains.Add(domain);
            }
        }

        /// <summary>
        /// The project loader is always first in the list and is the root of every chain, which the
        /// comparer and GetCommonParent rely on.
        /// </summary>
        private List<ISubDomainLoader> GetSubDomainList(XmlNode domainData)
        {
            List<ISubDomainLoader> subDomains = new List<ISubDomainLoader>();
            ProjectSubDomainLoader projectSubDomainLoader = new ProjectSubDomainLoader(this);
            subDomains.Add(projectSubDomainLoader);
            LoadSubDomains(projectSubDomainLoader, domainData, subDomains);
            // OrderBy is stable, so loaders that compare equal keep their order in the data.
            return subDomains.OrderBy(subDomain => subDomain, new SubDomainComparer()).ToList();
        }

        /// <summary>
        /// Recurses depth-first over each "Domains" child element, so every loader is created after
        /// its parent loader. The manager is looked up only among the parent manager's own
        /// managers. The type prefix before the first '.' selects the manager: "Foo.Bar" gives
        /// "Foo". A missing type attribute, or no matching manager, falls back to the server's
        /// fallback manager.
        /// </summary>
        private void LoadSubDomains(ISubDomainLoader parent, XmlNode domainData, List<ISubDomainLoader> subDomains)
        {
            // local-name() matches "Domains" whatever namespace it is in.
            XmlNodeList nodes=domainData.SelectNodes("*[local-name()='Domains']/*");
            foreach (XmlNode node in nodes)
            {
                XmlAttribute TypeAtt= node.Attributes["type"];
                string domainManagerType = "";

                if (TypeAtt != null && TypeAtt.Value.Contains("."))
                {
                    domainManagerType=TypeAtt.Value.Substring(0,TypeAtt.Value.IndexOf("."));
                }
                else if (TypeAtt != null)
                {
                    domainManagerType=TypeAtt.Value;
                }
                
                IDomainManager domainManager=null;
                if(TypeAtt != null)
                {
                    domainManager = parent.Manager.Managers.Find(delegate(IDomainManager manager) { return (manager.ManagerType == domainManagerType); });
                }
                if(domainManager == null)
                {
                    domainManager = sServer.FallbackDomainManager;
                }
                if (domainManager != null)
                {
                    ISubDomainLoader domain = new SubDomainLoader(parent, domainManager, node.OuterXml);
                    subDomains.Add(domain);
                    LoadSubDomains(domain, node, subDomains);
                }
                else
                {
                    // Only reached when the server has no fallback manager.
                    throw new DataServerException("DomainManager not instantiated");
                }
            }
        }

        /// <summary>
        /// Reads the project file from FilePath, checks the stored version, then restores the
        /// project info, shortcuts, tags and domains in that order. Shortcuts come before domains
        /// so that domain paths can be resolved. An empty project name or author in the file leaves
        /// the current value; version and description are always taken over. A missing ProjectInfo
        /// element makes SelectSingleNode return null, and the next access throws.
        /// </summary>
        public void Reload()
        {
            //load domain project version
            ((FileReference)mFiles[0]).Modified = false;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(mFiles[0].FilePath);

            int configPersistencyVersion;
            int configPersistencyLCVersion;
            DomainHelper.LoadCheckVersion(xmlDoc.DocumentElement, 
                sPersistencyLCVersion, sServer.GetType().FullName, out configPersistencyVersion, out configPersistencyLCVersion);

            

            //create ns-mgr for project version <= 1 since the navigate related methods below require it...
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
            if (nsmgr.LookupNamespace("b") == null)
            {
                nsmgr.AddNamespace("b", sDomainNamespace);
            }

            //Reload Project Info
            XmlNode projNameNode = xmlDoc.SelectSingleNode(
                "/b:VectorConfigurationData/b:ProjectInfo/b:ProjectName",
                nsmgr);
            if (projNameNode.InnerText.Trim() != "")
                mProjectName = projNameNode.InnerText;
            XmlNode projVersNode = xmlDoc.SelectSingleNode(
                "/b:VectorConfigurationData/b:ProjectInfo/b:ProjectVersion",
                nsmgr);
            mProjectVersion = projVersNode.InnerText;
            XmlNode projAuthNode = xmlDoc.SelectSingleNode(
                "/b:VectorConfigurationData/b:ProjectInfo/b:ProjectAuthor",
                nsmgr);
            if (projAuthNode.InnerText.Trim() != "")
                mProjectAuthor = projAuthNode.InnerText;
            XmlNode projDescNode = xmlDoc.SelectSingleNode(
                "/b:VectorConfigurationData/b:ProjectInfo/b:ProjectDescription",
                nsmgr);
            mProjectDescription = projDescNode.InnerText;


            //Read Shortcut Dirs
            XmlNodeList shortcutDirNodes = xmlDoc.SelectNodes(
                "/b:VectorConfigurationData/b:ShortcutDirectories/b:ShortcutDirectory",
                nsmgr);

            // For an unknown shortcut whose stored directory exists, that directory is registered
            // for this session. If the directory does not exist, a warning is sent and the
            // shortcut stays undefined.
            foreach (XmlElement shortcutDirNode in shortcutDirNodes)
            {
                string shortcut = shortcutDirNode.GetAttribute("Shortcut");
                string lastKnown = shortcutDirNode.GetAttribute("LastKnownDirectory");

                PathResolverFct lastKnownDirFct;
                if (mShortCutPaths.TryGetValue(shortcut, out lastKnownDirFct))
                {
                    // A known shortcut keeps its current value. A different stored location only
                    // produces an info message.
                    if (lastKnown != lastKnownDirFct())
                    {
                        Message msg = new Message(
                            "GenTool_CsDataServerBase", "Loading",
                            MessageType.tInfo, "",
                            "The directory shortcut '" + shortcut + "' differs from current setting. "
                            + "Last known location '" + lastKnown + "' differs from current setting '" + lastKnownDirFct() + "'.");
                        FireMessageEvent(msg, this);
                    }
                }
                else
                {
                    DirectoryInfo knownDir = new DirectoryInfo(lastKnown);
                    if (knownDir.Exists)
                    {
                        // lastKnown is declared inside the loop, so each delegate keeps its own
                        // value.
                        mShortCutPaths.Add(shortcut, delegate() { return lastKnown; });
                        Message msg = new Message(
                           "GenTool_CsDataServerBase", "Loading",
                           MessageType.tInfo, "",
                           "The directory shortcut '" + shortcut + "' is used in the project file, but is not known. "
                           + "Last known location '" + lastKnown + "' is tried to use for loading.");
                        FireMessageEvent(msg, this);
                    }
                    else
                    {
                        Message msg = new Message(
                            "GenTool_CsDataServerBase", "Loading",
                            MessageType.tWarn, "",
                            "The directory shortcut '" + shortcut + "' is used in the project file, but is not known. Loading may not work correctly. Look for further errors.");
                        FireMessageEvent(msg, this);
                    }
                }
            }
            

            //Reload DomainsData
            string domainData = xmlDoc.SelectSingleNode("/b:VectorConfigurationData", nsmgr).OuterXml;
            mTags.Load(xmlDoc.SelectSingleNode("/b:VectorConfigurationData", nsmgr));
            Reload(domainData);
        }

        public void Reload(string projectData)
        {
            //Create sub domains:
            CreateSubDomains(XmlHelper.StringToXmlNode(projectData));
        }

        #endregion


        #region SaveAs
        /// <summary>
        /// The target directory must already exist. The file name must contain ".vdsxml", otherwise
        /// LastIndexOf gives -1 and Substring throws. Domain file references are adapted first,
        /// while mFiles[0] still gives the old location, because their relative paths are computed
        /// against it. Save then writes to the new path.
        /// </summary>
        public void SaveAs(string newVdsxmlFilePath)
        {
            FileInfo finfo = new FileInfo(newVdsxmlFilePath);
            if (!Directory.Exists(finfo.DirectoryName))
            {
                throw new DataServerException("Path '" + finfo.DirectoryName + "' doesn't exist!");
            }

            string oldVdxmlFile = mFiles[0].ResolvedFilePath;
            FileInfo oldVdxmlFinfo = new FileInfo(oldVdxmlFile);

            string oldVdxmlFileName = oldVdxmlFinfo.Name.Substring(0, oldVdxmlFinfo.Name.LastIndexOf(".vdsxml"));
            string oldProjectDir = oldVdxmlFinfo.DirectoryName;

            FileInfo newVdxmlFinfo = new FileInfo(newVdsxmlFilePath);
            string newVdxmlFileName = newVdxmlFinfo.Name.Substring(0, newVdxmlFinfo.Name.LastIndexOf(".vdsxml"));
            string newProjectDir = newVdxmlFinfo.DirectoryName;

            AdaptFileReferences(this, oldVdxmlFileName, oldProjectDir, newVdxmlFileName, newProjectDir);

            //need to do that AFTER recalculating all absolute-relative paths!!!
            AdaptFileReference(mFiles[0], newVdsxmlFilePath, oldVdxmlFileName, newVdxmlFileName);

            //Save all Domains
            Save();
        }

        /// <summary>
        /// This method recalculates all relative paths of the files referenced from the given domain and its subdomains. Uses the given old and new 
        /// filename and directory.
        /// </summary>
        /// <param name="parentDomain">first parent node must be the project</param>
        /// <param name="oldProjectFileName">representation of old project file name (vdsxml file name without extension)</param>
        /// <param name="oldProjectDir">old project directory (may contain a root like c:\a\b)</param>
        /// <param name="newProjectFileName">representation of new project file name (vdsxml file name without extension)</param>
        /// <param name="newProjectDir">new project directory (may contain a root like c:\a\b)</param>
        private void AdaptFileReferences(IDomain parentDomain, string oldProjectFileName, string oldProjectDir, string newProjectFileName, string newProjectDir)
        {
            foreach (IDomain domain in parentDomain.Domains)
            {
                foreach (IFileReference file in domain.Files)
                {
                    FileInfo oldAbsInfo = new FileInfo(file.ResolvedFilePath);
                    string oldAbsDir = oldAbsInfo.DirectoryName;

                    if (oldAbsDir == oldProjectDir || oldAbsDir.StartsWith(oldProjectDir + Path.DirectorySeparatorChar))
                    {
                        string oldAbsFileName = oldAbsInfo.Name;

                        string desiredNewAbsDir = newProjectDir + oldAbsDir.Substring(oldProjectDir.Length);
                        string desiredNewAbsFile = Path.Combine(desiredNewAbsDir, oldAbsInfo.Name);

                        if (oldAbsFileName.StartsWith(oldProjectFileName))
                        {
                            if (!FileReference.IsReadOnly(file))
                            {
                                string desiredNewAbsFileName = newProjectFileName + oldAbsFileName.Substring(oldProjectFileName.Length);
                                desiredNewAbsFile = Path.Combine(desiredNewAbsDir, desiredNewAbsFileName);
                                AdaptFileReference(file, desiredNewAbsFile, oldAbsFileName, desiredNewAbsFileName);
                            }
                        }
                        else
                        {
                            //just adapt filename
                            AdaptFileReference(file, desiredNewAbsFile, oldAbsFileName, oldAbsFileName);
                        }

                        // if the file is readonly (e.g. from custom domain manager)
                        // then we're allowed to copy (ignore that it will be added as dependend file to the vdsxml file)
                        if (FileReference.IsReadOnly(file))
                        {
                            try
                            {
                                FileInfo destInfo = new FileInfo(desiredNewAbsFile);
                                if(!destInfo.Directory.Exists)
                                {
                                    Directory.CreateDirectory(destInfo.Directory.FullName);
                                }
                                File.Copy(file.ResolvedFilePath, desiredNewAbsFile, true);
                            }
                            catch (Exception ex)
                            {
                                throw new DataServerException("Exception while copying file '"+file.ResolvedFilePath+"' to '"+desiredNewAbsFile+"'.", ex);
                            }
                        }
                    }
                }
                AdaptFileReferences(domain, oldProjectFileName, oldProjectDir, newProjectFileName, newProjectDir);
            }
        }

        /// <summary>
        /// Changes a file references so that it contains the given new absolutepath, but tries to keep the previously relative path
        /// but with the new filename and directory.
        /// </summary>
        /// <param name="fileRef">file reference to adapt</param>
        /// <param name="absoluteNewPath">new absolute path</param>
        /// <param name="oldFileName">old file name</param>
        /// <param name="newFileName">new file name</param>
        private void AdaptFileReference(IFileReference fileRef, string absoluteNewPath, string oldFileName, string newFileName)
        {
            if (!FileReference.IsReadOnly(fileRef))
            {
                fileRef.WatchingEnabled = false;
                if (fileRef.FilePath == fileRef.ResolvedFilePath)
                {
                    ((FileReference)fileRef).FilePath = absoluteNewPath;
                }
                else
                {
                    string oldModPath = fileRef.FilePath;
                    string newModPath = oldModPath.Substring(0, (oldModPath.LastIndexOf("\\") + 1)) + newFileName;
                    if (oldModPath != newModPath)
                    {
                        ((FileReference)fileRef).FilePath = newModPath;
                    }
                }

                fileRef.WatchingEnabled = true;
            }
        }
        #endregion



        /// <summary>
        /// Closes project without saving... :-)
        /// </summary>
        public void Close()
        {
            sServer.RemoveProject(this);

            Dispose();
        }
        #endregion

        public ITags Tags
        {
            get { return mTags; }
        }

        private delegate string PathResolverFct();
        /// <summary>
        /// Matches "$(Name)" at the start of a path, followed by an optional backslash; the name is
        /// any text without ')'. For example, "$(WorkingDir)\x\y" gives "WorkingDir" and "x\y".
        /// </summary>
        internal static Regex sRegExShortCutPath = new Regex(@"^\$\(([^)]+)\)\\?(.*)",
                                                    RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);

        private static int sPersistencyVersion = 1;
        private static int sPersistencyLCVersion = 1;


        #region SubDomain Handling
        private interface ISubDomainLoader
        {
            ISubDomainLoader Parent { get; }
            IDomainManager Manager { get; }
            IDomain Domain { get; set; }
            string DomainData
            {
                get;
            }
            /// <summary>
            /// Creates the domain associated with the given Loader interface
            /// </summary>
            void Create();

            String GetPath();
        }

        /// <summary>
        /// The root loader stands for the project. Create does nothing, DomainData is null and the
        /// path is empty, so CreateSubDomains never reloads it or matches it by path.
        /// </summary>
        private class ProjectSubDomainLoader : ISubDomainLoader
        {
            IProject mProject;
            public ProjectSubDomainLoader(IProject prj)
            {
                mProject = prj;
            }

            #region ISubDomainLoader Members

            public IDomainManager Manager
            {
                get { return mProject.Manager; }
            }

            public IDomain Domain
            {
                get
                {
                    return mProject;
                }
                set
                {
                    mProject = (IProject)value;
                }
            }

            public void Create()
            {

            }

            public ISubDomainLoader Parent
            {
                get { return null; }
            }

            public string DomainData
            {
                get
                {
                    return null;
                }

            }

            public string GetPath()
            {
                return "";
            }

            #endregion
        }

        private class SubDomainLoader : ISubDomainLoader
        {
            ISubDomainLoader mParent;
            IDomainManager mMgr;
            string mDomainData;
            IDomain mDomain;

            public SubDomainLoader(ISubDomainLoader parent, IDomainManager manager, string domainData)
            {
                mParent = parent;
                mMgr = manager;
                mDomainData = domainData;
            }

            #region ISubDomainLoader Members

            public IDomainManager Manager
            {
                get { return mMgr; }
            }

            public IDomain Domain
            {
                get { return mDomain; }
                set { mDomain = value; }
            }

            /// <summary>
            /// The parent's Domain must already be set. The sort order makes sure the parent was
            /// created or reused first.
            /// </summary>
            public void Create()
            {
                IDomainLoader loader = mMgr.CreateDomainLoader();
                loader.DomainData = mDomainData;
                loader.Parent = mParent.Domain;

                mDomain = loader.Create();
            }

            public ISubDomainLoader Parent
            {
                get { return mParent; }
            }

            public string DomainData
            {
                get { return mDomainData; }
            }

            /// <summary>
            /// Builds a path such as "Root/TypeA0/TypeB1" from the project's manager type down to
            /// this domain. The number is this domain's position among siblings of the same manager
            /// type under its parent, counted from 0. The loop stops at a parent with no parent, or
            /// at a manager whose ManagerType is null.
            /// </summary>
            public string GetPath()
            {
                string Result = "";
                List<string> DomainNames = new List<string>();

                ISubDomainLoader SubDomainParent = this.mParent;

                // Uses the domain set by Create or by reuse, so this must be called only after the
                // loader's Domain is assigned.
                IDomain SubDomain = this.Domain;

                while (SubDomainParent.Manager.ManagerType != null)
                {
                    uint i = 0;

                    for (int j = 0; j < SubDomainParent.Domain.Domains.Count; j++)
                    {
                        IDomain RelDomain = SubDomainParent.Domain.Domains[j];
                        if (RelDomain.Manager.ManagerType == SubDomain.Manager.ManagerType)
                        {
                            if (RelDomain == SubDomain)
                            {
                                DomainNames.Add(SubDomain.Manager.ManagerType + (i));
                                break;
                            }
                            else
                            {
                                i++;
                            }
                        }
                    }

                    if (SubDomainParent.Parent == null)
                    {
                        DomainNames.Add(SubDomainParent.Manager.ManagerType);
                        break;
                    }


                    SubDomain = SubDomainParent.Domain;
                    SubDomainParent = SubDomainParent.Parent;

                }


                // Names were collected from the child upward, so they are joined in reverse order
                // to read root-first.
                for (int x = DomainNames.Count - 1; x >= 0; x--)
                {
                    Result = Result + DomainNames[x];
                    if (x >= 1)
                    {
                        Result = Result + "/";
                    }

                }

                // The loop above never appends a trailing '/', so this branch does not occur.
                if (Result.EndsWith("/"))
                {
                    Result.Substring(0, Result.Length - 2);
                }

                return Result;
            }

            #endregion
        }

        private class SubDomainComparer : IComparer<ISubDomainLoader>
        {

            /// <summary>
            /// Orders loaders so a parent always comes before its descendants. Unrelated loaders
            /// are ordered by their top-level ancestors below the common parent: a fallback-manager
            /// branch sorts after any other branch, and two non-fallback branches follow the order
            /// of their managers in the common parent's manager list. For example, with managers
            /// [A, B] and loaders under A and B, the result is 0 - 1 = -1, so A's loader sorts
            /// first.
            /// </summary>
            public int Compare(ISubDomainLoader x, ISubDomainLoader y)
            {
                //this method sorts SubDomainLoader objecten so that it is guaranteed that an child
                //domain manager is read only after its parent domain managers regardless of the list sorted by the method
                //there are 3 cases:
                //1.list elements a and be3 are on the same level
                //2.list element a is child (grand-child, whatever) of list element b
                //3.list element b is child (grand-child, whatever) of list element a
                //
                //in first two cases -1 is returned (a is smaller than b)
                //  for the third case 1 is returned (b is smaller i.e. a is greater)
                //
                //since managers can store their domain data in different orders this method can be extended
                //to guarantee proper ordering of specailized domains the user (manager) wants
                
                //to achieve that the idea is to compare the order of the managers in the root (common) parent of both managers list sub-children
                //since the root parent has been read and managers stored in the manager list in the configuration data already.

                if (x == y)
                {
                    return 0;
                }
                else
                {
                    // IsParentOf(x, y) is true when x is an ancestor of y, so x must be loaded
                    // first and sorts lower.
                    bool isParentOfX = IsParentOf(x, y);
                    if (isParentOfX)
                    {
                        return -1;
                    }
                    else
                    {
                        bool isParentOfY = IsParentOf(y, x);
                        if (isParentOfY)
                        {
                            return 1;
                        }
                        else
                        {
                            //now try to find out if one of both has the fallback one...:
                            //"The FallbackDomainManager is always loaded before all other DomainManagers."

                            //1. search first common parent
                            ISubDomainLoader commonParent    = GetCommonParent(x, y);
                            // Both x and y descend from the common parent, so walking up from each
                            // one always reaches a direct child of it.
                            ISubDomainLoader childOfXCommonParent = GetChildOfParent(commonParent, x);
                            ISubDomainLoader childOfYCommonParent = GetChildOfParent(commonParent, y);
                            
                            // A branch under the fallback manager sorts after any branch under
                            // another manager of the same common parent.
                            if (childOfXCommonParent.Manager == Project.sServer.FallbackDomainManager)
                            {
                                if (childOfYCommonParent.Manager == Project.sServer.FallbackDomainManager)
                                {
                                    return 0;
                                }
                                else
                                { 
                                    //ideal would be that domains that refer to the same manger 'higher up' before
                                    //the fallback domain manager will be read first
                                    return 1;
                                }
                            }
                            else
                            {
                                if (childOfYCommonParent.Manager == Project.sServer.FallbackDomainManager)
                                {
                                    return -1;
                                }
                            }

                            //2. search order of managers whom childOfXCommonParent and childOfYCommonParent belong to
                            int indexOfXMgr = commonParent.Manager.Managers.IndexOf(childOfXCommonParent.Manager);
                            int indexOfYMgr = commonParent.Manager.Managers.IndexOf(childOfYCommonParent.Manager);
                            return indexOfXMgr - indexOfYMgr;
                        }
                    }
                }
            }


            /// <summary>
            /// Recursive check up the parent chain. It returns false once the chain runs out, so a
            /// loader is never its own parent.
            /// </summary>
            private static bool IsParentOf(ISubDomainLoader parent, ISubDomainLoader child)
            {
                if (child == null)
                {
                    return false;
                }

                if (child.Parent == parent)
                {
                    return true;
                }
                return IsParentOf(parent, child.Parent);
            }

            private static bool HasSameParents(ISubDomainLoader x, ISubDomainLoader y)
            {
                bool hasSameParent = (x.Parent == y.Parent);
                if (hasSameParent && x.Parent != null)
                {
                    hasSameParent = HasSameParents(x.Parent, y.Parent);
                }
                return hasSameParent;
            }

            /// <summary>
            /// Walks y's ancestors until one of them is also an ancestor of x. The project loader
            /// is every loader's root, so the walk ends there at the latest. y must not be the root
            /// itself, because y.Parent would then be null.
            /// </summary>
            private static ISubDomainLoader GetCommonParent(ISubDomainLoader x, ISubDomainLoader y)
            {
                if (IsParentOf(y.Parent, x))
                {
                    return y.Parent;
                }
                else
                {
                    return GetCommonParent(x, y.Parent);
                }
            }

            /// <summary>
            /// Returns the ancestor of mgr (or mgr itself) whose parent is commonParent.
            /// commonParent must be a real ancestor of mgr, otherwise the recursion runs past the
            /// root.
            /// </summary>
            private static ISubDomainLoader GetChildOfParent(ISubDomainLoader commonParent, ISubDomainLoader mgr)
            {
                if (mgr.Parent == commonParent)
                {
                    return mgr;
                }
                else
                {
                    return GetChildOfParent(commonParent, mgr.Parent);
                }
            }
        }
        #endregion
    }
}
