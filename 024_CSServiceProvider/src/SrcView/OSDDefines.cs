using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

namespace CSServiceProvider.SrcView
{
    /// <summary>
    /// This class has some define UI sizes.
    /// </summary>
    public static class OSDDefines
    {
      
        /// <summary>
        /// IME entry height
        /// </summary>
        public static readonly int IME_ENTRY_H = 18;

        /// <summary>
        /// IME entry background layout width 
        /// </summary>
        public static readonly int Entry_BgLayout_W = 181;

        /// <summary>
        /// IME entry background layout for minimum width 
        /// </summary>
        public static readonly int Entry_BgLayout_W_MIN = 131;

        /// <summary>
        /// IME entry background layout height 
        /// </summary>
        public static readonly int Entry_BgLayout_H = 17;

        /// <summary>
        /// IME entry background contents width 
        /// </summary>
        public static readonly int Entry_BgContent_W = 124;

        /// <summary>
        /// IME entry background contents for minimum width 
        /// </summary>
        public static readonly int Entry_BgContent_W_MIN = 80;

        /// <summary>
        /// IME entry text width
        /// </summary>
        public static readonly int INPUTFIELD_W = 115;

        /// <summary>
        /// IME entry text for minimum width
        /// </summary>
        public static readonly int INPUTFIELD_W_MIN = 71;

        /// <summary>
        /// IME entry text height
        /// </summary>
        public static readonly int INPUTFIELD_H = 6;

        /// <summary>
        /// IME entry background left progress layout width 
        /// </summary>
        public static readonly int Entry_BgLPLayout_W = 33;

        /// <summary>
        /// IME entry background left progress layout width for minimum width 
        /// </summary>
        public static readonly int Entry_BgLPLayout_W_MIN = 30;

        /// <summary>
        /// IME entry background right progress layout width 
        /// </summary>
        public static readonly int Entry_BgRPLayout_W = 24;

        /// <summary>
        /// IME entry background right progress layout width for minimum width 
        /// </summary>
        public static readonly int Entry_BgRPLayout_W_MIN = 21;

        /// <summary>
        /// IME entry characters counter width
        /// </summary>
        public static readonly int Entry_Count_W = 9;

        /// <summary>
        /// IME entry characters counter height
        /// </summary>
        public static readonly int Entry_Count_H = 5;

        //font
        /// <summary>
        /// Text font famaliy
        /// </summary>
        public static readonly string TEXT_FONTFAMILY_ONE400 = "QuavilorOneUI_400";
    }
}
