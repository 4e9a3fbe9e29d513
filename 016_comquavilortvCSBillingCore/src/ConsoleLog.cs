/*
 * Declares a delegate type for event handlers taking one object argument.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public delegate void _EventHandler(object o);
}
