// Stand-in for the CoBA framework's start data: the program's package, presentation library, log
// settings, first focus and its callbacks (bpiMain).
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA2.Core
{
    public class CoBAInitData
    {
        public string packageName;
        public string presentationPackageName;
        public string presentationDllName;
        public string resourcePackageName;
        public string logTag;
        public string fileLogPath;
        public string packageOwnerEmail;
        public int loadDepth;
        public string initialFocusID;
        public BPIMain bpiMain;
    }
}
