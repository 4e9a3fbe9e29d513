// Stand-in for NUI's Animation constants.
namespace Tizen.NUI
{
    public class Animation
    {
        public enum EndActions
        {
            Cancel,
            Discard,
            StopFinal,
        }
    }
}
