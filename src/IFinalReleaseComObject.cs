/*
 * Lets callers deregister a given COM client object from the object that implements this.
 */
using System;
using System.Runtime.InteropServices;

namespace GenTool_CsDataServerBase
{
	[Guid("B1D7DEB4-D32B-472a-BE62-4EE3E24EABCC")]
	public interface IFinalReleaseComObject
	{
		void DeregisterComClient(object comClient);
	}
}
