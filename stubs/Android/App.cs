// Stand-in for Android's Android.App: the [Activity] attribute and the Activity the host starts.
// The host's part (creating the activity and running its lifecycle) is done by stubs/Launcher.
using System;
using System.Threading;

using Microsoft.Xna.Framework;

using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public bool AlwaysRetainTaskState { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
	}

	public class Activity : Context
	{
		private IWindowManager m_windowManager = new WindowManager();
		private Window m_window = new Window();

		/// <summary>
		/// Set once the activity has shown its content; the host then starts and resumes it.
		/// </summary>
		internal readonly ManualResetEventSlim ContentViewSet = new ManualResetEventSlim();

		public IWindowManager WindowManager
		{
			get { return m_windowManager; }
		}

		public Window Window
		{
			get { return m_window; }
		}

		public Context BaseContext
		{
			get { return this; }
		}

		/// <summary>
		/// The desktop window has no title bar to take away.
		/// </summary>
		public bool RequestWindowFeature(WindowFeatures p_feature)
		{
			return true;
		}

		/// <summary>
		/// The game's window is the content; the touchscreen is fed into it from here on.
		/// </summary>
		public void SetContentView(GameWindow p_view)
		{
			Touchscreen.Attach();
			ContentViewSet.Set();
		}

		protected virtual void OnCreate(Bundle p_bundle) { }
		protected virtual void OnStart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }

		internal void PerformCreate(Bundle p_bundle) { OnCreate(p_bundle); }
		internal void PerformStart() { OnStart(); }
		internal void PerformResume() { OnResume(); }
		internal void PerformPause() { OnPause(); }
		internal void PerformStop() { OnStop(); }
	}
}
