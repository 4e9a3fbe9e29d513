/*
 * Keeps a cached flag for the TV's high-contrast accessibility setting and tells subscribers
 * whenever it changes. Initialize attaches this object to FSConfigAdapter as the listener for the
 * high-contrast key, then reads the current value once from vconf. After that, OnChange updates
 * the flag from each pushed value and raises OnHighContrastChanged. IsHighContrast initializes on
 * first use if needed, and Terminate detaches the listener so a later call sets everything up
 * again.
 */
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace QuickLaunch.Accessibility
{
    using Log = Tizen.Log;

    internal class AccessibilityManager : Singleton<AccessibilityManager>, IConfigIntListener
    {
        private const string APP_TAG = "QuickLaunchApp";
        /// <summary>
        /// Read directly only at initialization; later changes arrive through
        /// FSConfigAdapter.IntKey.AccessibilityHighContrast instead.
        /// </summary>
        private const string VCONF_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";
        /// <summary>
        /// Stays false until a successful read or a change notification sets it.
        /// </summary>
        private bool isHighConstrast = false;
        private bool isInitialized = false;

        /// <summary>
        /// launchCase defaults to false, and OnChange never passes it.
        /// </summary>
        public delegate void onHighContrastChanged(bool isHighContrast, bool launchCase = false);
        /// <summary>
        /// Starts with an empty handler, so the delegate is non-null even with no subscribers.
        /// </summary>
        public event onHighContrastChanged OnHighContrastChanged = (isHighContrast, launchCase) => { };

        public void Initialize()
        {
            Log.Info(APP_TAG, "Initialize");
            // Unregistering first means that repeated Initialize calls leave a single registration
            // of this listener rather than several.
            UnregisterCallback();
            RegisterCallback();
            GetIsHighContrast();
            // Set even when registration or the read failed, because those errors are only logged;
            // IsHighContrast will then not retry.
            isInitialized = true;
        }

        public void Terminate()
        {
            Log.Info(APP_TAG, "Terminate");
            UnregisterCallback();
            // Cleared so that the next IsHighContrast call registers and reads again.
            isInitialized = false;
        }

        public bool IsHighContrast()
        {
            if (!isInitialized)
            {
                Log.Info(APP_TAG, $"It't not initialized yet. Force to initialize");
                Initialize();
            }
            return isHighConstrast;
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            Log.Info(APP_TAG, $"OnChange [{VCONF_HIGHCONTRAST}] key : {key} / changedValue : {changedValue}");
            // Only 1 maps to true; 0, 2 or any other value gives false.
            isHighConstrast = (changedValue == 1) ? true : false;
            OnHighContrastChanged?.Invoke(isHighConstrast);
        }

        private void GetIsHighContrast()
        {
            try
            {
                int isHighContrast;
                Vconf.GetInt(VCONF_HIGHCONTRAST, out isHighContrast);
                Log.Info(APP_TAG, $"IsHighContrast : {isHighContrast}");
                isHighConstrast = (isHighContrast == 1) ? true : false;
            }
            catch (global::System.Exception e)
            {
                // On failure the cached flag keeps its previous value.
                Log.Error(APP_TAG, "Fail to get HighContrast Vconf : " + e.Message);
            }
        }

        private void RegisterCallback()
        {
            Log.Info(APP_TAG, $"RegisterCallback");
            try
            {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.AccessibilityHighContrast, this);
            }
            catch (global::System.Exception e)
            {
                // Swallowed, so Initialize continues with the vconf read even without change
                // notifications.
                Log.Error(APP_TAG, "Fail to register Vconf Callback. : " + e.Message);
            }
        }
        private void UnregisterCallback()
        {
            Log.Info(APP_TAG, $"RegisterCallback");
            try
            {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.AccessibilityHighContrast, this);
            }
            catch (global::System.Exception e)
            {
                Log.Error(APP_TAG, "Fail to unregister Vconf Callback. : " + e.Message);
            }
        }
    }
}
