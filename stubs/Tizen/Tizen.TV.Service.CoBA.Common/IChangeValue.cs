// Stand-in for the CoBA service library's listener of debug value board changes.
namespace Tizen.TV.Service.CoBA.Common
{
    public interface IChangeValue
    {
        void OnChangeValue(Vdb.StringKey key, string value);
        void OnChangeValue(Vdb.IntegerKey key, int value);
    }
}
