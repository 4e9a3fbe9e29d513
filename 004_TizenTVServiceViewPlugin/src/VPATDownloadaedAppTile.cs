/*
 * Shows a downloaded app as a fixed-size card with a main image, a right- or left-aligned icon
 * tray and a holder for an install-progress circle. The constructor registers a card preset type
 * under a name. Create builds the Card from that preset, caches its named elements in fields,
 * styles its corners and adds it to the view. Create then runs UpdateView for the image and
 * CheckInstallStatus for progress or status icons, and Update later repeats that path for a new
 * entity. Both read the entity's UIJson, where install_progress decides between showing the
 * progress circle and the icon list, and Destroy disposes the card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.UIKit.ComponentEx;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.DownloadableApplications.ComSS;
using Tizen.TV.Service.ViewPlugin;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.DownloadableApplications.ComSS;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.DownloadableApplications.ComSS;
using System.Text.Json.Nodes;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPATDownloadaedAppTile : VPATTileView
    {
        /// <summary>
        /// Adds a linear "bgLayout" element of tile size with no item gap on top of what the base
        /// preset builds; the base constructor runs first, so its elements are added before this
        /// one.
        /// </summary>
        public class DownloadedCategoryCard : DownloadedCardPresetBase
        {
            public DownloadedCategoryCard() : base()
            {
                Layout tileBaseLayout = new Layout(LayoutTypes.Linear);
                tileBaseLayout.UnitSize = new UnitSize(VPATCommonDefine.DOWNLOAD_CATEGORY_TILE_W, VPATCommonDefine.DOWNLOAD_CATEGORY_TILE_H);
                tileBaseLayout.LayoutParam.ItemGap = 0;
                this.AddToElementTree("1-2", tileBaseLayout, "bgLayout");
            }
        }

        /// <summary>
        /// Builds the main image, the additional area, the progress holder and the icon tray;
        /// Create later finds each one by the name given as the third AddToElementTree argument.
        /// </summary>
        public class DownloadedCardPresetBase : CardPresetBase
        {
            public DownloadedCardPresetBase()
            {
                ImageBox mainImage = new ImageBox()
                {
                    UnitSize = new UnitSize(VPATCommonDefine.DOWNLOAD_CATEGORY_TILE_W, VPATCommonDefine.DOWNLOAD_CATEGORY_TILE_H),
                    ScaleType = ImageBox.ScaleTypes.Fill,
                };
                // Corner styling has three outcomes: when IsPropertyExist reports
                // CornerSquarenessEnabled, that property is found and set through reflection
                // instead of being named in code; otherwise rounding is turned on with a Medium
                // radius if supported, or turned off.
                if (AppsPPUtils.Instance.IsPropertyExist("CornerSquarenessEnabled", false))
                {
                    PropertyInfo property = typeof(ImageBox).GetProperty("CornerSquarenessEnabled");
                    if (property != null)
                    {
                        // Convert.ChangeType turns the bool from IsRoundCornerSupport into the
                        // property's declared type, so SetValue receives a value of the matching
                        // type.
                        object value = Convert.ChangeType(AppsPPUtils.Instance.IsRoundCornerSupport(), property.PropertyType);
                        property.SetValue(mainImage, value);
                        VPATLogger.Info("CornerSquarenessEnabled value =" + property.GetValue(mainImage)?.ToString());
                    }
                }
                else if (AppsPPUtils.Instance.IsRoundCornerSupport())
                {
                    mainImage.RoundCornerEnabled = true;
                    mainImage.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Medium;
                }
                else
                {
                    mainImage.RoundCornerEnabled = false;
                }
                this.AddToElementTree("1-2-1", mainImage, "MainImage");

                Layout additionalArea = new Layout(LayoutTypes.Linear);
                additionalArea.UnitSize = new UnitSize(VPATCommonDefine.DOWNLOAD_CATEGORY_INFOTRAY_W, VPATCommonDefine.DOWNLOAD_CATEGORY_INFOTRAY_H);
                // The tray sits on the left when the OSD is reversed and on the right otherwise.
                additionalArea.LayoutParam.Align = AppsPPUtils.Instance.IsOSDReversed() ? Aligns.Left : Aligns.Right;
                additionalArea.LayoutParam.Padding.Left = 1;
                additionalArea.LayoutParam.Padding.Right = 2;
                additionalArea.LayoutParam.Padding.Top = 1;
                this.AddToElementTree("1-2-1-1", additionalArea, "AdditionalArea");

                // A square holder, PROGRESS_CIRCLE_W on each side, centred on its parent through
                // the pivot and parent-origin settings.
                Layout additionalInfo2 = new Layout(LayoutTypes.Linear)
                {
                    UnitSize = new UnitSize(VPATCommonDefine.PROGRESS_CIRCLE_W, VPATCommonDefine.PROGRESS_CIRCLE_W),
                    LayoutParam = { Align = Aligns.Middle },
                    PivotPoint = Position.PivotPointCenter,
                    ParentOrigin = Position.ParentOriginCenter,
                    PositionUsesPivotPoint = true
                };
                this.AddToElementTree("1-2-1-2", additionalInfo2, "AdditionalInfo2");

                // The icon width is passed to the constructor and is also set again on
                // UnitSizeWidth.
                InfoTray iconInfoTray = new InfoTray(VPATCommonDefine.DOWNLOAD_CATEGORY_INFOTRAY_ICON_W, "C_InfoTray_01");
                iconInfoTray.UnitSizeWidth = VPATCommonDefine.DOWNLOAD_CATEGORY_INFOTRAY_ICON_W;
                this.AddToElementTree("1-2-1-1-1", iconInfoTray, "IconInfoTray");
            }
        }

        /// <summary>
        /// Made in Create and disposed in Destroy; Update, UpdateView, UpdateProgressCircle,
        /// UpdateItemIcons and UpdateImageBasedOnDummy check it for null and return early when it
        /// is not set.
        /// </summary>
        protected Card downloadedCard;
        private Entity entityPra = null;

        /// <summary>
        /// Same dimensions as the preset layouts; used for the card in Create and reapplied to
        /// MyFluxView at the end of each UpdateView.
        /// </summary>
        protected override UnitSize TileSize
        {
            get
            {
                return new UnitSize(VPATCommonDefine.DOWNLOAD_CATEGORY_TILE_W, VPATCommonDefine.DOWNLOAD_CATEGORY_TILE_H);
            }
        }

        public static readonly string CLASS_ID = "VPATDownloadaedAppTile";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATDownloadaedAppTile in AppsTab.";

        private string appAge = "";
        private Timer GetInstallingAppTimer = null;
        /// <summary>
        /// References to elements inside downloadedCard, filled by name lookups in Create; each one
        /// stays null if its lookup fails.
        /// </summary>
        private Layout BgLayout = null;
        private ImageBox MainImage = null;
        private Layout AdditionalArea = null;
        private Layout AdditionalInfo2 = null;
        private InfoTray IconInfoTray = null;
        private bool FocusFlag = false;

        /// <summary>
        /// Each instance registers DownloadedCategoryCard under "C_AppsTab_Downloaded_Card", which
        /// Create then passes to the Card constructor; this registration must come before any
        /// Create call.
        /// </summary>
        public VPATDownloadaedAppTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            VPATLogger.Error("");
            PresetManager.RegisterPreset("C_AppsTab_Downloaded_Card", typeof(DownloadedCategoryCard));
        }

        public override void Create(FluxView myView, Entity entity)
        {
            try
            {
                VPATLogger.Info("");
                base.Create(myView, entity);
                entityPra = entity;
                downloadedCard = new Card("C_AppsTab_Downloaded_Card")
                {
                    Name = "AppsTab_Downloaded_Card",
                    UnitSize = TileSize,
                    ThemeBackgroundColorPreset = VPATCommonDefine.TEXT_COLOR_PRESET_PLANE_220,
                };
                // Each lookup uses a pattern match, so an element that is missing or of another
                // type leaves its field null instead of throwing.
                if (downloadedCard.GetElement("bgLayout") is Layout bgLayout)
                {
                    BgLayout = bgLayout;
                }

                if (downloadedCard.GetElement("MainImage") is ImageBox imageTile)
                {
                    MainImage = imageTile;
                }

                if (downloadedCard.GetElement("AdditionalArea") is Layout additionalArea)
                {
                    AdditionalArea = additionalArea;
                    AdditionalArea.UpdateLayout();
                }

                if (downloadedCard.GetElement("AdditionalInfo2") is Layout additionalInfo2)
                {
                    AdditionalInfo2 = additionalInfo2;
                    AdditionalInfo2.UpdateLayout();
                }

                if (downloadedCard.GetElement("IconInfoTray") is InfoTray iconInfoTray)
                {
                    IconInfoTray = iconInfoTray;
                    // The tray's inner "RootLayout" has its item gap set to zero so the icons sit
                    // directly next to each other.
                    Layout iconBG = IconInfoTray.GetElement("RootLayout") as Layout;
                    VPATLogger.Info("iconBG :" + iconBG);
                    if (iconBG != null)
                    {
                        iconBG.LayoutParam.ItemGap = 0;
                        iconBG.UpdateLayout();
                    }
                    IconInfoTray.UpdateLayout();
                }

                // Fixed resize policies keep the card at TileSize, and touch, tap and long-press
                // input are turned off.
                downloadedCard.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                downloadedCard.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                downloadedCard.InputEnabler["Touch"] = false;
                downloadedCard.InputEnabler["Tap"] = false;
                downloadedCard.InputEnabler["TouchLongPress"] = false;
                downloadedCard.StrokeEnabled = true;
                // The card follows the same three-way corner logic as the preset image, but asks
                // IsPropertyExist with true and, when rounding is unsupported, first turns
                // rounding off.
                if (!AppsPPUtils.Instance.IsRoundCornerSupport())
                {
                    downloadedCard.RoundCornerEnabled = false;
                }
                if (AppsPPUtils.Instance.IsPropertyExist("CornerSquarenessEnabled", true))
                {
                    PropertyInfo property = typeof(Card).GetProperty("CornerSquarenessEnabled");
                    if (property != null)
                    {
                        object value = Convert.ChangeType(AppsPPUtils.Instance.IsRoundCornerSupport(), property.PropertyType);
                        property.SetValue(downloadedCard, value);
                        VPATLogger.Info("CornerSquarenessEnabled value =" + property.GetValue(downloadedCard)?.ToString());
                    }
                }
                else if (AppsPPUtils.Instance.IsRoundCornerSupport())
                {
                    downloadedCard.RoundCornerEnabled = true;
                    downloadedCard.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Medium;
                }
                // The order matters: the image and the status are applied only after the card is
                // in the view, and BgLayout is laid out last; any exception on the way is logged
                // and stops the rest of Create.
                myView.Add(downloadedCard);
                UpdateView(entity);
                CheckInstallStatus(entity);
                BgLayout.UpdateLayout();
            }
            catch (Exception e)
            {
                VPATLogger.Error("exception: " + e.ToString());
            }
        }

        /// <summary>
        /// Factory that builds an instance with this class's CLASS_ID and the given instance id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            VPATLogger.Error("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATDownloadaedAppTile(parent, CLASS_ID, instanceId);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            VPATLogger.Error("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            VPATLogger.Error($"OnUnfocused {ClassID} - {InstanceID} ");
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// FocusFlag is set only when update notifications are supported, and before the base
        /// handling runs.
        /// </summary>
        public override void OnSelected()
        {
            if (AppsPPUtils.Instance.IsSupportUpdateNotification())
            {
                FocusFlag = true;
            }
            base.OnSelected();
        }

        /// <summary>
        /// Skips the whole refresh when there is no entity or no card yet, for example before
        /// Create.
        /// </summary>
        public override void Update(Entity entity)
        {
            try
            {
                if (entity == null || downloadedCard == null)
                {
                    return;
                }
                VPATLogger.Info("Update");
                base.Update(entity);
                if (IconInfoTray != null)
                {
                    // Clears the tray first so that old icons do not stay visible when progress is
                    // shown or UpdateItemIcons returns early.
                    IconInfoTray.ResourceUrlList = null;
                }
                UpdateView(entity);
                CheckInstallStatus(entity);
                BgLayout.UpdateLayout();
                downloadedCard.UpdateLayout();
            }
            catch (Exception e)
            {
                VPATLogger.Error("exception: " + e.ToString());
            }
            VPATLogger.Info("Update END");
        }

        private void UpdateView(Entity entity)
        {
            try
            {
                if (entity == null || downloadedCard == null)
                {
                    return;
                }
                VPATLogger.Info("UpdateView");

                // An entity without UIJson, or text that is not a JSON object, throws here, and
                // the catch below logs only the message.
                var uiJson = JsonNode.Parse(entity.CurrentElement?.UIJson).AsObject();
                // Resolves the icon strings to local paths; only the focused path is used, and
                // mainImageResource changes only when that path differs from the current one.
                rmInstance.GetLocalPath(entity, uiJson["focused_icon"]?.ToFullString(), uiJson["unfocused_icon"]?.ToFullString(), out string focusedIcon, out _);
                VPATLogger.Info("focusedIcon = " + focusedIcon);
                if (this.mainImageResource != focusedIcon)
                {
                    this.mainImageResource = focusedIcon;
                }

                // Applies mainImageResource to MainImage, or clears it for a dummy entity.
                UpdateImageBasedOnDummy();
                downloadedCard.UpdateLayout();
                this.MyFluxView.UnitSize = TileSize;
            }
            catch (Exception e)
            {
                VPATLogger.Error("Exception = " + e.Message);
            }
            VPATLogger.Info("UpdateView END");
        }

        /// <summary>
        /// This method has no catch of its own, so a parse failure reaches the try in Create or
        /// Update.
        /// </summary>
        private void CheckInstallStatus(Entity entity)
        {
            if (entity == null)
            {
                return;
            }
            var uiJson = JsonNode.Parse(entity.CurrentElement?.UIJson).AsObject();
            if (uiJson != null)
            {
                UpdateProgressCircle(uiJson);
            }
        }

        protected override void UpdateProgressCircle(JsonObject uiJson)
        {
            try
            {
                if (uiJson == null || downloadedCard == null)
                {
                    return;
                }

                // A value from 0 to 100 shows the circle: 45 creates it and sets it to 45, while
                // -1 or 101 hides it and shows the status icons. A missing or non-numeric value
                // throws, and the catch logs it.
                int progress = (int)uiJson["install_progress"];
                VPATLogger.Info("progressV :" + progress);
                if (progress >= 0 && progress <= 100)
                {
                    CreateProgress(downloadedCard);
                    SetProgressValue(progress);
                }
                else
                {
                    HideProgress();
                    UpdateItemIcons(uiJson);
                }
                BgLayout.UpdateLayout();
            }
            catch (Exception e)
            {
                VPATLogger.Error("exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Builds the icon list in a fixed order: age lock, then, only for installed apps,
        /// multi-screen, update, USB and parental lock. For example, an installed app with
        /// is_need_update and is_usb_installed set to true, on an instance whose id contains
        /// "DOWNLOADED", gets [update, usb].
        /// </summary>
        protected void UpdateItemIcons(JsonObject uiJson)
        {
            VPATLogger.Info("");
            if (uiJson == null || downloadedCard == null || IconInfoTray == null || AdditionalArea == null)
            {
                VPATLogger.Error("uiJson/imageTile is null");
                return;
            }

            var appId = uiJson["extra_app_id"]?.ToString();
            if (appId == null)
            {
                VPATLogger.Error("appId is null");
                return;
            }
            VPATLogger.Info("appId :" + appId);

            List<string> icons = new List<string>();
            VPATLogger.Info("is_agelock : " + uiJson["is_agelock"]?.ToString());

            // bool.Parse accepts only "true" or "false", ignoring case. Other text throws a
            // FormatException that is not caught here and reaches UpdateProgressCircle's catch,
            // leaving the tray unchanged.
            if (uiJson["is_agelock"] != null && bool.Parse(uiJson["is_agelock"].ToString()))
            {
                VPATLogger.Info("display age lock icon");
                icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
            }

            if (uiJson["is_installed"] != null && bool.Parse(uiJson["is_installed"].ToString()))
            {
                // The multi-screen and USB icons apply only to instances whose id contains
                // "DOWNLOADED"; this is an ordinal, case-sensitive match.
                if (InstanceID.Contains(("DOWNLOADED")))
                {
                    if (uiJson["is_multi_screen2"] != null && bool.Parse(uiJson["is_multi_screen2"].ToString()))
                    {
                        icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_device_m_screenmirroring"));
                    }
                }
                if (uiJson["is_need_update"] != null && bool.Parse(uiJson["is_need_update"].ToString()))
                {
                    icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_update"));
                }

                if (InstanceID.Contains(("DOWNLOADED")))
                {
                    if (uiJson["is_usb_installed"] != null && bool.Parse(uiJson["is_usb_installed"].ToString()))
                    {
                        icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_usb"));
                    }
                }

                // Requires is_agelock to be present and false, so the lock icon is never added
                // twice; it also needs a non-hotel model and both is_lock and parental_lock to be
                // true.
                if (uiJson["is_agelock"] != null && !bool.Parse(uiJson["is_agelock"].ToString()) &&
                    !AppsPPUtils.Instance.IsHotelModel() &&
                    uiJson["is_lock"] != null && bool.Parse(uiJson["is_lock"].ToString()) &&
                    uiJson["parental_lock"] != null && bool.Parse(uiJson["parental_lock"].ToString()))
                {
                    icons.Add(AppsResourceManager.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
                }
            }

            try
            {
                VPATLogger.Info(" icons.Count :" + icons.Count);
                // An empty list is replaced by null, which clears the tray instead of assigning an
                // empty list.
                if (icons.Count > 0)
                {
                    IconInfoTray.ResourceUrlList = icons;
                }
                else
                {
                    VPATLogger.Info("There is no icon.");
                    IconInfoTray.ResourceUrlList = null;
                }
                AdditionalArea.UpdateLayout();
                BgLayout.UpdateLayout();
            }
            catch (Exception e)
            {
                VPATLogger.Error("UpdateItemIcons e = " + e.Message);
            }
        }

        public override void Destroy()
        {
            // The card is disposed through a ref argument before base.Destroy runs.
            EraseUtil.DisposeAndEraseComponent(ref this.downloadedCard);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return VPATDownloadaedAppTile.DOXYGEN;
        }

        /// <summary>
        /// After the base update, a dummy entity sets an empty image URL, and a real entity sets
        /// the URL last chosen by UpdateView.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            if (downloadedCard == null)
                return;

            base.UpdateImageBasedOnDummy();
            if (this.MainImage != null)
            {
                if (isDummy)
                {
                    VPATLogger.Error("set imageTile resource null");
                    this.MainImage.ResourceUrl = "";
                }
                else
                {
                    VPATLogger.Error("set imageTile resource URL");
                    this.MainImage.ResourceUrl = mainImageResource;
                }
            }
        }
    }
}
