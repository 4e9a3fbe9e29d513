using Tizen.TV.System;
using QuickLaunch.System;
namespace QuickLaunch.Common.System
{
    /// <summary>
    /// Declares no members, so it has no state or behavior.
    /// </summary>
    class EraseUtil
    {
    }
}
