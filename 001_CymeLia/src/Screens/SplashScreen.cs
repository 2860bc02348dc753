using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using DraviRia.Utils;

namespace CymeLia.Screens
{
	/// <summary>
	/// Class: SplashScreen
	/// Used for the splashscreen
	/// </summary>
	public class SplashScreen : GTScreen
	{

		// total time elapsed since game was initialized
		private double m_timePassed = 0.0;

		/// <summary>
		/// Constructor
		/// </summary>
		public SplashScreen(ContentManager p_content, GraphicsDevice p_device)
			: base(p_content, p_device)
		{
		}

		/// <summary>
		/// Load all content for this screen and add it to the scene graph.
		/// </summary>
		public override void LoadContent()
		{
			// The background spans the whole logical screen; Draw scales it to the device by
			// BPGame.Scale.
			GTImage background = new GTImage();
			background.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
			background.Tint = Color.White;
			this.AddChild(background);

			// load images according to platform (handheld/tablet)
			if (GTDeviceInfo.IsTablet)
			{
				// Only one of the two splash pictures is loaded, chosen by device type.
				background.Image = m_content.Load<Texture2D>("Images/Splashscreens/splashscreen_tablet.png");
			}
			else
			{
				background.Image = m_content.Load<Texture2D>("Images/Splashscreens/splashscreen_phone.png");
			}
		}

		/// <summary>
		/// Initialize this screen after it has been loaded.
		/// </summary>
		public override void Initialize()
		{

		}

		/// <summary>
		/// When a state is processed, this is called
		/// </summary>
		/// <param name="gameTime"></param>
		public override void Update(GameTime gameTime)
		{
			// add up elapsed time
			m_timePassed += gameTime.ElapsedGameTime.TotalSeconds;

			// 3 secs shall be over
			if (m_timePassed > 3)
				m_screenManager.PopScreen();

		}

		/// <summary>
		/// Draws this screen
		/// </summary>
		/// <param name="gameTime"></param>
		public override void Draw(GameTime gameTime)
		{
			// Clearing to black first fills any area the scaled picture does not cover.
			m_device.Clear(Color.Black);
			// Every child is drawn in logical coordinates and scaled uniformly by BPGame.Scale, so
			// sizes and positions here never use device pixels.
			m_spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Matrix.CreateScale(BPGame.Scale));
			this.Draw(m_spriteBatch);
			m_spriteBatch.End();
		}

	}
}
