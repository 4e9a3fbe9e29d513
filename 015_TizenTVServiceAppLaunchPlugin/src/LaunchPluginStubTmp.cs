namespace Tizen.TV.Service.AppLaunchPlugin { static class LaunchDefines {} static class LaunchPluginDefines { public enum PopupType { NONE, PinPopup, CSFUpdatePopup, COUNT } public enum LaunchType { eEmpty } } static class LaunchPluginLogger { public static void Log(string m){} public static void E(string m){} public static void I(string m){} } }
namespace Tizen.TV.Service.SAFAPI { class X {} }
