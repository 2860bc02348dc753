/*
 * Checks when ScreenAppRater.ShouldDisplay allows the rating prompt, from stored counts, dates and
 * flags, and what each button stores.
 */
using System;

using CymeLia.Screens;
using Xunit;

namespace CymeLia.Tests
{
	public class AppRaterTests
	{
		[Fact]
		public void ShowsFromTheFifthReturnUnlessRatedOrARemindDateLiesAhead()
		{
			TestGame game = new TestGame(p_rated: false);
			// Each call counts, so the fifth call is the first to give true.
			for (int i = 0; i < 4; i++)
			{
				Assert.False(ScreenAppRater.ShouldDisplay());
			}
			Assert.True(ScreenAppRater.ShouldDisplay());
			// The show date is a file time: an hour ahead holds the prompt back, an hour past lets
			// it show.
			TestGame.Preferences.Edit().PutLong("AppRaterShowDate", DateTime.Now.AddHours(1).ToFileTime()).Commit();
			Assert.False(ScreenAppRater.ShouldDisplay());
			TestGame.Preferences.Edit().PutLong("AppRaterShowDate", DateTime.Now.AddHours(-1).ToFileTime()).Commit();
			Assert.True(ScreenAppRater.ShouldDisplay());
			TestGame.Preferences.Edit().PutBoolean("AppRaterHasRated", true).Commit();
			Assert.False(ScreenAppRater.ShouldDisplay());
		}

		[Theory]
		[InlineData("m_btnYes", "ok", true, false)]
		[InlineData("m_btnLater", "later", false, true)]
		[InlineData("m_btnNever", "never", true, false)]
		public void EachButtonStoresItsChoice(string p_button, string p_action, bool p_rated, bool p_remindAhead)
		{
			TestGame game = new TestGame(p_rated: false);
			// With four counts stored, the next check is the fifth, so the prompt is on top after
			// the splash.
			TestGame.Preferences.Edit().PutInt("AppRaterNumActions", 4).Commit();
			game.Run(3.1);
			Assert.IsType<ScreenAppRater>(game.Top);
			game.Tap(p_button);
			Assert.DoesNotContain(game.Screens, s => s is ScreenAppRater);
			Assert.Contains("Flurry: RateButtonClicked button_action=" + p_action + "\n", game.Log);
			// Only yes tries the store, which the device stub lacks, so a toast reports it.
			Assert.Equal(p_action == "ok", game.Log.Contains("Toast: Couldn't launch the market\n"));
			Assert.Equal(p_rated, TestGame.Preferences.GetBoolean("AppRaterHasRated", false));
			Assert.Equal(p_remindAhead, TestGame.Preferences.GetLong("AppRaterShowDate", 0) > DateTime.Now.AddHours(23).ToFileTime());
			Assert.False(ScreenAppRater.ShouldDisplay());
		}
	}
}
