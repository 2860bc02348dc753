/*
 * Builds a character-picker screen from the names in m_characters. LoadContent loads sounds and
 * textures, creates the background, nav bars, four buttons, the logo and one head image per name,
 * then lays them out for a tablet or a phone. Heads are children of the bottom background, sit 350
 * units apart on X, and are kept in a linked list in left-to-right order. The arrow buttons rotate
 * that list by one and shift every head by 350, while m_charIter tracks the selected name and
 * logo. The tick button logs the choice and pushes a ScreenMouth; the back button logs elapsed
 * minutes and pops this screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using DraviRia.Utils;

namespace CymeLia.Screens
{
	public class ScreenMouthMenu : GTScreen
	{
		/// <summary>
		/// Index of the selected character in both m_characters and m_logos, kept between 0 and
		/// Length - 1 by the two arrow handlers.
		/// </summary>
		private int m_charIter;
		/// <summary>
		/// Each name is used as an asset base name for its head and its logo, and its position sets
		/// the starting left-to-right order of the heads.
		/// </summary>
		private string[] m_characters;
		/// <summary>
		/// Holds the heads in left-to-right order, so the carousel can rotate by moving one node
		/// between the ends.
		/// </summary>
		private LinkedList<GTImage> m_heads;
		/// <summary>
		/// Parallel to m_characters: m_logos[i] is the logo for m_characters[i].
		/// </summary>
		private Texture2D[] m_logos;

		public ScreenMouthMenu(ContentManager p_content, GraphicsDevice p_device) : base(p_content, p_device)
		{
			m_characters = new string[] { "dennis", "gnasher", "plug", "mini", "fatty", "calamity", "spotty", "squelch", "croc", "teeth"};
			m_heads = new LinkedList<GTImage>();
			m_logos = new Texture2D[m_characters.Length];
			// The timestamp is taken here, so the minutes logged on back are counted from
			// construction rather than from LoadContent.
			m_prankStarted = DateTime.Now;
		}

		public override void LoadContent ()
		{
			m_sndBack = m_content.Load<SoundEffect>("Audio/back_button");
			m_sndTick = m_content.Load<SoundEffect>("Audio/tick");
			m_sndArrow = m_content.Load<SoundEffect>("Audio/arrow");
			m_sndGnasher = m_content.Load<SoundEffect>("Audio/gnasher");

			m_imgBackgroundBottom = new GTImage(m_content.Load<Texture2D>("Images/Mouthboard/bg_btm_layer.png"));
			AddChild(m_imgBackgroundBottom);
			m_imgBackgroundTop = new GTImage(m_content.Load<Texture2D>("Images/Mouthboard/bg_top_layer.png"));
			AddChild(m_imgBackgroundTop);

			m_imgBarTop = new GTImage(m_content.Load<Texture2D>("Images/top_nav_bar.png"));
			AddChild(m_imgBarTop);
			m_imgBarBottom = new GTImage(m_content.Load<Texture2D>("Images/btm_nav_bar.png"));
			AddChild(m_imgBarBottom);

			btn_back = new GTButton();
			btn_back.SetImage(m_content.Load<Texture2D>("Images/back_button_default.png"), GTButton.ButtonState.Normal);
			btn_back.SetImage(m_content.Load<Texture2D>("Images/back_button_active.png"), GTButton.ButtonState.Active);
			AddChild(btn_back);
			btn_back.EvtClick += OnBtnBackClick;

			btn_start = new GTButton();
			btn_start.SetImage(m_content.Load<Texture2D>("Images/Mouthboard/tick_button_default.png"), GTButton.ButtonState.Normal);
			btn_start.SetImage(m_content.Load<Texture2D>("Images/Mouthboard/tick_button_active.png"), GTButton.ButtonState.Active);
			AddChild(btn_start);
			btn_start.EvtClick += OnBtnStartClick;


			btn_prev = new GTButton();
			btn_prev.SetImage(m_content.Load<Texture2D>("Images/Mouthboard/arrow_button_left_default.png"), GTButton.ButtonState.Normal);
			btn_prev.SetImage(m_content.Load<Texture2D>("Images/Mouthboard/arrow_button_left_active.png"), GTButton.ButtonState.Active);
			AddChild(btn_prev);
			btn_prev.EvtClick += PreviousCharacter;

			btn_next = new GTButton();
			btn_next.SetImage(m_content.Load<Texture2D>("Images/Mouthboard/arrow_button_right_default.png"), GTButton.ButtonState.Normal);
			btn_next.SetImage(m_content.Load<Texture2D>("Images/Mouthboard/arrow_button_right_active.png"), GTButton.ButtonState.Active);
			AddChild(btn_next);
			btn_next.EvtClick += NextCharacter;

			//	Logo
			m_imgLogo = new GTImage();
			AddChild(m_imgLogo);

			//	Heads
			Vector3 partialChar = new Vector3(0f, 5f, 2f);
			// Head i starts at local X = 350 * i, so heads 309 wide leave a 41-unit gap between
			// neighbours.
			for (int i = 0; i < m_characters.Length; i++)
			{
				GTImage head = new GTImage(m_content.Load<Texture2D>("Images/Mouthboard/Characters/" + m_characters[i] + ".png"));
				head.Size = new Vector2(309f, 313f);
				head.Anchor = Anchor.Center;
				head.Position = partialChar;
				// Heads are parented to the bottom background, so its position and scale in the
				// layout methods also move and scale the heads.
				m_imgBackgroundBottom.AddChild(head); 
				m_heads.AddLast(head);
				m_logos[i] = m_content.Load<Texture2D>("Images/Mouthboard/Characters/" + m_characters[i] + "_logo.png");
				partialChar.X += 350f;
			}

			// Two rotations move croc and teeth to the front, 700 and 350 left of dennis, which
			// leaves dennis third in the list with one spare head on its left.
			HeadsLastToFirst();
			HeadsLastToFirst();
			// Matches the initial m_charIter of 0, which is dennis.
			m_imgLogo.Image = m_logos[0];

			// Chooses between the two layouts, which differ only in sizes, offsets and scales.
			if (GTDeviceInfo.IsTablet)
			{
				SetLayoutTablet();
			}
			else
			{
				SetLayoutPhone(); 
			}

		}


		public override void Initialize ()
		{
		}

		public override void Update (GameTime gameTime)
		{
		}

		public override void Draw (GameTime gameTime)
		{
			m_device.Clear(Color.Black);
			// All drawing is scaled by BPGame.Scale, so the layout values are in an unscaled
			// coordinate space.
			m_spriteBatch.Begin(	SpriteSortMode.Deferred, 
				BlendState.AlphaBlend,
				null,
				null, 
				null, 
				null, 
				Matrix.CreateScale(BPGame.Scale));
			Draw(m_spriteBatch);
			m_spriteBatch.End();
		}

		private void OnBtnBackClick (object sender, System.EventArgs e)
		{
			m_sndBack.Play();
			TimeSpan diff = DateTime.Now.Subtract(m_prankStarted);
			Dictionary<string, object> eventParams = new Dictionary<string, object> ();
			eventParams.Add ("prank_name", "Obvaza Bigmouth");
			// TotalMinutes is fractional, so 90 seconds on this screen is logged as 1.5.
			eventParams.Add ("minutes_passed", diff.TotalMinutes.ToString ());
			FlurryClient.Instance.LogEvent ("PrankClosed", eventParams);
			m_screenManager.PopScreen();
		}

		private void OnBtnStartClick (object sender, System.EventArgs e)
		{
			m_sndTick.Play();
			string characterName = m_characters[m_charIter];
			Dictionary<string, object> eventParams = new Dictionary<string, object>();
			eventParams.Add("selected_character", characterName);
			FlurryClient.Instance.LogEvent("MouthboardCharUsed", eventParams);
			// The gnasher sound loaded here is handed to the new screen, and this screen stays
			// underneath it on the stack.
			m_screenManager.PushScreen(new ScreenMouth(characterName, m_content, m_device, m_sndGnasher));
		}

		private void NextCharacter (object sender, System.EventArgs e)
		{
			m_sndArrow.Play();
			// Wraps forward: from 9 the value becomes 10, and 10 % 10 gives 0.
			m_charIter = (m_charIter += 1) % m_characters.Length;
			m_imgLogo.Image = m_logos[m_charIter];
			// The leftmost head is moved to the right end before the shift. After every head moves
			// 350 left, the one that was to the right of the selection takes its place.
			HeadsFirstToLast();
			MoveAllHeads(-350);
		}

		private void PreviousCharacter (object sender, System.EventArgs e)
		{
			m_sndArrow.Play();
			// Wraps backward: from 0 the value becomes -1, which fails the test and is replaced by
			// 9.
			m_charIter = (m_charIter -= 1) >= 0 ? m_charIter : m_characters.Length - 1;
			m_imgLogo.Image = m_logos[m_charIter];
			HeadsLastToFirst();
			MoveAllHeads(350);
		}

		/// <summary>
		/// Takes the rightmost head and places it 350 left of the current first head. This needs at
		/// least two heads, or the list is empty when First is read.
		/// </summary>
		private void HeadsLastToFirst()
		{
			GTImage last = m_heads.Last.Value;
			m_heads.RemoveLast();
			Vector3 pos = m_heads.First.Value.LocalPosition;
			pos.X -= 350f;
			last.LocalPosition = pos;
			m_heads.AddFirst(last);		
		}

		/// <summary>
		/// Mirror of HeadsLastToFirst: takes the leftmost head and places it 350 right of the
		/// current last head.
		/// </summary>
		private void HeadsFirstToLast()
		{
			GTImage first = m_heads.First.Value;
			m_heads.RemoveFirst();
			Vector3 pos = m_heads.Last.Value.LocalPosition;
			pos.X += 350;
			first.LocalPosition = pos;
			m_heads.AddLast(first);		
		}

		/// <summary>
		/// A negative p_val moves the heads left. Only X changes, so the heads keep their Y and Z.
		/// </summary>
		private void MoveAllHeads(int p_val)
		{
			foreach(GTImage head in m_heads)
			{
				Vector3 pos = head.LocalPosition;
				pos.X += p_val;
				head.LocalPosition = pos;
			}
		}

		/// <summary>
		/// Scales the head board by 1.2 and positions elements with Position. The third component
		/// rises from 1 for the head board to 5 for the buttons.
		/// </summary>
		private void SetLayoutTablet()
		{
			//	The main head board
			m_imgBackgroundBottom.Size = new Vector2(693, 352);
			m_imgBackgroundBottom.Anchor = Anchor.Center;
			m_imgBackgroundBottom.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2 + 20, 1);
			m_imgBackgroundBottom.LocalScaleF = 1.2f;	

			//	The main background elements
			m_imgBackgroundTop.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
			m_imgBackgroundTop.Anchor = Anchor.TopCenter;
			m_imgBackgroundTop.Position = new Vector3(BPGame.ScreenWidth / 2, 0, 3);	

			//	The top and bottom navigation bars
			m_imgBarTop.Size = new Vector2(800, 123);
			m_imgBarTop.Anchor = Anchor.TopCenter;
			m_imgBarTop.Position = new Vector3(BPGame.ScreenWidth / 2, 0, 4);
			m_imgBarBottom.Size = new Vector2(800, 99);
			m_imgBarBottom.Anchor = Anchor.BottomCenter;
			m_imgBarBottom.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight, 4);

			//	The back button
			btn_back.Size = new Vector2(109, 60);
			btn_back.Position = new Vector3(27, BPGame.ScreenHeight - 70, 5);

			//	The start button
			btn_start.Size = new Vector2(187, 180);
			btn_start.Anchor = Anchor.TopCenter;
			btn_start.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight - 320, 5);
			btn_start.LocalScaleF = 1.1f;
			//	The side buttons
			btn_prev.Size = new Vector2(179, 105);	
			btn_prev.Anchor = Anchor.CenterRight;
			// The two arrows are anchored on their inner edges, 165 left and 170 right of the
			// screen centre, so they grow outward from the head board.
			btn_prev.Position = new Vector3(BPGame.ScreenWidth / 2 - 165, BPGame.ScreenHeight / 2 + 16, 5);
			btn_next.Size = new Vector2(179, 105);	
			btn_next.Anchor = Anchor.CenterLeft;
			btn_next.Position = new Vector3(BPGame.ScreenWidth / 2 + 170, BPGame.ScreenHeight / 2 + 16, 5);
		
			//	The logo
			m_imgLogo.Size = new Vector2(500, 226);
			m_imgLogo.Anchor = Anchor.Center;
			m_imgLogo.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 4 - 20, 4);
		}

		/// <summary>
		/// Shrinks the board, start button, logo and arrows for phones and positions most elements
		/// with LocalPosition.
		/// </summary>
		private void SetLayoutPhone()
		{
			//	The main head board
			m_imgBackgroundBottom.Size = new Vector2(693, 352);
			m_imgBackgroundBottom.Anchor = Anchor.Center;
			m_imgBackgroundBottom.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2 + 15, 1);
			m_imgBackgroundBottom.LocalScaleF = 0.75f;

			//	The main background elements
			m_imgBackgroundTop.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
			m_imgBackgroundTop.Anchor = Anchor.TopCenter;
			m_imgBackgroundTop.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, 0, 3);

			//	The top and bottom navigation bars
			m_imgBarTop.Size = new Vector2(768, 123);
			m_imgBarTop.Anchor = Anchor.TopCenter;
			m_imgBarTop.Position = new Vector3(BPGame.ScreenWidth / 2, 0, 4);
			m_imgBarTop.LocalScaleF = 0.9f;
			m_imgBarBottom.Size = new Vector2(768, 99);
			m_imgBarBottom.Anchor = Anchor.BottomCenter;
			m_imgBarBottom.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight, 4);
			m_imgBarBottom.LocalScaleF = 0.9f;
			
			//	The back button
			btn_back.Size = new Vector2(109, 60);
			btn_back.LocalPosition = new Vector3(14, BPGame.ScreenHeight - 65, 5);
			
			//	The start button
			btn_start.Size = new Vector2(187, 180);
			btn_start.Anchor = Anchor.TopCenter;
			btn_start.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight - 220, 5);
			btn_start.LocalScaleF = 0.75f;
			//	The side buttons
			btn_prev.Size = new Vector2(179, 105);	
			btn_prev.Anchor = Anchor.CenterRight;
			btn_prev.LocalPosition = new Vector3(BPGame.ScreenWidth / 2 - 110, BPGame.ScreenHeight / 2 + 16, 5);
			btn_prev.LocalScaleF = 0.6f;
			// This nudge is applied after LocalPosition and scale are set, moving the scaled-down
			// arrow 5 right and 5 down.
			btn_prev.Position += new Vector3(5, 5, 0);
			btn_next.Size = new Vector2(179, 105);	
			btn_next.Anchor = Anchor.CenterLeft;
			btn_next.LocalPosition = new Vector3(BPGame.ScreenWidth / 2 + 115, BPGame.ScreenHeight / 2 + 16, 5);
			btn_next.LocalScaleF = 0.6f;
			// Mirrors the prev nudge: the next arrow moves 5 left and 5 down.
			btn_next.Position += new Vector3(-5, 5, 0);
			
			//	The logo
			m_imgLogo.Size = new Vector2(500, 226);
			m_imgLogo.Anchor = Anchor.Center;
			m_imgLogo.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 4 - 15, 4);
			m_imgLogo.LocalScaleF = 0.75f;
		}

		//	Buttons
		private GTButton btn_back;
		private GTButton btn_start;
		private GTButton btn_prev;
		private GTButton btn_next;

		//	Images
		private GTImage m_imgLogo;
		private GTImage m_imgBackgroundBottom;
		private GTImage m_imgBackgroundTop;
		private GTImage m_imgBarTop;
		private GTImage m_imgBarBottom;

		//	Timing data
		DateTime m_prankStarted;

		//	Sounds
		SoundEffect m_sndBack;
		SoundEffect m_sndTick;
		SoundEffect m_sndArrow;
		/// <summary>
		/// Loaded here but played only by the ScreenMouth it is passed to.
		/// </summary>
		SoundEffect m_sndGnasher;

	}
}
