// Stand-in for the content service's media types.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public enum ItemMediaType
    {
        ITEM_IMAGE,
        ITEM_VIDEO,
        ITEM_MUSIC,
        ITEM_TEXT,
        ITEM_360IMAGE,
        ITEMVR_VIDEO,
        Flickr,
        BROKEN_IMAGE,
        // Other names of the same types.
        Music = ITEM_MUSIC,
        Video = ITEM_VIDEO,
        Image = ITEM_IMAGE,
        IMAGE = ITEM_IMAGE,
        MUSIC = ITEM_MUSIC,
        VIDEO = ITEM_VIDEO,
    }
}
