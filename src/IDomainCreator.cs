using System;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase.Events;

namespace GenTool_CsDataServerBase
{
	/// <summary>
	/// <b>Interface to IDomainCreator</b> (Callback-Interface)
	/// </summary>
	[Guid("6F43710A-B94A-483a-8D52-124DF82BE51F")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDomainCreatorEvents
	{
		/// <summary>
		/// Gives COM clients the ParentChanged event; oldValue holds the previous parent.
		/// </summary>
		[DispId(1610743808)]
		void ParentChanged(
			object sender,
			object oldValue);
	}

	/// <summary>
	/// This interface supports the creation of a domain instance.
	/// 
	/// It knows that there is a parent that probably should be set,
	/// and it is able to create exactly one instance of a datadomain.
	/// </summary>
	[Guid("FA97E073-BAAC-40fa-A608-CD8D150FA7F2")]
	public interface IDomainCreator
	{
		/// <summary>
		/// Announces changes in the value of the IDomainCreator::Parent Property.
		/// </summary>
		event PropertyChanged ParentChanged;

		/// <summary>
		/// Gets and sets the Parent IDomain that the newly created domain should belong to.
		/// </summary>

		IDomain Parent { get; set; }

		/// <summary>
		/// This method creates a new instance-object and assigns the appropriate parent.
		/// </summary>
		IDomain Create();
	}
}
