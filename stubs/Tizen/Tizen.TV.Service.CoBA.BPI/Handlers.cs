// Stand-in for the CoBA business-plug-in interface's callback delegates.
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.BPI
{
    public delegate void NotFoundEntityHandler(string componentID);
    public delegate void MenuSelectedHandler(string componentID, int menuIndex);
    public delegate string GetPathHandler(string url);
    public delegate bool CheckShowStatusHandler();
    public delegate void UseDoneImageHandler(string url);
}
