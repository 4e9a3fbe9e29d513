// Stand-in for the SAF UI plug-in callback: what a plug-in calls to tell its host about itself (hide, result).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.SAFSdk
{
    public delegate void UIPlugInEventHandler(object sender = null, object data = null);
}
