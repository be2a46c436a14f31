/*
 * Reports a version as text; IDomainManager inherits this.
 */
using System;
using System.Runtime.InteropServices;

namespace GenTool_CsDataServerBase
{
	[Guid("331b1da1-0a1c-4c71-8b55-e87702e94fe1")]
	public interface IVersionInfo
	{
		string VersionAsString { get; }
	}
}
