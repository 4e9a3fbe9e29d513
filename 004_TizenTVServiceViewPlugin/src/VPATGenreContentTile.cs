/*
 * Builds one genre tile for the apps tab: a rounded card whose element tree comes from a
 * registered preset, filled from the entity's UI JSON. Create builds the card, looks up its
 * elements by tree id and calls UpdateView, which reads the title and icon URL from the JSON.
 * UpdateView uses a locally stored copy of the icon when the download manager reports one, and
 * otherwise shows the remote URL and asks the manager to download it. OnDownloadComplete later
 * swaps in the local path, falling back to the remote URL, and UpdateImageBasedOnDummy pushes the
 * chosen resource into the image box. The preset must be registered before Create, which the
 * constructor ensures.
 */
using System.Text.Json.Nodes;
using System.Text.Json;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.UIKit.ComponentEx;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Class VPATGenreContentTile.
    /// </summary>
    /// <remarks>
    /// This Viewplugin is used to to display VPATGenreContentTile in AppsTab.
    /// </remarks>
    /// <seealso cref="ViewPluginBase" />
    /// <seealso cref= "VPATTileView" />
    /// <seealso cref="IFSDownloadManagerListener" />
    internal class VPATGenreContentTile : VPATTileView, IFSDownloadManagerListener
    {
        /// <summary>
        /// Passed as the class id by Alloc and logged by the focus handlers.
        /// </summary>
        public static readonly string CLASS_ID = "VPATGenreContentTile";
        /// <summary>
        /// Text returned by Doxygen.
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATGenreContentTile in AppsTab.";
        /// <summary>
        /// Root card created in Create and disposed last in Destroy, after its child elements.
        /// </summary>
        protected RoundedCard imageCard;
        /// <summary>
        /// Background layout found under element id "1-2"; it is only disposed here, never changed
        /// after lookup.
        /// </summary>
        private Layout cardBg = null;
        /// <summary>
        /// Text background layout found under element id "1-2-2"; disposed in OnDestroy.
        /// </summary>
        private Layout textBg = null;
        /// <summary>
        /// Cards.
        /// </summary>
        protected ImageBox cardImage = null;
        /// <summary>
        /// Title text.
        /// </summary>
        protected TextBox appTitle = null;
        /// <summary>
        /// Created in the constructor and set to null in OnDestroy; this tile registers itself as
        /// the listener for its downloads.
        /// </summary>
        private FSDownloadManager fSDownloadManager;
        /// <summary>
        /// Icon URL from the most recent UpdateView; OnDownloadComplete looks up and falls back to
        /// this value rather than the URL in its callback.
        /// </summary>
        private string imageURL;
        /// <summary>
        /// Gets tile size
        /// </summary>
        protected override UnitSize TileSize => new UnitSize(VPATCommonDefine.GENRE_CATEGORY_TILE_W, VPATCommonDefine.GENRE_CATEGORY_TILE_H);
        /// <summary>
        /// Initializes a new instance of the <see cref="VPATGenreContentTile" /> class.
        /// </summary>
        /// <param name="parent">View Plugin Base.</param>
        /// <param name="classId">class id.</param>
        /// <param name="instanceId">instance id.</param>
        public VPATGenreContentTile(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            VPATLogger.Error("");
            // Registration must come before Create, because the card there is built by preset
            // name; HorizontalCardPreset supplies the element ids that Create looks up.
            PresetManager.RegisterPreset("C_AppsTab_GenreContent_Card", typeof(HorizontalCardPreset));
            fSDownloadManager = new FSDownloadManager();
        }

        /// <summary>
        /// This method creates the given View on myView.
        /// </summary>
        /// <param name="myView">myView.</param>
        /// <param name="entity">entity.</param>
        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            // The preset name selects HorizontalCardPreset, so the card holds elements "1-2",
            // "1-2-1", "1-2-2" and "1-2-2-1".
            imageCard = new RoundedCard("C_AppsTab_GenreContent_Card")
            {
                Name = "AppsTab_GenreContent_Card",
                UnitSize = TileSize,
                ThemeBackgroundColorPreset = VPATCommonDefine.TEXT_COLOR_PRESET_PLANE_110,
            };

            // If an element is missing or of another type, the field keeps its earlier value,
            // which is null on a first Create, and the later null checks on cardImage and appTitle
            // skip it.
            Layout layoutCardBg = (imageCard.GetElement("1-2") as Layout);
            if (layoutCardBg != null)
            {
                cardBg = layoutCardBg;
            }
            ImageBox imageBoxCard = (imageCard.GetElement("1-2-1") as ImageBox);
            if (imageBoxCard != null)
            {
                cardImage = imageBoxCard;
            }
            Layout layoutTextBg = (imageCard.GetElement("1-2-2") as Layout);
            if (layoutTextBg != null)
            {
                textBg = layoutTextBg;
            }
            TextBox textBoxTitle = (imageCard.GetElement("1-2-2-1") as TextBox);
            if (textBoxTitle != null)
            {
                appTitle = textBoxTitle;
            }

            imageCard.LayoutParam.WidthResizePolicy = ResizePolicyTypes.AllowDownOnly;
            imageCard.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AllowDownOnly;
            // Touch and tap input are switched off on the card itself.
            imageCard.InputEnabler["Touch"] = false;
            imageCard.InputEnabler["Tap"] = false;
            imageCard.UpdateLayout();
            myView.Add(imageCard);
            // Fills the card at once, so a newly created tile shows its entity without a separate
            // Update call.
            UpdateView(entity);
        }

        /// <summary>
        ///This method allocates and returns the new instance of VPATGenreContentTile.
        /// </summary>
        /// <remarks>
        /// This method is called by ViewPluginManager to allocate new instance. It helps Viewpluginmanager manage VPATGenreContentTile.
        /// </remarks>
        /// <param name="parent">View Plugin Base.</param>
        /// <param name="instanceId">instance id.</param>
        /// <returns>ViewPluginBase.</returns>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            VPATLogger.Error("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATGenreContentTile(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// This method is called when the View gets focused.
        /// </summary>
        /// <param name="notifyEvent">notifyEvent.</param>
        public override void OnFocused(bool notifyEvent = true)
        {
            VPATLogger.Error("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
        }

        /// <summary>
        /// This method is called when the View gets unfocused.
        /// </summary>
        /// <param name="selected">selected.</param>
        /// <param name="notifyEvent">notifyEvent.</param>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            VPATLogger.Error($"OnUnfocused {ClassID} - {InstanceID} ");
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// This method updates the given View.
        /// </summary>
        /// <param name="entity">entity.</param>
        public override void Update(Entity entity)
        {
            // The base class handles the entity first; then the title and image are refreshed from
            // its JSON.
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// This method is called after light image is received from CoBA Service.
        /// </summary>
        /// <param name="isFSDMSuccess">True if light image is received from CoBA service or else false.</param>
        /// <param name="url">this is URL.</param>
        public void OnDownloadComplete(bool isFSDMSuccess, FSDownloadManager.FSUrl url)
        {
            // The callback's url is only logged; the lookup below uses the imageURL field, so a
            // newer UpdateView's URL wins if one ran before this callback.
            VPATLogger.Error("isFSDMSuccess & fullfilename :" + isFSDMSuccess.ToString() + " & " + url?.fullfilename);
            VPATLogger.Error("imageURL:" + imageURL);
            // Success with a stored path shows the local file; success without a path, or failure,
            // shows the remote URL.
            if (isFSDMSuccess)
            {
                // The null-conditional covers calls after OnDestroy has cleared the manager;
                // GetPath is then skipped and the remote URL is used.
                string localPathURL = fSDownloadManager?.GetPath(imageURL);
                if (!string.IsNullOrEmpty(localPathURL))
                {
                    mainImageResource = localPathURL;
                }
                else
                {
                    mainImageResource = imageURL;
                }
            }
            else
            {
                mainImageResource = imageURL;
            }
            VPATLogger.Error("[OnDownloadComplete] mainImageResource :" + mainImageResource);
            UpdateImageBasedOnDummy();
        }

        /// <summary>
        /// This method is will handle updating the UI view changes.
        /// </summary>
        /// <param name="entity">entity.</param>
        private void UpdateView(Entity entity)
        {
            // UIJson must parse to a JSON object, since AsObject throws otherwise, and nothing in
            // this method catches an error at this point.
            JsonObject jsonObject = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();

            // A default instance stands in when the JSON has no "extension" key, so imageURL is
            // read from it rather than from null.
            Extension extension = new Extension();

            if (jsonObject["extension"] != null)
            {
                extension = JsonSerializer.Deserialize<Extension>(jsonObject["extension"]);
            }

            imageURL = extension?.appicon;
            VPATLogger.Error("imageURL : " + imageURL);
            // The remote URL is set first, so any branch that finds no local file or throws still
            // leaves a usable image resource.
            mainImageResource = imageURL;
            try
            {
                // A non-empty path means the icon was already stored locally and no download is
                // requested.
                string localPathURL = fSDownloadManager.GetPath(imageURL);
                VPATLogger.Error("localPathURL : " + localPathURL);
                if (!string.IsNullOrEmpty(localPathURL))
                {
                    VPATLogger.Error("local case :" + localPathURL);
                    mainImageResource = localPathURL;
                }
                else
                {
                    // If imageURL is null, the exception raised here is caught below, and
                    // mainImageResource stays set to imageURL as assigned above.
                    if (imageURL.StartsWith("http"))
                    {
                        VPATLogger.Error("Request DownloadImage = : " + imageURL);

                        int urlindex = imageURL.LastIndexOf("/");
                        string fileName = imageURL.Substring(urlindex + 1);

                        VPATLogger.Error("fileName : " + fileName);
                        mainImageResource = imageURL;
                        string row = "";
                        string col = "";
                        // ToFullString returns the JSON text of the node, so a number 3 gives "3"
                        // while a string keeps its quotes; a missing key gives null, which
                        // concatenates as empty.
                        row = jsonObject["content_detail"]?["row_position"]?.ToFullString();
                        col = jsonObject["content_detail"]?["content_position"]?.ToFullString();
                        // Row and column make the stored name unique per tile position, for
                        // example IMAGE_PATH + "3-5-icon.png", so tiles with the same icon file
                        // name do not share a file.
                        string AutoName = AppsTabLocalStorage.IMAGE_PATH + row + "-"
                            + col + "-" + fileName;
                        VPATLogger.Error("autofilename : " + fileName);
                        // The result reaches this tile through OnDownloadComplete; until then the
                        // remote URL set above stays in use.
                        fSDownloadManager.RequestDownloadImage(new FSDownloadManager.FSUrl(DB.PACKAGE_NAME, "", imageURL), this, AutoName);
                        VPATLogger.Error("DownloadImage case end.");
                    }
                    else
                    {
                        VPATLogger.Error("other case :" + imageURL);
                        mainImageResource = imageURL;
                    }
                }
                VPATLogger.Error("mainImageResource : " + mainImageResource);
            }
            catch (global::System.Exception e)
            {
                VPATLogger.Error("exception: " + e.ToString());
            }
            if (appTitle != null)
            {
                // The text is reassigned only when it differs; a missing "title" key yields null.
                if (appTitle.Text != jsonObject["title"]?.ToFullString())
                {
                    appTitle.Text = jsonObject["title"]?.ToFullString();
                }
            }
            MyFluxView.UnitSize = TileSize;
            // Applies mainImageResource as chosen above, or blanks the image when the tile is a
            // dummy.
            UpdateImageBasedOnDummy();
            try
            {
                // Rounded corners with a medium radius are used only when AppsPPUtils reports
                // support; an exception leaves the corner settings as they were.
                if (AppsPPUtils.Instance.IsRoundCornerSupport())
                {
                    imageCard.RoundCornerEnabled = true;
                    imageCard.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Medium;
                }
                else
                {
                    imageCard.RoundCornerEnabled = false;
                }
            }
            catch (global::System.Exception e)
            {
                VPATLogger.Error("Exception = " + e.Message);
            }
            // Relayouts the card after the title, size and corner changes.
            imageCard.UpdateLayout();
        }

        /// <summary>
        /// Disposes the child elements and drops the download manager; Destroy calls this before
        /// disposing the card that holds them.
        /// </summary>
        private void OnDestroy()
        {
            EraseUtil.DisposeAndEraseComponent(ref cardImage);
            EraseUtil.DisposeAndEraseComponent(ref appTitle);
            EraseUtil.DisposeAndEraseLayout(ref textBg);
            EraseUtil.DisposeAndEraseLayout(ref cardBg);
            // With the manager cleared, a late OnDownloadComplete skips GetPath and falls back to
            // imageURL.
            fSDownloadManager = null;
        }

        /// <summary>
        /// This method handles destroying of VPATGenreContentTile.
        /// </summary>
        public override void Destroy()
        {
            OnDestroy();
            // The root card is disposed only after its children, then the base class finishes
            // teardown.
            EraseUtil.DisposeAndEraseComponent(ref imageCard);
            base.Destroy();
        }

        /// <summary>
        /// This method returns DOXYGEN important related information.
        /// </summary>
        /// <returns>string.</returns>
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// This method updates cardImage's image based on isDummy.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            // isDummy is read after the base class has handled the dummy state.
            base.UpdateImageBasedOnDummy();
            if (cardImage != null)
            {
                if (isDummy)
                {
                    VPATLogger.Error("set resource null");
                    // An empty URL clears the image shown by a dummy tile.
                    cardImage.ResourceUrl = "";
                }
                else
                {
                    VPATLogger.Error("set resource URL");
                    cardImage.ResourceUrl = mainImageResource;
                }
            }
        }

        /// <summary>
        /// Class HorizontalCardPreset.
        /// </summary>
        public class HorizontalCardPreset : CardCustomPresetBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="HorizontalCardPreset" /> class.
            /// </summary>
            public HorizontalCardPreset()
            {
                // The base-class constructor runs first, so "1-2-1", "1-2-2" and "1-2-2-1" are
                // added to the tree before this "1-2" layout.
                Layout layoutCardBg = new Layout(LayoutTypes.FlexLayout)
                {
                    UnitSize = new UnitSize(VPATCommonDefine.GENRE_CATEGORY_TILE_W,
                     VPATCommonDefine.GENRE_CATEGORY_TILE_H),
                };
                // The center pivot is applied only when the shared value exists; parent origin and
                // pivot use are set either way.
                if (Position.PivotPointCenter != null)
                {
                    layoutCardBg.PivotPoint = Position.PivotPointCenter;
                }
                layoutCardBg.ParentOrigin = Position.ParentOriginCenter;
                layoutCardBg.PositionUsesPivotPoint = true;
                layoutCardBg.LayoutParam.Align = Aligns.MiddleCenter;
                // Two units of padding on the left and right, and two units between items, inside
                // the tile-sized flex layout.
                layoutCardBg.LayoutParam.Padding.Left = layoutCardBg.LayoutParam.Padding.Right = 2;
                layoutCardBg.LayoutParam.ItemGap = 2;
                AddToElementTree("1-2", layoutCardBg);
            }
        }

        /// <summary>
        /// Class CardCustomPresetBase.
        /// </summary>
        public class CardCustomPresetBase : CardPresetBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="CardCustomPresetBase" /> class.
            /// </summary>
            public CardCustomPresetBase()
            {
                // Image box for the icon, cropped around its center to fill its fixed size.
                ImageBox imageBoxCard = new ImageBox
                {
                    UnitSize = new UnitSize(VPATCommonDefine.GENRE_CATEGORY_IMAGE_W, VPATCommonDefine.GENRE_CATEGORY_IMAGE_H),
                    ScaleType = ImageBox.ScaleTypes.CenterCrop,
                };
                // The image is dimmed to 65 percent opacity while pressed and returns to full
                // opacity in the basic state.
                imageBoxCard.UpdateStateProperty(StateUtility.Pressed, "Opacity", 0.65f);
                imageBoxCard.UpdateStateProperty(StateUtility.Basic, "Opacity", 1.0f);
                AddToElementTree("1-2-1", imageBoxCard);

                Layout layoutTextBg = new Layout(LayoutTypes.FlexLayout)
                {
                    UnitSize = new UnitSize(VPATCommonDefine.GENRE_CATEGORY_TEXT_W, VPATCommonDefine.GENRE_CATEGORY_TEXT_H),
                };
                layoutTextBg.LayoutParam.Padding.Left = 0;
                layoutTextBg.LayoutParam.Padding.Right = 2;
                AddToElementTree("1-2-2", layoutTextBg);

                // Single-line title that ends in an ellipsis when it is longer than its box.
                TextBox textBoxTitle = new TextBox("C_TextBoxSingleLine_01")
                {
                    Text = "",
                    UnitSize = new UnitSize(VPATCommonDefine.GENRE_CATEGORY_TEXT_W, VPATCommonDefine.GENRE_CATEGORY_TEXT_H),
                    OverflowOption = TextBox.OverflowOptions.Ellipsize,
                    PointSize = Constant.T24,
                };
                textBoxTitle.ThemeColor["TextColor"].ColorPreset = VPATCommonDefine.TEXT_COLOR_PRESET_INFO_1100;
                textBoxTitle.TextWeight = VPATCommonDefine.FONT_TYPE_600;
                // This assignment replaces the one on the line above, so the literal weight is the
                // one in effect.
                textBoxTitle.TextWeight = "QuavilorOneUI_600";

                AddToElementTree("1-2-2-1", textBoxTitle);
            }
        }
    }
}
