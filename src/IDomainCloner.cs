using System;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase.Events;

namespace GenTool_CsDataServerBase
{
	/// <summary>
	/// <b>Interface to IDomainCloner</b> (Callback-Interface)
	/// </summary>
	[Guid("F05A6A56-FB34-41b9-B837-5169C9BC9730")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDomainClonerEvents
	{
		/// <summary>
		/// Gives COM clients the SourceChanged event; the sender is the cloner and oldValue is the
		/// previous source.
		/// </summary>
		[DispId(1610743808)]
		void SourceChanged(
			object sender,
			object oldValue);
	}

	/// <summary>
	/// A creator whose new domain is built from the Source domain.
	/// </summary>
	[Guid("85A75130-0E3C-48ec-A96B-965B33B5FFED")]
	public interface IDomainCloner : IDomainCreator
	{
		/// <summary>
		/// Announces changes in the value of the IDomainCloner::Source Property.
		/// </summary>
		event PropertyChanged SourceChanged;

		/// <summary>
		/// The IDomain that should be cloned.
		/// </summary>
		IDomain Source { get; set; }
	}
}
