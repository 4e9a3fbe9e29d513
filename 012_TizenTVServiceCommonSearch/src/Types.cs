namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>Kinds shared by the models.</summary>
    public static class Types
    {
        /// <summary>The shape of a thumbnail: wide (16:9), square (1:1) or tall (2:3).</summary>
        public enum ImageRatio
        {
            TYPE_16_9,
            TYPE_1_1,
            TYPE_2_3,
        }
    }
}
