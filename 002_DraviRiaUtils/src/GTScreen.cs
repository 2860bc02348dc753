/*
 * A node that acts as one screen on GTScreenManager's stack. It has its own content manager and
 * sprite batch, is started through Begin and is finished through End.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DraviRia.Utils
{
	public class GTScreen : GTNode
	{
		protected GTScreenManager m_screenManager;
		protected ContentManager m_content;
		protected SpriteBatch m_spriteBatch;
		protected GraphicsDevice m_device;
		
		public GTScreen(ContentManager p_content, GraphicsDevice p_device) : base()
		{
			// A new manager on the same services, rooted at "Content", so that End unloads only
			// what this screen loaded.
			m_content = new ContentManager(p_content.ServiceProvider, "Content");
			m_device = p_device;
			m_spriteBatch = new SpriteBatch(m_device);
		}
		
		/// <summary>
		/// True stops the manager from updating the screens beneath this one; BlockDraw does the
		/// same for drawing.
		/// </summary>
		public virtual bool BlockUpdate
		{
			get
			{
				return true;
			}
		}
		
		public virtual bool BlockDraw
		{
			get
			{
				return true;
			}
		}
		
		public void Begin(GTScreenManager p_screenManager)
		{
			m_screenManager = p_screenManager;
			// Content loads before Initialize, so Initialize can use it.
			this.LoadContent();
			this.Initialize();
		}
		
		public virtual void Initialize()
		{
		}
		
		public virtual void LoadContent()
		{
		}
		
		/// <summary>
		/// After End the content manager and the sprite batch are disposed and the screen can't load
		/// or draw again.
		/// </summary>
		public virtual void End()
		{
			m_content.Unload();
			m_content.Dispose();
			m_spriteBatch.Dispose();
		}
		
		public virtual void Resume()
		{
		}
		
		/// <summary>
		/// The manager calls this overload, not GTNode.Draw(SpriteBatch), and by default it draws
		/// nothing.
		/// </summary>
		public virtual void Draw(GameTime gameTime)
		{
		}
	}
}
