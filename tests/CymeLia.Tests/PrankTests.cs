/*
 * Drives the soundboard, dork detector, eye-fright and bigmouth screens from the menu with
 * TestGame taps and stepped time. It reads private fields of the top screen to check labels,
 * images, sound state and frame counters, and checks analytics lines in the game's log.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using CymeLia.Components;
using CymeLia.Screens;
using DraviRia.Utils;
using Xunit;

namespace CymeLia.Tests
{
	public class PrankTests
	{
		/// <summary>
		/// Taps the centre of the given child of a node that the top screen keeps in a field.
		/// </summary>
		private static void TapChild(TestGame p_game, string p_parent, int p_child)
		{
			p_game.Tap(p_game.Node(p_parent).Children[p_child].Bounds.Center.ToVector2());
		}

		[Fact]
		public void SoundboardPlaysAtOnceWithNoDelay()
		{
			TestGame game = TestGame.AtMenu();
			game.Tap("m_btnSuperSoundboard");
			TapChild(game, "m_buttonAnchorNode", 0);
			Assert.IsType<ScreenSoundboard>(game.Top);
			// With the delay at its starting 00, the first sound plays straight away and no timer
			// screen opens.
			Assert.Contains("Flurry: SoundboardSoundPlayed sound_played=Audio/Soundboard/dog\n", game.Log);
		}

		[Fact]
		public void SoundboardArrowsStepTheDelayFromZeroToSixtyEachDisabledAtItsBound()
		{
			TestGame game = TestGame.AtMenu();
			game.Tap("m_btnSuperSoundboard");
			GTLabel label = (GTLabel)game.Node("m_timerLabel");
			GTButton up = (GTButton)game.Node("m_btn_timerUp");
			GTButton down = (GTButton)game.Node("m_btn_timerDown");
			Assert.False(down.Active);
			// One tap adds 10 s (the countdown test starts at 10), so six taps reach 60. The
			// seventh lands on the now inactive arrow and must leave 60.
			for (int i = 0; i < 7; i++)
			{
				game.Tap("m_btn_timerUp");
			}
			Assert.Equal("60", label.Text);
			Assert.False(up.Active);
			Assert.True(down.Active);
			for (int i = 0; i < 7; i++)
			{
				game.Tap("m_btn_timerDown");
			}
			Assert.Equal("00", label.Text);
			Assert.False(down.Active);
			Assert.True(up.Active);
		}

		[Fact]
		public void SoundboardCountdownShowsTheSecondsLeftPlaysEveryDelayAndStopsOnCancel()
		{
			TestGame game = TestGame.AtMenu();
			game.Tap("m_btnSuperSoundboard");
			game.Tap("m_btn_timerUp");
			TapChild(game, "m_buttonAnchorNode", 3);
			Assert.IsType<ScreenSoundboardTimer>(game.Top);
			GTLabel label = (GTLabel)game.Node("m_lblTimer");
			SoundEffectInstance sound = (SoundEffectInstance)TestGame.Field(game.Top, "m_instance");
			// 10 s minus 3.2 s leaves 6.8 s, shown as 07, and the sound has not played yet.
			game.Run(3.2);
			Assert.Equal("07", label.Text);
			Assert.Equal(SoundState.Stopped, sound.State);
			// At 10.1 s the sound plays and the label has restarted at 10 for the next round.
			game.Run(6.9);
			Assert.Equal(SoundState.Playing, sound.State);
			Assert.Equal("10", label.Text);
			// Back must stop the sound that is playing.
			game.Tap("m_btnBack");
			Assert.Equal(SoundState.Stopped, sound.State);
			Assert.IsType<ScreenSoundboard>(game.Top);
		}

		private static int BarsLit(TestGame p_game)
		{
			// Counts children of the meter that are enabled and 19 wide, which these tests take as
			// lit bars.
			return p_game.Node("m_bar").Children.Count(b => b.Enabled && b.Size.X == 19);
		}

		private static Vector2 OpenDorkDetector(TestGame p_game)
		{
			p_game.Tap("m_btnDorkDetector");
			return p_game.Node("m_touchArea").Bounds.Center.ToVector2();
		}

		[Fact]
		public void DorkDetectorVerdictAfterThreeSecondsCoolWithTheScrewOffDorkWithItOn()
		{
			TestGame game = TestGame.AtMenu();
			Vector2 pad = OpenDorkDetector(game);
			game.Press(pad);
			game.Run(3);
			// After a 3 s hold, all 23 bars are lit; with the mode toggle off the verdict is cool.
			Assert.Equal(23, BarsLit(game));
			Assert.True(game.Node("m_imgCoolDetected").Enabled);
			Assert.False(game.Node("m_imgDorkDetected").Enabled);
			game.Release(pad);
			// Within 3.1 s of lifting, the verdict is hidden and the meter is empty.
			game.Run(3.1);
			Assert.False(game.Node("m_imgCoolDetected").Enabled);
			Assert.Equal(0, BarsLit(game));

			// With the toggle on, the same hold gives the dork verdict.
			game.Tap("m_btnToggleMode");
			Assert.True(((GTToggleButton)game.Node("m_btnToggleMode")).IsOn);
			game.Press(pad);
			game.Run(3);
			Assert.True(game.Node("m_imgDorkDetected").Enabled);
			Assert.False(game.Node("m_imgCoolDetected").Enabled);
		}

		[Fact]
		public void DorkDetectorLiftingEarlyEmptiesTheMeter()
		{
			TestGame game = TestGame.AtMenu();
			Vector2 pad = OpenDorkDetector(game);
			game.Press(pad);
			game.Run(1.5);
			// Halfway through the hold, 10 to 13 of the 23 bars are lit; lifting empties them
			// within the release frame.
			Assert.InRange(BarsLit(game), 10, 13);
			game.Release(pad);
			Assert.Equal(0, BarsLit(game));
			game.Run(3);
			Assert.False(game.Node("m_imgCoolDetected").Enabled);
		}

		[Fact]
		public void DorkDetectorPadFollowsTheFingerOnAScaledDisplay()
		{
			// At scale 1.5, Press feeds back-buffer pixels, so the pad must map them back to
			// design units for a point 20 units above its bottom to count.
			TestGame game = TestGame.AtMenu(720, 1280, 1.5f);
			game.Tap("m_btnDorkDetector");
			Rectangle pad = game.Node("m_touchArea").Bounds;
			Vector2 lowerPart = new Vector2(pad.Center.X, pad.Bottom - 20);
			game.Press(lowerPart);
			game.Run(1);
			Assert.True(game.Node("m_scanBarVertical").Enabled);
		}

		[Fact]
		public void EyeFrightAnswersTurnThePagesTheThirdMovesOnAndTheScareClosesToPageOne()
		{
			TestGame game = TestGame.AtMenu();
			game.Tap("m_btnEyeFright");
			GTImage[] pages = (GTImage[])TestGame.Field(game.Top, "m_tests");
			// Answers: child 1 on the first page, child 2 on the second.
			game.Tap(pages[0].Children[1].Bounds.Center.ToVector2());
			Assert.True(pages[1].Enabled);
			game.Tap(pages[1].Children[2].Bounds.Center.ToVector2());
			Assert.True(pages[2].Enabled);
			// After the third page, the scare opens between 2.9 and 3.1 s.
			game.Run(2.9);
			Assert.IsType<ScreenEyeFright>(game.Top);
			game.Run(0.2);
			Assert.IsType<ScreenEyeFrightGnasher>(game.Top);
			Assert.Equal(0, TestGame.Field(game.Top, "m_frameIter"));
			game.Run(5.1);
			Assert.IsType<ScreenEyeFrightGnasher>(game.Top);
			// After 5.1 s the scare has reached frame 36 and is still open; by 5.4 s it has closed
			// to page one.
			Assert.Equal(36, TestGame.Field(game.Top, "m_frameIter"));
			game.Run(0.3);
			Assert.IsType<ScreenEyeFright>(game.Top);
			Assert.False(pages[1].Enabled);
			Assert.False(pages[2].Enabled);
			// 3.5 s on page one brings no new scare.
			game.Run(3.5);
			Assert.IsType<ScreenEyeFright>(game.Top);
		}

		[Fact]
		public void BigmouthArrowsWrapTheCharactersTheLogoFollowsAndTheTickOpensTheChosenOne()
		{
			TestGame game = TestGame.AtMenu();
			game.Tap("m_btnObvazaBigmouth");
			GTImage logo = (GTImage)game.Node("m_imgLogo");
			GTImage board = (GTImage)game.Node("m_imgBackgroundBottom");
			ContentManager content = (ContentManager)TestGame.Field(game.Top, "m_content");
			// Prev from the starting character lands on teeth; two nexts from there land on
			// gnasher.
			game.Tap("btn_prev");
			Assert.Same(content.Load<Texture2D>("Images/Mouthboard/Characters/teeth_logo.png"), logo.Image);
			// ContentManager caches loads by name, so Same compares the very texture shown. The
			// board child at local X 0 is the one in view, and Single requires exactly one there.
			Assert.Same(content.Load<Texture2D>("Images/Mouthboard/Characters/teeth.png"), board.Children.Cast<GTImage>().Single(h => h.LocalPosition.X == 0).Image);
			game.Tap("btn_next");
			game.Tap("btn_next");
			Assert.Same(content.Load<Texture2D>("Images/Mouthboard/Characters/gnasher_logo.png"), logo.Image);
			Assert.Same(content.Load<Texture2D>("Images/Mouthboard/Characters/gnasher.png"), board.Children.Cast<GTImage>().Single(h => h.LocalPosition.X == 0).Image);
			game.Tap("btn_start");
			Assert.IsType<ScreenMouth>(game.Top);
			// Start opens the mouth for the chosen character and logs the choice.
			Assert.Equal("gnasher", TestGame.Field(game.Top, "m_character"));
			Assert.Contains("Flurry: MouthboardCharUsed selected_character=gnasher\n", game.Log);
		}
	}
}
