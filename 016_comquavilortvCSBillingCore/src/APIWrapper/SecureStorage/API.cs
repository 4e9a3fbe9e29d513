/*
 * Wraps the native secure storage client library for file-based reads, writes and deletes, and
 * puts a Cynara privilege check in front of each one. A static API instance is created when the
 * class is first used, which initializes Cynara and records the caller's label, uid and privilege
 * name. Each static File method runs that check first and then marshals the caller's Credentials
 * into unmanaged memory. It then calls the native function and returns the native result code
 * unchanged, with 0 meaning success.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace com.quavilor.tv.CSBilling.Core.APIWrapper.SecureStorage
{
    /// <summary>
    /// Every DllImport below binds to this one library name.
    /// </summary>
    internal class Library
    {
        // nuget loading library object to do not found error some case.
        internal const string Name = "securestorage-client";
    }

    public class API
    {
        /// <summary>
        /// These are static but set by the instance constructor, so each new API instance
        /// overwrites them with the same values.
        /// </summary>
        private static String privilegeName;
        private static String smackLabel;
        private static String uid;
        private static String clientSession;

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ss_write([In]byte[] data, [In]uint dataSize, [In]uint offset,
                [In]String basePath, [In]String dataName, [In]IntPtr creds, [In]uint options);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe int ss_read([In, Out]byte** p_Result, [In, Out]uint* p_DataSize,
                [In]uint offset, [In]String basePath, [In]String dataName, [In]IntPtr creds, [In]uint options);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ss_delete([In]String basePath, [In]String dataName, [In]IntPtr creds,
                [In]uint options);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe int ss_free_buffer([In, Out]byte* buffer);

        /// <summary>
        /// This is built by the static initializer on first use of the class. If Cynara
        /// initialization throws here, the type cannot be initialized and every later call to the
        /// static File methods fails.
        /// </summary>
        private static API privChecker = new API();
        public API()
        {
            privilegeName = "http://tizen.org/privilege/internal/default/platform";
            smackLabel = SecurityLabel.Current;
            uid = Tizen.TV.Security.Privilege.Cynara.GetUid();
            clientSession = "";

            if (Tizen.TV.Security.Privilege.Cynara.CynaraInitialize(false) != (int)Tizen.TV.Security.Privilege.CynaraResult.CYNARA_API_SUCCESS)
            {
                throw new Exception("Cynara Initialization Fail");
            }
        }

        /// <summary>
        /// Releases Cynara, pairing the CynaraInitialize call in the constructor.
        /// </summary>
        ~API()
        {
            Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
        }

        /// <summary>
        /// Any result other than access-allowed is logged and turned into a MethodAccessException.
        /// Because each File method calls this first, a denied caller gets an exception instead of
        /// a result code.
        /// </summary>
        public void SecureStorageCheckPrivilege()
        {
            int retValue = Tizen.TV.Security.Privilege.Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName);

            BillingLogger.Info("CynaraCheck return value:" + retValue.ToString());

            if (retValue != (int)Tizen.TV.Security.Privilege.CynaraResult.CYNARA_API_ACCESS_ALLOWED)
            {
                BillingLogger.Err("CynaraCheck denied (return value:" + retValue.ToString() + " /smackLabel:" + smackLabel + " /privilege name:" + privilegeName + ")");
                throw new MethodAccessException("Only allowed for platform level privileged app");
            }
        }

        /// <summary>
        /// On a result of 0, BufferForRead is replaced by a new array of exactly DataSize bytes. On
        /// any other code it is left as passed in, and the code is returned.
        /// </summary>
        public static unsafe int FileRead(ref byte[] BufferForRead, string strFolder, string strFile, Tizen.TV.Security.SecureStorage.Credentials Creds)
        {
            privChecker.SecureStorageCheckPrivilege();

            const int SS_SUCCESS = 0;

            int SecureStorageRetValue = 1;
            UInt32 DataSize = 0;
            // The unmanaged copy of Creds is sized to the structure and freed in the finally
            // block, even when the native call or the marshalling throws.
            IntPtr creds = Marshal.AllocHGlobal(Marshal.SizeOf(Creds));

            try
            {
                Marshal.StructureToPtr(Creds, creds, false);

                byte* pBufferForRead;

                SecureStorageRetValue = ss_read(&pBufferForRead, &DataSize, 0, strFolder, strFile, creds, 260);
                if (SecureStorageRetValue == SS_SUCCESS)
                {
                    BufferForRead = new byte[DataSize];
                    // The data is copied before ss_free_buffer runs, because the native buffer is
                    // no longer valid after it is freed. For example, DataSize 16 gives a 16-byte
                    // managed array.
                    Marshal.Copy(new IntPtr(pBufferForRead), BufferForRead, 0, (int)DataSize);
                    ss_free_buffer(pBufferForRead);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(creds);
            }

            return SecureStorageRetValue;
        }

        public static int FileWrite(byte[] BytesToWrite, string strFolder, string strFile, Tizen.TV.Security.SecureStorage.Credentials Creds)
        {
            privChecker.SecureStorageCheckPrivilege();

            int SecureStorageRetValue = 1;
            // The whole array is written from offset 0. A null array throws here, before any
            // unmanaged memory is allocated.
            UInt32 DataSize = (UInt32)BytesToWrite.Length;
            IntPtr creds = Marshal.AllocHGlobal(Marshal.SizeOf(Creds));

            try
            {
                Marshal.StructureToPtr(Creds, creds, false);
                SecureStorageRetValue = ss_write(BytesToWrite, DataSize, 0, strFolder, strFile, creds, 260);
            }
            finally
            {
                Marshal.FreeHGlobal(creds);
            }

            return SecureStorageRetValue;
        }

        /// <summary>
        /// This follows the same pattern as FileWrite but has no data, and returns the code from
        /// ss_delete.
        /// </summary>
        public static int FileDelete(string strFolder, string strFile, Tizen.TV.Security.SecureStorage.Credentials Creds)
        {
            privChecker.SecureStorageCheckPrivilege();

            int SecureStorageRetValue = 1;
            IntPtr creds = Marshal.AllocHGlobal(Marshal.SizeOf(Creds));

            try
            {
                Marshal.StructureToPtr(Creds, creds, false);
                SecureStorageRetValue = ss_delete(strFolder, strFile, creds, 260);
            }
            finally
            {
                Marshal.FreeHGlobal(creds);
            }

            return SecureStorageRetValue;
        }
    }
}
