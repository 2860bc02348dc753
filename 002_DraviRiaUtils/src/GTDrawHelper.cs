using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DraviRia.Utils
{
	public static class GTDrawHelper
	{
		/// <summary>
		/// Draws a stretched texture from start to end; the rectangle is width pixels tall and its
		/// length is rounded down to whole pixels.
		/// </summary>
		public static void DrawLine(SpriteBatch p_spriteBatch, Texture2D p_texture, Vector2 p_start, Vector2 p_end, int p_width, Color p_color)
		{
			Vector2 line = p_end - p_start;
			float rotation = (float)Math.Atan2(line.Y, line.X);
			// The origin is half the texture's height down, so the line is centred on the
			// start-to-end path.
			p_spriteBatch.Draw(p_texture, new Rectangle((int)p_start.X, (int)p_start.Y, (int)line.Length(), p_width), null, p_color, rotation, new Vector2(0f, p_texture.Height / 2f), SpriteEffects.None, 0f);
		}
	}
}
