namespace CSServiceProvider.Model
{
    /// <summary>
    /// The server request an ApiRequest call makes; InvalidType until one is sent.
    /// </summary>
    public enum ServerApiType
    {
        InvalidType = -1,
        Configuration,
        Lineups_AllLocations,
        Lineups_Zipcode,
        RegionList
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
