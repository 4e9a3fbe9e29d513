/*
 * Display modes: apps only, with AI hint, or with gadget.
 */
namespace QuickLaunch
{
	public enum QLMode
	{
		AppsOnly = 0,
		AIHint,
		Gadget
	}
}
