/*
 * Contract to run the program, exit it, and reply to the calling app with a state and data.
 */
namespace com.quavilor.tv.CSBilling
{
    public interface IUIProgram
    {
        void RunProgram(string[] args);

        void ExitProgram();

        void ReplyToCPApp(int state, string returnData);
    }
}
