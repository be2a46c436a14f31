namespace GenTool_CsDataServerBase.Impl
{
    internal static class Hresult
    {
        /// \brief The error HRESULT of an interface-defined error (FACILITY_ITF) with the given code.
        public static int Create(ulong errorCode)
        {
            return unchecked((int)(0x80040000UL | (errorCode & 0xFFFF)));
        }
    }
}
