namespace com.quavilor.tv.NudgeService
{
    /// <summary>
    /// One benefit of signing in, as StartPage lists it: a header and its description.
    /// </summary>
    class BenefitMsg
    {
        public string header;
        public string description;

        public BenefitMsg(string header, string description)
        {
            this.header = header;
            this.description = description;
        }
    }
}
