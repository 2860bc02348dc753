/*
 * Shows a result image with a full-screen white layer that pulses once per second while a looping
 * alarm plays. The screen then stops the alarm, disposes it and pops itself after five seconds.
 * Its only state is the time counted up in Update and the alarm's own playing instance.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using DraviRia.Utils;

namespace CymeLia.Screens
{
    public class ScreenFartFinderResult : GTScreen
    {
        private const float c_frequency = 1;

        GTImage background;

        GTImage flashLayer;

        SoundEffectInstance m_sndAlarm;

        double m_timePassed = 0;

        public ScreenFartFinderResult(ContentManager p_content, GraphicsDevice p_device, SoundEffect p_sndAlarm) 
            : base(p_content, p_device)
        {
            // Each result screen gets its own instance of the shared SoundEffect, so looping and
            // stopping affect this screen's copy only.
            m_sndAlarm = p_sndAlarm.CreateInstance();
        }

        public override void LoadContent()
        {
            m_sndAlarm.IsLooped = true;

            background = new GTImage();
            background.Image = m_content.Load<Texture2D>("Images/FartFinder/results_screen.png");
            // Fixed at 768 by 1024 and centered; on phones it is scaled to 0.75, which gives 576
            // by 768.
            background.Size = new Vector2(768, 1024);
            background.Anchor = Anchor.Center;
            background.LocalPosition = new Vector3(BPGame.ScreenWidth / 2,BPGame.ScreenHeight / 2, 1);
            background.Tint = Color.White;
            AddChild(background);

            flashLayer = new GTImage();
            flashLayer.Image = m_content.Load<Texture2D>("Images/tile.jpg");
            flashLayer.Size = new Vector2(BPGame.ScreenWidth,BPGame.ScreenHeight);
            // Starts fully transparent; Update sets its alpha on every frame after this.
            flashLayer.Tint = Color.White * 0f;
            flashLayer.LocalPosition = new Vector3( 0, 0, 2);
            AddChild(flashLayer);

            if (GTDeviceInfo.IsTablet)
            {
                // ok
            }
            else
            {
                background.LocalScaleF = 0.75f;
            }
            m_sndAlarm.Play();
        }

        public override void Initialize()
        {
        }
        public override void Update(GameTime gameTime)
        {
            m_timePassed += gameTime.ElapsedGameTime.TotalSeconds;

            // Gives a value from 0 to 1 with one full cycle each second. For example t = 0.25
            // gives 1 (fully white), t = 0.5 gives 0.5 and t = 0.75 gives 0.
            double fade = 0.5 * (1 + Math.Sin(2 * Math.PI * m_timePassed));
            flashLayer.Tint = Color.White * (float)fade;

            // With no reset, this runs on the first frame after more than five seconds have
            // passed, about 300 frames at 60 frames per second.
            if (m_timePassed > 5)
            {
                // The alarm loops, so it must be stopped explicitly before popping, or it would
                // keep playing; its voice is then let go.
                m_sndAlarm.Stop();
                m_sndAlarm.Dispose();
                m_screenManager.PopScreen();
            }
        }
        public override void Draw(GameTime gameTime)
        {
            m_device.Clear(Color.Black);
            m_spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null,null,null,null,Matrix.CreateScale(BPGame.Scale));
            {
                base.Draw(m_spriteBatch);
            }
            m_spriteBatch.End();
        }
    }
}
