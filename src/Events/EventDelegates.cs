/*
 * Defines the handler signatures for the data server's change events, one each for bool, string,
 * object and list properties and one for messages. Each handler receives the sender and the old
 * value, so the new value has to be read from the sender; list handlers also receive a ChangeType.
 * Every handler type is paired with a delegate that returns a handler of that type. All of them
 * are hidden from COM, and the IDispatch callback interfaces such as IDomainEvents repeat the same
 * signatures.
 */
using System;
using System.Runtime.InteropServices;

namespace GenTool_CsDataServerBase.Events
{
	[Guid("1C80E14B-2D20-462d-A5FE-F43BF0BF08B2")]
	public enum ChangeType
	{
		added = 0,
		removed = 1,
		changed = 2,
	}

	[ComVisible(false)]
	public delegate void BoolPropertyChanged(object sender, bool oldValue);

	[ComVisible(false)]
	public delegate BoolPropertyChanged BoolPropertyChangedDelegate();

	[ComVisible(false)]
	public delegate void ListPropertyChanged(object sender, object oldValue, ChangeType change);

	[ComVisible(false)]
	public delegate ListPropertyChanged ListPropertyChangedDelegate();

	[ComVisible(false)]
	public delegate void MessageReceiver(object sender, IMessage msg);

	[ComVisible(false)]
	public delegate MessageReceiver MessageReceiverDelegate();

	[ComVisible(false)]
	public delegate void PropertyChanged(object sender, object oldValue);

	[ComVisible(false)]
	public delegate PropertyChanged PropertyChangedDelegate();

	[ComVisible(false)]
	public delegate void StringPropertyChanged(object sender, string oldValue);

	[ComVisible(false)]
	public delegate StringPropertyChanged StringPropertyChangedDelegate();
}
