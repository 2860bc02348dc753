using Microsoft.Xna.Framework;

using DraviRia.Utils;
using CymeLia.Screens;

namespace CymeLia
{
	/// <summary>
	/// Class: BPGame
	/// The game: a back buffer of the design size times the scale, and the screen stack with the
	/// menu at the bottom and the splash screen on top.
	/// </summary>
	public class BPGame : Game
	{
		private static int m_screenWidth;
		private static int m_screenHeight;
		private static float m_scale;

		private GraphicsDeviceManager m_graphics;
		private GTScreenManager m_screenManager;

		/// <summary>
		/// Constructor
		/// </summary>
		public BPGame(int p_width, int p_height, float p_scale, bool p_isTablet)
		{
			m_screenWidth = p_width;
			m_screenHeight = p_height;
			m_scale = p_scale;

			m_graphics = new GraphicsDeviceManager(this);
			m_graphics.PreferredBackBufferWidth = (int)(p_width * p_scale);
			m_graphics.PreferredBackBufferHeight = (int)(p_height * p_scale);
			m_graphics.SupportedOrientations = DisplayOrientation.Portrait;

			Content.RootDirectory = "Content";
		}

		/// <summary>
		/// The design width; screens lay out in design units and draw scaled by Scale.
		/// </summary>
		public static int ScreenWidth
		{
			get
			{
				return m_screenWidth;
			}
		}

		public static int ScreenHeight
		{
			get
			{
				return m_screenHeight;
			}
		}

		public static float Scale
		{
			get
			{
				return m_scale;
			}
		}

		protected override void LoadContent()
		{
			m_screenManager = new GTScreenManager();
			m_screenManager.PushScreen(new ScreenMenu(Content, GraphicsDevice));
			m_screenManager.PushScreen(new SplashScreen(Content, GraphicsDevice));
		}

		protected override void Update(GameTime gameTime)
		{
			m_screenManager.Update(gameTime);
			base.Update(gameTime);
		}

		protected override void Draw(GameTime gameTime)
		{
			m_screenManager.Draw(gameTime);
			base.Draw(gameTime);
		}
	}
}
