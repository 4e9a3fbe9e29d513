// Stand-in for the CoBA core's usage (KPI) reporting of components: a selection is written to the log.
namespace Tizen.TV.Service.CoBA.Core
{
    public static class KPIManager
    {
        public static void SendSelect(Component component)
        {
            Log.Write("I", "KPI", "select " + component?.ID);
        }
    }
}
