/*
 * Exposes one shared RouterModel instance, created by the static initializer.
 */
namespace com.quavilor.tv.CSBilling.Core.src.OneMain.Models
{
    public class RouterModel
    {
        private static readonly RouterModel instance = new RouterModel();
        public static RouterModel Instance { get => instance; }
    }
}
