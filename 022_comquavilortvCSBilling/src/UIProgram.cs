/*
 * Exposes the CommonView UIProgram singleton in this namespace through the IUIProgram interface,
 * and its private constructor prevents instances of this wrapper.
 */
using com.quavilor.tv.CSBilling.CommonView;

namespace com.quavilor.tv.CSBilling
{
    public sealed class UIProgram
    {
        private UIProgram()
        {
        }
        private static readonly IUIProgram instance = com.quavilor.tv.CSBilling.CommonView.UIProgram.Instance;

        public static IUIProgram Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
