/*
 * Holds one file path of a domain as it is stored, and resolves it through the owning domain on
 * every read. It keeps the reference's own read-only flag apart from the file's attribute on disk.
 * A FileSystemWatcher on the resolved file's folder sets Modified when that file is changed,
 * created or deleted. The watcher is started by the constructor, rebuilt when WatchingEnabled
 * turns on, and released by Dispose. Each setter raises its private event only on a real change,
 * passing the old value, and the public event accessors add and remove handlers under a lock on
 * the instance.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase.Events;
namespace GenTool_CsDataServerBase.Impl
{
    /// \brief A file of a domain. Its path is resolved through the domain; while watching is
    ///        enabled, a change of the file on disk sets Modified.
    [ComVisible(false)]
    [Serializable]
    public class FileReference : IFileReference, IDisposable
    {
        public FileReference(string filePath, IDomain domain)
        {
            mFilePath = filePath;
            mDomain = domain;
            mWatchingEnabled = true;
            // The watcher is bound to the path resolved at this point; setting FilePath later
            // leaves it on the old file until WatchingEnabled is switched off and on again.
            StartWatching();
        }

        /// \brief True when the reference or the file in the filesystem is read-only.
        public static bool IsReadOnly(IFileReference fileRef)
        {
            // Example: a reference whose ReadOnly is false but whose file carries the read-only
            // attribute still counts as read-only.
            return fileRef.ReadOnly || fileRef.ReadOnlyInFilesystem;
        }

        /// \brief [IFileReference] Accessor for the owning domain
        public IDomain Domain
        {
            get { return mDomain; }
        }
        /// \brief [IFileReference] Accessor for the path as it is stored
        public string FilePath
        {
            get { return mFilePath; }
            set
            {
                if (mFilePath != value)
                {
                    string oldValue = mFilePath;
                    mFilePath = value;
                    Events.Events.OnStringPropertyChanged(mFilePathChanged, this, oldValue);
                }
            }
        }
        /// \brief [IFileReference] The path resolved by the domain
        public string ResolvedFilePath
        {
            // Nothing is cached: each read asks the domain again, so the result follows whatever
            // the domain resolves at the time of the call.
            get { return mDomain.ResolvePath(mFilePath); }
        }
        public bool Modified
        {
            get { return mModified; }
            set
            {
                if (mModified != value)
                {
                    mModified = value;
                    // For a bool that has changed, the old value is always the negation of the new
                    // one.
                    Events.Events.OnBoolPropertyChanged(mModifiedChanged, this, !value);
                }
            }
        }
        public bool ReadOnly
        {
            get { return mReadOnly; }
            set
            {
                if (mReadOnly != value)
                {
                    mReadOnly = value;
                    Events.Events.OnBoolPropertyChanged(mReadOnlyChanged, this, !value);
                }
            }
        }
        /// \brief [IFileReference] The read-only attribute of the file on disk
        public bool ReadOnlyInFilesystem
        {
            get
            {
                string path = ResolvedFilePath;
                // A missing file reads as not read-only rather than throwing.
                return File.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0;
            }
            set
            {
                // The getter is compared first, so no attributes are written and no event fires
                // when the flag already matches.
                if (ReadOnlyInFilesystem != value)
                {
                    string path = ResolvedFilePath;
                    // Unlike the getter, this step has no existence check, so File.GetAttributes
                    // throws for a missing file.
                    FileAttributes attributes = File.GetAttributes(path);
                    // Only the ReadOnly bit is set or cleared and every other attribute is kept;
                    // for example, Hidden|ReadOnly cleared becomes Hidden.
                    File.SetAttributes(path, value ? attributes | FileAttributes.ReadOnly : attributes & ~FileAttributes.ReadOnly);
                    Events.Events.OnBoolPropertyChanged(mReadOnlyInFilesystemChanged, this, !value);
                }
            }
        }
        public bool WatchingEnabled
        {
            get { return mWatchingEnabled; }
            set
            {
                if (mWatchingEnabled != value)
                {
                    mWatchingEnabled = value;
                    // The old watcher is always dropped first, so turning watching on never leaves
                    // two watchers on the file.
                    StopWatching();
                    if (value)
                    {
                        StartWatching();
                    }
                    Events.Events.OnBoolPropertyChanged(mWatchingEnabledChanged, this, !value);
                }
            }
        }

        /// \brief Stops watching the file.
        public void Dispose()
        {
            StopWatching();
        }

        #region private
        /// A file whose folder does not exist is not watched.
        private void StartWatching()
        {
            string path = ResolvedFilePath;
            // An empty resolved path or a missing folder leaves mWatcher null, since
            // FileSystemWatcher rejects a folder that does not exist.
            if (path.Length > 0 && Directory.Exists(Path.GetDirectoryName(path)))
            {
                // The filter is this file's name alone, so changes to other files in the same
                // folder do not set Modified.
                mWatcher = new FileSystemWatcher(Path.GetDirectoryName(path), Path.GetFileName(path));
                mWatcher.Changed += OnFileChanged;
                mWatcher.Created += OnFileChanged;
                mWatcher.Deleted += OnFileChanged;
                // Without a SynchronizingObject, the watcher raises its events on thread-pool
                // threads, so Modified and its event may change off the caller's thread.
                mWatcher.EnableRaisingEvents = true;
            }
        }
        private void StopWatching()
        {
            if (mWatcher != null)
            {
                mWatcher.Dispose();
                mWatcher = null;
            }
        }
        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            // Any change, creation or deletion only sets the flag; nothing in this class clears it
            // again.
            Modified = true;
        }

        private string mFilePath;
        private IDomain mDomain;
        private bool mModified;
        private bool mReadOnly;
        private bool mWatchingEnabled;
        /// <summary>
        /// The watcher is not serialized, so a deserialized copy holds no watcher.
        /// </summary>
        [NonSerialized]
        private FileSystemWatcher mWatcher;
        #region events
        private event PropertyChanged mDomainChanged;
        private event StringPropertyChanged mFilePathChanged;
        private event BoolPropertyChanged mModifiedChanged;
        private event BoolPropertyChanged mReadOnlyChanged;
        private event BoolPropertyChanged mWatchingEnabledChanged;
        private event BoolPropertyChanged mReadOnlyInFilesystemChanged;
        #endregion events
        #endregion private

        #region public-events
        public event PropertyChanged DomainChanged
        {
            add { lock (this) { mDomainChanged += value; } }
            remove { lock (this) { mDomainChanged -= value; } }
        }
        public event StringPropertyChanged FilePathChanged
        {
            add { lock (this) { mFilePathChanged += value; } }
            remove { lock (this) { mFilePathChanged -= value; } }
        }
        public event BoolPropertyChanged ModifiedChanged
        {
            add { lock (this) { mModifiedChanged += value; } }
            remove { lock (this) { mModifiedChanged -= value; } }
        }
        public event BoolPropertyChanged ReadOnlyChanged
        {
            add { lock (this) { mReadOnlyChanged += value; } }
            remove { lock (this) { mReadOnlyChanged -= value; } }
        }
        public event BoolPropertyChanged WatchingEnabledChanged
        {
            add { lock (this) { mWatchingEnabledChanged += value; } }
            remove { lock (this) { mWatchingEnabledChanged -= value; } }
        }
        public event BoolPropertyChanged ReadOnlyInFilesystemChanged
        {
            add { lock (this) { mReadOnlyInFilesystemChanged += value; } }
            remove { lock (this) { mReadOnlyInFilesystemChanged -= value; } }
        }
        #endregion public-events
    }
}
