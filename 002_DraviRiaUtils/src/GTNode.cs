/*
 * A scene-graph node that keeps a local matrix along with the scale, rotation and position
 * decomposed from it. It works out world values by walking up its parents on every read. Update
 * and Draw recurse through the children, with Draw going in order of local Z. A disabled node
 * stops both for its whole subtree. Bounds turns the world position, the size times the world
 * scale and the Anchor into the pixel rectangle used for drawing and hit testing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DraviRia.Utils
{
	public class GTNode
	{
		private Matrix m_localTransform = Matrix.Identity;
		protected int m_width = 1;
		protected int m_height = 1;
		protected Anchor m_anchor;
		private Vector3 m_localPosition;
		private Quaternion m_localRotation;
		private Vector3 m_localScale;
		protected List<GTNode> m_childNodes = new List<GTNode>();
		protected GTNode m_parentNode;
		private bool m_enabled;
		
		public GTNode()
		{
			Enabled = true;
			// Decomposing the identity matrix sets scale to one, rotation to identity and position
			// to zero. The LocalScale setter inverts the current scale, which it could not do with
			// the default zero vector.
			SetDirty();
		}
		
		public Anchor Anchor
		{
			get
			{
				return m_anchor;
			}
			set
			{
				m_anchor = value;
			}
		}
		
		public Matrix LocalTransformMatrix
		{
			get
			{
				return m_localTransform;
			}
		}
		
		/// <summary>
		/// Rebuilt recursively up to the root on each read with nothing cached, so it costs one
		/// multiplication per ancestor.
		/// </summary>
		public Matrix WorldTransformMatrix
		{
			get
			{
				if (m_parentNode == null)
				{
					return m_localTransform;
				}
				return m_parentNode.WorldTransformMatrix * m_localTransform;
			}
		}
		
		public Vector3 LocalPosition
		{
			get
			{
				return m_localPosition;
			}
			set
			{
				m_localPosition = value;
				// Only the translation row is replaced, so scale and rotation stay as they were.
				m_localTransform.Translation = m_localPosition;
			}
		}
		
		public Quaternion LocalRotation
		{
			get
			{
				return m_localRotation;
			}
			set
			{
				// The translation and the old rotation are taken off the right side, and the new
				// rotation and the translation put back, leaving scale and translation as they were.
				Matrix matrix = m_localTransform * Matrix.CreateTranslation(-m_localPosition) * Matrix.Invert(Matrix.CreateFromQuaternion(m_localRotation));
				m_localRotation = value;
				m_localTransform = matrix * Matrix.CreateFromQuaternion(m_localRotation) * Matrix.CreateTranslation(m_localPosition);
			}
		}
		
		public Vector3 LocalScale
		{
			get
			{
				return m_localScale;
			}
			set
			{
				// Scale is the first factor of the matrix, so it is taken off and applied on the
				// left, leaving rotation and translation as they were.
				Matrix matrix = Matrix.Invert(Matrix.CreateScale(m_localScale)) * m_localTransform;
				m_localScale = value;
				m_localTransform = Matrix.CreateScale(m_localScale) * matrix;
			}
		}
		
		/// <summary>
		/// Write-only: one factor is used for X and Y with Z kept at 1, so 2 gives (2, 2, 1).
		/// </summary>
		public float LocalScaleF
		{
			set
			{
				this.LocalScale = new Vector3(value, value, 1f);
			}
		}
		
		public Vector3 Position
		{
			get
			{
				Vector3 position = m_localPosition;
				if (m_parentNode != null)
				{
					position = Vector3.Transform(position, m_parentNode.WorldTransformMatrix);
				}
				return position;
			}
			set
			{
				Vector3 localPosition = value;
				if (m_parentNode != null)
				{
					// The inverse of the parent's world matrix maps the point back into the
					// parent's space, so reading Position afterwards returns the value that was
					// set.
					localPosition = Vector3.Transform(localPosition, Matrix.Invert(m_parentNode.WorldTransformMatrix));
				}
				LocalPosition = localPosition;
			}
		}
		
		/// <summary>
		/// Unscaled size in pixels; Bounds multiplies it by the world Scale.
		/// </summary>
		public int Width
		{
			get
			{
				return m_width;
			}
			set
			{
				m_width = value;
			}
		}
		
		public int Height
		{
			get
			{
				return m_height;
			}
			set
			{
				m_height = value;
			}
		}
		
		public Vector2 Size
		{
			get
			{
				return new Vector2(m_width, m_height);
			}
			set
			{
				m_width = (int)value.X;
				m_height = (int)value.Y;
			}
		}
		
		public Quaternion Rotation
		{
			get
			{
				Quaternion rotation = m_localRotation;
				if (m_parentNode != null)
				{
					rotation *= m_parentNode.Rotation;
				}
				return rotation;
			}
			set
			{
				Quaternion localRotation = value;
				if (m_parentNode != null)
				{
					localRotation *= Quaternion.Inverse(m_parentNode.Rotation);
				}
				LocalRotation = localRotation;
			}
		}
		
		public virtual Rectangle Bounds
		{
			get
			{
				int x = (int)Position.X;
				int y = (int)Position.Y;
				int width = (int)(m_width * Scale.X);
				int height = (int)(m_height * Scale.Y);
				// Each Anchor shifts the rectangle so that Position lands on that point. For
				// example, Position (100, 50), size 40 by 20 and world scale (2, 1) give a
				// rectangle 80 by 20, and Center yields Rectangle(60, 40, 80, 20). Integer halving
				// drops a pixel on odd sizes, so a width of 81 shifts by 40.
				switch (Anchor)
				{
					case Anchor.TopLeft:
					{
						break;
					}
					case Anchor.TopCenter:
					{
						x -= width / 2;
						break;
					}
					case Anchor.TopRight:
					{
						x -= width;
						break;
					}
					case Anchor.CenterLeft:
					{
						y -= height / 2;
						break;
					}
					case Anchor.Center:
					{
						x -= width / 2;
						y -= height / 2;
						break;
					}
					case Anchor.CenterRight:
					{
						x -= width;
						y -= height / 2;
						break;
					}
					case Anchor.BottomLeft:
					{
						y -= height;
						break;
					}
					case Anchor.BottomCenter:
					{
						x -= width / 2;
						y -= height;
						break;
					}
					case Anchor.BottomRight:
					{
						x -= width;
						y -= height;
						break;
					}
				}
				return new Rectangle(x, y, width, height);
			}
		}
		
		public Vector3 Scale
		{
			get
			{
				// Multiplied per component up the chain, with rotation ignored. For example, local
				// (2, 2, 1) under a parent of (0.5, 0.5, 1) gives (1, 1, 1).
				Vector3 scale = m_localScale;
				if (m_parentNode != null)
				{
					Vector3 parentScale = m_parentNode.Scale;
					scale.X = m_localScale.X * parentScale.X;
					scale.Y = m_localScale.Y * parentScale.Y;
					scale.Z = m_localScale.Z * parentScale.Z;
				}
				return scale;
			}
			set
			{
				// Divides by the parent's world scale, so every parent component must be non-zero.
				Vector3 localScale = value;
				if (m_parentNode != null)
				{
					Vector3 parentScale = m_parentNode.Scale;
					localScale.X = value.X / parentScale.X;
					localScale.Y = value.Y / parentScale.Y;
					localScale.Z = value.Z / parentScale.Z;
				}
				LocalScale = localScale;
			}
		}
		
		/// <summary>
		/// Returns the live list, so adding to it directly skips the Parent setter and its change
		/// to the transform.
		/// </summary>
		public List<GTNode> Children
		{
			get
			{
				return m_childNodes;
			}
		}
		
		public GTNode Parent
		{
			get
			{
				return m_parentNode;
			}
			set
			{
				// AddChild sets Parent in turn; the Contains check in AddChild stops the two from
				// calling each other forever, and only that inner call goes on below.
				m_parentNode = value;
				// The new parent must be non-null, because its child list is read at once.
				if (!m_parentNode.m_childNodes.Contains(this))
				{
					m_parentNode.AddChild(this);
					return;
				}
				m_localTransform *= Matrix.Invert(m_parentNode.WorldTransformMatrix);
				// Any direct change to the matrix must be followed by SetDirty, or the
				// LocalRotation and LocalScale setters would undo it using stale cached values.
				this.SetDirty();
			}
		}
		
		public GTNode Root
		{
			get
			{
				if (m_parentNode == null)
				{
					return this;
				}
				return m_parentNode.Root;
			}
		}
		
		public bool Enabled
		{
			get
			{
				return m_enabled;
			}
			set
			{
				m_enabled = value;
			}
		}
		
		private void SetDirty()
		{
			m_localTransform.Decompose(out m_localScale, out m_localRotation, out m_localPosition);
		}
		
		public void AddChild(GTNode p_child)
		{
			// Adding a duplicate returns at once with no change.
			if (m_childNodes.Contains(p_child))
			{
				return;
			}
			m_childNodes.Add(p_child);
			p_child.Parent = this;
		}
		
		public virtual void Update(GameTime p_gameTime)
		{
			if (!Enabled)
			{
				return;
			}
			foreach (GTNode child in m_childNodes)
			{
				child.Update(p_gameTime);
			}
		}
		
		public virtual void Draw(SpriteBatch p_spriteBatch)
		{
			if (!Enabled)
			{
				return;
			}
			// Sorts the shared list in place each frame by ascending Z, so a higher Z draws later
			// and on top, and code holding Children sees the new order. Siblings with equal Z may
			// swap places.
			m_childNodes.Sort(delegate(GTNode a, GTNode b)
			{
				return a.LocalPosition.Z.CompareTo(b.LocalPosition.Z);
			});
			foreach (GTNode child in m_childNodes)
			{
				child.Draw(p_spriteBatch);
			}
		}
	}
}
