// Stand-in for the platform's virtual keyboard device: each injected key is written to the log
// ("VIRTUALKEY").
namespace Tizen.TV.Application.Window
{
    public class VirtualKey
    {
        public VirtualKey(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void Send(uint code, ActionType action)
        {
            Log.Write("I", "VIRTUALKEY", "key " + code + " " + action);
        }
    }
}
