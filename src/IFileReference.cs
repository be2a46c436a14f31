using System;
using System.Collections;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase.Events;

namespace GenTool_CsDataServerBase
{
	/// <summary>
	/// A file that belongs to a domain, with change tracking, read-only flags and watching.
	/// </summary>
	[Guid("E8E0E5CE-FE56-40fd-960E-840E4B9EACDE")]
	public interface IFileReference
	{
		/// <summary>
		/// Announces changes in the value of the IFileReference::Domain Property.
		/// </summary>
		event PropertyChanged DomainChanged;

		/// <summary>
		/// Announces changes in the value of the IFileReference::FilePath Property.
		/// </summary>
		event StringPropertyChanged FilePathChanged;

		/// <summary>
		/// Announces changes in the value of the IFileReference::Modified Property.
		/// </summary>
		event BoolPropertyChanged ModifiedChanged;

		/// <summary>
		/// Announces changes in the value of the IFileReference::ReadOnly Property.
		/// </summary>
		event BoolPropertyChanged ReadOnlyChanged;

		/// <summary>
		/// Announces changes in the value of the IFileReference::WatchingEnabled Property.
		/// </summary>
		event BoolPropertyChanged WatchingEnabledChanged;

		/// <summary>
		/// The domain that owns this file.
		/// </summary>
		IDomain Domain { get; }
        
        /// <summary>
		/// Gets the path of the object in the filesystem.
		/// </summary>
		string FilePath { get; }

		/// <summary>
		/// Gets the resolved path of the object in the filesystem.
		/// </summary>
		string ResolvedFilePath { get; }

		/// <summary>
		/// Tells whether the file has changed.
		/// </summary>
		bool Modified { get; }

		/// <summary>
		/// The read-only flag of the reference, kept apart from ReadOnlyInFilesystem.
		/// </summary>
		bool ReadOnly { get; set; }

		/// <summary>
		/// Switches watching of the file on or off.
		/// </summary>
		bool WatchingEnabled { get; set; }

		/// <summary>
		/// Announces changes in the value of the IFileReference::ReadOnlyInFilesystem Property.
		/// </summary>
		event BoolPropertyChanged ReadOnlyInFilesystemChanged;

		/// <summary>
		/// Gets/sets the ReadOnly state of the file in the operating system.
		/// </summary>
		bool ReadOnlyInFilesystem { get; set; }
	}

	/// <summary>
	/// <b>Interface to IFileReference</b> (Callback-Interface)
	/// </summary>
	[Guid("49BCAE24-6BC0-46e3-BDA6-946CA5E0A63C")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IFileReferenceEvents
	{
		/// <summary>
		/// ReadOnlyInFilesystemChanged has no entry here, so COM clients cannot receive it.
		/// </summary>
		[DispId(1610743808)]
		void DomainChanged(
			object sender,
			object oldValue);

		[DispId(1610743809)]
		void FilePathChanged(
			object sender,
			string oldValue);

		[DispId(1610743810)]
		void ModifiedChanged(
			object sender,
			bool oldValue);

		[DispId(1610743811)]
		void ReadOnlyChanged(
			object sender,
			bool oldValue);

		[DispId(1610743812)]
		void WatchingEnabledChanged(
			object sender,
			bool oldValue);
	}

	/// <summary>
	/// A collection of file references.
	/// </summary>
	[Guid("900A5490-CAE8-4e8f-A384-236026957682")]
	public interface IFileReferenceList : IDsCollection, IEnumerable
	{
		IFileReference this[int index] { get; }
		int IndexOf(IFileReference item);

		[ComVisible(false)]
		IFileReference Find(Predicate<IFileReference> del);

		/// <summary>
		/// Finds a reference by the path as it is stored in FilePath.
		/// </summary>
		IFileReference FindByFilePath(string filePath);
	}
}
