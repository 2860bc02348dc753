// Stand-in for MonoGame's Android-only members: AndroidGameActivity, the static Game.Activity, and
// the old Microsoft.Xna.Framework.GamerServices namespace, which files name but take nothing from.
namespace Microsoft.Xna.Framework
{
	public class AndroidGameActivity : Android.App.Activity
	{
	}

	public static class AndroidGameExtensions
	{
		private static AndroidGameActivity s_activity;

		extension(Game)
		{
			public static AndroidGameActivity Activity
			{
				get { return s_activity; }
				set { s_activity = value; }
			}
		}
	}
}

namespace Microsoft.Xna.Framework.GamerServices
{
	internal static class Guide
	{
	}
}
