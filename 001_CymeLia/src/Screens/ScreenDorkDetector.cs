/*
 * Runs a touch-and-hold "scanner" screen that, after a timed sweep, shows one of a few random
 * result images. A touch on the scan area starts tracking, and Update then moves two scan bars and
 * fills a progress bar until c_scanTime elapses. ScanFinished then picks a result whose kind
 * depends on the toggle button. The result stays up for another c_scanTime before Reset restores
 * the idle state. The fields m_isTracking, m_isFinished and m_timePassed hold the phase shared by
 * the touch handlers, Update, ScanFinished and Reset, and m_timePassed is zeroed at each change of
 * phase so it times only the current one.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using CymeLia.Components;
using DraviRia.Utils;

namespace CymeLia.Screens {
	/// <summary>
	/// Screen for the scan: LoadContent must run before Update, because the touch handlers and
	/// Update use controls created there.
	/// </summary>
	public class ScreenDorkDetector : GTScreen {
		/// <summary>
		/// Number of result image pairs; it sizes both result arrays and bounds the random pick.
		/// </summary>
		const int c_numScreens = 4;
		/// <summary>
		/// Seconds for one scan and also seconds the result stays shown.
		/// </summary>
		const float c_scanTime = 3.0f;
		/// <summary>
		/// Static, so every instance of this screen shares one generator.
		/// </summary>
		private static Random m_rand = new Random();

		private bool m_isTracking = false;
		private bool m_isFinished = false;
		private GTImage background;
		private GTImage foreground;
		private GTImage obvazaLogo;
		private GTButton btn_back;
		private GTButton btn_tutorial;
		private DorkDetectorBar m_bar;
		private GTNode m_centerContent;
		private DorkDetectorTouchArea m_touchArea;
		private GTImage m_scanBarHorizontal;
		private GTImage m_scanBarVertical;
		private GTImage m_imgDorkDetected;
		private GTImage m_imgCoolDetected;
		private GTToggleButton m_btnToggleMode;
		/// <summary>
		/// Set at construction; the back button reports the minutes elapsed since then.
		/// </summary>
		DateTime m_prankStarted;

		private SoundEffect m_sndPositive;
		private SoundEffect m_sndNegative;
		private SoundEffect m_sndBack;
		private SoundEffect m_sndTutorial;

		private Texture2D[] m_dorkResults = new Texture2D[c_numScreens];
		private Texture2D[] m_coolResults = new Texture2D[c_numScreens];

		private double m_timePassed;

		public ScreenDorkDetector(ContentManager p_content, GraphicsDevice p_device)
			: base(p_content, p_device) {
				// Starts the timer that OnBtnBackClick reports in minutes.
				m_prankStarted = DateTime.Now;
		}

		public override void LoadContent()
		{
			m_sndPositive = m_content.Load<SoundEffect>("Audio/dork_detector_positive_sound");
			m_sndNegative = m_content.Load<SoundEffect>("Audio/dork_detector_negative_sound");
			m_sndBack = m_content.Load<SoundEffect>("Audio/back_button");
			m_sndTutorial = m_content.Load<SoundEffect>("Audio/menu_main_button");

			background = new GTImage(m_content.Load<Texture2D>("Images/DorkDetector/bg.png"));
			AddChild(background);

			m_centerContent = new GTNode();
			AddChild(m_centerContent);

			obvazaLogo = new GTImage(m_content.Load<Texture2D>("Images/obvaza_logo.png"));
			AddChild(obvazaLogo);

			foreground = new GTImage(m_content.Load<Texture2D>("Images/DorkDetector/hand_scanner_frame.png"));
			m_centerContent.AddChild(foreground);

			btn_back = new GTButton();
			btn_back.SetImage(m_content.Load<Texture2D>("Images/DorkDetector/back_button_default.png"), GTButton.ButtonState.Normal);
			btn_back.SetImage(m_content.Load<Texture2D>("Images/DorkDetector/back_button_active.png"), GTButton.ButtonState.Active);
			AddChild(btn_back);
			btn_back.EvtClick += OnBtnBackClick;

			btn_tutorial = new GTButton();
			btn_tutorial.SetImage(m_content.Load<Texture2D>("Images/DorkDetector/tutorial_button_default.png"), GTButton.ButtonState.Normal);
			btn_tutorial.SetImage(m_content.Load<Texture2D>("Images/DorkDetector/tutorial_button_active.png"), GTButton.ButtonState.Active);
			AddChild(btn_tutorial);
			btn_tutorial.EvtClick += OnBtnTutorialClick;

			string l_touchareaImageName = "Images/DorkDetector/hand_scanner_bg.png";
			if(!GTDeviceInfo.IsTablet) {
				l_touchareaImageName = "Images/DorkDetector/finger_scanner_bg.png";
			}
			m_touchArea = new DorkDetectorTouchArea(m_content.Load<Texture2D>(l_touchareaImageName));
			m_centerContent.AddChild(m_touchArea);

			// The lambdas read m_scanBarHorizontal and m_scanBarVertical when they fire, so
			// assigning those fields further down is fine as long as no touch arrives before
			// LoadContent returns.
			m_touchArea.EvtTouchDown += (object sender, EventArgs e) => {
				m_isTracking = true;
				m_scanBarHorizontal.Enabled = true;
				m_scanBarVertical.Enabled = true;
			};
			m_touchArea.EvtTouchUp += (object sender, EventArgs e) => {
				// Lifting the finger early cancels the scan, but once a result is shown the lift
				// is ignored so the result stays up until the timer clears it.
				if(!m_isFinished) {
					Reset();
				}
			};

			m_btnToggleMode = new GTToggleButton();
			m_btnToggleMode.SetImage(m_content.Load<Texture2D>("Images/DorkDetector/screw_default"), GTButton.ButtonState.Normal);
			m_btnToggleMode.SetImage(m_content.Load<Texture2D>("Images/DorkDetector/screw_active"), GTButton.ButtonState.Active);
			m_centerContent.AddChild(m_btnToggleMode);

			m_bar = new DorkDetectorBar(23, m_content);
			AddChild(m_bar);

			m_scanBarHorizontal = new GTImage(m_content.Load<Texture2D>("Images/DorkDetector/scanner_bar_hor.png"));
			m_centerContent.AddChild(m_scanBarHorizontal);

			m_scanBarVertical = new GTImage(m_content.Load<Texture2D>("Images/DorkDetector/scanner_bar.png"));
			m_centerContent.AddChild(m_scanBarVertical);

			// Scan bars are hidden until a touch starts tracking.
			m_scanBarHorizontal.Enabled = false;
			m_scanBarVertical.Enabled = false;

			m_imgDorkDetected = new GTImage();
			m_centerContent.AddChild(m_imgDorkDetected);

			m_imgCoolDetected = new GTImage();
			m_centerContent.AddChild(m_imgCoolDetected);

			m_imgCoolDetected.Enabled = false;
			m_imgDorkDetected.Enabled = false;

			// Results are loaded up front so ScanFinished only swaps textures.
			LoadImages();

			// Layout must come last because it sizes controls created above; Update's sweep range
			// comes from m_imgCoolDetected.Size set here.
			if(GTDeviceInfo.IsTablet) {
				SetLayoutTablet();
			} else {
				SetLayoutPhone();
			}
		}

		/// <summary>
		/// Fills index i with result file i + 1, so cool_result1 and dork_result1 share index 0;
		/// the same index picks both in ScanFinished.
		/// </summary>
		private void LoadImages() {
			for(int i = 0; i < c_numScreens; i++) {
				m_coolResults[i] = m_content.Load<Texture2D>("Images/DorkDetector/Results/cool_result" + (i + 1) + ".png");
				m_dorkResults[i] = m_content.Load<Texture2D>("Images/DorkDetector/Results/dork_result" + (i + 1) + ".png");
			}
		}

		public override void Initialize()
		{

		}

		public override void Update(GameTime gameTime)
		{
			m_touchArea.Update(gameTime);

			// While a result is shown, the time counts toward its display limit; Reset clears both
			// flags, so the check below returns on that frame.
			if(m_isFinished) {
				m_timePassed += gameTime.ElapsedGameTime.TotalSeconds;
				if(m_timePassed > c_scanTime) {
					Reset();
				}
			}

			if(!m_isTracking) {
				return;
			}

			// Sin of elapsed seconds gives a sweep offset; over the 0..3 s scan it rises to 1 near
			// 1.57 s and falls to about 0.14 at 3 s, so each bar travels out to one edge and most
			// of the way back. With the 670x740 result size the offset peaks at 370 vertically and
			// 335 horizontally.
			m_timePassed += gameTime.ElapsedGameTime.TotalSeconds;

			float vertValue = (float)((Math.Sin(m_timePassed)) * (m_imgCoolDetected.Size.Y / 2.0f));
			Vector3 pos = m_scanBarHorizontal.LocalPosition;
			pos.Y = vertValue;
			m_scanBarHorizontal.LocalPosition = pos;

			float horizontalValue = (float)((Math.Sin(m_timePassed)) * (m_imgCoolDetected.Size.X / 2.0f));
			pos = m_scanBarVertical.LocalPosition;
			pos.X = horizontalValue;
			m_scanBarVertical.LocalPosition = pos;

			// Progress fraction: at 1.5 s this is 0.5. On the final frame m_timePassed can
			// overshoot, so the value can slightly exceed 1 (3.016 s gives about 1.005).
			float value = (float)m_timePassed / c_scanTime;
			m_bar.SetValue(value);

			if(m_timePassed >= c_scanTime) {
				ScanFinished();
			}
		}

		public override void Draw(GameTime gameTime)
		{
			m_device.Clear(Microsoft.Xna.Framework.Color.Black);

			// The scale matrix converts the layout coordinates used below into device pixels.
			m_spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Matrix.CreateScale(BPGame.Scale));
			base.Draw(m_spriteBatch);
			m_spriteBatch.End();
		}

		private void OnBtnBackClick(object sender, EventArgs e) {
			m_sndBack.Play();
			// The minutes count is sent as a string along with the screen's name before the screen
			// is popped.
			TimeSpan ts = DateTime.Now.Subtract(m_prankStarted);
			Dictionary<string, Object> dict = new Dictionary<string, Object>();
			dict.Add("prank_name", "Dork Detector");
			dict.Add("minutes_passed", ts.TotalMinutes.ToString());
			FlurryClient.Instance.LogEvent("PrankClosed", dict);
			m_screenManager.PopScreen();
		}

		private void OnBtnTutorialClick(object sender, EventArgs e) {
			m_sndTutorial.Play();
			// Each click builds a new tutorial screen instance.
			m_screenManager.PushScreen(new TutorialDorkDetector(m_content, m_device));
		}

		private void ScanFinished() {
			// Zeroed so the same counter now times how long the result is shown.
			m_timePassed = 0;
			m_isTracking = false;
			m_isFinished = true;

			// Switched off so no touch starts a new scan while the result is up; Reset switches it
			// back on.
			m_touchArea.Enabled = false;
			// Random.Next is never negative, so the remainder is always in 0..c_numScreens-1.
			int l_rand = m_rand.Next()%c_numScreens;

			m_imgDorkDetected.Image = m_dorkResults[l_rand];
			m_imgCoolDetected.Image = m_coolResults[l_rand];

			// Exactly one result image is enabled: with the toggle on, the dork image and negative
			// sound; with it off, the cool image and positive sound.
			m_imgCoolDetected.Enabled = !m_btnToggleMode.IsOn;
			m_imgDorkDetected.Enabled = m_btnToggleMode.IsOn;
			if(m_btnToggleMode.IsOn) {
				m_sndNegative.Play();
			}else{
				m_sndPositive.Play();
			}
		}

		private void Reset() {
			m_isTracking = false;
			m_isFinished = false;
			m_timePassed = 0;
			// These Z values match those set by the layout methods (vertical 3, horizontal 4);
			// change them together.
			m_scanBarVertical.LocalPosition = new Vector3(0, 0, 3);
			m_scanBarHorizontal.LocalPosition = new Vector3(0, 0, 4);
			m_scanBarVertical.Enabled = false;
			m_scanBarHorizontal.Enabled = false;
			m_bar.SetValue(0);
			m_imgCoolDetected.Enabled = false;
			m_imgDorkDetected.Enabled = false;

			m_touchArea.Enabled = true;
		}

		private void SetLayoutTablet() {
			background.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
			background.LocalPosition = new Vector3(0, 0, 1);

			// The group is anchored at its center and placed 10 units below screen center; all
			// children below are positioned relative to that center.
			m_centerContent.Anchor = Anchor.Center;
			m_centerContent.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2, 3);
			m_centerContent.Position = m_centerContent.Position + new Vector3(0, 10, 0);

			// The Z values across this layout are background 1, logo and touch area 2, vertical
			// bar 3, horizontal bar 4, results 5, frame and progress bar 6, buttons 7.
			obvazaLogo.Size = new Vector2(170, 48);
			obvazaLogo.Anchor = Anchor.TopCenter;
			obvazaLogo.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight - 77, 2);

			foreground.Size = new Vector2(708, 796);
			foreground.Anchor = Anchor.Center;
			foreground.LocalPosition = new Vector3(0, 0, 6);

			btn_back.Size = new Vector2(71, 71);
			btn_back.Position = new Vector3(27, BPGame.ScreenHeight - 90, 7);

			btn_tutorial.Size = new Vector2(71, 71);
			btn_tutorial.Anchor = Anchor.TopRight;
			btn_tutorial.Position = new Vector3(BPGame.ScreenWidth - 27, BPGame.ScreenHeight - 90, 7);

			m_touchArea.Anchor = Anchor.Center;
			m_touchArea.Size = new Vector2(670, 740);
			m_touchArea.LocalPosition = new Vector3(0, 0, 2);

			m_btnToggleMode.Size = new Vector2(68, 68);
			// Offsets the screw by minus 0.505 of the frame size, giving about (-357.5, -402) with
			// the frame at 708x796, near the frame's top-left corner.
			m_btnToggleMode.LocalPosition = new Vector3(-(foreground.Size * 0.505f), 7);

			m_bar.Anchor = Anchor.Center;
			m_bar.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, 85, 6);

			m_scanBarHorizontal.Anchor = Anchor.Center;
			m_scanBarHorizontal.Size = new Vector2(680, 40);
			m_scanBarHorizontal.LocalPosition = new Vector3(0, 0, 4);

			m_scanBarVertical.Anchor = Anchor.Center;
			m_scanBarVertical.Size = new Vector2(40, 740);
			m_scanBarVertical.LocalPosition = new Vector3(0, 0, 3);

			m_imgDorkDetected.Anchor = Anchor.Center;
			m_imgDorkDetected.Size = new Vector2(670, 740);
			m_imgDorkDetected.LocalPosition = new Vector3(0, 0, 5);

			m_imgCoolDetected.Anchor = Anchor.Center;
			m_imgCoolDetected.Size = new Vector2(670, 740);
			m_imgCoolDetected.LocalPosition = new Vector3(0, 0, 5);
		}

		private void SetLayoutPhone() {
			background.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
			background.LocalPosition = new Vector3(0, 0, 1);

			m_centerContent.Anchor = Anchor.Center;
			m_centerContent.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2, 3);
			m_centerContent.Position = m_centerContent.Position + new Vector3(0, 10, 0);

			// The group scale is the only shrink applied to the centered content; the child sizes
			// below repeat the tablet numbers.
			m_centerContent.LocalScaleF = 0.57f;

			obvazaLogo.Size = new Vector2(113, 32);
			obvazaLogo.Anchor = Anchor.TopCenter;
			obvazaLogo.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight - 53, 2);

			btn_back.Size = new Vector2(47, 47);
			btn_back.Position = new Vector3(14, BPGame.ScreenHeight - 57, 7);

			btn_tutorial.Size = new Vector2(47, 47);
			btn_tutorial.Anchor = Anchor.TopRight;
			btn_tutorial.Position = new Vector3(BPGame.ScreenWidth - 14, BPGame.ScreenHeight - 57, 7);

			foreground.Size = new Vector2(708, 796);
			foreground.Anchor = Anchor.Center;
			foreground.LocalPosition = new Vector3(0, 0, 6);

			m_touchArea.Anchor = Anchor.Center;
			m_touchArea.Size = new Vector2(670, 740);
			m_touchArea.LocalPosition = new Vector3(0, 0, 2);

			m_btnToggleMode.Size = new Vector2(68, 68);
			// The 0.50 factor gives (-354, -398) with the 708x796 frame.
			m_btnToggleMode.LocalPosition = new Vector3(-(foreground.Size * 0.50f), 7);

			m_bar.Anchor = Anchor.Center;
			m_bar.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, 85, 6);
			// The progress bar stays at the tablet position but is scaled by 0.65 instead of
			// resized.
			m_bar.LocalScaleF = 0.65f;

			m_scanBarHorizontal.Anchor = Anchor.Center;
			m_scanBarHorizontal.Size = new Vector2(680, 40);
			m_scanBarHorizontal.LocalPosition = new Vector3(0, 0, 4);

			m_scanBarVertical.Anchor = Anchor.Center;
			m_scanBarVertical.Size = new Vector2(40, 740);
			m_scanBarVertical.LocalPosition = new Vector3(0, 0, 3);

			m_imgDorkDetected.Anchor = Anchor.Center;
			m_imgDorkDetected.Size = new Vector2(670, 740);
			m_imgDorkDetected.LocalPosition = new Vector3(0, 0, 5);

			m_imgCoolDetected.Anchor = Anchor.Center;
			m_imgCoolDetected.Size = new Vector2(670, 740);
			m_imgCoolDetected.LocalPosition = new Vector3(0, 0, 5);
		}
	}
}
