/*
 * Extends the common card with a nested extension object of preview options: dim state, icon
 * animation frames, loading spinner settings and icon fitting. The constructor always creates the
 * extension, sets the type tag to SettingPreview, and turns animation off on Tizen Lite.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting;

public sealed class ResourcePreview : ResourceCommon
{
    public sealed class PreviewExtention
    {
        public bool dim { get; set; } = false;
        public bool animation_support { get; set; } = true;

        public int focused_icon_animation_count { get; set; } = 30;
        public int focused_icon_animation_start_index { get; set; } = 0;
        /// <summary>
        /// Default range 0 to 29 covers exactly the default count of 30 frames.
        /// </summary>
        public int focused_icon_animation_end_index { get; set; } = 29;

        public int unfocused_icon_index { get; set; } = 0;

        public bool flag_loading { get; set; } = false;
        public string loading_icon { get; set; } = string.Empty;
        public int loading_icon_animation_count { get; set; } = 36;
        public bool icon_fit { get; set; } = true;
    }

    public ResourcePreview()
    {
        extension = new PreviewExtention();
        if (FSSystemProperty.IsTizenLite)
        {
            extension.animation_support = false;
        }
        type = "SettingPreview";
    }

    public PreviewExtention extension { get; set; }
}
