/*
 * Declares a domain creator that also carries domain data as XML text, together with the IDispatch
 * callback interface that mirrors DomainDataChanged and its old string value.
 */
using System;
using System.Runtime.InteropServices;
using GenTool_CsDataServerBase.Events;

namespace GenTool_CsDataServerBase
{
	[Guid("B6A9E307-D709-4304-B5D1-17B9B1DAAE67")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDomainLoaderEvents
	{
		[DispId(1610743808)]
		void DomainDataChanged(
			object sender,
			string oldValue);
	}

	[Guid("675AA74D-1D36-4675-A533-FF113DFD5590")]
	public interface IDomainLoader : IDomainCreator
	{
		event StringPropertyChanged DomainDataChanged;

		string DomainData { get; set; }
	}
}
