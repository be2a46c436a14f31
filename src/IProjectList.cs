using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace GenTool_CsDataServerBase
{
	/// <summary>
	/// Provides a collection of IProject-objects
	/// </summary>
	[Guid("1AFAA8E7-B8A2-40cb-B439-ECFEAFE9BC5A")]
	public interface IProjectList : IDsCollection, IEnumerable
	{
		/// <summary>
		/// Provides access to the n-th project
		/// </summary>
		IProject this[int index] { get; }
		/// <summary>
		/// Finds the position of a project in the list.
		/// </summary>
		int IndexOf(IProject item);

		[ComVisible(false)]
		IProject Find(Predicate<IProject> del);

		/// <summary>
		/// Finds a project by the value of ProjectName.
		/// </summary>
		IProject FindByProjectName(string projectName);
	}
}
