/*
 * Builds the app's main menu as a tree of images and buttons, then lays that tree out for either a
 * tablet or a phone. Each of the five prank buttons logs an analytics event and pushes its own
 * screen on top of the menu. The remaining button opens an external web page through an Android
 * view intent. When the menu resumes, it may push an app-rating screen or an ad screen, in that
 * order of priority. Drawing applies a global scale matrix, so every layout coordinate is in
 * unscaled design units.
 */
using System;
using System.Collections.Generic;
using DraviRia.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Android.Content;
using Android.Net;


namespace CymeLia.Screens
{
    public class ScreenMenu : GTScreen
    {
        /// <summary>
        /// Works with m_addCounter to set how often Resume shows an ad. The counter is
        /// pre-incremented, and an ad is pushed when it becomes a multiple of 11. Because it starts
        /// at 10, the first counted resume gives 11 % 11 == 0 and shows an ad. After that, an ad
        /// appears on every eleventh counted resume: 22, 33, and so on.
        /// </summary>
        private const int m_addTrigger = 11;
        private int m_addCounter = 10;
        private GTImage m_imgBackground;
        private GTImage m_imgBarTop;
        private GTImage m_imgBarBottom;
        private GTImage m_imgWaterballoon;
        private GTButton m_btnStinkbomb;
        private GTNode m_btnNode;
        private GTImage m_imgButtonBg;
        private GTButton m_btnObvazaBigmouth;
        private GTButton m_btnSuperSoundboard;
        private GTButton m_btnFartFinder;
        private GTButton m_btnDorkDetector;
        private GTButton m_btnEyeFright;

        /// <summary>
        /// Shared click sound; every button handler plays it before doing anything else.
        /// </summary>
        private SoundEffect m_sndButton;

        public ScreenMenu(ContentManager p_content, GraphicsDevice p_device) : base(p_content, p_device)
        {
        }

        /// <summary>
        /// Creates every node and wires the click handlers, then applies a layout. The layout call
        /// has to come last because both layout methods set properties on every field created here.
        /// </summary>
        public override void LoadContent()
        {
            m_sndButton = m_content.Load<SoundEffect>("Audio/menu_main_button");

            m_imgBackground = new GTImage(m_content.Load<Texture2D>("Images/Menu/bg.png"));
            AddChild(m_imgBackground);

            m_imgBarTop = new GTImage(m_content.Load<Texture2D>("Images/top_nav_bar.png"));
            AddChild(m_imgBarTop);

            m_imgBarBottom = new GTImage(m_content.Load<Texture2D>("Images/btm_nav_bar.png"));
            AddChild(m_imgBarBottom);

            m_imgWaterballoon = new GTImage(m_content.Load<Texture2D>("Images/Menu/waterballoon.png"));
            AddChild(m_imgWaterballoon);

            // This button is added to the screen itself rather than to m_btnNode, so the node's
            // scale and position do not affect it.
            m_btnStinkbomb = new GTButton();
            m_btnStinkbomb.SetImage(m_content.Load<Texture2D>("Images/Menu/more_button_default.png"), GTButton.ButtonState.Normal);
            m_btnStinkbomb.SetImage(m_content.Load<Texture2D>("Images/Menu/more_button_active.png"), GTButton.ButtonState.Active);
            AddChild(m_btnStinkbomb);
            // Logs a link-click event and opens the page in an external viewer through the game's
            // Android activity; the screen stack is left unchanged.
            m_btnStinkbomb.EvtClick += (sender, e) =>
            {
                m_sndButton.Play();
                FlurryClient.Instance.LogEvent("HPLinkClicked");
                var uri = Android.Net.Uri.Parse("http://www.comic-site.example/prize-or-prank");
                var intent = new Intent(Intent.ActionView, uri);
                Game.Activity.StartActivity(intent);
            };

            // Groups the button panel and the five prank buttons so that each layout can position
            // and scale them as one unit.
            m_btnNode = new GTNode();
            AddChild(m_btnNode);

            m_imgButtonBg = new GTImage(m_content.Load<Texture2D>("Images/Menu/buttons_bg.png"));
            m_btnNode.AddChild(m_imgButtonBg);

            m_btnObvazaBigmouth = new GTButton();
            m_btnObvazaBigmouth.SetImage(m_content.Load<Texture2D>("Images/Menu/obvaza_bigmouth_button_default.png"), GTButton.ButtonState.Normal);
            m_btnObvazaBigmouth.SetImage(m_content.Load<Texture2D>("Images/Menu/obvaza_bigmouth_button_active.png"), GTButton.ButtonState.Active);
            m_btnNode.AddChild(m_btnObvazaBigmouth);
            // Every prank button repeats this pattern: play the click sound, report the prank's
            // display name, then push a new screen built with the shared content manager and
            // device. The menu stays on the stack underneath it.
            m_btnObvazaBigmouth.EvtClick += (sender, e) =>
            {
                m_sndButton.Play();
                PrankStarted("Obvaza Bigmouth");
                m_screenManager.PushScreen(new ScreenMouthMenu(m_content, m_device));
            };

            m_btnSuperSoundboard = new GTButton();
            m_btnSuperSoundboard.SetImage(m_content.Load<Texture2D>("Images/Menu/super_soundboard_button_default.png"), GTButton.ButtonState.Normal);
            m_btnSuperSoundboard.SetImage(m_content.Load<Texture2D>("Images/Menu/super_soundboard_button_active.png"), GTButton.ButtonState.Active);
            m_btnNode.AddChild(m_btnSuperSoundboard);
            m_btnSuperSoundboard.EvtClick += (sender, e) =>
            {
                m_sndButton.Play();
                PrankStarted("Super Soundboard");
                m_screenManager.PushScreen(new ScreenSoundboard(m_content, m_device));
            };

            m_btnFartFinder = new GTButton();
            m_btnFartFinder.SetImage(m_content.Load<Texture2D>("Images/Menu/fart_finder_button_default.png"), GTButton.ButtonState.Normal);
            m_btnFartFinder.SetImage(m_content.Load<Texture2D>("Images/Menu/fart_finder_button_active.png"), GTButton.ButtonState.Active);
            m_btnNode.AddChild(m_btnFartFinder);
            m_btnFartFinder.EvtClick += (sender, e) =>
            {
                m_sndButton.Play();
                PrankStarted("Fart Finder");
                m_screenManager.PushScreen(new ScreenFartFinder(m_content, m_device));
            };

            m_btnDorkDetector = new GTButton();
            m_btnDorkDetector.SetImage(m_content.Load<Texture2D>("Images/Menu/dork_detector_button_default.png"), GTButton.ButtonState.Normal);
            m_btnDorkDetector.SetImage(m_content.Load<Texture2D>("Images/Menu/dork_detector_button_active.png"), GTButton.ButtonState.Active);
            m_btnNode.AddChild(m_btnDorkDetector);
            m_btnDorkDetector.EvtClick += (sender, e) =>
            {
                m_sndButton.Play();
                PrankStarted("Dork Detector");
                m_screenManager.PushScreen(new ScreenDorkDetector(m_content, m_device));
            };

            m_btnEyeFright = new GTButton();
            m_btnEyeFright.SetImage(m_content.Load<Texture2D>("Images/Menu/eye_fright_button_default.png"), GTButton.ButtonState.Normal);
            m_btnEyeFright.SetImage(m_content.Load<Texture2D>("Images/Menu/eye_fright_button_active.png"), GTButton.ButtonState.Active);
            m_btnNode.AddChild(m_btnEyeFright);
            m_btnEyeFright.EvtClick += (sender, e) =>
            {
                m_sndButton.Play();
                PrankStarted("Eye Fright");
                m_screenManager.PushScreen(new ScreenEyeFright(m_content, m_device));
            };

            // The device type is checked once, at load, and nothing here applies a layout again
            // afterwards.
            if (GTDeviceInfo.IsTablet)
            {
                SetLayoutTablet();
            }
            else
            {
                SetLayoutPhone();
            }
        }

        /// <summary>
        /// Sends every prank under the single event name "PrankStarted"; the five buttons differ
        /// only in the "prank_name" parameter held in this one-entry dictionary.
        /// </summary>
        void PrankStarted(string p_name)
        {
            var s_parameters = new Dictionary<string, object>();
            s_parameters.Add("prank_name", p_name);
            FlurryClient.Instance.LogEvent("PrankStarted", s_parameters);
        }

        /// <summary>
        /// The menu has no per-frame logic; all input arrives through the button click events.
        /// </summary>
        public override void Initialize()
        {
        }

        public override void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// The app rater takes priority. When it is shown, the else-if is skipped, so m_addCounter
        /// is not incremented and that resume does not count toward the ad cadence. For example,
        /// starting from 10, a rater resume leaves the counter at 10, and the next plain resume
        /// makes it 11 and shows the ad.
        /// </summary>
        public override void Resume()
        {
            if (ScreenAppRater.ShouldDisplay())
            {
                m_screenManager.PushScreen(new ScreenAppRater(m_content, m_device));
            }
            else if ((++m_addCounter) % m_addTrigger == 0)
            {
                m_screenManager.PushScreen(new ScreenAd(m_content, m_device));
            }
        }

        /// <summary>
        /// Clears to black, then begins the batch with a scale of BPGame.Scale so the design-unit
        /// positions set by the layouts are scaled to the screen. It then hands the batch to the
        /// Draw overload that takes a SpriteBatch.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            m_device.Clear(Color.Black);
            m_spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Matrix.CreateScale(BPGame.Scale));
            Draw(m_spriteBatch);
            m_spriteBatch.End();
        }

        /// <summary>
        /// Tablet layout uses 800-wide bars and background centred on ScreenWidth / 2. The prank
        /// buttons are set with Position and anchored top-centre, stacked at Y = 180, 393, 543, 707
        /// and 860. The button node sits 80 units below the vertical centre at scale 1.07.
        /// </summary>
        private void SetLayoutTablet()
        {
            m_imgBackground.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, 0f, 1f);
            m_imgBackground.Size = new Vector2(800f, BPGame.ScreenHeight);
            m_imgBackground.Anchor = Anchor.TopCenter;

            m_imgBarTop.Size = new Vector2(800f, 123f);
            m_imgBarTop.Anchor = Anchor.TopCenter;
            m_imgBarTop.Position = new Vector3(BPGame.ScreenWidth / 2, 0f, 3f);

            m_imgBarBottom.Size = new Vector2(800f, 99);
            m_imgBarBottom.Anchor = Anchor.BottomCenter;
            m_imgBarBottom.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight, 2f);

            m_imgWaterballoon.Size = new Vector2(221f, 282f);
            m_imgWaterballoon.Anchor = Anchor.TopLeft;
            m_imgWaterballoon.Position = new Vector3(0f, 70f, 2f);

            m_btnStinkbomb.Size = new Vector2(95f, 168f);
            m_btnStinkbomb.Anchor = Anchor.BottomRight;
            // Anchored bottom-right and inset 10 units from the corner; on tablets it is also
            // enlarged by 1.2.
            m_btnStinkbomb.Position = new Vector3(BPGame.ScreenWidth - 10, BPGame.ScreenHeight - 10, 3f);
            m_btnStinkbomb.LocalScaleF = 1.2f;

            m_btnNode.Anchor = Anchor.Center;
            m_btnNode.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2 + 80, 4f);
            m_btnNode.LocalScaleF = 1.07f;

            m_imgButtonBg.Size = new Vector2(521f, 720f);
            m_imgButtonBg.Anchor = Anchor.TopCenter;
            m_imgButtonBg.Position = new Vector3(BPGame.ScreenWidth / 2, 235f, 4f);

            m_btnObvazaBigmouth.Size = new Vector2(622f, 190f);
            m_btnObvazaBigmouth.Anchor = Anchor.TopCenter;
            m_btnObvazaBigmouth.Position = new Vector3(BPGame.ScreenWidth / 2, 180f, 5f);

            m_btnSuperSoundboard.Size = new Vector2(551f, 128f);
            m_btnSuperSoundboard.Anchor = Anchor.TopCenter;
            m_btnSuperSoundboard.Position = new Vector3(BPGame.ScreenWidth / 2, 393f, 5f);

            m_btnFartFinder.Size = new Vector2(603f, 141f);
            m_btnFartFinder.Anchor = Anchor.TopCenter;
            m_btnFartFinder.Position = new Vector3(BPGame.ScreenWidth / 2, 543f, 5f);

            m_btnDorkDetector.Size = new Vector2(581f, 131f);
            m_btnDorkDetector.Anchor = Anchor.TopCenter;
            m_btnDorkDetector.Position = new Vector3(BPGame.ScreenWidth / 2, 707f, 5f);

            m_btnEyeFright.Size = new Vector2(604f, 133f);
            m_btnEyeFright.Anchor = Anchor.TopCenter;
            m_btnEyeFright.Position = new Vector3(BPGame.ScreenWidth / 2, 860f, 5f);
        }

        /// <summary>
        /// Phone layout uses 768-wide art and shrinks both bars to 0.9. The node is placed at the
        /// exact screen centre at scale 0.75. The prank buttons use LocalPosition offsets relative
        /// to the node, running from Y = -360 to 240, instead of the screen coordinates the tablet
        /// layout uses.
        /// </summary>
        private void SetLayoutPhone()
        {
            m_imgBackground.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, 0f, 1f);
            m_imgBackground.Size = new Vector2(768f, BPGame.ScreenHeight);
            m_imgBackground.Anchor = Anchor.TopCenter;

            m_imgBarTop.Size = new Vector2(768f, 123f);
            m_imgBarTop.Anchor = Anchor.TopCenter;
            m_imgBarTop.Position = new Vector3(BPGame.ScreenWidth / 2, 0f, 3f);
            m_imgBarTop.LocalScaleF = 0.9f;

            m_imgBarBottom.Size = new Vector2(768f, 99);
            m_imgBarBottom.Anchor = Anchor.BottomCenter;
            m_imgBarBottom.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight, 2f);
            m_imgBarBottom.LocalScaleF = 0.9f;

            m_imgWaterballoon.Size = new Vector2(221f, 282f);
            m_imgWaterballoon.Anchor = Anchor.TopLeft;
            m_imgWaterballoon.Position = new Vector3(0f, 35f, 2f);

            m_btnStinkbomb.Size = new Vector2(95f, 168f);
            m_btnStinkbomb.Anchor = Anchor.BottomRight;
            m_btnStinkbomb.Position = new Vector3(BPGame.ScreenWidth - 10, BPGame.ScreenHeight - 10, 3f);

            m_btnNode.Anchor = Anchor.Center;
            m_btnNode.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2, 4f);
            m_btnNode.LocalScaleF = 0.75f;

            m_imgButtonBg.Size = new Vector2(521f, 740f);
            m_imgButtonBg.Anchor = Anchor.Center;
            // Squashes only the panel's height: 740 tall at a Y scale of 0.8 gives 592 before any
            // scaling from the node; the width stays 521.
            m_imgButtonBg.LocalScale = new Vector3(1f, 0.8f, 1f);
            m_imgButtonBg.LocalPosition = new Vector3(0f, 0f, 4f);

            m_btnObvazaBigmouth.Size = new Vector2(622f, 190f);
            m_btnObvazaBigmouth.Anchor = Anchor.TopCenter;
            m_btnObvazaBigmouth.LocalPosition = new Vector3(0f, -360f, 5f);

            m_btnSuperSoundboard.Size = new Vector2(551f, 128f);
            m_btnSuperSoundboard.Anchor = Anchor.TopCenter;
            m_btnSuperSoundboard.LocalPosition = new Vector3(0f, -175f, 5f);

            m_btnFartFinder.Size = new Vector2(603f, 141f);
            m_btnFartFinder.Anchor = Anchor.TopCenter;
            m_btnFartFinder.LocalPosition = new Vector3(0f, -45f, 5f);

            m_btnDorkDetector.Size = new Vector2(581f, 131f);
            m_btnDorkDetector.Anchor = Anchor.TopCenter;
            m_btnDorkDetector.LocalPosition = new Vector3(0f, 110f, 5f);

            m_btnEyeFright.Size = new Vector2(604f, 133f);
            m_btnEyeFright.Anchor = Anchor.TopCenter;
            m_btnEyeFright.LocalPosition = new Vector3(0f, 240f, 5f);
        }
    }
}
