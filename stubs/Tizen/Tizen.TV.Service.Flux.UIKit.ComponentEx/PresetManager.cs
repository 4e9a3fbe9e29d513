// Stand-in for the UI kit's preset registry: preset names and the card preset types they build.
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Flux.UIKit.ComponentEx
{
    public static class PresetManager
    {
        private static readonly Dictionary<string, Type> presets = new Dictionary<string, Type>();

        public static void RegisterPreset(string name, Type presetType)
        {
            presets[name] = presetType;
        }

        /// <summary>Builds the registered preset's element tree into the card; an unknown name adds nothing.</summary>
        internal static void Build(ComponentBase card, string name)
        {
            if (name != null && presets.TryGetValue(name, out Type type) && Activator.CreateInstance(type) is CardPresetBase preset)
            {
                preset.BuildTree();
                card.Add(preset);
            }
        }
    }
}
