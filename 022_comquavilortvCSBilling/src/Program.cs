/*
 * Entry point that logs startup, then passes arguments to UIProgram.Instance.RunProgram.
 */
namespace com.quavilor.tv.CSBilling
{
    class Program
    {
        static void Main(string[] args)
        {
            BillingLogger.Info("Main: ");
            UIProgram.Instance.RunProgram(args);
        }
    }
}
