// Stand-in for the TV's context-aware service (CAF), over the stand-in host's DeviceStore: the
// current broadcast programme is "caf/current_program" (JSON), a hint list
// "db/context-aware-service/hintlist"; an item written back is a device-value write
// ("caf/selected_item").
namespace Tizen.TV.ContextAware
{
    public interface IContextAwareAPI
    {
        bool InitializeService();
        bool IntializeService();
        void FinalizeService();
        int ReadCurrentBroadcastProgram(string request, out string program);
        string ReadHintList(string caller, string context);
        int WriteSelectedItem(string item);
    }

    public class ContextAwareAPI : IContextAwareAPI
    {
        private static readonly ContextAwareAPI instance = new ContextAwareAPI();

        public static IContextAwareAPI GetInstance() => instance;

        public bool InitializeService() => true;

        public bool IntializeService() => InitializeService();

        public void FinalizeService()
        {
        }

        public int ReadCurrentBroadcastProgram(string request, out string program)
        {
            program = DeviceStore.GetString("caf/current_program");
            return 0;
        }

        public string ReadHintList(string caller, string context) => DeviceStore.GetString("db/context-aware-service/hintlist");

        public int WriteSelectedItem(string item)
        {
            DeviceStore.Set("caf/selected_item", item);
            return 0;
        }
    }
}
