// Stand-in for NUI's Animation base and its end actions.
namespace Tizen.NUI
{
    public class Animation : BaseHandle
    {
        public enum EndActions
        {
            Cancel,
            Discard,
            StopFinal,
        }

        public enum States
        {
            Stopped,
            Playing,
            Paused,
        }

        public virtual States State => States.Stopped;
    }
}
