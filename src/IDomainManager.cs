/*
 * Describes one node in a tree of domain managers, named by ManagerType, that hands out a creator,
 * cloner or loader on request and reports a version string.
 */
using System;
using System.Runtime.InteropServices;

namespace GenTool_CsDataServerBase
{
	[Guid("01B091D5-011A-4794-942F-891639378C6D")]
	public interface IDomainManager : IVersionInfo
	{
		IDomainManagerList Managers { get; }

		IDomainManager Parent { get; }

		IDomainCloner CreateDomainCloner();
		IDomainCreator CreateDomainCreator();
		IDomainLoader CreateDomainLoader();

		string ManagerType { get; }
	}
}
