/*
 * Create must run first: it stores a new MainManager on the GetInstance object, and the static
 * MainManager property returns null until then.
 */
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.Main
{
    class MainFactory : Singleton<MainFactory>
    {
        IMainManager mainManager;

        public MainFactory()
        {
        }

        public void Create()
        {
            mainManager = new MainManager();
        }

        public static IMainManager MainManager
        {
            get
            {
                return GetInstance().mainManager;
            }
        }
    }
}
