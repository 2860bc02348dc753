/*
 * Runs a three-page picture test that ends in a scare screen. The pages are stacked in one
 * centered node, and only the first is enabled at start. Any of the three hidden buttons on a page
 * advances the shared m_testNr and enables the next page. Leaving the last page, by a click or
 * after three seconds on it, pushes ScreenEyeFrightGnasher with the sound loaded here and resets
 * to the first page. The back button logs the minutes passed since construction and pops the
 * screen.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Android.Content;

using DraviRia.Utils;

namespace CymeLia.Screens
{
    public class ScreenEyeFright : GTScreen
    {

        private GTImage background;

        private int m_testNr;
        private GTNode m_testNode;

        private GTImage obvazaLogo;

        private GTButton btn_back;

        private SoundEffect m_sndBtn;
        private SoundEffect m_sndBack;
        private SoundEffect m_sndGnasher;

        /// <summary>
        /// Set once in the constructor and never reset, so the logged minutes cover the whole life
        /// of the screen, not just the current round.
        /// </summary>
        private DateTime m_prankStarted;
        /// <summary>
        /// Seconds spent on the last page; only Update adds to it and Reset clears it.
        /// </summary>
        private double m_timePassed;

        /// <summary>
        /// Holds exactly three pages; m_testNr indexes into it, and reaching its length is what
        /// triggers the scare.
        /// </summary>
        private GTImage[] m_tests = new GTImage[3];

        public ScreenEyeFright( ContentManager p_content, GraphicsDevice p_device ) : base( p_content, p_device )
        {
            m_prankStarted = DateTime.Now;
        }

        public override void LoadContent()
        {
            // Load sounds
            m_sndBtn = m_content.Load<SoundEffect>("Audio/menu_main_button");
            m_sndBack = m_content.Load<SoundEffect>("Audio/back_button");
            m_sndGnasher = m_content.Load<SoundEffect>("Audio/gnasher_eye_fright");

            // Create Background
            background = new GTImage(m_content.Load<Texture2D>("Images/EyeFright/bg.png"));
            AddChild(background);

            // Add Obvaza logo
            obvazaLogo = new GTImage(m_content.Load<Texture2D>("Images/obvaza_logo.png"));
            AddChild(obvazaLogo);

            // Create back button
            btn_back = new GTButton();
            btn_back.SetImage(m_content.Load<Texture2D>("Images/FartFinder/back_button_default.png"), GTButton.ButtonState.Normal);
            btn_back.SetImage(m_content.Load<Texture2D>("Images/FartFinder/back_button_active.png"), GTButton.ButtonState.Active);
            AddChild(btn_back);
            btn_back.EvtClick += new ButtonEventHandler(OnBtnBackClick);

            // Parent of all test pages, centered on screen; the phone layout scales this one node
            // so every page and button shrinks together.
            m_testNode = new GTNode();
            m_testNode.Anchor = Anchor.Center;
            m_testNode.Position = new Vector3(BPGame.ScreenWidth/2, BPGame.ScreenHeight/2, 3);
            AddChild(m_testNode);


            // Needs m_testNode to exist already, since every page is added to it.
            CreateTestPages();

            // Set layout
            if (GTDeviceInfo.IsTablet)
            {
                SetLayoutTablet();
            }
            else
            {
                SetLayoutPhone();
            }
        }

        private void CreateTestPages()
        {
            // First page
            GTImage newImage = new GTImage(m_content.Load<Texture2D>("Images/EyeFright/test1.png"));
            // Each page is 730 by 941 and centered in m_testNode. Pages get depth 1, 2 and 3, so a
            // later page is placed over an earlier one once enabled.
            newImage.Size = new Vector2(730, 941);
            newImage.Anchor = Anchor.Center;
            m_testNode.AddChild(newImage); 
            newImage.LocalPosition = new Vector3(0, 0, 1);

            // Three answer buttons per page sit near the page's lower edge. All of them call the
            // same handler, so which one is pressed is not recorded.
            GTButton btn1 = CreateTestButton();
            newImage.AddChild(btn1);
            btn1.LocalPosition = new Vector3(-180, 275, 2);
            GTButton btn2 = CreateTestButton();
            newImage.AddChild(btn2);
            btn2.LocalPosition = new Vector3(-50, 285, 2);
            GTButton btn3 = CreateTestButton();
            newImage.AddChild(btn3);
            btn3.LocalPosition = new Vector3(75, 295, 2);
            m_tests[0] = newImage;      

 
            // Second page
            newImage = new GTImage(m_content.Load<Texture2D>("Images/EyeFright/test2.png"));
            newImage.Size = new Vector2(730, 941);
            newImage.Anchor = Anchor.Center;
            m_testNode.AddChild(newImage);
            newImage.LocalPosition = new Vector3(0, 0, 2);

            btn1 = CreateTestButton();
            newImage.AddChild(btn1);
            btn1.LocalPosition = new Vector3(-150, 290, 2);
            btn2 = CreateTestButton();
            newImage.AddChild(btn2);
            btn2.LocalPosition = new Vector3(-15, 285, 2);
            btn3 = CreateTestButton();
            newImage.AddChild(btn3);
            btn3.LocalPosition = new Vector3(111, 280, 2);
            m_tests[1] = newImage;
            // Only the first page starts enabled; NextTest enables the others in turn and Reset
            // disables them again.
            newImage.Enabled = false;

            // Third page
            newImage = new GTImage(m_content.Load<Texture2D>("Images/EyeFright/test3.png"));
            newImage.Size = new Vector2(730, 941);
            newImage.Anchor = Anchor.Center;
            m_testNode.AddChild(newImage);
            newImage.LocalPosition = new Vector3(0, 0, 3);

            btn1 = CreateTestButton();
            newImage.AddChild(btn1);
            btn1.LocalPosition = new Vector3(-190, 260, 2);
            btn2 = CreateTestButton();
            newImage.AddChild(btn2);
            btn2.LocalPosition = new Vector3(-65, 275, 2);
            btn3 = CreateTestButton();
            newImage.AddChild(btn3);
            btn3.LocalPosition = new Vector3(55, 292, 2);
            m_tests[2] = newImage;
            newImage.Enabled = false;
        }

        private void NextTest(object sender, EventArgs e)
        {
            m_sndBtn.Play();
            NextTest();
        }

        private void NextTest()
        {
            // From 0, a click gives 1 and enables the second page, and the next gives 2 for the
            // third. The one after that gives 3, which equals the length and pushes the scare
            // screen.
            if (++m_testNr >= m_tests.Length)
            {
                m_screenManager.PushScreen(new ScreenEyeFrightGnasher(m_content, m_device, m_sndGnasher));
                // Reset runs right after the push, so when the pushed screen is popped the test
                // starts again at the first page with the timer cleared.
                Reset();
            }
            else
            {
                m_tests[m_testNr].Enabled = true;
            }
        }

        private void Reset()
        {
            m_testNr = 0;
            m_tests[1].Enabled = false;
            m_tests[2].Enabled = false;
            m_timePassed = 0;
        }

        private GTButton CreateTestButton()
        {
            GTButton btn = new GTButton();
            btn.SetImage(m_content.Load<Texture2D>("Images/EyeFright/number_selection.png"), GTButton.ButtonState.Normal);
            // Invisible by default (alpha 0) and fully opaque when highlighted, so the selection
            // mark appears only on the pressed spot.
            btn.NormalColor = Color.White * 0;
            btn.HighlightColor = Color.White * 1;
            btn.Size = new Vector2(66, 67);
            // Test buttons use the overload that plays the click sound; Update calls the silent
            // one.
            btn.EvtClick += new ButtonEventHandler(NextTest);
            return btn;
        }

        public override void Initialize()
        {
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The timer runs only while the last page (index 2) is current. After more than 3
            // seconds there, NextTest moves m_testNr to 3 and the scare fires without a click.
            if (m_testNr == m_tests.Length-1)
            {
                m_timePassed += gameTime.ElapsedGameTime.TotalSeconds;
                if (m_timePassed > 3)
                {
                    NextTest();
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Clears the whole target to black before the background and pages are drawn.
            m_device.Clear(Color.Black);
            m_spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Matrix.CreateScale(BPGame.Scale));
            Draw(m_spriteBatch);
            m_spriteBatch.End();
        }

        private void OnBtnBackClick(object sender, EventArgs e)
        {
            m_sndBack.Play();

            DateTime now = DateTime.Now;
            TimeSpan timeRange = now.Subtract(m_prankStarted);

            var paramMap = new Dictionary<string, object>();
            paramMap.Add("prank_name", "Eye Fright");
            // TotalMinutes is a fractional double and is logged as its string form.
            paramMap.Add("minutes_passed", timeRange.TotalMinutes.ToString());
            FlurryClient.Instance.LogEvent("PrankClosed", paramMap);

            m_screenManager.PopScreen();
        }

        /// <summary>
        /// The test node keeps scale 1; the logo is centered horizontally just above the bottom
        /// edge and the back button sits near the bottom-left corner.
        /// </summary>
        private void SetLayoutTablet()
        {
            background.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
            background.Position = new Vector3(0, 0, 1);

            obvazaLogo.Size = new Vector2(170, 48);
            obvazaLogo.Anchor = Anchor.TopCenter;
            obvazaLogo.LocalPosition = new Vector3(BPGame.ScreenWidth/2, BPGame.ScreenHeight-77, 4);

            btn_back.Size = new Vector2(79, 78);
            btn_back.Position = new Vector3(27, BPGame.ScreenHeight-90, 4);
        }

        /// <summary>
        /// Same arrangement as the tablet layout, but the test node is at 0.75 scale and the logo
        /// and back button are about a third smaller.
        /// </summary>
        private void SetLayoutPhone()
        {
            background.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
            background.Position = new Vector3(0, 0, 1);

            m_testNode.LocalScaleF = 0.75f;

            obvazaLogo.Size = new Vector2(113, 32);
            obvazaLogo.Anchor = Anchor.TopCenter;
            obvazaLogo.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight - 47, 4);

            btn_back.Size = new Vector2(52, 52);
            btn_back.Position = new Vector3(14, BPGame.ScreenHeight - 57, 4);
        }
    }
}
