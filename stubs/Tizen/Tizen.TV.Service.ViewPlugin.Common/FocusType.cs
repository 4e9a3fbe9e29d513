// Stand-in for the view-plug-in framework's kinds of focus: where the focus is and how it got there.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public enum FocusType
    {
        App, AutoFocus, BANNER, ByDefault, CategoryList, Click, CurrentFocus, DEFAULT, Default, DefaultFocus, EDIT_PAGE, FirstItem, Focused, HOME_SIGNAGE, ImmersiveBanner, InitFocus, LAST_FOCUS, LastFocused, LastItem, List, LongPress, MenuFocus, NOMENU, NONE, POPUP, Packed, Page, PartialUIMenu, PartialUITab, RECENT, RECENTLAYER, SET_MEDIA, SET_MOVE, SET_WEB, SelectedFocus, SettingMenu, SettingTab, Tab, ToPrevious, jump, partial, sidebar
    }
}
