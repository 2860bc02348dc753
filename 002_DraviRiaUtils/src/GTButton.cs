/*
 * A clickable node that draws one of three textures, chosen by its state, with optional text on
 * top. GTInput calls OnTouchDown, OnTouchUp and OnClick, which move the state between Normal and
 * Active and raise the matching events. A disabled button ignores all three. Active moves the
 * button into or out of Disabled, and Draw falls back to the tinted Normal texture when the
 * current state has no texture of its own.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DraviRia.Utils
{
	public class GTButton : GTNode, IClickable
	{
		private bool m_active = true;
		/// <summary>
		/// Indexed by the ButtonState value, so the enum must keep the order Disabled, Normal,
		/// Active to fit these three slots.
		/// </summary>
		protected Texture2D[] m_images = new Texture2D[3];
		protected Color m_normalColor = Color.White;
		protected Color m_highlightColor = Color.Yellow;
		protected Color m_disabledColor = Color.LightGray;
		protected ButtonState m_state = ButtonState.Normal;
		private SpriteFont m_font;
		private string m_text;
		
		public GTButton() : base()
		{
		}
		
		public virtual event ButtonEventHandler EvtClick;
		
		public virtual event ButtonEventHandler EvtTouchDown;
		
		public virtual event ButtonEventHandler EvtTouchUp;
		
		/// <summary>
		/// Setting true always returns the state to Normal, even if a touch had made it Active.
		/// </summary>
		public bool Active
		{
			get
			{
				return m_active;
			}
			set
			{
				m_active = value;
				if (!m_active)
				{
					m_state = ButtonState.Disabled;
				}
				else
				{
					m_state = ButtonState.Normal;
				}
			}
		}
		
		public Color NormalColor
		{
			get
			{
				return m_normalColor;
			}
			set
			{
				m_normalColor = value;
			}
		}
		
		public Color HighlightColor
		{
			get
			{
				return m_highlightColor;
			}
			set
			{
				m_highlightColor = value;
			}
		}
		
		public Color DisabledColor
		{
			get
			{
				return m_disabledColor;
			}
			set
			{
				m_disabledColor = value;
			}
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
			}
		}
		
		/// <summary>
		/// Stores the texture in the Normal slot, which Draw also uses as the fallback for Active
		/// and Disabled.
		/// </summary>
		public void SetImage(Texture2D p_image)
		{
			this.SetImage(p_image, ButtonState.Normal);
		}
		
		public void SetImage(Texture2D p_image, ButtonState p_state)
		{
			m_images[(int)p_state] = p_image;
		}
		
		public override void Draw(SpriteBatch p_spriteBatch)
		{
			if (!Enabled)
			{
				return;
			}
			// Children are drawn before the button's own texture and text.
			base.Draw(p_spriteBatch);
			switch (m_state)
			{
				case ButtonState.Active:
				{
					// An Active texture is drawn with the normal colour; without one, the Normal
					// texture is tinted with the highlight colour.
					if (m_images[(int)ButtonState.Active] != null)
					{
						p_spriteBatch.Draw(m_images[(int)ButtonState.Active], Bounds, m_normalColor);
					}
					else if (m_images[(int)ButtonState.Normal] != null)
					{
						p_spriteBatch.Draw(m_images[(int)ButtonState.Normal], Bounds, m_highlightColor);
					}
					break;
				}
				case ButtonState.Normal:
				{
					if (m_images[(int)ButtonState.Normal] != null)
					{
						p_spriteBatch.Draw(m_images[(int)ButtonState.Normal], Bounds, m_normalColor);
					}
					break;
				}
				case ButtonState.Disabled:
				{
					// Same fallback as Active, but tinted with the disabled colour.
					if (m_images[(int)ButtonState.Disabled] != null)
					{
						p_spriteBatch.Draw(m_images[(int)ButtonState.Disabled], Bounds, m_normalColor);
					}
					else if (m_images[(int)ButtonState.Normal] != null)
					{
						p_spriteBatch.Draw(m_images[(int)ButtonState.Normal], Bounds, m_disabledColor);
					}
					break;
				}
			}
			if (!string.IsNullOrEmpty(Text) && Font != null)
			{
				Vector2 textSize = Font.MeasureString(Text);
				p_spriteBatch.DrawString(Font, Text, new Vector2(Position.X + Scale.X / 2f - textSize.X / 2f, Position.Y + Scale.Y / 2f - textSize.Y / 2f), Color.Red);
			}
		}
		
		public bool HitTest(Vector2 p_position)
		{
			// The point is truncated to whole pixels before it is tested against the anchored,
			// scaled Bounds.
			return Bounds.Contains((int)p_position.X, (int)p_position.Y);
		}
		
		/// <summary>
		/// GTInput picks the hit with the highest value, and GTNode.Draw draws siblings with higher
		/// Z later.
		/// </summary>
		public float Layer
		{
			get
			{
				return LocalPosition.Z;
			}
		}
		
		public virtual void OnClick()
		{
			if (m_state == ButtonState.Disabled)
			{
				return;
			}
			if (EvtClick != null)
			{
				EvtClick(this, System.EventArgs.Empty);
			}
		}
		
		public virtual void OnTouchDown()
		{
			if (m_state == ButtonState.Disabled)
			{
				return;
			}
			// The state stays Active until OnTouchUp, so Draw shows the pressed look in the
			// meantime.
			m_state = ButtonState.Active;
			if (EvtTouchDown != null)
			{
				EvtTouchDown(this, System.EventArgs.Empty);
			}
		}
		
		public virtual void OnTouchUp()
		{
			if (m_state == ButtonState.Disabled)
			{
				return;
			}
			m_state = ButtonState.Normal;
			if (EvtTouchUp != null)
			{
				EvtTouchUp(this, System.EventArgs.Empty);
			}
		}
		
		public enum ButtonState
		{
			Disabled,
			Normal,
			Active
		}
	}
}
