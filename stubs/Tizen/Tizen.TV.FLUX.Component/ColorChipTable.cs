// Stand-in for the TV UI framework's color chip table: the custom table a program loads.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ColorChipTable
    {
        public static ColorChipTable Instance { get; } = new ColorChipTable();

        public string CustomTable { get; private set; }

        public void UpdateColorChipTable(string path)
        {
            CustomTable = path;
        }
    }
}
