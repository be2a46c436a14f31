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
                // Lazy creation with no lock: two threads reaching this at the same time can each
                // build a DataServer. Only the one stored last is kept.
                if (mDS == null)
                {
                    mDS = new DataServer();
                }
                return mDS;
            }
        }
    }
}
