/*
 * Base contract for the typed lists: count, access by position, IndexOf and enumeration. The sync
 * and copy members are hidden from COM. DispId -4, the COM enumerator id, lets COM clients iterate
 * the list.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace GenTool_CsDataServerBase
{
	[Guid("40a81972-e7b7-4622-aed6-435be8857654")]
	public interface IDsCollection : IEnumerable
	{
		[DispId(-4)]
		new IEnumerator GetEnumerator();

		int Count { get; }

		[ComVisible(false)]
		Boolean IsSynchronized { get; }

		[ComVisible(false)]
		Object SyncRoot { get; }

		[ComVisible(false)]
		void CopyTo(Array array, int index);

		Object this[int index] { get; }

		int IndexOf(Object item);
	}
}
