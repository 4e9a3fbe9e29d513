/*
 * Names the screen area that holds focus: apps row, gadget or AI hint.
 * IMainManager.SetCurrentFocus takes one of these values to move focus.
 */
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using System.Runtime.CompilerServices;
using QuickLaunch.LifeCycle;
using Tizen.TV.FLUX;
using QuickLaunch.Action;
using Window = Tizen.NUI.Window;
using QuickLaunch.Main;
using Log = Tizen.Log;
using QuickLaunch.System;

namespace QuickLaunch.View
{
    public enum CurrentFocus
    {
        Apps,
        Gadget,
        AIHint
    }
}
