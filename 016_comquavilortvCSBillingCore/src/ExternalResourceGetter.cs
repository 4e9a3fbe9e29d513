/*
 * Looks up two Frame TV OOBE images that belong to the "wizard-api" package, through the framework
 * resource utility. Both getters throw unless the TV is a Frame TV in OOBE mode, and also throw if
 * the resolved file does not exist, so callers must catch. IsOOBEOfFrameTV reads the current flags
 * on every call. The parameterless constructor uses the real status singleton and wrappers; the
 * other accepts interfaces so tests can substitute them.
 */
using com.quavilor.tv.CSBilling.Core.Interfaces;
using System;

namespace com.quavilor.tv.CSBilling.Core {
  public class ExternalResourceGetter {
    private ITVStatusGetter tvStatusGetter;
    private IFrameWorkResourceUtility resourceUtility;
    private ISystemIOFileUtility systemIOFileUtility;
    private bool IsOOBEOfFrameTV {
      get {
        return tvStatusGetter.IsFrameTV && tvStatusGetter.IsOOBEMode;
      }
    }

    private readonly String oobeResourcePkgName = "wizard-api";

    public ExternalResourceGetter() {
      tvStatusGetter = TVStatusGetter.Instance;
      resourceUtility = new APIWrapper.FrameWorkResourceUtility.FrameWorkResourceUtility();
      systemIOFileUtility = new APIWrapper.SystemIOFileUtility.SystemIOFileUtility();
    }

    public ExternalResourceGetter(ITVStatusGetter tvStatusGetter, IFrameWorkResourceUtility resourceUtility, ISystemIOFileUtility systemIOFileUtility) {
      this.tvStatusGetter = tvStatusGetter;
      this.resourceUtility = resourceUtility;
      this.systemIOFileUtility = systemIOFileUtility;
    }

    /// <summary>
    /// The mode check comes first, so no path is resolved outside Frame OOBE mode. The exception
    /// message carries both flags to show which one failed.
    /// </summary>
    public string GetFrameTVBackgroundImage() {
      if (!IsOOBEOfFrameTV) {
        throw new Exception($"IsFrameTV [{tvStatusGetter.IsFrameTV}], IsOOBEMOde [{tvStatusGetter.IsOOBEMode}]");
      }

      String fileName = "frame_oobe_bg.png";
      String fullPath = resourceUtility.GetResourcePath(oobeResourcePkgName, fileName);

      if (!systemIOFileUtility.IsFileExist(fullPath)) {
        throw new Exception("[" + fullPath + "] file is not exsit");
      }
      return fullPath;
    }

    public String GetFrameTVBackgroundShadowImage() {
      if (!IsOOBEOfFrameTV) {
        throw new Exception($"IsFrameTV [{tvStatusGetter.IsFrameTV}], IsOOBEMOde [{tvStatusGetter.IsOOBEMode}]");
      }

      String fileName = "oobe_edgeshadow.9.png";
      String fullPath = resourceUtility.GetResourcePath(oobeResourcePkgName, fileName);

      if (!systemIOFileUtility.IsFileExist(fullPath)) {
        throw new Exception("[" + fullPath + "] file is not exsit");
      }

      return fullPath;
    }
  }
}
