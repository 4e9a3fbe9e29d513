// Stand-in for the TV application framework's app context extension: the UI type an app has set, kept per process.
using System.Collections.Generic;

namespace Tizen.TV.Application
{
    public static class AppContextExtension
    {
        private static readonly Dictionary<string, UIType> types = new Dictionary<string, UIType>();
        private static UIType current = UIType.NotSet;

        public static void SetUIType(UIType type)
        {
            current = type;
        }

        public static UIType GetUITypeByApplicationId(this string appId)
        {
            return current;
        }
    }
}
