/*
 * Supplies localized strings and a JSON preview card for the multi-control setting. Text maps each
 * TextType to a string ID and resolves it through ResourceSettingHelper.Text. For AISettings it
 * picks a monitor or TV label from the cached IsMonitor flag. Data fills a ResourcePreview with
 * the title, an On/Off subtitle, the dim flag, an icon path and an animation frame range, then
 * serializes it. Only Off and On produce JSON; Auto yields an empty string.
 */
using System;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting;

public sealed class ResourceMultiControl
{
    /// <summary>
    /// Cached result of the product-feature lookup; null means it has not been read successfully
    /// yet.
    /// </summary>
    private static bool? is_monitor;
    public static bool IsMonitor
    {
        get
        {
            try
            {
                // If the lookup throws, the cache stays null and the getter returns false, so the
                // lookup is tried again on the next read.
                if (!is_monitor.HasValue)
                {
                    is_monitor = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                }

                FSLogger.Error($"is_monitor: {is_monitor}");
                return is_monitor.Value;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return false;
        }
    }

    public enum TextType
    {
        AISettings,
        SettingLongTitle,
        Ok,
        Cancel,
        Information,
        EnergyRegulation,
        On
    }

    public static string Text(TextType type)
    {
        switch(type) 
        {
            case TextType.AISettings:

                if (IsMonitor)
                {
                    FSLogger.Error("this is monitor !!!");
                    return ResourceSettingHelper.Text("COM_SID_MC_CDNOV_MULTI_CONTROL_SETUP");
                }
                else
                {
                    FSLogger.Error("this is tv !!!");
                    return ResourceSettingHelper.Text("TV_SID_SETTINGS_INTEELIGENT_MODE_SETTINGS");
                }
            
            case TextType.SettingLongTitle:
                return ResourceSettingHelper.Text("COM_SID_MC_CDNOV_MULTI_CONTROL_SETTINGS");

            case TextType.Ok:
                return ResourceSettingHelper.Text("COM_SID_OK");

            case TextType.Cancel:
                return ResourceSettingHelper.Text("COM_SID_CANCEL");

            case TextType.Information:
                return ResourceSettingHelper.Text("COM_SID_INFORMATION_FEMALEID");

            case TextType.EnergyRegulation:
                return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_MIX_CAJUL_CHANGE_THIS_MAY_INCREASE_PWR_OK");

            case TextType.On:
                return ResourceSettingHelper.Text("COM_SID_SECURITY_ON");

            // Reached only by a value outside the enum, such as a cast integer; the caller gets an
            // empty string.
            default:
                FSLogger.Error("Wrong type !!! : " + type);
                return "";
        }
    }

    public enum UIType
    {
        Off,
        On,
        Auto
    }

    /// <summary>
    /// flagDim is copied straight into extension.dim. The returned JSON is the serialized card, or
    /// an empty string for Auto.
    /// </summary>
    public static string Data(UIType type, bool flagDim)
    {
        FSLogger.Error("MultiControl Resource  Data Function start");

        ResourcePreview data = new ResourcePreview();

        data.title =ResourceSettingHelper.Text("COM_SID_MC_CDNOV_MULTI_CONTROL");

        FSLogger.Error("this is tv !!!");

        data.extension.dim = flagDim;

        // Overrides the preview defaults of 30 frames (0 to 29): frames 1 through 60 inclusive
        // give exactly the 60 frames counted, and frame 0 is shown while unfocused.
        data.extension.unfocused_icon_index = 0;
        data.extension.focused_icon_animation_count = 60;
        data.extension.focused_icon_animation_start_index = 1;
        data.extension.focused_icon_animation_end_index = 60;

        FSLogger.Error("Before resourcePath");

        switch (type)
        {
            case UIType.Off:
                string resourcePathOff = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting.MultiControl", "217_multi_control.json");
                // Off and On use the same animation file for both focus states; only the subtitle
                // differs between them.
                data.unfocused_icon = data.focused_icon = resourcePathOff;
                FSLogger.Error("resourcePath " + resourcePathOff);
                data.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_OFF");
                break;

            case UIType.On:
                string resourcePathOn = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting.MultiControl", "217_multi_control.json");
                data.unfocused_icon = data.focused_icon = resourcePathOn;
                FSLogger.Error("resourcePath " + resourcePathOn);
                data.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_ON");
                break;

            // Auto has no case, so it returns before serialization and the end log line is not
            // written.
            default:
                return "";
        }

        FSLogger.Error("MultiControl Resource  Data Function end");
        // System.Text.Json keeps the declared property names, so keys come out in snake case with
        // the extension as a nested object.
        return JsonSerializer.Serialize(data);
    }
}
