/*
 * Carries one navigation request: source and target view IDs, two untyped parameters, and stack
 * and clear levels that default to 1 and 0.
 */
namespace com.quavilor.tv.CSBilling
{
    public class NavigateInfo
    {
        public NavigateInfo()
        {
            StackLevel = 1;
            ClearLevel = 0;
            FromViewID = "";
            ToViewID = "";
            Parameter1 = null;
            Parameter2 = null;
        }

        public int StackLevel { get; set; }
        public int ClearLevel { get; set; }
        public string FromViewID { get; set; }
        public string ToViewID { get; set; }
        public object? Parameter1 { get; set; }
        public object? Parameter2 { get; set; }
    }
}
