/*
 * Registers the view plugins this library offers with the ViewPluginVersionManager that the host
 * passes in. GetViewPlugin calls AddViewPlugin once per plugin with its class ID, documentation
 * string and Alloc delegate. AddViewPlugin wraps the delegate in a ViewPluginAgent stamped with
 * the bundle-wide version and adds it to the manager. Every agent gets the same version number, so
 * one constant describes the whole set. A failed add is only logged, and registration goes on with
 * the next plugin.
 */
using Tizen.TV.Service.CoBA.Common;

using static Tizen.TV.Service.ViewPlugin.Page.CurrentState;

namespace Tizen.TV.Service.ViewPlugin {

    /// <summary>
    /// Factory class which instantiate all ViewPlugin and it's version
    /// </summary>
    public sealed class Factory : IViewPluginFactory {
        /// <summary>
        /// Provide map of this version between Deden application and ViewPluginSet libraries
        /// </summary>
        /// <param name="vvm">ViewPluginVersionManager object returned from the ViewPluginSet.so</param>
        /// <returns> Always return true</returns>
        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {
            FSLogger.DebugC("Add Full Edenview ViewPlugin");

            // Each call passes one plugin class's own CLASS_ID, DOXYGEN and Alloc, so the ID the
            // host looks up leads to the allocator of that same class. The calls run in the fixed
            // order written here, one Add per ID.
            AddViewPlugin(ref vvm, VPLauncherImageView.CLASS_ID, VPLauncherImageView.DOXYGEN, VPLauncherImageView.Alloc);
            AddViewPlugin(ref vvm, VPLauncherContentView.CLASS_ID, VPLauncherContentView.DOXYGEN, VPLauncherContentView.Alloc);
            AddViewPlugin(ref vvm, VPSystemEditView.CLASS_ID, VPSystemEditView.DOXYGEN, VPSystemEditView.Alloc);
            AddViewPlugin(ref vvm, VPSetupPreview.CLASS_ID, VPSetupPreview.DOXYGEN, VPSetupPreview.Alloc);
            AddViewPlugin(ref vvm, VPTopBannerImageView.CLASS_ID, VPTopBannerImageView.DOXYGEN, VPTopBannerImageView.Alloc);
            AddViewPlugin(ref vvm, VPHomeImageTextView.CLASS_ID, VPHomeImageTextView.DOXYGEN, VPHomeImageTextView.Alloc);
            AddViewPlugin(ref vvm, VPHomeImageTitleView.CLASS_ID, VPHomeImageTitleView.DOXYGEN, VPHomeImageTitleView.Alloc);
            AddViewPlugin(ref vvm, VPHomeImageView.CLASS_ID, VPHomeImageView.DOXYGEN, VPHomeImageView.Alloc);
            AddViewPlugin(ref vvm, VPHomeInternetImageView.CLASS_ID, 
                VPHomeInternetImageView.DOXYGEN, VPHomeInternetImageView.Alloc);
            AddViewPlugin(ref vvm, VPLiveTVRecommendedChPreview.CLASS_ID,
                VPLiveTVRecommendedChPreview.DOXYGEN, VPLiveTVRecommendedChPreview.Alloc);
            AddViewPlugin(ref vvm, VPLauncherIconTitleView.CLASS_ID, 
                VPLauncherIconTitleView.DOXYGEN, VPLauncherIconTitleView.Alloc);
            AddViewPlugin(ref vvm, VPHomeSettingIconView.CLASS_ID, VPHomeSettingIconView.DOXYGEN, VPHomeSettingIconView.Alloc);
            // MediaOptionPreview is registered under a literal ID but reuses
            // VPHomeSettingIconView's documentation string and Alloc. Asking for this ID therefore
            // creates the same view type as VPHomeSettingIconView.CLASS_ID.
            AddViewPlugin(ref vvm, "MediaOptionPreview", VPHomeSettingIconView.DOXYGEN, VPHomeSettingIconView.Alloc);
            AddViewPlugin(ref vvm, VPHomeRoundRectIconView.CLASS_ID, 
                VPHomeRoundRectIconView.DOXYGEN, VPHomeRoundRectIconView.Alloc);
            AddViewPlugin(ref vvm, VPHomeSourceIconView.CLASS_ID, VPHomeSourceIconView.DOXYGEN, VPHomeSourceIconView.Alloc);
            AddViewPlugin(ref vvm, VPLauncherIconView.CLASS_ID, VPLauncherIconView.DOXYGEN, VPLauncherIconView.Alloc);
            AddViewPlugin(ref vvm, VPHomeLiveTVDefaultChView.CLASS_ID, 
                VPHomeLiveTVDefaultChView.DOXYGEN, VPHomeLiveTVDefaultChView.Alloc);
            AddViewPlugin(ref vvm, VPHomeFunctionIconView.CLASS_ID, 
                VPHomeFunctionIconView.DOXYGEN, VPHomeFunctionIconView.Alloc);
            AddViewPlugin(ref vvm, VPButtonView.CLASS_ID, VPButtonView.DOXYGEN, VPButtonView.Alloc);
            AddViewPlugin(ref vvm, VPLauncherEditView.CLASS_ID, VPLauncherEditView.DOXYGEN, VPLauncherEditView.Alloc);
            AddViewPlugin(ref vvm, VPLauncherADView.CLASS_ID, VPLauncherADView.DOXYGEN, VPLauncherADView.Alloc);
            AddViewPlugin(ref vvm, VPPreferenceSetupView.CLASS_ID, VPPreferenceSetupView.DOXYGEN, VPPreferenceSetupView.Alloc);
            AddViewPlugin(ref vvm, VPOnNowSetupView.CLASS_ID, VPOnNowSetupView.DOXYGEN, VPOnNowSetupView.Alloc);
            AddViewPlugin(ref vvm, VPHomeBookMarkView.CLASS_ID, VPHomeBookMarkView.DOXYGEN, VPHomeBookMarkView.Alloc);
            AddViewPlugin(ref vvm, VPLauncherMovableView.CLASS_ID, VPLauncherMovableView.DOXYGEN, VPLauncherMovableView.Alloc);
            AddViewPlugin(ref vvm, VPHomeVideoView.CLASS_ID, VPHomeVideoView.DOXYGEN, VPHomeVideoView.Alloc);
            AddViewPlugin(ref vvm, VPHomeVideoRecentView.CLASS_ID, VPHomeVideoRecentView.DOXYGEN, VPHomeVideoRecentView.Alloc);
            AddViewPlugin(ref vvm, VPTopBannerSetupView.CLASS_ID, VPTopBannerSetupView.DOXYGEN, VPTopBannerSetupView.Alloc);
            AddViewPlugin(ref vvm, VPMenuTopPreview.CLASS_ID, VPMenuTopPreview.DOXYGEN, VPMenuTopPreview.Alloc);
            AddViewPlugin(ref vvm, VPTabview.CLASS_ID, VPTabview.DOXYGEN, VPTabview.Alloc);
            AddViewPlugin(ref vvm, VPVirtualScreenView.CLASS_ID, VPVirtualScreenView.DOXYGEN, VPVirtualScreenView.Alloc);
            AddViewPlugin(ref vvm, VPTopBannerAccountView.CLASS_ID, 
                VPTopBannerAccountView.DOXYGEN, VPTopBannerAccountView.Alloc);
            AddViewPlugin(ref vvm, VPLauncherAccountMessageView.CLASS_ID, 
                VPLauncherAccountMessageView.DOXYGEN, VPLauncherAccountMessageView.Alloc);
            // A new plugin needs its own AddViewPlugin call in this list, because nothing else in
            // this class finds plugin types.
            AddViewPlugin(ref vvm, VPTopBannerImmersiveView.CLASS_ID, 
                VPTopBannerImmersiveView.DOXYGEN, VPTopBannerImmersiveView.Alloc);

            // Returned unconditionally, even when one or more adds failed and were only logged.
            return true;
        }

        /// <summary>
        /// Checks out whether your registration ViewPlugin for ViewPluginVersionManager
        /// </summary>
        /// <param name="vvm">The ViewPluginVersionManager object returned from the ViewPluginSet.so</param>
        /// <param name="classID"> The ClassID of your adding ViewPlugin</param>
        /// <param name="doxygen"> The Doxygen of your adding ViewPlugin</param>
        /// <param name="function"> The delegate handler of your ViewPlugin's Alloc method</param>
        /// <returns>Always return void</returns>
        private void AddViewPlugin(ref ViewPluginVersionManager vvm, string classID, string doxygen, DelegateFork function)
        {
            // Every ViewPluginAgent gets the static version field, so each plugin from this
            // factory reports the same number. A false result from Add is handled only by the
            // error log that follows. The method neither throws nor returns a status of its own.
            if(false == vvm.Add(classID, new ViewPluginAgent(function, version), doxygen))
            {
                // Logging is the only response to a failed add: the plugin stays unregistered and
                // GetViewPlugin continues with the next call.
                FSLogger.ErrorC("Add %s1 failed", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, classID);
            }

            FSLogger.ErrorC("Add :%s1, version :%d1 Pass", version, 9999999L, 9999999L, 9999999L, 9999999L, classID);
        }

        /// <summary>
        /// This version of the ViewPlugin bundle.
        /// Use to provide same version between Deden and VewPlugin libarary.
        ///
        /// Increase version when you add, delete or modify any ViewPlugins.
        /// </summary>
        static readonly int version = 101;
    }
}
