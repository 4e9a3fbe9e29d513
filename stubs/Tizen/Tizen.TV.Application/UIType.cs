// Stand-in for the TV application framework's UI types of an app window.
using System.Collections.Generic;

namespace Tizen.TV.Application
{
    public enum UIType
    {
        NotSet,
        NORMAL,
        Partial,
        NORMAL_FULL,
        NORMAL_PARTIAL,
    }
}
