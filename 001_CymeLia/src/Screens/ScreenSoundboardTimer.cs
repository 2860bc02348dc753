/*
 * Counts down a chosen number of seconds over the soundboard, then plays the handed-in sound
 * instance and counts down again, repeating until cancelled. The constructor only stores the
 * instance and the delay. LoadContent builds a half-transparent backdrop and a popup panel holding
 * the countdown label and a cancel button, and Update advances the count each frame. Cancelling
 * stops and disposes the instance, which this screen owns, and pops back.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Media;
using DraviRia.Utils;

namespace CymeLia.Screens
{
	public class ScreenSoundboardTimer : GTScreen
	{
		private GTImage m_background;
		private GTImage m_timerBackground;
		private GTButton m_btnBack;

		private SpriteFont m_font;
		private GTLabel m_lblTimer;

		private SoundEffectInstance m_instance;
		private Int32 m_timer;
		/// <summary>
		/// Seconds since the screen opened or since the last play; after each play it is reduced by
		/// m_timer.
		/// </summary>
		double m_timePassed;
		SoundEffect m_sndBack;

		public ScreenSoundboardTimer (ContentManager p_content, GraphicsDevice p_device, SoundEffectInstance p_instance, Int32 p_timer)
			: base (p_content, p_device)
		{
			m_instance = p_instance;
			m_timer = p_timer;
		}

		/// <summary>
		/// Draw here never clears the device, and the backdrop is tinted half-transparent black, so
		/// this screen is drawn as an overlay.
		/// </summary>
		public override bool BlockDraw
		{
			get { return false; }
		}

		public override void LoadContent()
		{
			m_sndBack = m_content.Load<SoundEffect> ("Audio/back_button");

			m_background = new GTImage (m_content.Load<Texture2D> ("Images/tile.jpg"));
			m_background.Size = new Vector2 (BPGame.ScreenWidth, BPGame.ScreenHeight);
			m_background.Tint = (Color.Black * 0.5f);
			AddChild (m_background);

			m_timerBackground = new GTImage (m_content.Load<Texture2D> ("Images/Soundboard/pop_up_panel.png"));
			m_timerBackground.Size = new Vector2 (572, 347);
			m_timerBackground.Anchor = Anchor.Center;
			m_timerBackground.LocalPosition = new Vector3 (BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2, 2);
			m_timerBackground.Tint = Color.White;
			AddChild (m_timerBackground);

			m_btnBack = new GTButton ();
			m_btnBack.SetImage (m_content.Load<Texture2D> ("Images/Soundboard/cancel_button_default.png"), GTButton.ButtonState.Normal);
			m_btnBack.SetImage (m_content.Load<Texture2D> ("Images/Soundboard/cancel_button_active.png"), GTButton.ButtonState.Active);

			m_btnBack.Size = new Vector2 (191, 56);
			m_btnBack.Anchor = Anchor.TopCenter;
			m_timerBackground.AddChild (m_btnBack);
			// Placed from the panel's own size: 347 / 2 - 10 = 163.5 units below the panel's
			// origin.
			m_btnBack.LocalPosition = new Vector3 (-4, m_timerBackground.Size.Y/2 - 10, 3);
			m_btnBack.EvtClick += OnBtnBackClick;

			m_font = m_content.Load<SpriteFont>("Fonts/Arial48");
			m_lblTimer = new GTLabel (m_font);
			m_lblTimer.Anchor = Anchor.Center;
			m_lblTimer.Text = m_timer.ToString ("00");
			m_lblTimer.Tint = Color.LimeGreen;
			m_timerBackground.AddChild (m_lblTimer);
			m_lblTimer.LocalPosition = new Vector3 (-40, -60, 3);

			if (GTDeviceInfo.IsTablet) {
				m_font = m_content.Load<SpriteFont> ("Fonts/Arial96");
				m_lblTimer.Font = m_font;
				m_lblTimer.LocalPosition = new Vector3 (-10, -20, 3);
			} else {
				// On phone the panel is drawn at half scale.
				m_timerBackground.LocalScaleF = 0.5f;
			}
		}

			
		public override void Update (GameTime p_gameTime)
		{
			base.Update (p_gameTime);

			m_timePassed += p_gameTime.ElapsedGameTime.TotalSeconds;

			// Rounding up shows the whole second being counted: with m_timer = 10 and 3.2 s passed
			// it shows 07, and on the frame that passes 10 s it shows 00.
			int t_secondsRemain = (int)Math.Ceiling(((double)m_timer) - m_timePassed);

			m_lblTimer.Text = t_secondsRemain.ToString ("00");

			// Subtracting instead of resetting keeps the frame's overshoot, so with 10.016 s
			// passed the sound plays and the next cycle starts at 0.016 s.
			if (m_timePassed > m_timer) {
				m_instance.Play ();
				m_timePassed -= m_timer;
			}
		}

		public override void Draw (GameTime gameTime)
		{
			m_spriteBatch.Begin (SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Matrix.CreateScale (BPGame.Scale));

			Draw (m_spriteBatch);

			m_spriteBatch.End ();
		}

		private void OnBtnBackClick(object sender, EventArgs e)
		{
			m_sndBack.Play ();

			// Stops and lets go of the instance before popping so the sound does not outlive the
			// overlay.
			m_instance.Stop ();
			m_instance.Dispose ();
			// Pops back to the soundboard screen that pushed this one from PlaySound.
			m_screenManager.PopScreen ();
		}
	}
}
