// Stand-in for the secure storage client: each data name's bytes are kept in the device store
// ("securestorage/<name>", Base64); reading a name never written (or deleted) answers SS_NOT_EXIST.
using System;

namespace Tizen.TV.Security.SecureStorage
{
    public struct Credentials
    {
        public uint Id;
        public ulong Key1;
        public ulong Key2;
        public int Version;
        public int Flags;
    }

    public enum ErrorStates
    {
        SS_OK = 0,
        SS_NOT_EXIST = -6,
    }

    public static class API
    {
        public static int InitCredentials(out Credentials creds, uint id, ulong key1, ulong key2, int version, int flags)
        {
            creds = new Credentials { Id = id, Key1 = key1, Key2 = key2, Version = version, Flags = flags };
            return (int)ErrorStates.SS_OK;
        }

        public static int SetSecurityParam(string certPath, string signPath, ref Credentials creds) => (int)ErrorStates.SS_OK;

        public static int Read(ref byte[] data, string dataName, Credentials creds)
        {
            string stored = DeviceStore.GetString("securestorage/" + dataName);
            if (stored == "") return (int)ErrorStates.SS_NOT_EXIST;
            data = Convert.FromBase64String(stored);
            return (int)ErrorStates.SS_OK;
        }

        public static int Write(byte[] data, string dataName, Credentials creds)
        {
            DeviceStore.Set("securestorage/" + dataName, Convert.ToBase64String(data));
            return (int)ErrorStates.SS_OK;
        }

        public static int Delete(string dataName, Credentials creds)
        {
            if (DeviceStore.GetString("securestorage/" + dataName) == "") return (int)ErrorStates.SS_NOT_EXIST;
            DeviceStore.Set("securestorage/" + dataName, "");
            return (int)ErrorStates.SS_OK;
        }
    }
}
