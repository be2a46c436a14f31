using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace GenTool_CsDataServerBase.Impl
{
    [Serializable]
    [ComVisible(false)]
    public class DataServerException : System.ApplicationException
    {
        /// <summary>
        /// Each constructor sets HResult from ErrorCode, so a derived class that overrides
        /// ErrorCode gets its own HRESULT. The constructors keep their own message and inner
        /// exception and also pass them to the base class, which serializes them.
        /// </summary>
        public DataServerException() : base("")
        {
            // We dont want HRESULT based exception handling returning E_FAIL
            // Use the exception's HRESULT field which can be set in deriving classes
            HResult = Hresult.Create(ErrorCode);
            this.mMessage = "";
            this.mInnerException = null;
        }
          public DataServerException(string message) : base(message)
        {
             // We dont want HRESULT based exception handling returning
            // E_FAIL Use the exception's HRESULT field which can be set
            // in deriving classes
            HResult = Hresult.Create(ErrorCode);
            this.mMessage = message;
            this.mInnerException = null;
        }
        /// <summary>
        /// Serialization constructor: it takes the message and inner exception back from the base
        /// class.
        /// </summary>
        public DataServerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // We dont want HRESULT based exception handling returning
            // E_FAIL Use the exception's HRESULT field which can be set
            // in deriving classes
            HResult = Hresult.Create(ErrorCode);
            this.mMessage = info.GetString("Message");
            this.mInnerException = base.InnerException;
        }
         public DataServerException(string message, System.Exception innerException) : base(message, innerException)
        {
           // We dont want HRESULT based exception handling returning E_FAIL
            // Use the exception's HRESULT field which can be set in deriving classes
            HResult = Hresult.Create(ErrorCode);
            this.mMessage = message;
            this.mInnerException = innerException;
        }

        // Private fields
        private string mMessage;
        private Exception mInnerException;

        #region Exception-members
        /// <summary>
        /// Returns the stored message, so the base class's default text is never shown. It is null
        /// if null was passed in.
        /// </summary>
        public override string Message
        {
            get { return mMessage; }
        }
        /// <summary>
        /// This hides Exception.InnerException rather than overriding it. Both give the same
        /// exception.
        /// </summary>
        public Exception InnerException
        {
            get { return mInnerException; }
        }

        /// <summary>
        /// The base code is 1; derived classes override it with their own value, as
        /// XmlValidationException does with 2.
        /// </summary>
        public virtual ulong ErrorCode
        {
            get
            {
                return 1;
            }
        }
        #endregion Exception-members
    }
    [Serializable]
    [ComVisible(false)]
    public class XmlValidationException : DataServerException
    {
        public XmlValidationException()
        {
            mValidationErrors = new List<string>();
        }
        /// <summary>
        /// Keeps the caller's list itself, not a copy, so later changes to that list show through
        /// ValidationErrors.
        /// </summary>
        public XmlValidationException(List<string> validationErros)
        {
            mValidationErrors = validationErros;
        }

        public IList<string> ValidationErrors
        {
            // Wraps the list so callers cannot change it. Throws if the list was passed in as
            // null.
            get { return mValidationErrors.AsReadOnly(); }
        }

        #region private
        #region members
        private List<string> mValidationErrors;
        #endregion members

        public override ulong ErrorCode
        {
            get
            {
                return 2;
            }
        }
        #endregion private
    }
}
