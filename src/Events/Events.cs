using System;
using System.Runtime.InteropServices;
namespace GenTool_CsDataServerBase.Events
{
        [ComVisible(false)]
 [Serializable]

public static class Events
{
           public static void OnListPropertyChanged(
                ListPropertyChanged handler, object sender, object obj, ChangeType change)
            {
                if (handler != null)
                {
                    handler(sender, obj, change);
                }
            }
            public static void OnPropertyChanged(
                PropertyChanged handler, object sender, object oldValue)
            {
                if (handler != null)
                {
                    handler(sender, oldValue);
                }
            }
            public static void OnStringPropertyChanged(
                StringPropertyChanged handler, object sender, string oldValue)
            {
                if (handler != null)
                {
                    handler(sender, oldValue);
                }
            }
            public static void OnBoolPropertyChanged(
                BoolPropertyChanged handler, object sender, bool oldValue)
            {
                if (handler != null)
                {
                    // Note! This is one case when you may want to
                    // use BeginInvoke. No results are expected from this
                    // event and positions of Flip-Flap lists depend just
                    // on read-only-state. If there are more clients you may call
                    // those multicasted delegates asynchronously by using
                    // BeginInvoke-Method. Be sure to by aware of that this will
                    // create new threads for all clients, so be careful in
                    // what you use this method!
                    foreach (BoolPropertyChanged single in handler.GetInvocationList())
                    {
                        // Each handler runs asynchronously and is never ended with EndInvoke. Any
                        // exception it throws is lost, and the order handlers run in is not fixed.
                        single.BeginInvoke(sender, oldValue, null, null);
                    }
                }
            }
            public static void FireMessageEvent(MessageReceiver handler, object sender, IMessage msg)
            {
                if (handler != null)
                {
                    handler(sender, msg);
                }
            }

        }
}
