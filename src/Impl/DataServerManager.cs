using System;
using System.Runtime.InteropServices;
namespace GenTool_CsDataServerBase.Impl
{
    /// \brief Datamanager for accessing the DataServer.
[Guid("84a7c1f7-66de-4522-aef3-d19fc41d5098")]
 [ClassInterface(ClassInterfaceType.None)]

public class DataServerManager : IDataServerManager
    {
        #region private members
        /// <summary>
        /// Static, so all DataServerManager instances share one DataServer.
        /// </summary>
        private static IDataServer mDS;
        private static readonly object sLock = new object();
        #endregion private members

        /// \brief Singleton
        public DataServerManager()
        {
        }
        ~DataServerManager()
        {
        }

        /// \brief DataServer
        public IDataServer DataServer
        {
            get
            {
                // Lazy creation under a lock, so two threads reaching this at the same time get
                // the same DataServer.
                lock (sLock)
                {
                    if (mDS == null)
                    {
                        mDS = new DataServer();
                    }
                    return mDS;
                }
            }
        }
    }
}
