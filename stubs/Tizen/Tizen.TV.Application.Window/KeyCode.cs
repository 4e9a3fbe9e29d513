// Stand-in for the platform's key code table.
namespace Tizen.TV.Application.Window
{
    public class KeyCode
    {
        private static readonly KeyCode instance = new KeyCode();

        public static KeyCode Instance() => instance;
    }
}
