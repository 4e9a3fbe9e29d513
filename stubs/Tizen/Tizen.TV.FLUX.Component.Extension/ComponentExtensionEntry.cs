// Stand-in for the TV UI framework's extension components' setup.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    public static class ComponentExtensionEntry
    {
        public static void Initialize()
        {
        }
    }
}
