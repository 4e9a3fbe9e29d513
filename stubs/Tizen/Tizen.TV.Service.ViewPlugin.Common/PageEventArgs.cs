// Stand-in for the view-plug-in framework's page events: what changed in the page model or its view models.
using System;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class PageEventArgs : EventArgs
    {
        public enum PageEventType
        {
            Activated, ActivatedInvalidDataLoaded, ActivatedWithoutData, Added, CancelMoveRequest, ChangeDataList,
            Insert, InsertGroup, InsertTile, ModelChanged, MoveCancelled, MoveFinish, MoveStart, MoveTo, PageShown,
            Refresh, Remove, RemoveGroup, RemoveTile, Reset, ResetAll, ResetByNavi, SmartHubReady, Update, UpdateGroup,
            UpdateTile, WindowCreated
        }

        public PageEventType Type { get; }

        public PageEventArgs(PageEventType type)
        {
            Type = type;
        }

        public override string ToString() => Type.ToString();
    }
}
