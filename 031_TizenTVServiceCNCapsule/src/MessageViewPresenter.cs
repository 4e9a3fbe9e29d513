/*
 * Picks the text to show: the iFlytek chat message for the QnA domain, unless GetDomain returns
 * "fake_domain"; otherwise DataManager's general message.
 */
namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Container for MessageView.
    /// </summary>
    internal class MessageViewPresenter
    {
        public static readonly MessageViewPresenter Instance = new MessageViewPresenter();

        public string GetMessage()
        {
            // qa -> iflytek
            if(DataManager.Instance.strDomainName == Strings.DOMAIN_NAME_QNA && DataManager.Instance.GetDomain() != "fake_domain")
            {
                return DataManager.Instance.GetIflyTekChatMessage();
            } else {
                return DataManager.Instance.GetMessage();
            }
        }
    }
}
