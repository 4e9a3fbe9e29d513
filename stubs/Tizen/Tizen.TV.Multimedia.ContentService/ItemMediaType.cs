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
        Music,
        Video,
        Image,
        Flickr,
        BROKEN_IMAGE,
        IMAGE,
        MUSIC,
        VIDEO,
    }
}
