// Stand-in for the TV UI framework's key names as the renderer reports them.
namespace Tizen.TV.FLUX
{
    public static class DALIKeyDefaultMapper
    {
        public const string Up = "Up";
        public const string Down = "Down";
        public const string Left = "Left";
        public const string Right = "Right";
        public const string Return = "Return";
        public const string XF86Back = "XF86Back";
    }
}
