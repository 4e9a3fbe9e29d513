// Stand-in for the CoBA core's usage (KPI) logger: the extra reference is kept and logged.
namespace Tizen.TV.Service.CoBA.Core
{
    public class KPILogger
    {
        public string ExtraReference { get; private set; }

        public void SetExtraReference(string reference)
        {
            ExtraReference = reference;
            Log.Write("I", "KPI", "extra reference " + reference);
        }
    }
}
