/*
 * Describes a message that an IProject raises through MessageEvent, made of component and category
 * strings, a MessageType kind, an identifier and the text.
 */
using System;
using System.Runtime.InteropServices;

namespace GenTool_CsDataServerBase
{
	[Guid("61281971-0B20-4d4e-BE9C-261D9A0761AB")]
	public enum MessageType
	{
		tLog = 0,
		tInfo = 1,
		tWarn = 2,
		tError = 3,
	}

	[Guid("d5d4ef37-b53b-324a-aa74-eb1d261dae0f")]
	public interface IMessage
	{
		string Component { get; }
		string Category { get; }
		MessageType Type { get; }
		string Id { get; }
		string Message { get; }
	}
}
