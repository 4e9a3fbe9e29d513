/*
 * Declares an empty internal class with no fields or methods.
 */
namespace MultiControlApp.Data
{
    class MouseEvent
    {
    }
}
