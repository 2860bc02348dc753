/*
 * Checks the start-up order of screens and that each prank button on the menu opens its screen,
 * logs its start and close to analytics, and returns on back.
 */
using System;

using CymeLia.Screens;
using Xunit;

namespace CymeLia.Tests
{
	public class AppTests
	{
		[Fact]
		public void StartsWithTheSplashThenTheMenuUnderTheAd()
		{
			TestGame game = new TestGame();
			Assert.IsType<SplashScreen>(game.Top);
			// The splash is still up after 2.9 and gone after 3.1, the span other tests rely on
			// with Run(3.1).
			game.Run(2.9);
			Assert.IsType<SplashScreen>(game.Top);
			game.Run(0.2);
			Assert.Collection(game.Screens, s => Assert.IsType<ScreenAd>(s), s => Assert.IsType<ScreenMenu>(s));
			game.CloseAd();
			Assert.IsType<ScreenMenu>(Assert.Single(game.Screens));
		}

		[Theory]
		[InlineData("m_btnObvazaBigmouth", typeof(ScreenMouthMenu), "Obvaza Bigmouth", "btn_back")]
		[InlineData("m_btnSuperSoundboard", typeof(ScreenSoundboard), "Super Soundboard", "btn_back")]
		[InlineData("m_btnFartFinder", typeof(ScreenFartFinder), "Fart Finder", "btn_back")]
		[InlineData("m_btnDorkDetector", typeof(ScreenDorkDetector), "Dork Detector", "btn_back")]
		[InlineData("m_btnEyeFright", typeof(ScreenEyeFright), "Eye Fright", "btn_back")]
		public void EachPrankButtonOpensItsScreenAndBackReturns(string p_button, Type p_screen, string p_name, string p_back)
		{
			TestGame game = TestGame.AtMenu();
			game.Tap(p_button);
			Assert.IsType(p_screen, game.Top);
			Assert.Contains("Flurry: PrankStarted prank_name=" + p_name + Environment.NewLine, game.Log);
			game.Tap(p_back);
			Assert.IsType<ScreenMenu>(game.Top);
			// Only the prefix is matched, since the minutes passed depend on timing.
			Assert.Contains("Flurry: PrankClosed prank_name=" + p_name + " minutes_passed=", game.Log);
		}
	}
}
