/*
 * Turns the touch panel's state each frame into touch down, touch up and click calls on the
 * IClickable nodes of a tree. Update hit-tests the whole tree on both press and release. It keeps
 * the pressed element in SelectedElement between the two, and clicks only when the release lands
 * on that same element. Only the first touch is handled, because the loop ends after one pass.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace DraviRia.Utils
{
	public static class GTInput
	{
		private static TouchCollection m_touches;
		private static IClickable m_selectedElement = null;
		private static Vector2 m_touchPosition = Vector2.Zero;
		private static bool m_isInitialized = false;
		private static Vector2 m_acceleration = Vector2.Zero;
		
		public static TouchCollection Touches
		{
			get
			{
				return m_touches;
			}
		}
		
		public static IClickable SelectedElement
		{
			get
			{
				return m_selectedElement;
			}
		}
		
		public static Vector2 TouchPosition
		{
			get
			{
				return m_touchPosition;
			}
		}
		
		public static Vector2 Acceleration
		{
			get
			{
				return m_acceleration;
			}
			set
			{
				m_acceleration = value;
			}
		}
		
		public static void Update(GTNode p_root)
		{
			m_touches = TouchPanel.GetState();
			foreach (TouchLocation touchLocation in m_touches)
			{
				// Device pixels are divided by the device scale to get layout coordinates. For
				// example, with Scale 2 a touch at (300, 100) is tested at (150, 50).
				Vector2 position = touchLocation.Position * (1f / GTDeviceInfo.Scale);
				if (touchLocation.State == TouchLocationState.Pressed)
				{
					List<IClickable> hits = new List<IClickable>();
					GTInput.ProcessNodes(ref hits, p_root, position);
					// Highest layer first, so hits[0] is the topmost element. List.Sort is
					// unstable, so elements with equal layers may come in either order.
					hits.Sort(delegate(IClickable a, IClickable b)
					{
						return b.Layer.CompareTo(a.Layer);
					});
					if (hits.Count > 0)
					{
						m_selectedElement = hits[0];
						m_selectedElement.OnTouchDown();
					}
				}
				else if (touchLocation.State == TouchLocationState.Released)
				{
					if (m_selectedElement != null)
					{
						m_selectedElement.OnTouchUp();
					}
					List<IClickable> hits = new List<IClickable>();
					GTInput.ProcessNodes(ref hits, p_root, position);
					hits.Sort(delegate(IClickable a, IClickable b)
					{
						return b.Layer.CompareTo(a.Layer);
					});
					if (hits.Count > 0)
					{
						// Releasing on a different element gives the pressed one and the one under
						// the finger a touch up each, but gives neither a click.
						if (hits[0] == m_selectedElement)
						{
							m_selectedElement.OnClick();
						}
						else
						{
							hits[0].OnTouchUp();
						}
					}
					m_selectedElement = null;
				}
				else if (touchLocation.State == TouchLocationState.Moved)
				{
					m_touchPosition = position;
				}
				break;
			}
		}
		
		private static void ProcessNodes(ref List<IClickable> p_hitElements, GTNode p_node, Vector2 p_position)
		{
			// A disabled node hides its whole subtree from hit testing.
			if (!p_node.Enabled)
			{
				return;
			}
			if (p_node is IClickable clickable)
			{
				if (clickable.HitTest(p_position))
				{
					p_hitElements.Add(clickable);
				}
			}
			foreach (GTNode child in p_node.Children)
			{
				GTInput.ProcessNodes(ref p_hitElements, child, p_position);
			}
		}
	}
}
