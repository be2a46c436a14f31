/*
 * Declares a domain: a node with sub-domains, referenced files, tags, a managing IDomainManager
 * and a parent, and it inherits path resolution from IPathResolver. Each change to these is
 * announced by an event that carries the old value, and IDomainEvents repeats the same events as
 * IDispatch methods. Save returns the domain as XML text and Reload takes such text back in;
 * ProjectCloner joins the Save results of sub-domains to build a new project's data.
 */
using System;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase.Events;

namespace GenTool_CsDataServerBase
{
	// Guid:{4E4081F6-2D69-48ce-88AA-5C94C660CD01}
	[Guid("4E4081F6-2D69-48ce-88AA-5C94C660CD01")]
	public interface IDomain : IPathResolver
	{
		/// <summary>
		/// The list events pass a ChangeType telling whether an item was added, removed or changed.
		/// </summary>
		event ListPropertyChanged DomainListChanged;
		event ListPropertyChanged FileReferenceListChanged;
		event PropertyChanged DomainManagerChanged;
		event PropertyChanged ParentChanged;
		event BoolPropertyChanged ReadOnlyChanged;

		IDomainList Domains { get; }
		IFileReferenceList Files { get; }
		IDomainManager Manager { get; }
		IDomain Parent { get; }
		ITags Tags { get; }

		bool ReadOnly { get; set; }

		string Save();

		[ComVisible(false)]
		void Reload(string projectData);
	}

	/// <summary>
	/// <b>Interface to IDomain</b> (Callback-Interface)
	/// </summary>
	[Guid("BD6AEE8E-A6E7-4903-9D43-2EBDE02805AA")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDomainEvents
	{
		[DispId(1610743808)]
		void DomainListChanged(
			object sender,
			object oldValue,
			ChangeType change);

		[DispId(1610743809)]
		void FileReferenceListChanged(
			object sender,
			object oldValue,
			ChangeType change);

		[DispId(1610743810)]
		void DomainManagerChanged(
			object sender,
			object oldValue);

		[DispId(1610743811)]
		void ParentChanged(
			object sender,
			object oldValue);

		[DispId(1610743812)]
		void ReadOnlyChanged(
			object sender,
			bool oldValue);
	}
}
