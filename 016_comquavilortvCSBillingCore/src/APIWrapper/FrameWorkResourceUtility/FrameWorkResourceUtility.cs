/*
 * Passes resource lookups straight to the platform UI configuration. A file path is resolved from
 * a package name and a file name, and a color is looked up by chip name in the shared color chip
 * table.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;


using IFrameWorkResourceUtility = com.quavilor.tv.CSBilling.Core.Interfaces.IFrameWorkResourceUtility;

namespace com.quavilor.tv.CSBilling.Core.APIWrapper.FrameWorkResourceUtility
{
    public class FrameWorkResourceUtility : IFrameWorkResourceUtility
    {
        public string GetResourcePath(string resourcePackageName, string resourceFileName)
        {
            return ResourceUtility.GetResourcePath(resourcePackageName, resourceFileName);
        }

        public Color GetColorFromColorChipTable(string colorChipName)
        {
            return ColorChipTable.Instance.GetColor(colorChipName);
        }
    }
}
