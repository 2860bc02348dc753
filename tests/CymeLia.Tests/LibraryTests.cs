using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

using Android.Views;
using DraviRia.Utils;
using Xunit;

namespace CymeLia.Tests
{
	public class LibraryTests
	{
		[Fact]
		public void NodesTakeTheirParentsPositionAndScaleAndKeepTheirPlaceWhenAttached()
		{
			GTNode parent = new GTNode();
			parent.Position = new Vector3(100, 50, 0);
			GTNode child = new GTNode();
			parent.AddChild(child);
			child.LocalPosition = new Vector3(10, 5, 1);
			parent.LocalScaleF = 2f;
			// World position is the parent's position plus the local position times the parent's
			// scale: (100+2·10, 50+2·5, 0+1·1). Z is unscaled, as the (2,2,1) scale shows.
			Assert.Equal(new Vector3(120, 60, 1), child.Position);
			Assert.Equal(new Vector3(2, 2, 1), child.Scale);
			child.Size = new Vector2(10, 10);
			// Size 10×10 scaled by 2 gives 20×20, and with the default anchor the world position
			// is the top-left corner.
			Assert.Equal(new Rectangle(120, 60, 20, 20), child.Bounds);
			child.Position = new Vector3(140, 70, 1);
			// Setting the world position solves back to local: ((140-100)/2, (70-50)/2, 1-0).
			Assert.Equal(new Vector3(20, 10, 1), child.LocalPosition);

			GTNode placed = new GTNode();
			placed.Position = new Vector3(30, 30, 0);
			parent.AddChild(placed);
			Assert.Same(parent, placed.Parent);
			// AddChild keeps the node's world position and a unit world scale even though the
			// parent is scaled 2.
			Assert.Equal(new Vector3(30, 30, 0), placed.Position);
			Assert.Equal(Vector3.One, placed.Scale);

			GTNode direct = new GTNode();
			direct.Position = new Vector3(30, 30, 0);
			// Setting Parent directly must also list the node in the parent's Children and keep
			// its world position.
			direct.Parent = parent;
			Assert.Contains(direct, parent.Children);
			Assert.Equal(new Vector3(30, 30, 0), direct.Position);
			direct.Scale = new Vector3(3, 3, 1);
			Assert.Equal(new Vector3(3, 3, 1), direct.Scale);

			GTNode group = new GTNode();
			group.Position = new Vector3(100, 0, 0);
			GTNode member = new GTNode();
			group.AddChild(member);
			member.LocalPosition = new Vector3(10, 0, 0);
			group.LocalScaleF = 2f;
			group.LocalScaleF = 4f;
			// LocalScaleF replaces the scale rather than compounding it: 100+4·10 = 140, where 2·4
			// would give 180.
			Assert.Equal(new Vector3(140, 0, 0), member.Position);
			group.LocalScaleF = 1f;
			// A quarter turn about Z carries local (10,0,0) to world (100,10).
			group.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, MathHelper.PiOver2);
			Assert.Equal(100f, member.Position.X, 3);
			Assert.Equal(10f, member.Position.Y, 3);
		}

		[Theory]
		[InlineData(Anchor.TopLeft, 100, 100)]
		[InlineData(Anchor.TopCenter, 80, 100)]
		[InlineData(Anchor.TopRight, 60, 100)]
		[InlineData(Anchor.CenterLeft, 100, 90)]
		[InlineData(Anchor.Center, 80, 90)]
		[InlineData(Anchor.CenterRight, 60, 90)]
		[InlineData(Anchor.BottomLeft, 100, 80)]
		[InlineData(Anchor.BottomCenter, 80, 80)]
		[InlineData(Anchor.BottomRight, 60, 80)]
		public void BoundsHangFromTheAnchor(Anchor p_anchor, int p_left, int p_top)
		{
			// A 40×20 node at (100,100): the left edge is 100, 80 or 60 and the top is 100, 90 or
			// 80, for left/centre/right and top/centre/bottom anchors.
			GTNode node = new GTNode();
			node.Size = new Vector2(40, 20);
			node.Position = new Vector3(100, 100, 0);
			node.Anchor = p_anchor;
			Assert.Equal(new Rectangle(p_left, p_top, 40, 20), node.Bounds);
		}

		/// <summary>
		/// A 100×100 button whose local z decides which overlapping button is topmost; each click
		/// appends the name to the shared list.
		/// </summary>
		private static GTButton Button(GTNode p_parent, int p_x, int p_y, int p_z, List<string> p_clicks, string p_name)
		{
			GTButton button = new GTButton();
			button.Size = new Vector2(100, 100);
			p_parent.AddChild(button);
			button.LocalPosition = new Vector3(p_x, p_y, p_z);
			button.EvtClick += (sender, e) => p_clicks.Add(p_name);
			return button;
		}

		/// <summary>
		/// Feeds raw back-buffer coordinates without the scale that TestGame.Press applies, and
		/// runs a single input pass over the given root without stepping the game.
		/// </summary>
		private static void Touch(TestGame p_game, GTNode p_root, TouchLocationState p_state, int p_x, int p_y)
		{
			Touchscreen.Feed(p_game.Window, p_state, new Vector2(p_x, p_y));
			GTInput.Update(p_root);
		}

		[Fact]
		public void InputClicksTheTopmostPressedElementOnlyWhenReleasedOnItAndSkipsDisabledNodes()
		{
			TestGame game = new TestGame();
			List<string> clicks = new List<string>();
			GTNode root = new GTNode();
			GTButton low = Button(root, 0, 0, 1, clicks, "low");
			GTNode group = new GTNode();
			root.AddChild(group);
			GTButton high = Button(group, 50, 50, 2, clicks, "high");

			// (75,75) lies in both low (0–100) and high (50–150); high has z 2, so it is selected.
			Touch(game, root, TouchLocationState.Pressed, 75, 75);
			Assert.Same(high, GTInput.SelectedElement);
			Touch(game, root, TouchLocationState.Released, 75, 75);
			Assert.Equal(new[] { "high" }, clicks);

			// Moving off to (20,20) before release must cancel the click and clear the selection.
			Touch(game, root, TouchLocationState.Pressed, 75, 75);
			Touch(game, root, TouchLocationState.Moved, 20, 20);
			Touch(game, root, TouchLocationState.Released, 20, 20);
			Assert.Equal(new[] { "high" }, clicks);
			Assert.Null(GTInput.SelectedElement);

			// Disabling the parent group takes high out of hit testing, so the same touch falls
			// through to low.
			group.Enabled = false;
			Touch(game, root, TouchLocationState.Pressed, 75, 75);
			Touch(game, root, TouchLocationState.Released, 75, 75);
			Assert.Equal(new[] { "high", "low" }, clicks);

			// An inactive button gets no click either.
			low.Active = false;
			Touch(game, root, TouchLocationState.Pressed, 75, 75);
			Touch(game, root, TouchLocationState.Released, 75, 75);
			Assert.Equal(new[] { "high", "low" }, clicks);
		}

		[Fact]
		public void ToggleFlipsOnClickOnlyAndADisabledToggleKeepsItsValueAndLook()
		{
			GTToggleButton toggle = new GTToggleButton();
			int clicks = 0;
			toggle.EvtClick += (sender, e) => clicks++;
			// OnClick alone flips the toggle, and the on state is shown as Active.
			toggle.OnClick();
			Assert.True(toggle.IsOn);
			Assert.Equal(GTButton.ButtonState.Active, TestGame.Field(toggle, "m_state"));
			// Touch down and up without a click leave the value unchanged.
			toggle.OnTouchDown();
			toggle.OnTouchUp();
			Assert.True(toggle.IsOn);
			toggle.OnClick();
			Assert.False(toggle.IsOn);
			Assert.Equal(2, clicks);

			// While inactive, setting IsOn still works, but a click neither flips it nor raises
			// the event, and the look stays Disabled.
			toggle.Active = false;
			toggle.IsOn = true;
			toggle.OnClick();
			Assert.True(toggle.IsOn);
			Assert.Equal(2, clicks);
			Assert.Equal(GTButton.ButtonState.Disabled, TestGame.Field(toggle, "m_state"));
		}

		/// <summary>
		/// A screen that records each update, draw and resume under its name and reports the block
		/// flags it was given.
		/// </summary>
		private class Screen : GTScreen
		{
			private bool m_blockUpdate;
			private bool m_blockDraw;
			private string m_name;
			private List<string> m_calls;

			public Screen(TestGame p_game, string p_name, bool p_blockUpdate, bool p_blockDraw, List<string> p_calls)
				: base(p_game.Content, p_game.GraphicsDevice)
			{
				m_name = p_name;
				m_blockUpdate = p_blockUpdate;
				m_blockDraw = p_blockDraw;
				m_calls = p_calls;
			}

			public override bool BlockUpdate
			{
				get { return m_blockUpdate; }
			}

			public override bool BlockDraw
			{
				get { return m_blockDraw; }
			}

			public override void Update(GameTime p_gameTime)
			{
				m_calls.Add("update " + m_name);
			}

			public override void Draw(GameTime p_gameTime)
			{
				m_calls.Add("draw " + m_name);
			}

			public override void Resume()
			{
				m_calls.Add("resume " + m_name);
			}
		}

		[Fact]
		public void ScreensUpdateFromTheTopAndDrawFromBelowDownToTheFirstThatBlocks()
		{
			TestGame game = new TestGame();
			List<string> calls = new List<string>();
			GTScreenManager manager = new GTScreenManager();
			manager.PushScreen(new Screen(game, "bottom", true, true, calls));
			manager.PushScreen(new Screen(game, "middle", true, false, calls));
			manager.PushScreen(new Screen(game, "top", false, false, calls));
			manager.Update(new GameTime());
			manager.Draw(new GameTime());
			// Updates run from the top down through the first screen that blocks update (middle).
			// Draws start at the first screen from the top that blocks draw (bottom) and run
			// upward.
			Assert.Equal(new[] { "update top", "update middle", "draw bottom", "draw middle", "draw top" }, calls);
			calls.Clear();
			manager.PopScreen();
			manager.Update(new GameTime());
			manager.Draw(new GameTime());
			// Popping resumes the screen that is uncovered before the next update.
			Assert.Equal(new[] { "resume middle", "update middle", "draw bottom", "draw middle" }, calls);
			calls.Clear();
			manager.PopScreen();
			manager.ReplaceScreen(new Screen(game, "only", true, true, calls));
			manager.Update(new GameTime());
			manager.Draw(new GameTime());
			// The second pop resumes bottom, and ReplaceScreen then swaps it for only, which alone
			// updates and draws.
			Assert.Equal(new[] { "resume bottom", "update only", "draw only" }, calls);
		}
	}
}
