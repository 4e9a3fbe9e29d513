// Stand-in for the CoBA service library's blur capture of the screen behind the home: nothing is drawn here.
namespace Tizen.TV.Service.CoBA.Common
{
    public class BlurCapture
    {
        public static BlurCapture Instance { get; } = new BlurCapture();

        public void Initialize()
        {
        }
    }
}
