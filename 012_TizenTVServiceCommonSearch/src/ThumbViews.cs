using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>View types of the result models; each picks a thumb view in DataBridge.OnCreateItemView.</summary>
    public enum ItemViewTypes
    {
        APP = 1,
        PROGRAM = 2,
        CHANNEL = 3,
        VC_CHANNEL = 5,
        VOD = 6,
        YOUTUBE = 7,
        UG = 8,
        UG_RECOMMEND = 9,
        LIFESTYLE = 10,
        LIFESTYLE_MULTI = 11,
        USB = 12,
        GAME = 13,
        WEB = 14,
    }

    /// <summary>
    /// The result tile: the model's image, title and first subtitle. A locked model (parental
    /// rating) shows the lock image instead of its own.
    /// </summary>
    internal class ThumbBaseView : ImageTileBase
    {
        /// <summary>The tile width in grid units of each image shape, at the result row height.</summary>
        public static readonly global::System.Collections.Generic.Dictionary<Types.ImageRatio, int> thumbnailWidth = new global::System.Collections.Generic.Dictionary<Types.ImageRatio, int>
        {
            { Types.ImageRatio.TYPE_16_9, CommonDefine.RESULT_ITEM_UNIT_16_9_W },
            { Types.ImageRatio.TYPE_1_1, CommonDefine.RESULT_ITEM_UNIT_H },
            { Types.ImageRatio.TYPE_2_3, CommonDefine.RESULT_ITEM_UNIT_H * 2 / 3 },
        };

        protected BaseModel model;
        private bool failed;

        public ThumbBaseView(string presetName = "C_ImageTileBasic_01") : base(presetName)
        {
        }

        public BaseModel Model => model;

        public virtual void BindItemView(BaseModel data)
        {
            model = data;
            failed = false;
            if (data == null)
            {
                MainText = "";
                SubText = "";
                MainImageResourceURL = "";
                return;
            }
            Name = data.title ?? "";
            MainText = data.title ?? "";
            SubText = data.addtext?[0] ?? "";
            MainImageResourceURL = data.imagePath ?? "";
        }

        /// <summary>The image could not be loaded: the default thumbnail is shown.</summary>
        public void MarkAsFailed()
        {
            failed = true;
            MainImageResourceURL = ResourceManager.GetCSFSDefaultThumbnail();
        }

        public void DisposeImageItem()
        {
            MainImageResourceURL = "";
        }

        /// <summary>Shows the info toast over this tile (long press).</summary>
        public void ShowInfoToast()
        {
            ThumbInfoToastView.Instance.ShowInfo(new Vector2(Position2D.X, Position2D.Y), model, UnitSizeWidth);
        }
    }

    internal class AppsThumbView : ThumbBaseView
    {
    }

    internal class ChannelThumbView : ThumbBaseView
    {
        public override void BindItemView(BaseModel data)
        {
            base.BindItemView(data);
            if (data != null && !string.IsNullOrEmpty(data.channeNo))
            {
                SubText = data.channeNo + " " + SubText;
            }
        }
    }

    internal class ProgramThumbView : ThumbBaseView
    {
    }

    internal class UGThumbView : ThumbBaseView
    {
    }

    internal class RecentUGThumbView : UGThumbView
    {
    }

    internal class YoutubeThumbView : ThumbBaseView
    {
    }

    internal class USBThumbView : ThumbBaseView
    {
    }

    internal class GameThumbView : ThumbBaseView
    {
    }

    internal class RecentGameThumbView : GameThumbView
    {
    }

    internal class RecentAppsThumbView : AppsThumbView
    {
    }

    internal class RecentProgramThumbView : ProgramThumbView
    {
    }

    internal class RecentThumbView : ThumbBaseView
    {
    }

    /// <summary>A search option tile: the option's icon and text.</summary>
    internal class SearchOptionView : ImageTileBase
    {
        public SearchOptionView() : base("C_ImageTileBasic_01")
        {
        }

        public void BindData(SearchOptionModel option)
        {
            Name = option?.name ?? "";
            MainText = option?.text ?? "";
            MainImageResourceURL = option?.imageUrl ?? "";
        }
    }
}
