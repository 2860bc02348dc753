/*
 * The Android entry activity picks a fixed portrait design resolution and a uniform scale for the
 * screen, then runs the game in a fullscreen window. OnCreate chooses 480×800 or 800×1280 by
 * screen size class. It passes the chosen size and scale to GTDeviceInfo.SetMetrics and BPGame.
 * While resumed, accelerometer readings go to GTInput.Acceleration. OnStart and OnStop open and
 * close an analytics session.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Hardware;

using Microsoft.Xna.Framework;

using DraviRia.Utils;

namespace CymeLia
{
	/// <summary>
	/// Listing orientation and keyboard in ConfigurationChanges means Android does not recreate the
	/// activity for those changes, so OnCreate and g.Run are not repeated.
	/// </summary>
	[Activity (Label = "BelnoDex"
		, MainLauncher = true
		, Icon = "@drawable/icon"
		, Theme = "@style/Theme.Splash"
		, ScreenOrientation = ScreenOrientation.Portrait
		, AlwaysRetainTaskState = true
		, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance
		, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden
	)]
	public class Main : Microsoft.Xna.Framework.AndroidGameActivity, ISensorEventListener {

		private SensorManager m_sensorManager;

		/// <summary>
		/// Held while the sensor callback writes GTInput.Acceleration.
		/// </summary>
		private static readonly object _syncLock = new object();

		public Main() : base()
		{
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);

			m_sensorManager = (SensorManager)GetSystemService(Context.SensorService);

			Display window_display = this.WindowManager.DefaultDisplay;

			DisplayMetrics displayMetrics = new DisplayMetrics();
			window_display.GetMetrics (displayMetrics);			
			
			int window_width = window_display.Width;
			int window_height = window_display.Height;

			float xScale = 1.0f;

			Console.WriteLine("width:" + window_width + " height:" + window_height);

			bool isTablet = IsTablet(this.ApplicationContext);
			

			int portraitWidth = 480;
			int portraitHeight = 800;
			if (isTablet)
			{
				portraitWidth = 800;
				portraitHeight = 1280;
			}

			// Fits the design size into the window while keeping its aspect ratio. The width ratio
			// is tried first, and the height ratio is used if the scaled height would overflow.
			// For a 720×1184 window: 720/480 = 1.5, 800*1.5 = 1200 > 1184, so the scale becomes
			// 1184/800 = 1.48.
			float widthScale = (((float)window_width) / ((float)portraitWidth));
			if (((float)portraitHeight) * widthScale > ((float)window_height))
			{
				widthScale = ((float)window_height) / ((float)portraitHeight);
			}
			xScale = widthScale;
			// From here the game works in design units, and the real window size survives only
			// through xScale.
			window_width = portraitWidth;
			window_height = portraitHeight;
			

			// Window features must be requested before SetContentView, which is why this comes
			// before the game view is attached.
			this.RequestWindowFeature(WindowFeatures.NoTitle);
            this.Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

			GTDeviceInfo.SetMetrics(window_width, window_height, xScale, isTablet);

			// Set before BPGame is built; ScreenAd later uses Game.Activity to start the browser
			// intent.
			Microsoft.Xna.Framework.Game.Activity = this;
			BPGame g = new BPGame(window_width, window_height, xScale, isTablet);
			this.SetContentView(g.Window);

		
			g.Run();
		

		}

		protected override void OnResume()
		{
			base.OnResume ();
			// Registering in OnResume and unregistering in OnPause means readings arrive only
			// while the activity is in the foreground.
			m_sensorManager.RegisterListener (this, m_sensorManager.GetDefaultSensor (SensorType.Accelerometer), SensorDelay.Game);
		}

		protected override void OnPause()
		{
			base.OnPause ();
			m_sensorManager.UnregisterListener (this);
		}
		
		protected override void OnStart()
		{
			base.OnStart();
			
			Console.WriteLine("Starting Flurry Session");
			FlurryClient.Instance.OnStartActivity(this);
			FlurryClient.Instance.LogEvent("test");			
		}
        
		protected override void OnStop()
		{
			base.OnStop();
			
			Console.WriteLine("Stopping Flurry Session");
			FlurryClient.Instance.OnStopActivity(this);
		}

		#region ISensorEventListener implementation

		public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy) {

		}

		public void OnSensorChanged(SensorEvent e) {
			lock (_syncLock) {
				// Android reports acceleration in m/s², so dividing by 10 brings gravity to about
				// 0.98; only the x and y axes are kept.
				GTInput.Acceleration = new Vector2 (e.Values [0] / 10.0f, e.Values [1] / 10.0f);
			}
		}

		#endregion

		/// <summary>
		/// Returns true when the screen layout size class is large or xlarge, and false for small
		/// and normal.
		/// </summary>
		public bool IsTablet(Context p_context) {
			bool isTabletSW600 = (p_context.Resources.Configuration.ScreenLayout & Android.Content.Res.ScreenLayout.SizeMask) == Android.Content.Res.ScreenLayout.SizeXlarge;
			bool isTabletSW720 = (p_context.Resources.Configuration.ScreenLayout & Android.Content.Res.ScreenLayout.SizeMask) == Android.Content.Res.ScreenLayout.SizeLarge;
			return isTabletSW600 || isTabletSW720;
		}

	}
}
