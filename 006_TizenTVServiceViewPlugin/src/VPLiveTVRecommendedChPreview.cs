/*
 * Live TV recommended-channel preview built on the home image-and-text view. It adds special title
 * handling for entities whose extension marks them playable. For such entries UpdateView swaps
 * title and subtitle, shows the swapped title and keeps the subtitle transparent. The focus
 * handlers then fade the subtitle in on focus and out on unfocus. IsDVRContents is the shared
 * state that links UpdateView, the focus handlers and NeedDealWithTitle. It is recomputed on every
 * Create and Update.
 */
using Tizen.NUI.BaseComponents;
using System.IO;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.System.Boost;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.UIFW.UIConfig;
using BPI = Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This ViewPlugin is used to display Recommended channel in LiveTV.
    /// LiveTVRecommendedChPreview is the Subclass of VPAdvancedImageView.
    /// @Required Item : focused_icon, unfosuced_icon
    /// @Extension :  isLock, dim
    /// extension :  is_playable,  is_progress, display_from, display_until, display_current
    /// </summary>
    /// @ingroup LiveTVDefaultPage
    /// @ingroup EdenView
    internal class VPLiveTVRecommendedChPreview : VPHomeImageTextView
    {
        public static readonly string CLASS_ID = "LiveTVRecommendedChPreview";

        public static readonly string DOXYGEN = "This ViewPlugin is used to display Recommended channel in LiveTV. " +
                                                         "LiveTVRecommendedChPreview is the Subclass of VPAdvancedImageView.\n" +
                                                          "@Required Item : focused_icon, unfosuced_icon\n" +
                                                          "@Extension : isLock, dim " +
                                                          "extension : is_playable, is_progress, display_from, display_until, display_current";

        private class LiveTVDefaultPreviewExtension
        {
            public string is_playable { set; get; }
        }

        /// <summary>
        /// Set by UpdateView and read by the focus handlers and NeedDealWithTitle.
        /// </summary>
        private bool IsDVRContents = false;

        public VPLiveTVRecommendedChPreview(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPLiveTVRecommendedChPreview(parent, CLASS_ID, instanceId);
        }
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC("Create: %s1 - %s2", ClassID, InstanceID);

            base.Create(myView, entity);
            UpdateView(entity);
        }
        private void UpdateView(Entity entity)
        {
            // The work runs inside a CheckTime scope labelled "UpdateView", which is disposed when
            // the block ends.
            using (var ct = new CheckTime("UpdateView"))
            {
                UIData uiData = GetUIData(entity);
                HomeExtension extensionItem = GetHomeExtension(entity);

                // Only the exact string "1" turns the flag on. A null extension, a null
                // is_playable or any other value turns it off, so the flag never stays true from
                // an earlier update.
                if (extensionItem?.is_playable == "1")
                {
                    IsDVRContents = true;
                }
                else
                {
                    IsDVRContents = false;
                }

                if (IsDVRContents)
                {
                    // exception case only for set title and subtitle
                    FSLogger.InfoC("IsDVRContents:%s1 - Swap title and Subtitle to show episode as title", IsDVRContents ? "T" : "F");

                    // The title and subtitle are swapped. For example, with title "News" and
                    // subtitle "Episode 3", imageTitle becomes "Episode 3" and imageSubtitle
                    // becomes "News". A null value becomes an empty string.
                    imageTitle = uiData.subtitle ?? string.Empty;
                    imageSubtitle = uiData.title ?? string.Empty;

                    // A title or subtitle that is empty or only whitespace is written as an empty
                    // text.
                    if (!string.IsNullOrWhiteSpace(imageTitle))
                    {
                        textTile.MainText = imageTitle;
                    }
                    else
                    {
                        textTile.MainText = "";
                    }

                    if (!string.IsNullOrWhiteSpace(imageSubtitle))
                    {
                        textTile.SubText1 = imageSubtitle;
                    }
                    else
                    {
                        textTile.SubText1 = "";
                    }

                    // The text tile is shown only when the swapped title is non-empty. Otherwise
                    // its visibility is left as it was.
                    if (!string.IsNullOrEmpty(imageTitle))
                    {
                        textTile.Show();
                    }

                    // The main text starts fully visible and the subtitle starts transparent. The
                    // subtitle only appears through the fade in OnFocused.
                    if (textTile.GetElement("MainText") is TextBox mainTextBox)
                    {
                        mainTextBox.Opacity = 1;
                    }
                    if (textTile.GetElement("SubText1") is TextBox subTextBox)
                    {
                        subTextBox.Opacity = 0;
                    }
                }
            }
        }
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);

            base.OnFocused(notifyEvent);

            // Runs after base.OnFocused. For playable entries with a subtitle, it restarts the
            // subtitle animation to fade SubText1 to full opacity.
            if (IsDVRContents)
            {
                if (!string.IsNullOrEmpty(imageSubtitle))
                {
                    subtitleAni.Clear();
                    subtitleAni.AnimateTo(textTile.GetElement("SubText1"), "Opacity", 1);
                    subtitleAni.Play();
                }
            }
        }
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);

            base.OnUnfocused(selected, notifyEvent);

            if (IsDVRContents)
            {
                // After the base unfocus handling, the tile is shown again and the main text is
                // faded back to full opacity. This only happens when the swapped title is
                // non-empty.
                if (!string.IsNullOrEmpty(imageTitle))
                {
                    textTile.Show();

                    titleAni.Clear();
                    titleAni.AnimateTo(textTile.GetElement("MainText"), "Opacity", 1);
                    titleAni.Play();
                }

                if (!string.IsNullOrEmpty(imageSubtitle))
                {
                    // The subtitle is faded back to transparent, which restores the state that
                    // UpdateView sets up.
                    subtitleAni.Clear();
                    subtitleAni.AnimateTo(textTile.GetElement("SubText1"), "Opacity", 0);
                    subtitleAni.Play();
                }
            }
        }

        protected override bool NeedDealWithTitle()
        {
            // Returns false for playable entries, because UpdateView writes the swapped title
            // texts itself. Returns true for all other entries.
            return !IsDVRContents;
        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);

            // base.Update runs first, so the title and subtitle written by UpdateView for playable
            // entries are the last ones set in this call.
            base.Update(entity);
            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

    }
}
