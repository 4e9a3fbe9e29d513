/*
 * AIHintSource lists detailed input kinds; QLSource has only TV, STB or ETC.
 */
namespace QuickLaunch.Source
{
	public enum AIHintSource
	{
		None,
		LiveTV,
		App,
		Game,
		HTS,
		PC,
		STB,
		Others
	}
	public enum QLSource
	{
		ETC,
		TV,
		STB
	}
}
