using System;
using System.Runtime.InteropServices;

namespace GenTool_CsDataServerBase
{
	/*! \brief 	<b>Interface to Datenserver (IDataServer)</b>
	 *  \remarks
	 * 
		<b>Description:</b>

		The <b>IDataServer</b> manages a list of projects. Each project is described by an object of type IProject.

	*/
	[Guid("C08B0BAE-185A-47ce-9C2A-583C80AB335A")]
	public interface IDataServer : IDomainManager
	{
		/// <summary>
		/// Raised when the project list changes; the change argument tells whether an item was
		/// added, removed or changed.
		/// </summary>
		event Events.ListPropertyChanged ProjectListChanged;

		IProjectList Projects { get; }
	}

	/*! \brief		<b>Interface to IDataServerEvents</b> (Callback-Interface)
	 *  \remarks
	 <b>Description:</b>

		This is the callback-interface for the <b>IDataServer</b>.
		You can use it to get informed about state-changes of the <b>IDataServer</b>.
 */
	[Guid("BD25B377-76FA-4abc-AEE5-CCB4BD81FAD5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDataServerEvents
	{
		/// <summary>
		/// COM clients subscribe through this dispatch interface; the DispId must match the one of
		/// the event it stands for.
		/// </summary>
		[DispId(1610743808)]
		void ProjectListChanged(
			object sender,
			object oldValue,
			Events.ChangeType change);
	}
}
