/*
 * Turns a given path into a resolved one; IDomain inherits this.
 */
using System;
using System.Runtime.InteropServices;

namespace GenTool_CsDataServerBase
{
	[Guid("81EB2FEE-ECE0-45e8-AB3B-8DB2CBE30F11")]
	public interface IPathResolver
	{
		string ResolvePath(string path);
	}
}
