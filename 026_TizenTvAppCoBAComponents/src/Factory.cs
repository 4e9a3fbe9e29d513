/*
 * Registers the multi-control setting component with the component version manager, but only when
 * the device feature flag multi_control.support reads true. GetComponents reads that flag through
 * IsMultiContorlSupport_Off and GetStringMultiControlSupport. It returns true whether the flag is
 * off, the add succeeds or the add fails.
 */
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.Tv.App.CoBA.Components.Setting;

namespace Tizen.Tv.App.CoBA.Components
{
    public sealed class Factory : IComponentFactory
    {
        bool GetStringMultiControlSupport()
        {
            bool multi = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/multi_control.support");
            FSLogger.Error($"com.quavilor/featureconf/multi_control.support:" + multi);
            return multi;
        }

        bool IsMultiContorlSupport_Off() {
            return GetStringMultiControlSupport();
        }

        public bool GetComponents(ref ComponentVersionManager cvm) {
            FSLogger.Error("MultiControl GetComponents");
            // When the flag is false, nothing is added and the call still reports success.
            if (!IsMultiContorlSupport_Off()) {
                FSLogger.Error("MultiControl  NOT Support");
                return true;
            }
            FSLogger.Error("GetComponents Adding ");
            // The agent wraps CompSettingMultiControl.Alloc with 2 as its second argument, and a
            // rejected Add is only logged.
            if (!cvm.Add(CompSettingMultiControl.CLASS_ID, new ComponentAgent(CompSettingMultiControl.Alloc, 2)))
            {
                FSLogger.Error("CompSettingMultiControl GetComponents Add Error");
                FSLogger.Error("Add Setting.CompSettingMultiControl failed");
            }
            return true;
        }
    }
}
