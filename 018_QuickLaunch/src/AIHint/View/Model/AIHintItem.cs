/*
 * Holds one AI hint's display and execution data. It is built by one of three constructors: for a
 * plain data hint, for a hint with send data, or for a hint taken from action map data. Each
 * constructor records whether high contrast is on at creation time. Equality and hashing use only
 * Data and KPIData.
 */
using System;

using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.Accessibility;
using QuickLaunch.Data.ActionMap;
using QuickLaunch.Apps.Model;

namespace QuickLaunch.AIHint.View.Model
{
    class AIHintItem : IEquatable<AIHintItem>
    {
        public bool IsHighContrast { get; set; }

        public ActionMapData Action { get; set; }
        public AppsItemName AppsItem { get; set; }
        public string VoiceText { get; set; }  = string.Empty;
        public string Data { get; set; }  = string.Empty;
        public string Value { get; set; }  = string.Empty;
        public bool IsDefault { get; set; }
        public bool Ellipsis { get; set; }
        public string KPIData { get; set; }  = string.Empty;
        public string SendData { get; set; }  = string.Empty;
        public int ButtonWidth { get; set; }
        /// <summary>
        /// channelNumber is stored as VoiceText, while Action stays null and Value empty, so a
        /// non-default quick-settings click on such an item does nothing.
        /// </summary>
        public AIHintItem(AppsItemName appsItem, string data, string kpiData, bool isDefault, string channelNumber = "")
        {
            AppsItem = appsItem;
            VoiceText = channelNumber;
            Data = data;
            KPIData = kpiData;
            Action = null;
            Value = string.Empty;
            IsDefault = isDefault;
            IsHighContrast = AccessibilityManager.GetInstance().IsHighContrast();
        }

        /// <summary>
        /// Like the first constructor, but it keeps sendData, which the list passes to SmartThings
        /// hints; VoiceText stays empty.
        /// </summary>
        public AIHintItem(AppsItemName appsItem, string data, string kpiData,string sendData, bool isDefault)
        {
            AppsItem = appsItem;
            SendData = sendData;
            Data = data;
            KPIData = kpiData;
            Action = null;
            Value = string.Empty;
            IsDefault = isDefault;
            IsHighContrast = AccessibilityManager.GetInstance().IsHighContrast();
        }
        /// <summary>
        /// Text, channel number and KPI data are copied from actionMapData, which is dereferenced
        /// and so must not be null.
        /// </summary>
        public AIHintItem(AppsItemName appsItem, ActionMapData actionMapData, string value, bool isDefault = false)
        {
            AppsItem = appsItem;
            VoiceText = actionMapData.ChannelNumber;
            Data = actionMapData.Text;
            Action = actionMapData;
            Value = value;
            KPIData = actionMapData.KPIData;
            IsDefault = isDefault;
            IsHighContrast = AccessibilityManager.GetInstance().IsHighContrast();
        }

        public override string ToString()
        {
            return "Data : " + Data;
        }

        /// <summary>
        /// Items with the same Data and KPIData are equal even if their AppsItem, Value or Action
        /// differ.
        /// </summary>
        public bool Equals(AIHintItem other)
        {
            if (this.Data.Equals(other.Data) && KPIData.Equals(other.KPIData))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            // Combines the two hashes with XOR, so items that are equal under Equals get equal
            // hashes.
            return this.Data.GetHashCode() ^ KPIData.GetHashCode() ;
        }
    }
    
}
