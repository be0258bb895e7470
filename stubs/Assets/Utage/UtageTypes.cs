// Stand-in for the Utage types the game's files only name (as parameter or return types of the
// project's Utage interfaces and delegates): empty.
namespace Utage
{
	public class AssetFile
	{
	}

	public class StringGrid
	{
	}

	public class StringGridRow
	{
	}

	public class AdvTransitionArgs
	{
	}

	public class AdvGraphicInfo
	{
	}

	public class AdvEffectColor
	{
	}

	public class AdvSettingDataManager
	{
	}

	public class AdvMessageWindowManager
	{
	}

	public class AdvMessageWindow
	{
	}
}
