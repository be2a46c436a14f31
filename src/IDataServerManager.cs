/*
 * Gives access to an IDataServer, whose Projects list holds the projects.
 */
using System;
using System.Runtime.InteropServices;

namespace GenTool_CsDataServerBase
{
	[Guid("24DDE8A4-02A5-4a20-AF62-D65924BABBA8")]
	public interface IDataServerManager
	{
		IDataServer DataServer { get; }
	}
}
