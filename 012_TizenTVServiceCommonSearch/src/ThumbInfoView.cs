using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The info area under a focused thumbnail: the item's title on the first line and its
    /// subtitles on the second. One instance moves between the lists' info layouts.
    /// </summary>
    internal class ThumbInfoView
    {
        public enum InfoViewType
        {
            NORMAL,
            PARTIAL,
            TOAST,
        }

        public static ThumbInfoView Instance { get; } = new ThumbInfoView();

        private Layout infoLayout;
        private TextBox firstLine;
        private TextBox secondLine;
        private InfoViewType type = InfoViewType.NORMAL;

        private ThumbInfoView()
        {
        }

        public void ShowInfoView(InfoViewType viewType, Layout layout, BaseModel data = null)
        {
            type = viewType;
            if (infoLayout != layout || firstLine == null || firstLine.Disposed)
            {
                DestroyInfoView();
                infoLayout = layout;
                firstLine = new TextBox("C_TextBoxSingleLine_01") { Name = "info_title" };
                secondLine = new TextBox("C_TextBoxSingleLine_01") { Name = "info_subtitle" };
                infoLayout?.Add(firstLine);
                infoLayout?.Add(secondLine);
            }
            UpdateInfo(data);
            infoLayout?.Show();
        }

        /// <summary>Shows the model's title and its non-empty subtitles joined by " · "; null clears both lines.</summary>
        public void UpdateInfo(BaseModel data)
        {
            if (firstLine == null)
            {
                return;
            }
            firstLine.Text = data?.title ?? "";
            string second = "";
            if (data?.addtext != null)
            {
                foreach (string text in data.addtext)
                {
                    if (string.IsNullOrEmpty(text)) continue;
                    second += (second.Length > 0 ? " · " : "") + text;
                }
            }
            secondLine.Text = second;
        }

        /// <summary>The second line's width in grid units, one unit a character.</summary>
        public int GetSecondLineWidth()
        {
            return secondLine?.Text?.Length ?? 0;
        }

        public void HideInfoView()
        {
            infoLayout?.Hide();
        }

        public void DestroyInfoView()
        {
            firstLine?.Unparent();
            firstLine?.Dispose();
            secondLine?.Unparent();
            secondLine?.Dispose();
            firstLine = null;
            secondLine = null;
            infoLayout = null;
        }
    }
}
