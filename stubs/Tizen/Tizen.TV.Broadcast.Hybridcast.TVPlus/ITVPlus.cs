// Stand-in for the hybrid broadcast TV Plus interface.
namespace Tizen.TV.Broadcast.Hybridcast.TVPlus
{
    public interface ITVPlus
    {
        bool GetFreesiaVersion(ref string version);
        bool SetDeepLink(string deepLink);
        bool CheckTVPlusRatingLock();
    }
}
