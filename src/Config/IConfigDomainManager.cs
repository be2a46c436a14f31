/*
 * Describes a domain manager by its assembly and its type, with child managers of the same kind so
 * that they nest into a tree.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GenTool_CsDataServerBase.Config
{
	interface IConfigDomainManager
	{
		Assembly Assembly { get; }

		Type Type { get; }

		IList<IConfigDomainManager> Children { get; }
	}
}
