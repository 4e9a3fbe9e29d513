// Stand-in for the UI kit's preset registry: preset names and the card preset types they build.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Flux.UIKit.ComponentEx
{
    public static class PresetManager
    {
        private static readonly Dictionary<string, Type> presets = new Dictionary<string, Type>();

        public static void RegisterPreset(string name, Type presetType)
        {
            presets[name] = presetType;
        }
    }
}
