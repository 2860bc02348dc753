/*
 * Runs a tilt-and-hold scanner screen: the start button plays a sound and turns tracking on, and
 * each Update then feeds the accelerometer's Y reading into the Ping node while a finger is on the
 * screen. Holding that reading at or below the threshold for more than three seconds in a row
 * calls Stop and pushes a result screen, which is given the alarm sound loaded here. The
 * m_isTracking flag is shared by Start, Stop and Update. LoadContent must run before Update, Draw
 * or any button click, because it creates every node and sound they use.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using DraviRia.Utils;
using CymeLia.Components;

namespace CymeLia.Screens
{
    public class ScreenFartFinder : GTScreen
    {
        #region FIELDS

        /// <summary>
        /// Upper limit for the accelerometer's Y reading that counts as holding in position; 0.15
        /// or below keeps the hold timer running.
        /// </summary>
        private const float m_threshold = 0.15f;
        /// <summary>
        /// True only between Start and Stop; while false, Update clears the hold timer and does
        /// nothing else.
        /// </summary>
        private bool m_isTracking;
        private Ping m_imgPing;
        
        #endregion

        #region NODES

        private GTImage background;
        private GTImage foreground;
        private GTImage obvazaLogo;

        private GTButton btn_back;
        private GTButton btn_tutorial;
        private GTButton btn_start;
        private GTButton btn_stop;

        #endregion

        #region SOUNDS

        SoundEffect m_sndFart;
		SoundEffect m_sndPing;
        SoundEffect m_sndTutorial;
		SoundEffect m_sndBack;
		SoundEffect m_sndAlarm;

        #endregion

        #region STATS

        /// <summary>
        /// Set in the constructor rather than in LoadContent, so the minutes reported on leaving
        /// count from when this screen was created.
        /// </summary>
        DateTime m_prankStarted;

        #endregion

        /// <summary>
        /// Seconds the reading has stayed at or below m_threshold without a break; any reading
        /// above it sets this back to 0.
        /// </summary>
        private double m_timeOverThreshold;

        //CONSTRUCTOR

        // Initializes a new instance of the ScreenFartFinder class.
        // <param name="p_content">The contentmanager</param>
        // <param name="p_device">the graphicsdevice</param>
        public ScreenFartFinder(ContentManager p_content, GraphicsDevice p_device)
            : base(p_content, p_device)
        {
            m_prankStarted = DateTime.Now;
        }


        //METHODS

        // Loads the content.
        public override void LoadContent()
        {
            {   //load sounds
                m_sndFart = m_content.Load<SoundEffect>("Audio/Soundboard/fart");
                m_sndPing = m_content.Load<SoundEffect>("Audio/fart_finder_beep");
                m_sndTutorial = m_content.Load<SoundEffect>("Audio/menu_main_button");
                m_sndBack = m_content.Load<SoundEffect>("Audio/back_button");
                m_sndAlarm = m_content.Load<SoundEffect>("Audio/fart_finder_alarm");
            }

            {   //load nodes
                background = new GTImage(m_content.Load<Texture2D>("Images/tile.jpg"));
                // Darkens the tile texture to RGB 51 with full alpha, so it sits behind the
                // foreground layer as a dim gray.
                background.Tint = new Color(51, 51, 51, 255);
                AddChild(background);

                foreground = new GTImage(m_content.Load<Texture2D>("Images/FartFinder/bg_top_layer.png"));
                AddChild(foreground);

                obvazaLogo = new GTImage(m_content.Load<Texture2D>("Images/obvaza_logo.png"));
                AddChild(obvazaLogo);

                {   // setup buttons

                    btn_back = new GTButton();
                    btn_back.SetImage(m_content.Load<Texture2D>("Images/FartFinder/back_button_default.png"), GTButton.ButtonState.Normal);
                    btn_back.SetImage(m_content.Load<Texture2D>("Images/FartFinder/back_button_active.png"), GTButton.ButtonState.Active);
                    AddChild(btn_back);
                    btn_back.EvtClick += OnBtnBackClick;

                    btn_tutorial = new GTButton();
                    btn_tutorial.SetImage(m_content.Load<Texture2D>("Images/FartFinder/tutorial_button_default.png"), GTButton.ButtonState.Normal);
                    btn_tutorial.SetImage(m_content.Load<Texture2D>("Images/FartFinder/tutorial_button_active.png"), GTButton.ButtonState.Active);					
                    AddChild(btn_tutorial);
                    btn_tutorial.EvtClick += OnBtnTutorialClick;

                    btn_start = new GTButton();
                    btn_start.SetImage(m_content.Load<Texture2D>("Images/FartFinder/start_button_default.png"),  GTButton.ButtonState.Normal);
                    btn_start.SetImage(m_content.Load<Texture2D>("Images/FartFinder/start_button_active.png"), GTButton.ButtonState.Active);
                    AddChild(btn_start);

                    btn_stop = new GTButton();
                    btn_stop.SetImage(m_content.Load<Texture2D>("Images/FartFinder/stop_button_default.png"), GTButton.ButtonState.Normal);
                    btn_stop.SetImage(m_content.Load<Texture2D>("Images/FartFinder/stop_button_active.png"), GTButton.ButtonState.Active);
                    AddChild(btn_stop);
                    // The stop button starts disabled because tracking is off until the start
                    // button is pressed.
                    btn_stop.Enabled = false;
 
                    //setup events
                    btn_start.EvtClick += delegate(object sender, EventArgs e)
                    {
                        m_sndFart.Play();
                        Start();
                    };
                    btn_stop.EvtClick += delegate(object sender, EventArgs e)
                    {
                        Stop();
                    };

                    m_imgPing = new Ping(m_content.Load<Texture2D>("Images/FartFinder/scanner_light.png"), m_sndPing);
                    m_imgPing.Tint = Color.LimeGreen;
                    AddChild(m_imgPing);
                    // The ping node stays disabled until Start, so it does nothing before scanning
                    // begins.
                    m_imgPing.Enabled = false;
                }

                // Both layouts place the same nodes; only the sizes and margins differ, and they
                // are fixed numbers in screen units.
                if (GTDeviceInfo.IsTablet)
                {
                    SetLayoutTablet();
                }
                else
                {
                    SetLayoutPhone();
                }
            }
        }

        // Initialize the screen
        public override void Initialize() {}

        public override void Update(GameTime gameTime)
        {
            // While idle, the hold timer is cleared and the method returns before base.Update, so
            // a new scan always starts counting from zero.
            if (!m_isTracking)
            {
                m_timeOverThreshold = 0;
                return;
            }
            if (GTInput.Touches.Count > 0)
            {
                //map y coordinate of the accelerometer onto volume
                m_imgPing.PingFactor = GTInput.Acceleration.Y;

                // Example at 60 frames per second: each frame adds about 0.0167 s, so the result
                // opens on about the 181st frame in a row at or below 0.15. One frame above 0.15
                // starts the count again.
                if (m_imgPing.PingFactor <= m_threshold)
                {
                    //increase time of holding in position
                    m_timeOverThreshold += gameTime.ElapsedGameTime.TotalSeconds;
                    if (m_timeOverThreshold > 3)
                    {
                        ShowResult();
                        // ShowResult has already set tracking to false, so the timer would also be
                        // cleared on the next frame; it is cleared here as well.
                        m_timeOverThreshold = 0;
                    }
                }
                else
                {
                    m_timeOverThreshold = 0;
                }
            }
            else
            {
                //reset volume
                m_imgPing.PingFactor = 1.0f;
            }
            base.Update(gameTime);
        }

        private void ShowResult()
        {
            // Stop runs before the push, so when the result screen is popped this screen is idle
            // again with the start button enabled.
            Stop();
            // The alarm was loaded in LoadContent and is passed on, so the result screen does not
            // load it a second time.
            m_screenManager.PushScreen(new ScreenFartFinderResult(this.m_content, m_device, m_sndAlarm));
        }

        public override void Draw(GameTime gameTime)
        {
            m_device.Clear(Color.Black);
            // Everything is drawn through a scale matrix of BPGame.Scale, so layout values are in
            // unscaled screen units. The null blend state means SpriteBatch uses its default
            // blending.
            m_spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Matrix.CreateScale(BPGame.Scale));
            {
                base .Draw(m_spriteBatch);
            }
            m_spriteBatch.End();
        }

        void OnBtnBackClick(object sender, EventArgs e)
		{
			m_sndBack.Play();

			// Log Flurry stats
			TimeSpan timeElapsed = DateTime.Now.Subtract(m_prankStarted);
			Dictionary<string, object> flurryEventParams = new Dictionary<string, object>();
			flurryEventParams.Add("prank_name", "Fart Finder");
			// Minutes are sent as a string, fractional part included, for example "2.5" after two
			// and a half minutes.
			flurryEventParams.Add("minutes_passed", timeElapsed.TotalMinutes.ToString());
			FlurryClient.Instance.LogEvent("PrankClosed", flurryEventParams);

            // The event is logged before this screen is popped, so leaving this way always records
            // one PrankClosed event.
            m_screenManager.PopScreen();
        }


        void OnBtnTutorialClick(object sender, EventArgs e)
        {
            m_sndTutorial.Play();
            m_screenManager.PushScreen(new TutorialFartFinder(m_content, m_device));
        }

        private void Start()
        {
            // The start and stop buttons share one position, so these two Enabled flags decide
            // which of the two responds there.
            btn_start.Enabled = false;
            btn_stop.Enabled = true;
            m_imgPing.Enabled = true;
            m_isTracking = true;
        }
        private void Stop()
        {
            btn_start.Enabled = true;
            btn_stop.Enabled = false;
            m_imgPing.Enabled = false;
            m_isTracking = false;
            // The factor goes back to 1.0, the same value used when no finger is down, so the node
            // does not keep the last tilt reading after a stop.
            m_imgPing.PingFactor = 1.0f;
        }

        void SetLayoutTablet()
        {
            background.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
            // The third coordinates go 1 background, 2 ping, 3 foreground, 4 logo and buttons, and
            // the same order is used in the phone layout.
            background.Position = new Vector3(0,0,1);

            foreground.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
            foreground.Position = new Vector3(0,0,3);

            obvazaLogo.Size = new Vector2(170, 48);
            obvazaLogo.Anchor = Anchor.TopCenter;
            obvazaLogo.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight - 77, 4);

            btn_back.Size = new Vector2(79, 78);
            btn_back.Position = new Vector3(27, BPGame.ScreenHeight - 90, 4);
            btn_tutorial.Size = new Vector2(79, 78);
            btn_tutorial.Anchor = Anchor.TopRight;
            // The TopRight anchor together with ScreenWidth - 27 appears to give the same 27-unit
            // margin as the back button on the left.
            btn_tutorial.Position = new Vector3(BPGame.ScreenWidth - 27, BPGame.ScreenHeight - 90, 4);
            btn_start.Anchor = Anchor.Center;
            btn_start.Size = new Vector2(252, 251);
            // The button is centered horizontally and placed 69% of the way down the screen, for
            // example at y = 706.56 when the height is 1024.
            btn_start.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight * 0.69f, 4);
            btn_stop.Anchor = Anchor.Center;
            btn_stop.Size = new Vector2(252, 251);
            btn_stop.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight * 0.69f, 4);

            m_imgPing.Position = new Vector3(BPGame.ScreenWidth / 2,600,2);
            m_imgPing.Size = new Vector2(100, 100);
        }

        void SetLayoutPhone()
        {
            background.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
            background.Position = new Vector3(0,0,1);

            foreground.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
            foreground.Position = new Vector3(0,0,3);

            obvazaLogo.Size = new Vector2(113, 32);
            obvazaLogo.Anchor = Anchor.TopCenter;
            obvazaLogo.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight - 59, 4);

            btn_back.Size = new Vector2(52, 52);
            btn_back.Position = new Vector3(14, BPGame.ScreenHeight - 67, 4);
            btn_tutorial.Size = new Vector2(52, 52);
            btn_tutorial.Anchor = Anchor.TopRight;
            btn_tutorial.Position = new Vector3(BPGame.ScreenWidth - 14, BPGame.ScreenHeight - 67, 4);
            btn_start.Anchor = Anchor.Center;
            btn_start.Size = new Vector2(168, 167);
            btn_start.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight * 0.69f, 4);
            btn_stop.Anchor = Anchor.Center;
            btn_stop.Size = new Vector2(168, 167);
            btn_stop.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight * 0.69f, 4);

            // This is an absolute y value and does not scale with screen height, unlike the start
            // and stop buttons.
            m_imgPing.Position = new Vector3(BPGame.ScreenWidth / 2, 450, 2);
            m_imgPing.Size = new Vector2(50, 50);
        }
    }
}
