/*
 * Delegate types and a plain holder for one widget's description: its command name, help text and
 * an object slot, plus the show and hide delegates that callers invoke.
 */
using Tizen.TV.Service.CoBA.Core;
using System.Collections.Generic;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public delegate void DelegateShow(Dictionary<string, string> dic,
        ServiceManager.ReplyCallback callback = null);

    public delegate void DelegateHide();

    public class AppsTabWidgetInfo
    {
        public string Command { get; set; } //Widget Command
        public string Doxygen { get; set; } //Widget Doxygen Information
        public object CommondObject { get; set; } //Widget Object

        public DelegateShow OnShow;
        public DelegateHide OnHide;
    }
}
