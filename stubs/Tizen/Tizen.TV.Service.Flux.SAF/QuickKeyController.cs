// Stand-in for the SAF quick-key controller: keys a page does not use go to the TV's quick keys,
// written to standard error.
namespace Tizen.TV.Service.Flux.SAF
{
    public static class QuickKeyController
    {
        public static void Init()
        {
        }

        /// <summary>Always consumes the key.</summary>
        public static bool ProcessKey(string keyName, uint time)
        {
            global::System.Console.Error.WriteLine("QUICKKEY: " + keyName);
            return true;
        }
    }
}
