/*
 * Routes popup commands from the TV service manager to a fixed set of popup handlers. The
 * constructor loads language resources and a shared AppsCommon.dll from another package. Load
 * fills a map from each popup's command string to its handler and then calls Init, which registers
 * every command with ServiceManager using this object as the handler. OnCommand hides whichever
 * popup the previous command showed, shows the one for the new command, and remembers that
 * command. The JSON extension returns scalar values as plain text and serializes other nodes with
 * indentation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Loader;
using System.Text.Json.Nodes;
using Tizen.TV.Service.AppsTab.Widget;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public class AppsTabWidget : Singleton<AppsTabWidget>, IHandleService
    {
        /// <summary>
        /// Keyed by each popup info's Command string. Init registers only what is in this map, so
        /// Load has to fill it first.
        /// </summary>
        private Dictionary<string, AppsTabWidgetInfo> widgetInfoDic = new Dictionary<string, AppsTabWidgetInfo>();
        /// <summary>
        /// Command most recently passed to OnCommand, used to find the popup to hide next time;
        /// NotifyPopupHide resets it.
        /// </summary>
        private string lastcommond = "";

        public AppsTabWidget()
        {
            ATWidgetLogger.Info("AppsVersion = " + ATWidgetCommonDefine.AppsVersion);
            LoadDependencies();
        }

        /// <summary>
        /// When the singleton is collected, each popup's command object is unregistered from
        /// ServiceManager.
        /// </summary>
        ~AppsTabWidget()
        {
            ATWidgetLogger.Error("");
            foreach (var info in widgetInfoDic.Values)
            {
                ServiceManager.GetInstance().UnregisterCommand(info.CommondObject);
            }
            widgetInfoDic.Clear();
        }

        /// <summary>
        /// Failures are only logged, so construction still completes if the resources or the DLL
        /// cannot be loaded. The DLL path is the store package's install path returned by
        /// PackageManagerAgent plus /shared/res/AppsCommon.dll.
        /// </summary>
        private void LoadDependencies()
        {
            ATWidgetLogger.Error("LoadDependencies");
            try
            {
                AppsLanguageResources.LoadAppsLanguageResource();
                AssemblyLoadContext.Default.LoadFromAssemblyPath(PackageManagerAgent.GetInstance().Path("com.quavilor.tv.store") + "/shared/res/AppsCommon.dll");
            }
            catch (Exception exception)
            {
                ATWidgetLogger.Error(exception.Message);
            }
        }

        /// <summary>
        /// Add elements to widgetInfoDic and Sub command to Service
        /// </summary>
        public void Load()
        {
            ATWidgetLogger.Error("");
            // Dictionary.Add throws on a duplicate key, so calling Load a second time, or two
            // popups sharing a command string, raises ArgumentException.
            widgetInfoDic.Add(AppsTabBRPinPopupInfo.GetInstance().Command,             (AppsTabWidgetInfo)AppsTabBRPinPopupInfo.GetInstance());
            widgetInfoDic.Add(AppsTabMessageBoxPopupInfo.GetInstance().Command,        (AppsTabWidgetInfo)AppsTabMessageBoxPopupInfo.GetInstance());
            widgetInfoDic.Add(AppsTabPinPopupInfo.GetInstance().Command,               (AppsTabWidgetInfo)AppsTabPinPopupInfo.GetInstance());
            widgetInfoDic.Add(AppsTabBRSetLockAgePopupInfo.GetInstance().Command,      (AppsTabWidgetInfo)AppsTabBRSetLockAgePopupInfo.GetInstance());
            widgetInfoDic.Add(AppsTabCopyrightPopupInfo.GetInstance().Command,         (AppsTabWidgetInfo)AppsTabCopyrightPopupInfo.GetInstance());
            Init();
        }

        public void Init()
        {
            ATWidgetLogger.Error("");
            foreach (var info in widgetInfoDic.Values)
            {
                // Passing this as the handler is what makes ServiceManager deliver these commands
                // to OnCommand.
                ServiceManager.GetInstance().RegisterCommand(info.Command, info.Doxygen, this);
            }
        }

        /// <summary>
        /// The subscribe command send to AppsTabWidget
        /// </summary>
        /// <param name="command">The command need to send</param>
        /// <param name="values">The params to send AppsTabWidget</param>
        /// <param name="callback">The AppsTabWidget reply</param>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            ATWidgetLogger.Error("AppsTabWidget Command : " + command);
            // The previous popup is hidden before the new one is shown. For example, after the PIN
            // popup's command, a message box command first calls OnHide on the PIN info and then
            // OnShow on the message box info. Repeating the same command calls OnHide and then
            // OnShow on the same info.
            if (widgetInfoDic.ContainsKey(lastcommond))
            {
                widgetInfoDic[lastcommond].OnHide();
            }

            if (widgetInfoDic.ContainsKey(command))
            {
                widgetInfoDic[command].OnShow(values, callback);
            }
            else
            {
                ATWidgetLogger.Error("Unknown Command :" + command);
            }

            // Stored even for an unknown command, so the next call finds no entry to hide.
            lastcommond = command;
        }

        /// <summary>
        /// Meant for a popup that closes by itself, so the next OnCommand does not call OnHide on
        /// it again.
        /// </summary>
        public void NotifyPopupHide()
        {
            lastcommond = "";
        }
    }

    public static class AppsJsonNode
    {
        public static string ToFullString(this JsonNode jsonNode)
        {
            // For a JsonValue, ToString yields the raw value, so a string node comes back without
            // quotes. Objects and arrays are serialized with the indented serializer option.
            if (jsonNode is JsonValue)
            {
                return jsonNode.ToString();
            }
            else
            {
                return jsonNode.ToJsonString(ATWidgetCommonDefine.SerializerOption_Indented);
            }
        }
    }
}
