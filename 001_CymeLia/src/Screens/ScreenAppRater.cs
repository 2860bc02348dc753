/*
 * Shows a three-button rating overlay and decides, through the static ShouldDisplay, when it is
 * due. ShouldDisplay counts calls in the shared preferences and returns true once the count
 * reaches the threshold and any stored reminder time has passed. The buttons write back to the
 * same preferences: either a rated flag that stops all further counting, or a reminder time one
 * day ahead. Each handler pops the screen, so the screen manager must have pushed this screen
 * first.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Android.Net;
using Android.Content;
using Android.Widget;

using DraviRia.Utils;

namespace CymeLia.Screens
{
    /// <summary>
    /// Rating prompt drawn over the current screen. Each button logs its choice, plays the click,
    /// stores the result in the "Obvaza_iPrank" preferences and pops this screen.
    /// </summary>
    public class ScreenAppRater : GTScreen
    {
        /// <summary>
        /// Number of ShouldDisplay calls needed before the prompt may show; with no reminder
        /// stored, calls one to four return false and the fifth returns true.
        /// </summary>
        private const int ACTIONS_REQUIRED = 5;
        /// <summary>
        /// Days added to the current time when the user picks the remind option.
        /// </summary>
        private const int REMIND_AFTER_DAYS = 1;

        private GTImage m_background;
        private GTImage m_addFrame;

        private GTButton m_btnYes;
        private GTButton m_btnLater;
        private GTButton m_btnNever;

        private SoundEffect m_sndClick;
        
        public ScreenAppRater(ContentManager p_content, GraphicsDevice p_device)
            : base(p_content, p_device) { }

        public override bool BlockDraw
        {
            get { return false; }
        }

        public override void LoadContent()
        {
            m_background = new GTImage( m_content.Load<Texture2D>("Images/tile.jpg") );
            m_background.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
            // Black at half alpha dims the full-screen tile rather than hiding it; the AlphaBlend
            // state in Draw is what blends it.
            m_background.Tint = Color.Black * 0.5f;
            AddChild( m_background );

            m_addFrame = new GTImage(m_content.Load<Texture2D>("Images/AppRater/bg.png"));
            m_addFrame.Size = new Vector2(560, 772);
            m_addFrame.Anchor = Anchor.Center;
            // Centered on the screen at depth 2, above the backdrop; the buttons below are its
            // children, so they move and scale with it.
            m_addFrame.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2, 2);
            AddChild(m_addFrame);

            m_btnYes = new GTButton();
            m_btnYes.SetImage(m_content.Load<Texture2D>("Images/AppRater/yes_button_default.png"), GTButton.ButtonState.Normal);
            m_btnYes.SetImage(m_content.Load<Texture2D>("Images/AppRater/yes_button_active.png"), GTButton.ButtonState.Active);
            m_btnYes.Size = new Vector2(441, 110);
            m_btnYes.Anchor = Anchor.TopCenter;
            m_addFrame.AddChild(m_btnYes);
            // Buttons sit 115 units apart (0, 115, 230) from the frame's top center, which is 110
            // units of height plus a 5-unit gap, at depth 4 over the frame.
            m_btnYes.LocalPosition = new Vector3(0, 0, 4);
            m_btnYes.EvtClick += OnBtnYesClick;

            m_btnLater = new GTButton();
            m_btnLater.SetImage(m_content.Load<Texture2D>("Images/AppRater/remind_button_default.png"), GTButton.ButtonState.Normal);
            m_btnLater.SetImage(m_content.Load<Texture2D>("Images/AppRater/remind_button_active.png"), GTButton.ButtonState.Active);
            m_btnLater.Size = new Vector2(441, 110);
            m_btnLater.Anchor = Anchor.TopCenter;
            m_addFrame.AddChild(m_btnLater);
            m_btnLater.LocalPosition = new Vector3(0, 115, 4);
            m_btnLater.EvtClick += OnBtnLaterClick;

            m_btnNever = new GTButton();
            m_btnNever.SetImage(m_content.Load<Texture2D>("Images/AppRater/never_button_default.png"), GTButton.ButtonState.Normal);
            m_btnNever.SetImage(m_content.Load<Texture2D>("Images/AppRater/never_button_active.png"), GTButton.ButtonState.Active);
            m_btnNever.Size = new Vector2(441, 110);
            m_btnNever.Anchor = Anchor.TopCenter;
            m_addFrame.AddChild(m_btnNever);
            m_btnNever.LocalPosition = new Vector3(0, 230, 4);
            m_btnNever.EvtClick += OnBtnNeverClick;

            // On phones the frame and its three child buttons shrink to three quarters, so 560 by
            // 772 becomes 420 by 579.
            if (!GTDeviceInfo.IsTablet)
                m_addFrame.LocalScaleF = 0.75f;

            m_sndClick = m_content.Load<SoundEffect>("Audio/menu_main_button");
        }

        public override void Initialize() { }

        public override void Draw(GameTime gameTime)
        {
            // Every child is drawn through this one scale matrix, so the positions and sizes set
            // in LoadContent are in unscaled units.
            m_spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Matrix.CreateScale(BPGame.Scale));
            Draw(m_spriteBatch);
            m_spriteBatch.End();
        }

        private void OnBtnYesClick(object sender, EventArgs e)
        {
            var paramMap = new Dictionary<string, object>();
            paramMap.Add("button_action", "ok");
            FlurryClient.Instance.LogEvent("RateButtonClicked", paramMap);

            m_sndClick.Play();

            // Opens the store listing through the market: URI scheme; if no installed app handles
            // it, StartActivity throws ActivityNotFoundException and a toast is shown instead.
            Intent marketLaunch = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=calrilio.obvaza.iPrank"));
            try
            {
                Game.Activity.StartActivity(marketLaunch);
            }
            catch (Android.Content.ActivityNotFoundException ex)
            {
                System.Console.WriteLine(ex.Message);
                Toast.MakeText(Game.Activity.BaseContext, "Couldn't launch the market", ToastLength.Long).Show();
            }

            // The rated flag is written whether or not the store opened, so after this button
            // ShouldDisplay never returns true again.
            ISharedPreferences prefs = Game.Activity.GetSharedPreferences("Obvaza_iPrank", FileCreationMode.Private);
            ISharedPreferencesEditor edit = prefs.Edit();
            edit.PutBoolean("AppRaterHasRated", true);
            edit.Commit();

            m_screenManager.PopScreen();
        }

        private void OnBtnLaterClick(object sender, EventArgs e)
        {
            var paramMap = new Dictionary<string, object>();
            paramMap.Add("button_action", "later");
            FlurryClient.Instance.LogEvent("RateButtonClicked", paramMap);

            m_sndClick.Play();

            // Stored as a Windows file time, the same unit ShouldDisplay compares against. The
            // action count is left as it is, so once past the threshold the prompt returns on the
            // first call after the day is up.
            DateTime nextRemind = DateTime.Now.Add( new TimeSpan(REMIND_AFTER_DAYS, 0, 0, 0) );

            ISharedPreferences prefs = Game.Activity.GetSharedPreferences("Obvaza_iPrank", FileCreationMode.Private);
            ISharedPreferencesEditor edit = prefs.Edit();
            edit.PutLong("AppRaterShowDate", nextRemind.ToFileTime());
            edit.Commit();

            m_screenManager.PopScreen();
        }

        private void OnBtnNeverClick(object sender, EventArgs e)
        {
            var paramMap = new Dictionary<string, object>();
            paramMap.Add("button_action", "never");
            FlurryClient.Instance.LogEvent("RateButtonClicked", paramMap);

            m_sndClick.Play();

            // Same flag as the rate button, so declining also ends all future prompting.
            ISharedPreferences prefs = Game.Activity.GetSharedPreferences("Obvaza_iPrank", FileCreationMode.Private);
            ISharedPreferencesEditor edit = prefs.Edit();
            edit.PutBoolean("AppRaterHasRated", true);
            edit.Commit();

            m_screenManager.PopScreen();
        }

        /// <summary>
        /// Each call made while the rated flag is unset raises the stored action count by one and
        /// commits it, so calling this only to check also counts an action.
        /// </summary>
        public static bool ShouldDisplay()
        {
            ISharedPreferences prefs = Game.Activity.GetSharedPreferences("Obvaza_iPrank", FileCreationMode.Private);
            if (!prefs.GetBoolean("AppRaterHasRated", false))
            {
                int actions = prefs.GetInt("AppRaterNumActions", 0);
                actions += 1;
                ISharedPreferencesEditor edit = prefs.Edit();
                edit.PutInt("AppRaterNumActions", actions);
                edit.Commit();

                if (actions >= ACTIONS_REQUIRED)
                {
                    // A missing show date reads as 0, which any current file time exceeds, so
                    // without a reminder only the count matters.
                    long rateDate = prefs.GetLong("AppRaterShowDate", 0);
                    long now = DateTime.Now.ToFileTime();
                    if (now >= rateDate)
                        return true;
                }
            }

            return false;
        }
    }
}
