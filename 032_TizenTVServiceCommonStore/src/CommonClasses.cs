using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System.DisplayRotator;
using Tizen.TV.UIFW.UIConfig;
using System;
using System.IO;
using System.Reflection;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Logger;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
	/// Common no used functions
	/// </summary>
    public class CommonNoUsedFunctions
    {
        /// <summary>
        /// To get locationid from ViewName
        /// </summary>
        /// <param name="viewName">View Name</param>
        /// <returns></returns>
        public static string GetBelongViewFromName(string viewName)
        {
            // Returns the text before the first '.'. "Main.List.Item" gives "Main", "Main" stays
            // "Main", and null or "" gives "".
            string belongView = "";

            if (viewName != null && viewName.Length > 0)
            {
                belongView = viewName;

                if (viewName.Contains("."))
                {
                    belongView = viewName.Substring(0, viewName.IndexOf('.'));
                }
            }

            AppsLogger.Log("belongView = " + belongView);
            return belongView;
        }

        /// <summary>
        /// To update Layout
        /// </summary>
        public static void CallUpdateLayout(Tizen.TV.FLUX.Component.Layout targetLayout, string layoutName)
        {
            AppsLogger.Log("CallUpdateLayout layoutName = " + layoutName);
            if (targetLayout != null)
            {
                targetLayout.UpdateLayout();
            }

            AppsLogger.Log($"CallUpdateLayout End");
        }

        /// <summary>
        /// Get attached view count
        /// </summary>
        /// <param name="layerComponent">the layer</param>
        /// <returns>the view count</returns>
        public static int GetAttachedViewCnt(Tizen.NUI.Layer layerComponent)
        {
            // Counts every view under the layer, not the layer itself. A layer with one view that
            // has two children gives 3.
            if (layerComponent == null)
            {
                return 0;
            }

            int sum = 0;
            uint count = layerComponent.GetChildCount();

            if (count == 0)
            {
                return sum;
            }

            // Children that come back null are skipped and add nothing.
            for (uint i = 0; i < count; i++)
            {
                Tizen.NUI.BaseComponents.View child = layerComponent.GetChildAt(i);

                if (child != null)
                {
                    sum += GetChildCnt(child);
                }
            }

            AppsLogger.Log("sum = " + sum.ToString());

            return sum;
        }

        /// <summary>
        /// Get all child count
        /// </summary>
        /// <param name="mView">the view</param>
        /// <returns>return child count</returns>
        public static int GetChildCnt(Tizen.NUI.BaseComponents.View mView)
        {
            AppsLogger.Log("");

            if (null == mView)
            {
                return 0;
            }

            // Starts at 1 so the view itself is counted along with all its descendants. The
            // recursion depth equals the tree depth.
            int sum = 1;
            uint count = mView.GetChildCount();

            if (count == 0)
            {
                return sum;
            }

            for (uint i = 0; i < count; i++)
            {
                Tizen.NUI.BaseComponents.View child = mView.GetChildAt(i);

                if (child != null)
                {
                    sum += GetChildCnt(child);
                }
            }

            AppsLogger.Log("sum = " + sum.ToString());

            return sum;
        }

        /// <summary>
        /// display all referenced assemblies
        /// </summary>
        public static void GetReferencedDllVersion()
        {              
            AppsLogger.Log("");

            // Reads the version from a file under ShareResPath. A missing file or missing version
            // throws, and nothing here catches it.
            string version1 = AssemblyName.GetAssemblyName((DeviceInfo.Instance.ShareResPath + "lib/netstandard2.0/Tizen.TV.Service.SAF.dll")).Version.ToString();
            AppsLogger.Log("version1 : " + version1);

            string version2 = Assembly.GetAssembly(typeof(Tizen.TV.Service.Flux.SAF.ViewInfo)).GetName().Version.ToString();
            AppsLogger.Log("version2 : " + version2);

            var assembly3 = Assembly.GetExecutingAssembly();
            foreach (var assembly in assembly3.GetReferencedAssemblies())
            {
                AppsLogger.Log("version3:" + assembly.FullName);
            }
        }

        /// <summary>
        /// Remove folder and its files or remove files
        /// </summary>
        /// <param name="path">input path</param>
        public static void RemoveFolderFiles(string path)
        {
            AppsLogger.Log("path = " + path);
            try
            {
                // A missing path does nothing. Files are deleted at every level, but the folder
                // and its subfolders themselves are kept.
                if (Directory.Exists(path))
                {
                    AppsLogger.Log("Path exist, Delete inside files.");

                    DirectoryInfo directoryInfo = new DirectoryInfo(path);
                    foreach (FileSystemInfo deleteinfo in directoryInfo.GetFileSystemInfos())
                    {
                        if (deleteinfo is DirectoryInfo)
                        {
                            AppsLogger.Log("i.FullName = " + deleteinfo.FullName);
                            RemoveFolderFiles(deleteinfo.FullName);
                        }
                        else
                        {
                            File.Delete(deleteinfo.FullName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The first failure stops the walk, so files after it stay in place.
                AppsLogger.Log("RemoveFolderFiles Exception. " + ex.Message);
            }
        }

        /// <summary>
        /// Get apps local package name.
        /// </summary>
        public static void GetAppsPackageName()
        {
            var localAssembly = Assembly.GetEntryAssembly();
            string localName = localAssembly.GetName().Name;

            AppsLogger.Log("Local name: " + localName);
        }

        /// <summary>
        /// Return AppsPackage install path
        /// </summary>
        /// <returns>return commonstore install path</returns>
        public static string GetAppInstallPath()
        {
            string entryDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            AppsLogger.Log("entry dir = " + entryDir);

            // A null directory is returned as null.
            if (null != entryDir)
            {
                //Need drop contain path, only need app path.
                int index = entryDir.IndexOf("bin");

                if (index == -1)
                {
                    // Fallback used when the entry directory contains no "bin".
                    entryDir = "/usr/apps/com.quavilor.tv.store/";
                }
                else
                {
                    entryDir = entryDir.Substring(0, index);
                }
            }

            AppsLogger.Log("install path = " + entryDir);

            return entryDir;
        }
    }


    /// <summary>
    /// Resource Manager
    /// </summary>
    /// <example Architecture>
    /// We are now referencing two kinds of resources as below. (Lots of codes refer image path than sound path, 
    /// so function name only contains the word 'Image' for the time being.)
    ///  - app image : /opt/usr/apps/{package-id}/shared/image/
    ///  - common image : /usr/share/resources/image/
    /// </example>
    public class ResourceManager
    {
        /// <summary>
        /// Get App image path
        /// </summary>
        /// <returns>app image path</returns>
        public static string GetImagePath()
        {
            // Ends with a slash, so callers append a bare file name.
            return ("/opt/usr/apps/com.quavilor.tv.store/" + "shared/images/1080/");
        }

        /// <summary>
        /// Get App image path
        /// </summary>
        /// <param name="partialPath">sub path</param>
        /// <returns>app image path</returns>
        public static string GetImagePath(string partialPath)
        {
            // partialPath is appended as given, with no separator added or removed.
            return ("/opt/usr/apps/com.quavilor.tv.store/" + "shared/images/1080/" + partialPath);
        }

        /// <summary>
        /// Get Common image path
        /// </summary>
        /// <param name="partialPath">file name</param>
        /// <returns>image path</returns>
        public static string GetCommonImagePath(string partialPath)
        {
            return ("/usr/share/resources/image/" + partialPath);
        }

        /// <summary>
        /// Get data of common resource folder
        /// </summary>
        /// <param name="name">name of data</param>
        /// <returns>path of the data</returns>
        public static string GetCommonResourcePath(string name)
        {
            AppsLogger.Log($"GetCommonResourcePath name = {name}");

            string resourcePath = "";
            // Always asks for the LARGE size variant.
            resourcePath = ResourceUtility.GetCommonResourcePath(name, ResourceUtility.ResourceSizes.LARGE);

            AppsLogger.Log($"GetCommonResourcePath resourcePath = {resourcePath}");

            return resourcePath;
        }
    }


    /// <summary>
    /// MainRoot View for App
    /// </summary>
    public class MainRoot : RootLayout
    {
        /// <summary>
        /// DisplayRotator instance.
        /// </summary>
        private Tizen.TV.System.DisplayRotator.DisplayRotator dispRot = new Tizen.TV.System.DisplayRotator.DisplayRotator();

        /// <summary>
        /// Angle Changed Flag
        /// </summary>
        public bool bAngleChanged;

        /// <summary>
        /// Angle Data
        /// </summary>
        public RootLayout.AngleChangeEventArgs AngleData;

        /// <summary>
        /// Current Focus Index
        /// </summary>
        public int CurrentFocusListIndex { get; set; }

        /// <summary>
        /// Construct
        /// </summary>
        public MainRoot() : base(Window.Instance.GetDefaultLayer())
        {
            // The root is placed on the window's default layer.
            AppsLogger.Log("Create Main Root View");

            //  Set the default root name
            this.Name = "Base.RootLayout";
            this.BackgroundColor = Tizen.NUI.Color.Transparent;

            //  handle change angle event
            this.AngleChangeEventHandler += RootLayoutAngleChange;

            //  handle Resource Ready
            this.ResourcesLoaded += OnResourceReady;

            this.LayoutParam.ItemGap = 0;
            AppsLogger.Log($"UnitSize.Width:{this.UnitSize.Width},UnitSize.Height:{this.UnitSize.Height}");
            AppsLogger.Log($"UnitSizeWidth:{this.UnitSizeWidth},UnitSizeHeight:{this.UnitSizeHeight}");
            // The unit size must be stored before GetRotatorStatus, which reads Multi_SCREEN_W.
            OSDDefines.Multi_SCREEN_W = this.UnitSize.Width;
            OSDDefines.Multi_SCREEN_H = this.UnitSize.Height;
            GetRotatorStatus();

            AppsLogger.Log("Create Main Root End");
        }

        /// <summary>
        /// function to call when Node Resource is ready
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event arguments.</param>
        private void OnResourceReady(object sender, EventArgs e)
        {
            AppsLogger.Log($"Main BG veiw ready! ");
        }

        /// <summary>
        /// Get Current Rotator Status
        /// Different Orientation, CanvasNode need changed!
        /// </summary>
        private void GetRotatorStatus()
        {
            AppsLogger.Log("GetRotatorStatus ! Status: " + dispRot.Status.ToString()
                + ", Orientation: " + dispRot.Orientation.ToString());

            // Width 135 sets IsSeroMode to true and 240 sets it to false. Any other width leaves
            // the previous value unchanged.
            if (OSDDefines.Multi_SCREEN_W == 135)
            {
                DeviceInfo.Instance.IsSeroMode = true;
            }
            else if (OSDDefines.Multi_SCREEN_W == 240)
            {
                DeviceInfo.Instance.IsSeroMode = false;
            }
            AppsLogger.Log("DeviceInfo.Instance.IsSeroMode = " + DeviceInfo.Instance.IsSeroMode.ToString());
        }

        /// <summary>
        /// Check current screen is Portrait or not.
        /// </summary>
        private static void CheckPortrait()
        {
            // Starts as false. Portrait in either direction sets true, and so does landscape when
            // the window is at most 1080 wide.
            DeviceInfo.Instance.IsSeroMode = false;
            Window.WindowOrientation orientation = Window.Instance.GetCurrentOrientation();
            AppsLogger.Log("orientation = " + orientation.ToString());

            if (orientation == Window.WindowOrientation.Portrait ||
                orientation == Window.WindowOrientation.PortraitInverse)
            {
                DeviceInfo.Instance.IsSeroMode = true;
            }
            else if (orientation == Window.WindowOrientation.Landscape ||
                orientation == Window.WindowOrientation.LandscapeInverse)
            {
                Size2D screenSize = Window.Instance.Size;

                if (screenSize != null && screenSize.Width <= 1080)
                {
                    //Normal-Landscape/Peri-Landscape/Peri-Landscape-Zoom
                    DeviceInfo.Instance.IsSeroMode = true;
                }
            }

            AppsLogger.Log("DeviceInfo.Instance.IsSeroMode = " + DeviceInfo.Instance.IsSeroMode.ToString());
        }

        /// <summary>
        /// Root Activity Angle Change
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="data">data</param>
        private void RootLayoutAngleChange(object sender, RootLayout.AngleChangeEventArgs data)
        {
            AppsLogger.Log("RootLayoutAngleChange! ");

            AppsLogger.Log("RootLayoutAngleChange! data.Angle =" + data.Angle.ToString());
            AppsLogger.Log("RootLayoutAngleChange! data.RotatedUnitSize.Width =" + data.RotatedUnitSize.Width.ToString());
            AppsLogger.Log("RootLayoutAngleChange! data.RotatedUnitSize.Height =" + data.RotatedUnitSize.Height.ToString());

            // Order matters. The global size is updated before GetRotatorStatus reads it, and
            // AngleData is set before the event fires. That way handlers of EVENT_ROTATION_CHANGED
            // see the new size, IsSeroMode and AngleData.
            OSDDefines.Multi_SCREEN_W = data.RotatedUnitSize.Width;
            OSDDefines.Multi_SCREEN_H = data.RotatedUnitSize.Height;
            // Nothing in this class resets the flag.
            bAngleChanged = true;
            GetRotatorStatus();
            AngleData = data;

            //  to call update layout
            EventMediator.Trigger("EVENT_ROTATION_CHANGED", data);
        }

        /// <summary>
        /// Check angle changed flag
        /// </summary>
        /// <returns>return angle changed</returns>
        public bool CheckAngleChange()
        {
            AppsLogger.Log($"CheckAngleChange bAngleChanged = {bAngleChanged}");

            // Because the flag is never cleared here, every later call runs UpdateLayout again.
            if (bAngleChanged)
            {
                this.UpdateLayout();
                AppsLogger.Log("Angle already Changed, need UpdateLayout!! ");
            }

            return bAngleChanged;
        }
    }
}
