/*
 * Static helpers for the provider selection page. Two factories build styled single-line text
 * boxes and attach them to a parent layout. The other methods write a chosen or cleared provider
 * lineup into the shared setting info and push it to the provider service, vconf and the MBR name
 * store. SetRemoteContentConfig also maps a selected list index to the next wizard step.
 */
using System;
using System.Net.NetworkInformation;
using System.Text.Json;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Application;
using Tizen.TV.System;
using Tizen.TV.System.Mbr;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.Wizard;

using CSServiceProvider.Common;
using CSServiceProvider.Model;
using Tizen.TV.Logger;

namespace CSServiceProvider.SrcView
{
    static internal class ProviderSelPageUtil
    {
        /// <summary>
        /// The zip code box is 8 units tall with larger T44, weight-600 text, centred both ways. It
        /// is added to parent and laid out before return, so the caller gets a view that is already
        /// attached.
        /// </summary>
        static public TextBox CreateZipCodeTextBox(ref Layout parent)
        {
            var textBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "BodyTextBox_1_3_1",
                UnitSize = new UnitSize(109, 8),
                MaximumUnitSize = new UnitSize(119, 8),
                MinimumUnitSize = new UnitSize(109, 8),
                EnableMarkup = true,
                PointSize = Constant.T44,
                TextWeight = "QuavilorOneUI_600",
                ThemeTextColorChip = "CC_Basic1100",
                OverflowOption = 2,
                MultiLine = false,
                Focusable = false,
                Opacity = 1.0f,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE,
                },
            };

            parent.Add(textBox);
            parent.UpdateLayout();

            return textBox;
        }

        /// <summary>
        /// Built like the zip code box but 10 units tall, with smaller T24, weight-400 text in a
        /// point colour, aligned to the top.
        /// </summary>
        static public TextBox CreateCityNameTextBox(ref Layout parent)
        {
            var textBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "BodyTextBox_1_3_1",
                UnitSize = new UnitSize(109, 10),
                MaximumUnitSize = new UnitSize(119, 10),
                MinimumUnitSize = new UnitSize(109, 10),
                EnableMarkup = true,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Point180",
                OverflowOption = 2,
                MultiLine = false,
                Focusable = false,
                Opacity = 1.0f,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE,
                },
            };

            parent.Add(textBox);
            parent.UpdateLayout();

            return textBox;
        }

        /// <summary>
        /// Replaces the lineup part of curSettingViewInfo with a blank SettingViewInfo and logs the
        /// result as JSON. It then pushes the cleared info to the provider service, the cache,
        /// vconf and the MBR store in turn.
        /// </summary>
        public static void CleanMsoData()
        {
            SPLog.Err("clear providervconf & sliveprovider");
            CommonData.curSettingViewInfo.SetLineUpInfo(new SettingViewInfo());
            SPLog.All(System.Text.Json.Nodes.JsonNode.Parse(JsonSerializer.Serialize(CommonData.curSettingViewInfo))?.ToString());
            SliveProvider.Instance.SetMsoConfig(CommonData.curSettingViewInfo);
            CommonData.SetCacheMsoConfig(CommonData.curSettingViewInfo);
            CCommonUtil.SetVconfsConfig(CommonData.curSettingViewInfo, CommonData.primarySettingViewInfo);
            MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, CommonData.curSettingViewInfo);
        }

        public static bool CheckIfMenuSwitchOff()
        {
            // A stored value of 0 makes the method return true; any other value returns false.
            int memtvmenu = VconfUtil.GetIntField("db/ontv/menu_entry_support", "int_item_enable");
            int retIs = (memtvmenu == 0) ? 1 : 0;

            return retIs != 0;
        }

        /// <summary>
        /// The filtered lineup ends with two trailing entries that map to
        /// NEXT_STEP_PROVIDER_NOT_LIST and NEXT_STEP_HAVE_NO_PROVIDER. A list of two or fewer
        /// entries therefore holds no regular provider, and the page is skipped.
        /// </summary>
        static public NextStepType SetRemoteContentConfig(int selectedIndex)
        {
            SPLog.Start();
            var lineupList = Filter.Instance.GetFilterResult();
            if ((lineupList == null) || (lineupList.Count <= 2))
            {
                SPLog.Err("lineupList == null");
                return NextStepType.NEXT_STEP_SKIP;
            }
            SPLog.Err($"selectedIndex = {selectedIndex},Count = {lineupList.Count}");

            var selectedMsoConfig = CommonData.curSettingViewInfo;
            // Negative indexes and indexes in the two trailing entries or beyond clear the lineup
            // instead of applying provider data. With Count = 5, index 3 gives
            // NEXT_STEP_PROVIDER_NOT_LIST and index 4 gives NEXT_STEP_HAVE_NO_PROVIDER. Index -1
            // or 5 gives NEXT_STEP_SKIP, while indexes 0 to 2 fall through to SetFixedMsoData.
            if ((lineupList.Count == 0 || selectedIndex < 0) || (selectedIndex >= lineupList.Count - 2))
            {
                var empty = new SettingViewInfo();
                selectedMsoConfig.SetLineUpInfo(empty);

                // The MBR name is copied only from the two trailing entries; the upper bound keeps
                // an index at or beyond Count from reading past the list.
                if ((selectedIndex >= lineupList.Count - 2) && (selectedIndex < lineupList.Count))
                {
                    SPLog.Err("mbr_name: " + lineupList[selectedIndex].msoMbrName);
                    selectedMsoConfig.strMbrName = lineupList[selectedIndex].msoMbrName;
                }

                // bClrZipCode is reset before the cleared config is pushed to the provider
                // service, vconf and the MBR store.
                selectedMsoConfig.bClrZipCode = false;
                SliveProvider.Instance.SetMsoConfig(selectedMsoConfig);
                CCommonUtil.SetVconfsConfig(selectedMsoConfig, CommonData.primarySettingViewInfo);
                MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, selectedMsoConfig);

                if (selectedIndex == lineupList.Count - 2)
                {
                    return NextStepType.NEXT_STEP_PROVIDER_NOT_LIST;
                }
                else if (selectedIndex == lineupList.Count - 1)
                {
                    return NextStepType.NEXT_STEP_HAVE_NO_PROVIDER;
                }
                return NextStepType.NEXT_STEP_SKIP;
            }

            // For a regular provider index, the fixed data for that entry is written into the
            // config passed by reference.
            SliveProvider.Instance.SetFixedMsoData(ref selectedMsoConfig, selectedIndex);
            return NextStepType.NEXT_STEP_SUCESS;
        }
    }
}
