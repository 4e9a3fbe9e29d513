/*
 * Defines a two-value visibility state for an app: hidden is 0 and shown is 1.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFSdk;


namespace Tizen.TV.Service.AppsCommon
{
	public enum AppVisible
	{
		AppHide = 0,
		AppShown = 1
	}
}
