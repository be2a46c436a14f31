/*
 * Wraps a ListPropertyChanged handler in a MarshalByRefObject sink. It returns a delegate bound to
 * the sink's method, which forwards each call to the wrapped handler.
 */
using System;
using System.Runtime.InteropServices;
namespace GenTool_CsDataServerBase.Events
{
    [ComVisible(false)]
public class EventDispatcher : MarshalByRefObject
    {
        /// <summary>
        /// The constructor is private, so instances come only from Create.
        /// </summary>
        private EventDispatcher() { }

        /// \brief [Event] Event handler
        private event ListPropertyChanged ListPropertyChangedEvent;

        private static ListPropertyChanged Create(ListPropertyChanged del)
        {
            EventDispatcher sink = new EventDispatcher();
            sink.ListPropertyChangedEvent = del;
            // The returned delegate targets the sink rather than del. Because the sink derives
            // from MarshalByRefObject, it is passed by reference across application domain
            // boundaries.
            return new ListPropertyChanged(sink.ListPropertyChangedReceived);
        }

        public void ListPropertyChangedReceived(Object sender, object oldValue, ChangeType change)
        {
            // Forwards to the handlers given to Create, if any.
            if (ListPropertyChangedEvent != null)
            {
                ListPropertyChangedEvent(sender, oldValue, change);
            }
        }

    }
}
