/*
 * Gathers display and platform facts once and exposes them as a lazily created shared instance.
 * InitializeSync runs the steps in a fixed order. It probes the drag-and-drop version by
 * reflection, reads the window size and reorders it to match the current orientation, and picks
 * the device type from FMS keys. It then derives a per-type scale and scaled dimensions, and reads
 * the host-mode and RF tuner flags. Initialize runs the same work on a thread-pool task.
 * Separately, the class checks for update marker files and reads the device name from vconf.
 */
using MultiControlApp.ExternEvent;
using MultiControlApp.SYSTEM;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.System;
using Tizen.TV.System;

namespace MultiControlApp.Common
{
    internal class DeviceProfile
    {
        private const string deviceTypeKey = "http://tizen.org/system/device_type";
        /// <summary>
        /// Path prefix only: a package name is appended to it to form the full marker-file path
        /// that IsSesUpdating checks.
        /// </summary>
        private const string sesUpdating = "/home/owner/apps_rw/com.quavilor.tizen.quavilor-service-manager/shared/data/ses_updating.";
        private const string pkgMcfAgent = "com.quavilor.tizen.mcf-agent";
        private const string pkgQuavilorCloud = "com.quavilor.tizen.quavilor-cloud";
        /// <summary>
        /// The vconf key read by GetLocalDeviceName.
        /// </summary>
        private const string VCONF_KET_DEVICE_NAME = "db/menu/network/devicename/tv_name";

        private static DeviceProfile _instance;
        public static DeviceProfile Instance
        {
            get
            {
                // Created on first access and reused afterwards; the constructor only zeroes the
                // screen size.
                if (_instance == null)
                    _instance = new DeviceProfile();
                return _instance;
            }
        }

        public DeviceType MyDeviceType { get; private set; }
        public int ScreenWidth { get; private set; }
        public int ScreenHeight { get; private set; }

        /// <summary>
        /// Stays 1 until SetDeviceScale runs, and remains 1 for any device type the switch there
        /// does not list.
        /// </summary>
        public float MyScale { get; private set; } = 1f;
        /// <summary>
        /// Stays 1 unless CheckDragAndDropVersion finds a PerformDrop method that takes at least
        /// one parameter.
        /// </summary>
        public int DragAndDropVersion { get; private set; } = 1;

        public bool IsHostModeActivated { get; private set; } // Host mode 키트를 통해 받아온 Host mode REF INPUT 지원 여부
        internal bool IsRemovableRfTunerSupported { get; private set; }
        internal bool IsThisProjector { get; private set; }

        /// <summary>
        /// Screen size multiplied by MyScale and truncated to int; filled by
        /// Set_VD_Specific_dimensions.
        /// </summary>
        public int VD_Specific_Width;
        public int VD_Specific_Height;

        /// <summary>
        /// Makes both Initialize and InitializeSync return at once after the first full run.
        /// </summary>
        private bool initialized = false;

        public DeviceProfile()
        {
            ScreenWidth = 0;
            ScreenHeight = 0;
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, so properties may still hold their
        /// defaults for a while after it returns.
        /// </summary>
        public async void Initialize()
        {
            if (initialized) return;
            // The lambda returns a Task, so Task.Run waits on that inner task; the await resumes
            // only after InitializeSync has returned.
            await Task.Run(() =>
            {
                InitializeSync();
                return Task.CompletedTask;
            });

            Logger.Debug("done");
        }

        /// <summary>
        /// Order matters: SetDeviceType must precede SetDeviceScale, and Set_VD_Specific_dimensions
        /// needs both the final screen size and the scale.
        /// </summary>
        public void InitializeSync()
        {
            if (initialized) return;
            CheckDragAndDropVersion();
            UpdateScreenSize();

            //NUI는 초기화가 완료되기 전에, 디바이스 관련 정보(WindowSize) 수집하면, 
            //      디바이스 방향(portrait, landscape)반대로 뜨는 문제가 있다.
            // Debug Logs shows incorrect Window Size, randomly for (VD) after rebooting the TV
            if (ExternEvent.EventNotifier.Instance.Proxy.GetOrientationState() == OrientationState.Landscape)
            {
                // Landscape keeps the larger side as width; for example, a window reported as
                // 1080x1920 becomes ScreenWidth 1920 and ScreenHeight 1080.
                var width = GetLandScapeWidth();
                var height = GetLandScapeHeight();
                ScreenWidth = width;
                ScreenHeight = height;
            }
            else
            {
                // Portrait is the mirror case: the larger side goes to the height, so 1920x1080
                // becomes width 1080 and height 1920.
                var height = GetLandScapeWidth();
                var width = GetLandScapeHeight();
                ScreenHeight = height;
                ScreenWidth = width;
            }
            Logger.Debug($"w {ScreenWidth}, h {ScreenHeight}");

            SetDeviceType();
            Logger.Info($"Device Type : {MyDeviceType}");
            initialized = true;

            SetDeviceScale();
            Set_VD_Specific_dimensions();

            // Host mode 키트를 통해 REF_OUTPUT 지원여부 받아오기
            IsHostModeActivated = FMSKeyManager.GetHostModeSupported();
            IsRemovableRfTunerSupported = FMSKeyManager.GetRemovableRfTunerSupported();

            Logger.Debug("done");
        }

        /// <summary>
        /// Checks the marker for the MCF agent package first, then for the cloud package; either
        /// file existing yields true.
        /// </summary>
        public bool IsSesUpdating()
        {
            string checkSesUpdatingFile = sesUpdating + pkgMcfAgent;    // MCF 업데이트, TSG 설치 전
            if (IsSesUpdatingPkg(checkSesUpdatingFile))
            {
                return true;
            }

            checkSesUpdatingFile = sesUpdating + pkgQuavilorCloud;       // 서버 onPlugin delay 추가.
            if (IsSesUpdatingPkg(checkSesUpdatingFile))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any exception raised while checking is logged and treated as the file being absent.
        /// </summary>
        private bool IsSesUpdatingPkg(string checkPkg) {
            try
            {
                Logger.Info("check : " + checkPkg);
                bool isSesUpdatingPkg = File.Exists(checkPkg);
                if (isSesUpdatingPkg)
                {
                    Logger.Info($"EXIST!!!!!!");
                }
                else
                {
                    Logger.Info($"NOTHTING!!!!!!");
                }

                return isSesUpdatingPkg;
            }
            catch (Exception e)
            {
                Logger.Error(e.Message + " " + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Raw window size, which may not match the current orientation; InitializeSync reorders it
        /// right after this call.
        /// </summary>
        public void UpdateScreenSize()
        {
            var size = Window.Instance.WindowSize;
            ScreenWidth = size.Width;
            ScreenHeight = size.Height;
        }

        public void UpdateScreenLandscapeSize()
        {
            // Swaps without a temporary: with w=1080 and h=1920, h becomes 3000, w becomes
            // 3000-1080=1920, and h becomes 3000-1920=1080.
            if (ScreenWidth < ScreenHeight)
            {
                ScreenHeight += ScreenWidth;
                ScreenWidth = ScreenHeight - ScreenWidth;
                ScreenHeight -= ScreenWidth;
            }

            Logger.Info($"w{ScreenWidth} h{ScreenHeight}");
        }

        public void UpdateScreenPortraitSize()
        {
            // Same add/subtract swap as UpdateScreenLandscapeSize, applied when width is the
            // larger side, so height ends up as the larger one.
            if (ScreenHeight < ScreenWidth)
            {
                ScreenHeight += ScreenWidth;
                ScreenWidth = ScreenHeight - ScreenWidth;
                ScreenHeight -= ScreenWidth;
            }

            Logger.Info($"w{ScreenWidth} h{ScreenHeight}");
        }

        public int GetLandScapeWidth()
        {
            // Larger side regardless of how width and height are currently stored.
            return Math.Max(ScreenWidth, ScreenHeight);
        }

        public int GetLandScapeHeight()
        {
            return Math.Min( ScreenWidth, ScreenHeight);
        }

        /// <summary>
        /// Must run after SetDeviceType, because the scale is chosen from MyDeviceType.
        /// </summary>
        private void SetDeviceScale()
        {
            switch (MyDeviceType)
            {
                case DeviceType.DEVICE_TYPE_MONITOR:
                    MyScale = 1.8f;
                    break;

                case DeviceType.DEVICE_TYPE_TV:
                    MyScale = 2.2f;
                    break;

                case DeviceType.DEVICE_TYPE_PROJECTOR:
                    MyScale = 2.4f;
                    break;
            }

            Logger.Info($"type : {MyDeviceType.ToString()}, scale : {MyScale}");
        }

        public void Set_VD_Specific_dimensions()
        {
            // Truncates toward zero; for example, a TV at 1920x1080 with scale 2.2 gives
            // 4224x2376.
            VD_Specific_Width = (int)(ScreenWidth * MyScale);
            VD_Specific_Height = (int)(ScreenHeight * MyScale);
        }

        /// <summary>
        /// Loads the framework assembly from a fixed path and looks for a type named KVMService
        /// with a PerformDrop method. The version becomes 2 only if that method takes at least one
        /// parameter; a parameterless PerformDrop, a missing type, or a load exception leaves it at
        /// 1.
        /// </summary>
        private void CheckDragAndDropVersion()
        {
            try {
                var assem = Assembly.LoadFile("/usr/share/dotnet.tizen/framework/Tizen.NUI.WindowSystem.dll");
    
                var types = assem.GetTypes();
    
                foreach (var t in types) {
                    if("KVMService".Equals(t.Name)) {
    
                        var methods = t.GetMethods();
    
                        foreach (var m in methods) {
                            if("PerformDrop".Equals(m.Name)) {
                                var parameters = m.GetParameters();
                                foreach (var p in parameters) {
                                    Logger.Info($"Parameter Type:{p.ParameterType}, Parameter Name:{p.Name}");
                                    Logger.Info($"Method Name:{m.Name}, DragAndDropVersion V2");
                                    // The return inside the parameter loop means the loop body
                                    // runs at most once; the first parameter decides the result.
                                    DragAndDropVersion = 2;
                                    return;
                                }
                            }
                        }
                    }
                }
                // Reached only when no qualifying PerformDrop was found.
                Logger.Info($"DragAndDropVersion V{DragAndDropVersion}");
            }
            catch(Exception e) {
                Logger.Info($"Error: {e.Message}");
            }
        }
        /// <summary>
        /// The projector key takes precedence. Otherwise product type 1 means monitor and any other
        /// value means TV, and a TV is reclassified as a monitor when the smart-monitor key is set.
        /// </summary>
        private void SetDeviceType()
        {
            if (FMSKeyManager.GetIsThisProjector())
            {
                MyDeviceType = DeviceType.DEVICE_TYPE_PROJECTOR;
            }
            else
            {
                var profile = string.Empty;
                // The system-info device type is only logged and does not affect the result.
                SystemInfo.TryGetValue<string>(deviceTypeKey, out profile);
                var type = FMSKeyManager.GetProductType();
                var isSmartMonitor = FMSKeyManager.GetIsThisSmartMonitor();
                Logger.Debug($"{profile}, {type}, {isSmartMonitor}");
                MyDeviceType = type switch
                {
                    1 => DeviceType.DEVICE_TYPE_MONITOR,
                    _ => DeviceType.DEVICE_TYPE_TV
                };

                if (MyDeviceType.Equals(DeviceType.DEVICE_TYPE_TV) && isSmartMonitor)
                {
                    MyDeviceType = DeviceType.DEVICE_TYPE_MONITOR;
                    Logger.Debug("change as Monitor");
                }
            }
        }

        /// <summary>
        /// Returns the vconf device name, or an empty string if reading it throws.
        /// </summary>
        public string GetLocalDeviceName()
        {

            try
            {
                var result = Vconf.GetString(VCONF_KET_DEVICE_NAME);
                return result;
            }
            catch(Exception e)
            {
                Logger.Error($"Exception: {e.Message}");
                return string.Empty;
            }
        }
    }
}
