/*
 * Creates one UIRouter the first time Instance is read, then returns that same IUIRouter on every
 * later read.
 */
using com.quavilor.tv.CSBilling.CommonView;

namespace com.quavilor.tv.CSBilling
{
    public class Router
    {
        private static IUIRouter instance;

        private Router() { }

        public static IUIRouter Instance
        {
            get
            {
                instance ??= new UIRouter();
                return instance;
            }
        }
    }
}
