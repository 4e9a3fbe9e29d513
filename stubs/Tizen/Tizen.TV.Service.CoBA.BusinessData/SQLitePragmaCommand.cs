// Stand-in for the CoBA business data's pragma commands on the view database file (CCDB.PATH): the
// integrity check passes and the schema version is the current one unless the device store says
// otherwise ("ccdb/integrity_failed", "ccdb/version").
namespace Tizen.TV.Service.CoBA.BusinessData
{
    public interface IPragmaCommand
    {
        bool IsIntegrityCheckOK();
        int GetDBVersion();
    }

    public class SQLitePragmaCommand : IPragmaCommand
    {
        public bool IsIntegrityCheckOK() => !DeviceStore.GetBool("ccdb/integrity_failed");

        public int GetDBVersion() => DeviceStore.Contains("ccdb/version") ? DeviceStore.GetInt("ccdb/version") : SQLiteBusinessDB.DBVersion;
    }
}
