namespace CSServiceProvider.Model
{
    /// <summary>
    /// The server requests, one bit each, so ApiRequest can mark several as running; InvalidType
    /// is none.
    /// </summary>
    [System.Flags]
    public enum ServerApiType
    {
        InvalidType = 0,
        Configuration = 1,
        Lineups_AllLocations = 2,
        Lineups_Zipcode = 4,
        RegionList = 8
    }

    /// <summary>
    /// How the provider set-up asks for the location: none, by zip code, from a list, or not at all.
    /// </summary>
    public enum PnpMode
    {
        PNP_LOC_NONE,
        PNP_LOC_MODE1,
        PNP_LOC_MODE2,
        PNP_LOC_MODE3
    }
}
