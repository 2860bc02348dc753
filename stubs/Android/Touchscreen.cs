// Stand-in for the device's touchscreen: the left mouse button is the finger. DesktopGL never feeds
// MonoGame's TouchPanel, so each press, move and release is put into the window's touch panel
// state through its internal AddEvent.
using System.Reflection;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Android.Views
{
	internal class Touchscreen : GameComponent
	{
		private static readonly MethodInfo s_addEvent = typeof(TouchPanelState).GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Instance, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) });

		private bool m_down;
		private Vector2 m_position;

		private Touchscreen(Game p_game) : base(p_game) { }

		/// <summary>
		/// Joins the touchscreen to the game that owns the window.
		/// </summary>
		internal static void Attach()
		{
			Game game = (Game)typeof(Game).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			game.Components.Add(new Touchscreen(game));
		}

		/// <summary>
		/// One finger's event, in back-buffer pixels.
		/// </summary>
		internal static void Feed(GameWindow p_window, TouchLocationState p_state, Vector2 p_position)
		{
			s_addEvent.Invoke(TouchPanel.GetState(p_window), new object[] { 1, p_state, p_position, false });
		}

		public override void Update(GameTime p_gameTime)
		{
			MouseState mouse = Mouse.GetState();
			Vector2 position = new Vector2(mouse.X, mouse.Y);
			bool down = mouse.LeftButton == ButtonState.Pressed;
			if (down && !m_down)
			{
				Feed(Game.Window, TouchLocationState.Pressed, position);
			}
			else if (down && position != m_position)
			{
				Feed(Game.Window, TouchLocationState.Moved, position);
			}
			else if (!down && m_down)
			{
				Feed(Game.Window, TouchLocationState.Released, position);
			}
			m_down = down;
			m_position = position;
		}
	}
}
