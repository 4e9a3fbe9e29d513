// Stand-in for the TV UI framework's loading indicator with up to two lines of text.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Loading : Component
    {
        public Loading(string preset = "C_Loading_01")
        {
            Preset = preset;
        }

        public enum IndicatorSizeType
        {
// Stand-in for the TV UI framework's loading indicator: a view in the tree, nothing spins.
namespace Tizen.TV.FLUX.Component
{
    public class Loading : ComponentBase
    {
        public enum IndicatorSizeType
        {
            MiniSmallMedium,
            Small,
            Medium,
            Large,
        }

        public IndicatorSizeType IndicatorSize { get; set; }
        public string Text1 { get; set; } = "";
        public string Text2 { get; set; } = "";

        internal override string TreeText => Text1;
        public Loading(string preset = "C_Loading_01")
        {
            Preset = preset;
        }

        public IndicatorSizeType IndicatorSize { get; set; }
    }
}
