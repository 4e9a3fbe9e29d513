// Stand-in for the TV UI framework's text overflow options (the values a text box's OverflowOption takes).
namespace Tizen.TV.FLUX.Component
{
    public static class TextOverflowOption
    {
        public const int Line = 1;
        public const int Ellipsis = 2;
        public const int AutoScroll = 4;
        public const int Fade = 5;
    }

    public static class TextOverflowOptions
    {
        public const int Ellipsis = TextOverflowOption.Ellipsis;
    }
}
