// Stand-in for the Soomla Levelup plug-in: the game only names the namespace (`using Soomla.Levelup;`), so one placeholder type makes it exist.
namespace Soomla.Levelup
{
	public static class LevelUpPlaceholder { }
}
