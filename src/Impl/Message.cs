/*
 * Carries one message as five values, set once in the constructor and read-only afterwards:
 * component, category, type, id and text. The text is reached only through IMessage, so code that
 * holds a Message must cast it to IMessage to read it.
 */
using System;
using System.Runtime.InteropServices;
namespace GenTool_CsDataServerBase.Impl
{
    /// \brief A message sent through IProject.MessageEvent.
    [ComVisible(false)]
    [Serializable]
    public class Message : IMessage
    {
        /// <summary>
        /// No argument is checked, so null strings are kept and returned as null.
        /// </summary>
        public Message(string component, string category, MessageType type, string id, string message)
        {
            mComponent = component;
            mCategory = category;
            mType = type;
            mId = id;
            mMessage = message;
        }

        #region IMessage
        public string Component
        {
            get { return mComponent; }
        }
        public string Category
        {
            get { return mCategory; }
        }
        public MessageType Type
        {
            get { return mType; }
        }
        public string Id
        {
            get { return mId; }
        }
        // A member may not carry the name of its class, so this one is reached through IMessage.
        string IMessage.Message
        {
            get { return mMessage; }
        }
        #endregion IMessage

        #region private
        private string mComponent;
        private string mCategory;
        private MessageType mType;
        private string mId;
        private string mMessage;
        #endregion private
    }
}
