using System;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase.Events;

namespace GenTool_CsDataServerBase
{
	/*! \brief		<b>Interface to IProject</b>
	 *  \remarks
	 * 

<b>Description:</b>

An IProject refers to a project, typically loaded from a XML-file.

*/
	[Guid("F6DF2A2A-D725-43e0-BA6E-970BD5CF6633")]
	public interface IProject : IDomain
	{
		/// <summary>
		/// Each event reports the previous value of its property.
		/// </summary>
		event StringPropertyChanged ProjectNameChanged;
		event StringPropertyChanged ProjectVersionChanged;
		event StringPropertyChanged ProjectAuthorChanged;
		event StringPropertyChanged ProjectDescriptionChanged;
		/// <summary>
		/// Delivers project messages; DelayMessageEvent decides whether they are sent at once or
		/// queued.
		/// </summary>
		event MessageReceiver MessageEvent;

		/// <summary>
		/// The name of the project
		/// </summary>
		string ProjectName { get; set; }

		/// <summary>
		/// A version string (in any format)
		/// </summary>
		string ProjectVersion { get; set; }

		/// <summary>
		/// The author of the project
		/// </summary>
		string ProjectAuthor { get; set; }

		/// <summary>
		/// A short project description
		/// </summary>
		string ProjectDescription { get; set; }

		/// <summary>
		/// Returns the directory of the project.
		/// </summary>
		string ProjectDir { get; }

		/// <summary>
		/// Returns the path to the project's working directory
		/// </summary>
		/// <seealso cref="ProjectDir"/>
		string WorkingDir { get; }

		/// <summary>
		/// Reloads the project.
		/// </summary>
		void Reload();

		/// <summary>
		/// Closes the project.
		/// </summary>
		void Close();

		/// <summary>
		/// Hidden from COM; raises MessageEvent on behalf of the given object.
		/// </summary>
		[ComVisible(false)]
		void FireMessageEvent(IMessage msg, object obj);

		/// <summary>
		/// Change the Projectdata to an other file. After doing this you should Save() to really
		/// save it.
		/// </summary>
		void SaveAs(string newVdsxmlFilePath);

		/// <summary>
		/// Defines whether or not the messaging is send syncroneously or quasi asynchron by collecting
		/// all incoming messages and sending them after the function (that lastly
		/// recived a message) is terminated.
		/// </summary>
		[ComVisible(false)]
		bool DelayMessageEvent { get; set; }
	}

	/// <summary>
	/// <b>Interface to IProject</b> (Callback-Interface)
	/// </summary>
	[Guid("31053530-C063-4e12-9D10-AE507C18726B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IProjectEvents
	{
		/// <summary>
		/// The DispIds follow the order of the events declared in IProject.
		/// </summary>
		[DispId(1610743808)]
		void ProjectNameChanged(
			object sender,
			string oldValue);

		[DispId(1610743809)]
		void ProjectVersionChanged(
			object sender,
			string oldValue);

		[DispId(1610743810)]
		void ProjectAuthorChanged(
			object sender,
			string oldValue);

		[DispId(1610743811)]
		void ProjectDescriptionChanged(
			object sender,
			string oldValue);

		/// <summary>
		/// The message is marshalled as IUnknown, so COM clients have to query for IMessage
		/// themselves.
		/// </summary>
		[DispId(1610743812)]
		void MessageEvent(
			object sender,
			[MarshalAs(UnmanagedType.IUnknown)] IMessage msg);
	}
}
