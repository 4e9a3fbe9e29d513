/*
 * Read access to TV and account status for billing, such as device ID, country, language, sign-in
 * status and display modes.
 */
namespace com.quavilor.tv.CSBilling.Core.Interfaces
{
    public interface ITVStatusGetter
    {
        bool IsOOBEMode { get; }

        bool IsFrameTV { get; }

        /// <summary>
        /// The only member here with a setter; every other member is read-only.
        /// </summary>
        string DebugCountry
        {
            set;
            get;
        }

        bool IsHighContrast { get; }

        bool IsLiteDevice { get; }

        bool IsEnlarge { get; }

        string GetDuid();

        string GetAToken();

        string GetCountrycode();

        string GetSSOGUID();

        string GetLanguage();

        int GetInfolinkServerType();

        int GetDisclaimerAgree();

        int GetSSOLoginStatus();

        string GetSSOAccount();

        string GetSSOAccountImagePath();

        string GetZipCode();

        bool IsStagingInfolinkServerType();

        bool IsProductionInfolinkServerType();
    }
}
