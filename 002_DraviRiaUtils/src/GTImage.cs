/*
 * A node that draws one tinted texture stretched over its Bounds, then draws its children over it.
 * A null texture draws only the children.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DraviRia.Utils
{
	public class GTImage : GTNode
	{
		protected Texture2D m_image;
		/// <summary>
		/// White leaves the texture's colours unchanged.
		/// </summary>
		protected Color m_tint = Color.White;
		
		public GTImage() : base()
		{
		}
		
		public GTImage(Texture2D p_image) : base()
		{
			m_image = p_image;
		}
		
		public Texture2D Image
		{
			get
			{
				return m_image;
			}
			set
			{
				m_image = value;
			}
		}
		
		public Color Tint
		{
			get
			{
				return m_tint;
			}
			set
			{
				m_tint = value;
			}
		}
		
		public override void Draw(SpriteBatch p_spriteBatch)
		{
			if (!Enabled)
			{
				return;
			}
			if (m_image != null)
			{
				p_spriteBatch.Draw(m_image, Bounds, m_tint);
			}
			base.Draw(p_spriteBatch);
		}
	}
}
