// Stand-in for the TV UI framework's text size constants (the number is the point size) and theme names.
namespace Tizen.TV.FLUX.Component
{
    public static class Constant
    {
        public const int T16 = 16;
        public const int T20 = 20;
        public const int T24 = 24;
        public const int T28 = 28;
        public const int T32 = 32;
        public const int T44 = 44;
        public const int T52 = 52;
        public const int T40 = 40;
        public const int T36 = 36;
        public const int T60 = 60;
        public const int UnitSize16 = 16;
        public const int UnitSize240 = 240;

        public static class TextWeight
        {
            public const string W400 = "QuavilorOneUI_400";
        }

        public static class TextChip
        {
            public const string T170 = "T170";
        }

        public static class BackgroundPreset
        {
            public const string P270 = "P270";
        }
    }
}
