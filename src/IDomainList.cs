using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace GenTool_CsDataServerBase
{
	/// <summary>
	/// Provides a collection of IDomain-objects
	/// </summary>
	[Guid("4C11FB77-AB4E-416c-8ADC-A0A986D02F55")]
	public interface IDomainList : IDsCollection, IEnumerable
	{
		/// <summary>
		/// Provides access to the n-th domain
		/// </summary>
		IDomain this[int index] { get; }
		/// <summary>
		/// Finds the position of a domain in the list.
		/// </summary>
		int IndexOf(IDomain item);

		[ComVisible(false)]
		IDomain Find(Predicate<IDomain> del);

		/// <summary>
		/// Adds or removes a sub-domain; the owner's DomainListChanged tells of it.
		/// </summary>
		[ComVisible(false)]
		void Add(IDomain domain);

		[ComVisible(false)]
		void Remove(IDomain domain);

		/// <summary>
		/// Finds a sub-domain through the ManagerType of its manager.
		/// </summary>
		IDomain FindByManagerType(string managerType);
	}
}
