/*
 * Typed collection of domain managers built on IDsCollection, with lookup by position, by
 * predicate or by ManagerType string. The predicate lookup is kept out of COM.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace GenTool_CsDataServerBase
{
	/// <summary>
	/// Provides a collection of IDomainManager-objects
	/// </summary>
	[Guid("571EF739-7682-4a45-A375-662D1260FE9E")]
	public interface IDomainManagerList : IDsCollection, IEnumerable
	{
		IDomainManager this[int index] { get; }
		int IndexOf(IDomainManager item);

		[ComVisible(false)]
		IDomainManager Find(Predicate<IDomainManager> del);

		IDomainManager FindByManagerType(string managerType);
	}
}
