/*
 * Shows a grid of twelve sound buttons on a panel, a speaker image that pulses while sounds play,
 * a back button and a delay picker from 0 to 60 seconds. With the delay at zero, a pressed button
 * plays its sound at once, and the instance is kept in m_instances. Update prunes that list and
 * uses it to drive the speaker pulse. With a nonzero delay, every playing sound is stopped and the
 * instance is handed to a ScreenSoundboardTimer pushed on top. LoadContent builds the node tree
 * first and then applies the tablet or phone layout, which moves and rescales those nodes. Playing
 * a sound and leaving the screen each log an event through LogEvent.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Media;
using DraviRia.Utils;

namespace CymeLia.Screens
{
	public class ScreenSoundboard : GTScreen
	{
		/// <summary>
		/// Sizes m_sounds and bounds the loop in LoadButtons, so it has to match the length of the
		/// names array there, which is 12.
		/// </summary>
		private const int m_numSounds = 12;
		/// <summary>
		/// With 12 sounds this gives three rows of four in the grid computed in LoadButtons.
		/// </summary>
		private const int c_buttonsPerRow = 4;
		/// <summary>
		/// Seconds added or removed per arrow press; within the 0 to 60 range this allows the
		/// values 0, 10, 20 and so on up to 60.
		/// </summary>
		private const int m_timestep = 10;
		/// <summary>
		/// Chosen delay in seconds: zero plays sounds immediately, and any other value routes the
		/// sound through ScreenSoundboardTimer.
		/// </summary>
		private Int32 m_timer = 0;

		private GTImage m_imgBackground;
		private GTImage obvazaLogo;
		private GTImage m_imgBackgroundFrame;
		private GTImage m_imgBackgroundPanel;
		private GTNode m_buttonAnchorNode;
		private GTNode m_timerAnchorNode;

		private GTButton m_btn_timerUp, m_btn_timerDown;
		private GTLabel m_timerLabel;
		private SpriteFont m_timerFont;

		private GTButton btn_back;

		private GTImage m_imgSpeaker;
		private GTImage m_imgSpeakerFrame;
		private SoundEffect[] m_sounds = new SoundEffect[m_numSounds];
		/// <summary>
		/// Instances started for immediate play; Update disposes and removes each one once it is no
		/// longer Playing, and a non-empty list is what makes the speaker pulse.
		/// </summary>
		private List<SoundEffectInstance> m_instances = new List<SoundEffectInstance>();
		private SoundEffect m_sndBack, m_sndArrow;

		/// <summary>
		/// Set in the constructor and used when leaving to report how many minutes the screen was
		/// open.
		/// </summary>
		private DateTime m_prankStarted;
		/// <summary>
		/// Seconds within the current speaker pulse cycle, wrapped back by m_boomFrequency in
		/// Update.
		/// </summary>
		private double m_timePassed;
		/// <summary>
		/// Length in seconds of one speaker pulse cycle.
		/// </summary>
		private float m_boomFrequency = 0.2f;

		public ScreenSoundboard (ContentManager p_content, GraphicsDevice p_device)
			: base (p_content, p_device)
		{
			m_prankStarted = DateTime.Now;
		}

		public override void LoadContent()
		{
			m_sndBack = m_content.Load<SoundEffect> ("Audio/back_button");
			m_sndArrow = m_content.Load<SoundEffect> ("Audio/arrow");

			m_imgBackground = new GTImage (m_content.Load<Texture2D> ("Images/Soundboard/bg.png"));
			AddChild (m_imgBackground);

			obvazaLogo = new GTImage (m_content.Load<Texture2D> ("Images/obvaza_logo.png"));

			AddChild (obvazaLogo);

			AddChild(m_imgBackgroundFrame = new GTImage(m_content.Load<Texture2D>("Images/Soundboard/bg_frame.png")));

			m_imgBackgroundPanel = new GTImage (m_content.Load<Texture2D> ("Images/Soundboard/panel.png"));
			AddChild (m_imgBackgroundPanel);

			m_buttonAnchorNode = new GTNode ();
			// The sound buttons hang off this node inside the panel, so the layout methods can
			// shift the whole grid by moving this one node.
			m_imgBackgroundPanel.AddChild (m_buttonAnchorNode);

			AddChild (m_imgSpeaker = new GTImage (m_content.Load<Texture2D> ("Images/Soundboard/speaker_inner.png")));
			AddChild (m_imgSpeakerFrame = new GTImage (m_content.Load<Texture2D> ("Images/Soundboard/speaker_outer.png")));

			btn_back = new GTButton ();
			btn_back.SetImage (m_content.Load<Texture2D> ("Images/Soundboard/back_button_default.png"), GTButton.ButtonState.Normal);
			btn_back.SetImage (m_content.Load<Texture2D> ("Images/Soundboard/back_button_active.png"), GTButton.ButtonState.Active);
			AddChild (btn_back);
			btn_back.EvtClick += OnBtnBackClick;

			//Load buttons
			LoadButtons();

			//Load time buttons
			m_timerAnchorNode = new GTNode ();
			m_imgBackgroundPanel.AddChild (m_timerAnchorNode);

			m_btn_timerUp = new GTButton ();
			m_btn_timerUp.SetImage (m_content.Load<Texture2D> ("Images/Soundboard/timer_button_up_default.png"), GTButton.ButtonState.Normal);
			m_btn_timerUp.SetImage (m_content.Load<Texture2D> ("Images/Soundboard/timer_button_up_active.png"), GTButton.ButtonState.Active);
			m_timerAnchorNode.AddChild (m_btn_timerUp);
			m_btn_timerUp.DisabledColor = Color.DarkGray;
			m_btn_timerUp.EvtClick += TimeStepUp;

			m_btn_timerDown = new GTButton ();
			m_btn_timerDown.SetImage (m_content.Load<Texture2D> ("Images/Soundboard/timer_button_down_default.png"), GTButton.ButtonState.Normal);
			m_btn_timerDown.SetImage (m_content.Load<Texture2D> ("Images/Soundboard/timer_button_down_active.png"), GTButton.ButtonState.Active);
			m_timerAnchorNode.AddChild (m_btn_timerDown);
			m_btn_timerDown.DisabledColor = Color.DarkGray;
			// Starts disabled because m_timer starts at 0 and cannot go lower; TimeStepUp
			// re-enables it.
			m_btn_timerDown.Active = false;
			m_btn_timerDown.EvtClick += TimeStepDown;

			// Arial24 is the phone size; SetLayoutTablet replaces it with Arial48.
			m_timerFont = m_content.Load<SpriteFont> ("Fonts/Arial24");
			m_timerLabel = new GTLabel (m_timerFont);
			m_timerLabel.Text = "00";
			m_timerLabel.Tint = Color.LimeGreen;
			m_timerAnchorNode.AddChild (m_timerLabel);

			// Layout runs last because it sets sizes, anchors and positions on every node created
			// above.
			if (GTDeviceInfo.IsTablet) {
				SetLayoutTablet ();
			} else {
				SetLayoutPhone ();
			}
		}

		private void LoadButtons()
		{
			string[] names = {
				"dog", "burp2", "toilet", "fart",
				"burp", "fart2", "doorslam", "fly",
				"glass", "klaxon", "tear", "tomato"
			};

			for (int i = 0; i < m_numSounds; i++) {
				GTButton t_button = new GTButton ();

				t_button.SetImage (m_content.Load<Texture2D> ("Images/Soundboard/Buttons/" + names [i] + "_default.png"), GTButton.ButtonState.Normal);
				t_button.SetImage (m_content.Load<Texture2D> ("Images/Soundboard/Buttons/" + names [i] + "_active.png"), GTButton.ButtonState.Active);

				t_button.Size = new Vector2 (77, 76);

				m_sounds [i] = m_content.Load<SoundEffect> ("Audio/Soundboard/" + names [i]);

				// Column times 80 minus 160 and row times 80 minus 120 place the grid around the
				// anchor node; for i = 5, column 1 and row 1 give x = -80, y = -40, and the last
				// button, i = 11, lands at x = 80, y = 40.
				int t_x = ((int)(i % c_buttonsPerRow) * 80) - (40 * c_buttonsPerRow);
				int t_y = ((int)(i / c_buttonsPerRow) * 80) - 120;
				m_buttonAnchorNode.AddChild(t_button);

				t_button.LocalPosition = new Vector3 ((float)t_x, (float)t_y, 5f);

				// After the local placement the button's Position is read back and its Z forced to
				// 5, so its depth is 5 in Position as well as in LocalPosition.
				Vector3 t_temp = t_button.Position;
				t_temp.Z = 5f;
				t_button.Position = t_temp;

				// A per-iteration copy is needed because the for variable i is shared by all
				// iterations; capturing it directly would make every handler pass 12, which
				// PlaySound rejects, so no button would play.
				int index = i;
				t_button.EvtClick += delegate(object sender, EventArgs e) { 
					PlaySound (index);
				};
			}
		}

		public override void Initialize()
		{

		}

		public override void Update (GameTime gameTime)
		{
			// Iterates over a copy because removing from m_instances while enumerating it would
			// throw; finished or stopped instances are disposed here.
			List<SoundEffectInstance> t_list = new List<SoundEffectInstance> (m_instances);
			if (t_list.Count > 0) {
				foreach (SoundEffectInstance t_instance in t_list) {
					if (t_instance.State != SoundState.Playing) {
						m_instances.Remove (t_instance);
						t_instance.Dispose ();
					}
				}
			}

			// While anything plays, t rises from 0 over m_boomFrequency seconds and the speaker
			// grows to 1 + 0.1t; e.g. m_timePassed = 0.25 gives t = 1.25 and scale 1.125 this
			// frame, then wraps to 0.05, so the next frame is back near 1.0.
			if (m_instances.Count > 0) {
				m_timePassed += gameTime.ElapsedGameTime.TotalSeconds;
				float t = (float)m_timePassed / m_boomFrequency;
				if (t > 1)
					m_timePassed -= m_boomFrequency;
				m_imgSpeaker.LocalScale = Vector3.One * ( 1f + (t* 0.1f));
			} else {
				m_imgSpeaker.LocalScale = Vector3.One;
			}
		}

		public override void Draw (GameTime gameTime)
		{
			m_device.Clear(Color.Black);

			// Everything drawn in this batch is scaled uniformly by BPGame.Scale, so the layout
			// coordinates are in unscaled units.
			m_spriteBatch.Begin (SpriteSortMode.Deferred, null, null, null, null, null, Matrix.CreateScale (BPGame.Scale));

			Draw (m_spriteBatch);

			m_spriteBatch.End ();
		}

		private void OnBtnBackClick(object sender, EventArgs e)
		{
			m_sndBack.Play ();

			TimeSpan m_timeSpent;
			DateTime m_prankClosed = DateTime.Now;
			// Time since the constructor ran, sent in minutes as a string.
			m_timeSpent = m_prankClosed.Subtract (m_prankStarted);

			Dictionary<string,object> m_flurryParams = new Dictionary<string,object> ();
			m_flurryParams.Add ("prank_name", "Super Soundboard");
			m_flurryParams.Add ("minutes_passed", m_timeSpent.TotalMinutes.ToString ());

			FlurryClient.Instance.LogEvent ("PrankClosed", m_flurryParams);

			// Stopped instances are not removed here; they stop reporting Playing, which is the
			// state Update checks before disposing them.
			StopAll ();
			m_screenManager.PopScreen ();
		}

		/// <summary>
		/// Stops every tracked instance without removing or disposing it.
		/// </summary>
		private void StopAll()
		{
			foreach (SoundEffectInstance instance in m_instances) {
				if (instance != null)
					instance.Stop ();
			}
		}

		/// <summary>
		/// Raises the delay by 10 s, disables the up arrow at 60 and re-enables the down arrow; the
		/// label uses two digits, so 0 reads 00 and 10 reads 10.
		/// </summary>
		private void TimeStepUp (object sender, EventArgs e)
		{
			m_sndArrow.Play ();

			m_timer += m_timestep;
			m_timer.Clamp (0, 60);

			if (m_timer >= 60)
				m_btn_timerUp.Active = false;
			

			m_timerLabel.Text = m_timer.ToString ("00");

			m_btn_timerDown.Active = true;
		}

		/// <summary>
		/// Mirrors TimeStepUp: lowers the delay by 10 s, disables the down arrow at 0 and
		/// re-enables the up arrow.
		/// </summary>
		private void TimeStepDown (object sender, EventArgs e)
		{
			m_sndArrow.Play ();

			m_timer -= m_timestep;
			m_timer.Clamp (0, 60);

			if (m_timer <= 0)
				m_btn_timerDown.Active = false;

			m_timerLabel.Text = m_timer.ToString ("00");

			m_btn_timerUp.Active = true;
		}

		/// <summary>
		/// Rejects ids of m_numSounds or more and sounds that failed to load, makes a fresh
		/// instance per press so one sound can overlap itself, and logs the sound's Name.
		/// </summary>
		private void PlaySound(int p_id)
		{
			if (p_id < m_numSounds && m_sounds[p_id] != null) {

				SoundEffectInstance instance = m_sounds [p_id].CreateInstance ();

				string m_soundName = m_sounds[p_id].Name;

				Dictionary<string,object> m_flurryParams = new Dictionary<string,object> ();
				m_flurryParams.Add ("sound_played", m_soundName);

				FlurryClient.Instance.LogEvent ("SoundboardSoundPlayed", m_flurryParams);
				
				// With a delay set, current sounds are stopped and the new instance is not tracked
				// here; the timer screen takes it, plays it after the delay and disposes it on
				// cancel.
				if (m_timer == 0) {
					m_instances.Add (instance);
					instance.Play ();
				} else {
					StopAll ();
					m_screenManager.PushScreen (new ScreenSoundboardTimer (m_content, m_device, instance, m_timer));
				}
			}
		}

		/// <summary>
		/// Tablet layout with full-size panel, speaker and back button, the background enlarged by
		/// 1.2, and the timer label centred between the arrows in a larger font.
		/// </summary>
		private void SetLayoutTablet()
		{



			/*-----------------------------
			 * 	  BACKGROUND IMAGES
			 ----------------------------*/

			m_imgBackground.Size = new Vector2(773, 1024);
			m_imgBackground.Anchor = Anchor.Center;
			m_imgBackground.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2, 1);
			m_imgBackground.LocalScaleF = 1.2f;

			obvazaLogo.Size = new Vector2(170, 48);
			obvazaLogo.Anchor = Anchor.TopCenter;
			obvazaLogo.LocalPosition = new Vector3(BPGame.ScreenWidth/2, BPGame.ScreenHeight-77, 5);


			m_imgBackgroundFrame.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
			m_imgBackgroundFrame.Anchor = Anchor.TopCenter;
			m_imgBackgroundFrame.Position = new Vector3(BPGame.ScreenWidth / 2, 0, 5);

			m_imgBackgroundPanel.Size = new Vector2(650, 287);
			m_imgBackgroundPanel.Anchor = Anchor.Center;
			m_imgBackgroundPanel.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight * 0.75f, 2);
			

			/*-----------------------------
			 * 		   SPEAKER
			 ----------------------------*/
			m_imgSpeaker.Size = new Vector2 (306, 307);
			m_imgSpeaker.Position = new Vector3 (BPGame.ScreenWidth / 2 - 2, 275, 3);
			m_imgSpeaker.Anchor = Anchor.Center;

			m_imgSpeakerFrame.Size = new Vector2 (570, 497);
			m_imgSpeakerFrame.Position = new Vector3 (BPGame.ScreenWidth / 2, 300, 4);
			m_imgSpeakerFrame.Anchor = Anchor.Center;

			/*-----------------------------
			 * 		   BUTTONS
			 ----------------------------*/
			m_buttonAnchorNode.LocalPosition -= new Vector3 (90, 0, 0);

			btn_back.Size = new Vector2 (73, 72);
			btn_back.Position = new Vector3(27, BPGame.ScreenHeight - 93f, 5f);

			//Shift time buttons right
			m_timerAnchorNode.LocalPosition += new Vector3 (200, 0, 0);

			m_btn_timerUp.Size = new Vector2 (90, 80);
			m_btn_timerUp.Anchor = Anchor.BottomCenter;
			m_btn_timerUp.LocalPosition = new Vector3(0, -40, 2);

			m_btn_timerDown.Size = new Vector2 (90, 80);
			m_btn_timerDown.Anchor = Anchor.TopCenter;
			m_btn_timerDown.LocalPosition = new Vector3(0, 40, 2);

			m_timerLabel.Anchor = Anchor.Center;
			m_timerLabel.LocalPosition = new Vector3 (0, 5, 2);

			// Replaces the Arial24 font loaded in LoadContent.
			m_timerFont = m_content.Load<SpriteFont> ("Fonts/Arial48");
			m_timerLabel.Font = m_timerFont;
		}

		/// <summary>
		/// Same structure as the tablet layout, with the logo, panel, speaker and back button
		/// reduced to 0.75 and smaller shifts for the grid and timer controls.
		/// </summary>
		private void SetLayoutPhone()
		{
			/*-----------------------------
			 * 	  BACKGROUND IMAGES
			 ----------------------------*/

			m_imgBackground.Size = new Vector2(773, 1024);
			m_imgBackground.Anchor = Anchor.Center;
			m_imgBackground.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2, 1);

			obvazaLogo.Size = new Vector2(170, 48);
			obvazaLogo.Anchor = Anchor.TopCenter;
			// The offset uses the logo height times 0.75, matching the 0.75 scale set on the next
			// line.
			obvazaLogo.LocalPosition = new Vector3(BPGame.ScreenWidth/2, BPGame.ScreenHeight-77*0.75f, 5);
			obvazaLogo.LocalScaleF = 0.75f;			


			m_imgBackgroundFrame.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
			m_imgBackgroundFrame.Anchor = Anchor.TopCenter;
			m_imgBackgroundFrame.Position = new Vector3(BPGame.ScreenWidth / 2, 0, 5);

			m_imgBackgroundPanel.Size = new Vector2(650, 287);
			m_imgBackgroundPanel.Anchor = Anchor.Center;
			m_imgBackgroundPanel.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight * 0.75f, 2);
			m_imgBackgroundPanel.LocalScaleF = 0.75f;

			/*-----------------------------
			 * 		   SPEAKER
			 ----------------------------*/
			m_imgSpeaker.Size = new Vector2 (306 * 0.75f, 307 * 0.75f);
			m_imgSpeaker.Position = new Vector3 (BPGame.ScreenWidth / 2 - 2, 270, 3);
			m_imgSpeaker.Anchor = Anchor.Center;


			m_imgSpeakerFrame.Size = new Vector2 (570 * 0.75f, 497 * 0.75f);
			m_imgSpeakerFrame.Position = new Vector3 (BPGame.ScreenWidth / 2, 288, 4);
			m_imgSpeakerFrame.Anchor = Anchor.Center;

			/*-----------------------------
			 * 		   BUTTONS
			 ----------------------------*/
			m_buttonAnchorNode.LocalPosition -= new Vector3 (45, 0, 0);

			btn_back.Size = new Vector2 (73, 72);
			btn_back.Position = new Vector3(19, BPGame.ScreenHeight - 93*0.75f, 5f);
			btn_back.LocalScaleF = 0.75f;

			//Shift time buttons right
			m_timerAnchorNode.LocalPosition += new Vector3 (150, 0, 0);

			m_btn_timerUp.Size = new Vector2 (90, 80);
			m_btn_timerUp.Anchor = Anchor.BottomCenter;
			m_btn_timerUp.LocalPosition = new Vector3 (0, -40, 2);

			m_btn_timerDown.Size = new Vector2 (90, 80);
			m_btn_timerDown.Anchor = Anchor.TopCenter;
			m_btn_timerDown.LocalPosition = new Vector3 (0, 40, 2);

			// On phone the label keeps Arial24 and is anchored by its right edge.
			m_timerLabel.Anchor = Anchor.CenterRight;
			m_timerLabel.LocalPosition = new Vector3 (10, 17, 2);
		}
	}
}
