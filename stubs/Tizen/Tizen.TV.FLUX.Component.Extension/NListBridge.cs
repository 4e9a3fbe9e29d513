// Stand-in for the TV UI framework's NList adapter base.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    public abstract class NListBridge : Bridge
    {
        /// <summary>Asked for the look of the divider after a group.</summary>
        public virtual void GetGroupDividerProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
        }

        /// <summary>Told that the list moved an item of a group from one index to another.</summary>
        public virtual void OnItemMoved(int groupIndex, int fromIndex, int toIndex)
        {
        }
    }
}
