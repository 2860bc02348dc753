using System;
using System.Threading;

using Microsoft.Xna.Framework;

using Android.Content;
using Android.Hardware;
using CymeLia.Screens;
using DraviRia.Utils;
using Xunit;

namespace CymeLia.Tests
{
	public class FartFinderTests
	{
		/// <summary>
		/// Design-unit point used for every press; it only needs to be a point on the scanner
		/// screen.
		/// </summary>
		private static readonly Vector2 s_finger = new Vector2(240, 100);

		private static TestGame StartScanner()
		{
			TestGame game = TestGame.AtMenu();
			game.Tap("m_btnFartFinder");
			game.Tap("btn_start");
			return game;
		}

		[Fact]
		public void LyingFlatUnderAFingerSoundsTheAlarmWhichClosesAfterFiveSeconds()
		{
			Environment.SetEnvironmentVariable("ANDROID_ACCELEROMETER", "0,0.5,9.8");
			TestGame game = StartScanner();
			Main main = (Main)Game.Activity;
			SensorManager sensors = (SensorManager)main.GetSystemService(Context.SensorService);
			sensors.RegisterListener(main, sensors.GetDefaultSensor(SensorType.Accelerometer), SensorDelay.Game);
			Thread.Sleep(100);
			sensors.UnregisterListener(main);
			Environment.SetEnvironmentVariable("ANDROID_ACCELEROMETER", null);
			Assert.Equal(0.05f, GTInput.Acceleration.Y, 3);

			game.Press(s_finger);
			// The result must open after 2.9 s of holding but by 3.1 s.
			game.Run(2.9);
			Assert.IsType<ScreenFartFinder>(game.Top);
			game.Run(0.2);
			Assert.IsType<ScreenFartFinderResult>(game.Top);
			game.Release(s_finger);
			// The result stays for 4.8 s and is gone by 5.1 s, even with the finger already
			// lifted.
			game.Run(4.8);
			Assert.IsType<ScreenFartFinderResult>(game.Top);
			game.Run(0.3);
			Assert.IsType<ScreenFartFinder>(game.Top);
			// Back on the scanner, start is enabled again and stop is not, so the scan has ended.
			Assert.True(game.Node("btn_start").Enabled);
			Assert.False(game.Node("btn_stop").Enabled);
		}

		[Fact]
		public void AReadingAboveTheThresholdStartsTheHoldAgainAndLiftingTheFingerDoesNot()
		{
			TestGame game = StartScanner();
			GTInput.Acceleration = new Vector2(0, 0.05f);
			game.Press(s_finger);
			game.Run(2);
			game.Release(s_finger);
			game.Run(1);
			game.Press(s_finger);
			game.Run(0.9);
			Assert.IsType<ScreenFartFinder>(game.Top);
			// The earlier lift is expected not to have restarted the count. This one frame above
			// the threshold does restart it, so the result again needs 2.9 to 3.1 s more.
			GTInput.Acceleration = new Vector2(0, 0.98f);
			game.Step();
			GTInput.Acceleration = new Vector2(0, 0.05f);
			game.Run(2.9);
			Assert.IsType<ScreenFartFinder>(game.Top);
			game.Run(0.2);
			Assert.IsType<ScreenFartFinderResult>(game.Top);
		}

		[Fact]
		public void TheTutorialOpensAndItsTickReturnsToTheScanner()
		{
			TestGame game = TestGame.AtMenu();
			game.Tap("m_btnFartFinder");
			game.Tap("btn_tutorial");
			Assert.IsType<TutorialFartFinder>(game.Top);
			// The tutorial's second child is the tick the test name refers to.
			game.Tap(game.Top.Children[1].Bounds.Center.ToVector2());
			Assert.IsType<ScreenFartFinder>(game.Top);
		}

		[Fact]
		public void WithoutStartNoHoldCounts()
		{
			TestGame game = TestGame.AtMenu();
			game.Tap("m_btnFartFinder");
			GTInput.Acceleration = new Vector2(0, 0.05f);
			game.Press(s_finger);
			// 3.5 s is longer than the 3.1 s that opens the result after start, yet the scanner
			// stays on top.
			game.Run(3.5);
			Assert.IsType<ScreenFartFinder>(game.Top);
		}
	}
}
