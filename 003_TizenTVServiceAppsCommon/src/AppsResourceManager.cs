using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.AppsCommon
{
	public class AppsResourceManager
	{
		// get Path example is :"/opt/usr/apps/com.quavilor.tv.store/shared/images/1080/"
		public static string GetImagePath()
		{
			// Always points at the fixed 1080 folder and ends with '/'.
			return "/opt/usr/apps/com.quavilor.tv.store/shared/images/1080/";
		}

		// get Path example is "/opt/usr/apps/com.quavilor.tv.store/shared/images/1080/" + partial path
		public static string GetImagePath(string partialPath)
		{
			// partialPath is appended as is, so it should be relative, for example "icon.png"
			// rather than "/icon.png".
			return "/opt/usr/apps/com.quavilor.tv.store/shared/images/1080/" + partialPath;
		}

		// get common resource image path , example is "/usr/share/resources/image/" + partialPath
		public static string GetCommonImagePath(string partialPath)
		{
			return "/usr/share/resources/image/" + partialPath;
		}

		/// <summary>
		/// ResourceUtility is tizen provide resource util , sample :
		/// /usr/apps/theme/res/images/common/multi/dd.png
		/// /usr/apps/theme/res/images/common/vertical/dd.png
		/// /usr/apps/theme/res/images/common/widescreen/dd.png
		/// would use GetCommonResourecPath(dd.png ) return /usr/apps/theme/res/images/common/widescreen/dd.png
		///
		/// Notice: all resource should in : /usr/apps/theme/res/images/,because it is that authority in resource managerment profile
		/// </summary>
		// get common resource path , example parameter is "search.png" , return "/usr/apps/theme/res/images/common/multi/dd.png"
		public static string GetCommonResourcePath(string name)
		{
			AppsCommonLogger.Error("GetCommonResourcePath name = " + name);

			string resourcePath = "";
			// Always asks for the 1920x1080 variant, whatever the other sizes available.
			resourcePath = ResourceUtility.GetCommonResourcePath(name, ResourceUtility.ResourceSizes.eSIZE_1920x1080); // 1920x1080,1280x720,960x540
			AppsCommonLogger.Error("GetCommonResourcePath resourcePath = " + resourcePath);

			return resourcePath;
		}

	}
}
