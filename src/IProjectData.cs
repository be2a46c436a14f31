using System;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase.Events;

namespace GenTool_CsDataServerBase
{
	/// <summary>
	/// <b>Interface to IProjectData</b> (Callback-Interface)
	/// </summary>
	[Guid("8FE7A8E9-9D4C-4284-A66B-E8A197F4509E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IProjectDataEvents
	{
		/// <summary>
		/// Gives COM clients the change events of the creator settings.
		/// </summary>
		[DispId(1610743808)]
		void FilePathChanged(
			object sender,
			string oldValue);

		[DispId(1610743809)]
		void WorkingDirChanged(
			object sender,
			string oldValue);
	}

	/// <summary>
	/// The settings a project creator needs before Create.
	/// </summary>
	[Guid("C2384B38-D48C-40b5-AD51-ECEAF90B2EA1")]
	public interface IProjectData
	{
		event StringPropertyChanged FilePathChanged;
		event StringPropertyChanged WorkingDirChanged;

		string FilePath { get; set; }     // Path to the projectfile (xml-file), that should be loaded
		string WorkingDir { get; set; }   // Path to the project's working dir

		/// <summary>
		/// Registers a shortcut that stands for a path in the new project.
		/// </summary>
		void AddShortCutPath(string shortCut, string path);
	}
}
