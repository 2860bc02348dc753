/*
 * A node that draws a string in one font and tint at its bounds' top-left corner. It resizes
 * itself whenever the font or the text changes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DraviRia.Utils
{
	public class GTLabel : GTNode
	{
		protected SpriteFont m_font;
		protected string m_text;
		protected Color m_tint = Color.White;
		
		public GTLabel() : base()
		{
		}
		
		public GTLabel(SpriteFont p_font) : base()
		{
			m_font = p_font;
		}
		
		public SpriteFont Font
		{
			get
			{
				return m_font;
			}
			set
			{
				m_font = value;
				this.UpdateSize();
			}
		}
		
		public string Text
		{
			get
			{
				return m_text;
			}
			set
			{
				m_text = value;
				this.UpdateSize();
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
			// As in UpdateSize, a label with no font draws no text.
			if (m_font != null && m_text != null && m_text != string.Empty)
			{
				// Bounds already applies the Anchor, so the text's corner moves with it.
				p_spriteBatch.DrawString(m_font, m_text, new Vector2(Bounds.Left, Bounds.Top), m_tint);
			}
			base.Draw(p_spriteBatch);
		}
		
		/// <summary>
		/// The Size setter truncates the measured size to whole pixels, so Bounds and the anchor
		/// offsets follow the text's extent. A null font or empty text gives a zero size.
		/// </summary>
		private void UpdateSize()
		{
			if (m_font == null || m_text == null || m_text == string.Empty)
			{
				Size = Vector2.Zero;
			}
			else
			{
				Size = m_font.MeasureString(m_text);
			}
		}
	}
}
