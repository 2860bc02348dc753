using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using DraviRia.Utils;

namespace CymeLia.Screens
{
	/// <summary>
	/// Class: TutorialFartFinder
	/// Tutorial screen for the Fart Finder
	/// </summary>
	public class TutorialFartFinder : GTScreen
	{

		GTImage background;

		SoundEffect m_sndTick;

		/// <summary>
		/// Constructor
		/// </summary>
		public TutorialFartFinder(ContentManager p_content, GraphicsDevice p_device)
			: base(p_content, p_device)
		{
		}

		/// <summary>
		/// Load all content for this screen and add it to the scene graph.
		/// </summary>
		public override void LoadContent()
		{
			// Loaded during LoadContent so the click handler can play the sound at once.
			this.m_sndTick = m_content.Load<SoundEffect>("Audio/tick");

			// background
			background = new GTImage();
			background.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
			background.Tint = Color.White;
			this.AddChild(background);

			// button next
			GTButton btnOk = new GTButton();
			btnOk.SetImage(m_content.Load<Texture2D>("Images/tick_button_default.png"), GTButton.ButtonState.Normal);
			btnOk.SetImage(m_content.Load<Texture2D>("Images/tick_button_active.png"), GTButton.ButtonState.Active);
			btnOk.Size = new Vector2(135, 130);
			btnOk.Anchor = Anchor.BottomLeft;
			// Anchored bottom-left, 10 units in from the left and from the bottom edge; z = 2
			// draws it above the background.
			btnOk.Position = new Vector3(10, BPGame.ScreenHeight - 10, 2);
			this.AddChild(btnOk);
			// Applied after AddChild; 135 x 130 at 0.5 shows at roughly 67 x 65 units.
			btnOk.LocalScaleF = 0.5f;
			btnOk.EvtClick += new ButtonEventHandler(OnBtnBackClick);

			// tl;dr
			if (GTDeviceInfo.IsTablet)
			{
				background.Image = this.m_content.Load<Texture2D>("Images/FartFinder/tablet_tutorial.png");
			}
			else
			{
				background.Image = this.m_content.Load<Texture2D>("Images/FartFinder/phone_tutorial.png");

				// The phone branch overrides the earlier size and position: 74 x 72 at 0.5 is
				// about 37 x 36 units, 7 units from the bottom.
				btnOk.Size = new Vector2(74, 72);
				btnOk.Position = new Vector3(10, BPGame.ScreenHeight - 7, 2);
				btnOk.LocalScaleF = 0.5f;
			}
		}

		/// <summary>
		/// Initialize this screen after it has been loaded.
		/// </summary>
		public override void Initialize()
		{
		}

		/// <summary>
		/// Draws this screne
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			m_device.Clear(Color.Black);
			// Everything is laid out in logical coordinates and scaled by BPGame.Scale at draw
			// time.
			m_spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Matrix.CreateScale(BPGame.Scale));
			this.Draw(m_spriteBatch);
			m_spriteBatch.End();
		}

		/// <summary>
		/// Click on you shall:
		/// - quit
		/// </summary>
		void OnBtnBackClick(object sender, EventArgs e)
		{
			// The sound starts first, then this screen is removed so the previous one shows.
			this.m_sndTick.Play();
			m_screenManager.PopScreen();
		}

	}
}
