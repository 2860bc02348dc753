/*
 * A full-screen tutorial page that shows a tablet or phone picture with a tick button in the
 * bottom-left corner. Pressing the button plays a tick sound and pops this screen from the screen
 * manager, returning to the screen below it. LoadContent must run before Draw or any click,
 * because it creates the background, loads the sound and wires the click handler.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using DraviRia.Utils;

namespace CymeLia.Screens
{
    /// <summary>
    /// Class: TutorialDorkDetector
    /// Tutorial screen for the Dork Detector
    /// </summary>
    public class TutorialDorkDetector : GTScreen
    {

        /// <summary>
        /// Kept as a field so LoadContent can assign its texture after the button has been built.
        /// </summary>
        GTImage background;

        SoundEffect m_sndTick;

        /// <summary>
        /// Constructor
        /// </summary>
        public TutorialDorkDetector(ContentManager p_content, GraphicsDevice p_device)
            : base(p_content, p_device)
        {
        }

        /// <summary>
        /// Load all content for this screen and add it to the scene graph.
        /// </summary>
        public override void LoadContent()
        {
            // Loaded before the click handler is attached, so OnBtnBackClick always has a sound to
            // play.
            this.m_sndTick = m_content.Load<SoundEffect>("Audio/tick");

            // background
            background = new GTImage();
            background.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
            background.Tint = Color.White;
            this.AddChild(background);

            // button next
            GTButton btnOk = new GTButton();
            btnOk.SetImage(m_content.Load<Texture2D>("Images/tick_button_default.png"), GTButton.ButtonState.Normal);
            btnOk.SetImage(m_content.Load<Texture2D>("Images/tick_button_active.png"), GTButton.ButtonState.Active);
            btnOk.Size = new Vector2(135, 130);
            btnOk.Anchor = Anchor.BottomLeft;
            // With the BottomLeft anchor, this places the button 10 units in from the left edge
            // and 10 units up from the bottom.
            btnOk.Position = new Vector3(10, BPGame.ScreenHeight - 10, 2);
            this.AddChild(btnOk);
            btnOk.LocalScaleF = 0.5f;
            btnOk.EvtClick += new ButtonEventHandler(OnBtnBackClick);

            // tl;dr
            if (GTDeviceInfo.IsTablet)
            {
                background.Image = this.m_content.Load<Texture2D>("Images/DorkDetector/tablet_tutorial.png");
            }
            else
            {
                background.Image = this.m_content.Load<Texture2D>("Images/DorkDetector/phone_tutorial.png");

                // On phones the button is given a smaller size and sits 7 units above the bottom
                // instead of 10; the 0.5 scale is set again unchanged.
                btnOk.Size = new Vector2(74, 72);
                btnOk.Position = new Vector3(10, BPGame.ScreenHeight - 7, 2);
                btnOk.LocalScaleF = 0.5f;
            }
        }

        /// <summary>
        /// Initialize this screen after it has been loaded.
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// Draws this screne
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            m_device.Clear(Color.Black);
            // Everything is drawn in one deferred batch, and the scale matrix stretches layout
            // coordinates to the device by BPGame.Scale.
            m_spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Matrix.CreateScale(BPGame.Scale));
            this.Draw(m_spriteBatch);
            m_spriteBatch.End();
        }

        /// <summary>
        /// Click on you shall:
        /// - quit
        /// </summary>
        void OnBtnBackClick(object sender, EventArgs e)
        {
            // The sound is started first, so it keeps playing while the screen is popped.
            this.m_sndTick.Play();
            m_screenManager.PopScreen();
        }

    }
}
