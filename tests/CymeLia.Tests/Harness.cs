using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

using Android.Content;
using Android.Views;
using DraviRia.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CymeLia.Tests
{
	/// <summary>
	/// BPGame as Main starts it, with time stepped by the test and the finger put on the
	/// touchscreen stand-in. Each game has fresh preferences and its own record of what the
	/// stand-ins printed. Games are neither disposed nor
	/// finalized: SDL's shutdown can hang under Xvfb.
	/// </summary>
	public class TestGame : BPGame
	{
		public const double Frame = 1.0 / 60;

		private static List<TestGame> s_games = new List<TestGame>();
		private static MethodInfo s_runQueued = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);

		private StringWriter m_log = new StringWriter();
		private TimeSpan m_total;

		public TestGame(int p_width = 480, int p_height = 800, float p_scale = 1f, bool p_isTablet = false, bool p_rated = true)
			: base(p_width, p_height, p_scale, p_isTablet)
		{
			Environment.SetEnvironmentVariable("ANDROID_DATA", Path.Combine(Path.GetTempPath(), "cymelia-tests", Guid.NewGuid().ToString()));
			Console.SetOut(m_log);
			GTDeviceInfo.SetMetrics(p_width, p_height, p_scale, p_isTablet);
			Game.Activity = new Main();
			if (p_rated)
			{
				Preferences.Edit().PutBoolean("AppRaterHasRated", true).Commit();
			}
			RunOneFrame();
			s_games.Add(this);
		}

		public static ISharedPreferences Preferences
		{
			get { return Game.Activity.GetSharedPreferences("Obvaza_iPrank", FileCreationMode.Private); }
		}

		public string Log
		{
			get { return m_log.ToString(); }
		}

		public GTScreen[] Screens
		{
			get { return ((Stack<GTScreen>)Field(Field(this, "m_screenManager"), "m_screens")).ToArray(); }
		}

		public GTScreen Top
		{
			get { return Screens[0]; }
		}

		public void Step(double p_seconds = Frame)
		{
			m_total += TimeSpan.FromSeconds(p_seconds);
			Update(new GameTime(m_total, TimeSpan.FromSeconds(p_seconds)));
			Draw(new GameTime(m_total, TimeSpan.FromSeconds(p_seconds)));
			// As the game loop does after each frame: what other threads asked of the device.
			s_runQueued.Invoke(null, null);
		}

		/// <summary>
		/// Frames of 1/60 s until the time has passed.
		/// </summary>
		public void Run(double p_seconds)
		{
			for (int i = 0; i < (int)Math.Round(p_seconds / Frame); i++)
			{
				Step();
			}
		}

		/// <summary>
		/// Design units in, back-buffer pixels to the touchscreen.
		/// </summary>
		public void Press(Vector2 p_position)
		{
			Touchscreen.Feed(Window, TouchLocationState.Pressed, p_position * BPGame.Scale);
			Step();
		}

		public void Release(Vector2 p_position)
		{
			Touchscreen.Feed(Window, TouchLocationState.Released, p_position * BPGame.Scale);
			Step();
		}

		public void Tap(Vector2 p_position)
		{
			Press(p_position);
			Release(p_position);
		}

		/// <summary>
		/// Taps the middle of a node that the top screen keeps in a field.
		/// </summary>
		public void Tap(string p_field)
		{
			Tap(Node(p_field).Bounds.Center.ToVector2());
		}

		public GTNode Node(string p_field)
		{
			return (GTNode)Field(Top, p_field);
		}

		public static object Field(object p_owner, string p_name)
		{
			for (Type type = p_owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(p_name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
				if (field != null)
				{
					return field.GetValue(p_owner);
				}
			}
			throw new MissingFieldException(p_owner.GetType().Name, p_name);
		}

		/// <summary>
		/// Past the splash screen and the ad over the menu.
		/// </summary>
		public static TestGame AtMenu(int p_width = 480, int p_height = 800, float p_scale = 1f)
		{
			TestGame game = new TestGame(p_width, p_height, p_scale);
			game.Run(3.1);
			game.CloseAd();
			return game;
		}

		public void CloseAd()
		{
			Tap(Node("m_adFrame").Children[0].Bounds.Center.ToVector2());
		}
	}
}
