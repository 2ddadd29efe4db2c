// Stand-in for the Google Play Games plug-in (namespace Gpg), which cannot be had here: there is no sign-in service.
using System;

namespace Gpg
{
	public static class Game
	{
		public static bool IsConnected { get { return false; } }

		// never raised: nothing ever connects, so handlers are not kept
		public static event Action OnConnected { add { } remove { } }

		public static void Connect() { throw new InvalidOperationException("no sign-in service"); }
		public static void SignIn() { Console.WriteLine("Gpg SignIn: no sign-in service"); }
		public static void SignOut() { Console.WriteLine("Gpg SignOut: no sign-in service"); }
		public static void ShowAchievements() { Console.WriteLine("Gpg ShowAchievements: no sign-in service"); }
		public static void ShowLeaderboards() { Console.WriteLine("Gpg ShowLeaderboards: no sign-in service"); }
		public static void SubmitScore(long score) { Console.WriteLine("Gpg SubmitScore: no sign-in service"); }
		public static void UnlockAchievement(string id) { Console.WriteLine("Gpg UnlockAchievement: no sign-in service"); }
	}
}
