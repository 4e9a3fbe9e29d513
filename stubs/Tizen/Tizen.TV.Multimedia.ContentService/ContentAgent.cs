// Stand-in for the content service's agent: no media source is attached here, so a list request finds no items.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public class ContentAgent
    {
        public int ItemCount { get; private set; }

        public ErrorCode RequestList(GeneralParam param, ContentCallback callback, IntPtr userData)
        {
            ItemCount = 0;
            return ErrorCode.ERROR_NOT_CONNECTED;
        }

        public void Disconnect()
        {
            ItemCount = 0;
        }

        public void SetPageStyle(PageParam param)
        {
        }

        public void MoveToIndex(int index)
        {
        }

        public void GetItemValue(string key, ref string value)
        {
        }

        public void GetItemValue(string key, ref int value)
        {
        }

        public void GetItemValue(string key, ref ulong value)
        {
        }
    }
}
