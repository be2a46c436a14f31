/*
 * Wraps a List<T> in the data server's collection interfaces and adds a typed add, remove and find
 * for each kind of list. DsCollection<T> supplies the read side and OnListChanged, which reports
 * an item and its change with the owner as sender. DomainList raises an event on add and on a real
 * removal, and FileReferenceList raises one only when Clear empties it. ProjectList and
 * DomainManagerList use the parameterless constructor and never call OnListChanged, leaving events
 * to their owners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase.Events;
namespace GenTool_CsDataServerBase.Impl
{
    /// <summary>
    /// The IDsCollection members shared by the lists of the data server. A list made with an
    /// owner raises the owner's list event through the delegate, which is read when raised.
    /// </summary>
    [ComVisible(false)]
    [Serializable]
    public class DsCollection<T> : IDsCollection where T : class
    {
        public DsCollection()
        {
        }
        public DsCollection(ListPropertyChangedDelegate changed, object owner)
        {
            mChanged = changed;
            mOwner = owner;
        }

        #region IDsCollection
        public IEnumerator GetEnumerator()
        {
            return mItems.GetEnumerator();
        }
        public int Count
        {
            get { return mItems.Count; }
        }
        public bool IsSynchronized
        {
            get { return false; }
        }
        public object SyncRoot
        {
            // SyncRoot is the inner list's own root, so locking it guards the same object that the
            // enumerator walks.
            get { return ((ICollection)mItems).SyncRoot; }
        }
        public void CopyTo(Array array, int index)
        {
            ((ICollection)mItems).CopyTo(array, index);
        }
        object IDsCollection.this[int index]
        {
            // An index out of range throws ArgumentOutOfRangeException from the inner list.
            get { return mItems[index]; }
        }
        int IDsCollection.IndexOf(object item)
        {
            // An object of another type becomes null through the as cast, so IndexOf gives -1 for
            // it unless a null entry is stored.
            return mItems.IndexOf(item as T);
        }
        #endregion IDsCollection

        public T this[int index]
        {
            get { return mItems[index]; }
        }
        public int IndexOf(T item)
        {
            return mItems.IndexOf(item);
        }
        public T Find(Predicate<T> del)
        {
            // Returns the first match in list order, or null when none matches, since T is a
            // class.
            return mItems.Find(del);
        }
        public bool Contains(T item)
        {
            return mItems.Contains(item);
        }

        protected void OnListChanged(T item, ChangeType change)
        {
            // The owner is passed as sender, so handlers see the domain rather than the list.
            Events.Events.OnListPropertyChanged(mChanged(), mOwner, item, change);
        }

        #region private
        /// <summary>
        /// Protected so that the derived lists can add and remove directly and choose whether to
        /// call OnListChanged.
        /// </summary>
        protected List<T> mItems = new List<T>();
        private ListPropertyChangedDelegate mChanged;
        private object mOwner;
        #endregion private
    }

    /// \brief The sub-domains of a domain.
    [ComVisible(false)]
    [Serializable]
    public class DomainList : DsCollection<IDomain>, IDomainList
    {
        public DomainList(ListPropertyChangedDelegate changed, IDomain owner) : base(changed, owner) { }

        public void Add(IDomain domain)
        {
            // Duplicates are not checked: the same domain added twice is stored twice and
            // announced twice.
            mItems.Add(domain);
            OnListChanged(domain, ChangeType.added);
        }
        public void Remove(IDomain domain)
        {
            // List.Remove takes the first equal entry and returns false when there is none, so
            // removing an absent domain raises nothing.
            if (mItems.Remove(domain))
            {
                OnListChanged(domain, ChangeType.removed);
            }
        }
        public IDomain FindByManagerType(string managerType)
        {
            // Manager types are compared by ordinal string equality, and the first matching domain
            // wins.
            return Find(delegate(IDomain domain) { return domain.Manager.ManagerType == managerType; });
        }
    }

    /// \brief The file references of a domain. Adding raises no event: the domain raises its own.
    [ComVisible(false)]
    [Serializable]
    public class FileReferenceList : DsCollection<IFileReference>, IFileReferenceList
    {
        public FileReferenceList(ListPropertyChangedDelegate changed, IDomain owner) : base(changed, owner) { }

        /// <summary>
        /// Takes the concrete FileReference, which Clear relies on when it casts each item back in
        /// order to dispose it.
        /// </summary>
        public void Add(FileReference fileReference)
        {
            mItems.Add(fileReference);
        }
        /// \brief Removes all references and stops their watching.
        public void Clear()
        {
            // The items are copied and the list emptied before any event, so handlers already see
            // an empty list.
            List<IFileReference> removed = new List<IFileReference>(mItems);
            mItems.Clear();
            foreach (FileReference fileReference in removed)
            {
                // Each reference's watcher is released before its removal is announced.
                fileReference.Dispose();
                OnListChanged(fileReference, ChangeType.removed);
            }
        }
        public IFileReference FindByFilePath(string filePath)
        {
            // Matches the stored path, not the resolved one, so "$(ProjectDir)\\a.txt" does not
            // match its expanded form.
            return Find(delegate(IFileReference fileReference) { return fileReference.FilePath == filePath; });
        }
    }

    /// \brief The projects of the data server, which raises the list event itself.
    [ComVisible(false)]
    [Serializable]
    public class ProjectList : DsCollection<IProject>, IProjectList
    {
        public void Add(IProject project)
        {
            mItems.Add(project);
        }
        public void Remove(IProject project)
        {
            // A project that is not in the list is ignored.
            mItems.Remove(project);
        }
        public IProject FindByProjectName(string projectName)
        {
            return Find(delegate(IProject project) { return project.ProjectName == projectName; });
        }
    }

    /// \brief The child managers of a domain manager.
    [ComVisible(false)]
    [Serializable]
    public class DomainManagerList : DsCollection<IDomainManager>, IDomainManagerList
    {
        public void Add(IDomainManager manager)
        {
            mItems.Add(manager);
        }
        public IDomainManager FindByManagerType(string managerType)
        {
            return Find(delegate(IDomainManager manager) { return manager.ManagerType == managerType; });
        }
    }
}
