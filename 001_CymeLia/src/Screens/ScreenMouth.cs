/*
 * Shows a full-screen character mouth that animates while the microphone picks up sound.
 * Initialize starts a MediaRecorder whose output is discarded, and Update polls its peak amplitude
 * every frame into a ten-reading moving average. While that average stays above 1000, the elapsed
 * time steps through three mouth frames; silence resets the timer and returns to the first frame.
 * End releases the recorder, and the back button stops the looped sound before popping the screen.
 */
using System;
using System.Collections.Generic;
using DraviRia.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Android.Media;

namespace CymeLia.Screens
{
    public class ScreenMouth : GTScreen
    {
        /// <summary>
        /// Seconds per animation step: crossing 1x, 2x and 3x this value while speaking switches
        /// the mouth frame.
        /// </summary>
        private const double c_threshold = 0.1d;

        private string m_character;

        private MediaRecorder recorder;
        /// <summary>
        /// Sliding window of the last 10 MaxAmplitude readings, averaged to smooth frame-to-frame
        /// spikes.
        /// </summary>
        private Queue<int> m_meterReadings = new Queue<int>();



        GTImage m_background;
        GTButton btn_back;

        Texture2D[] m_mouths;
        SoundEffectInstance m_sndGnasher;

        double m_timeSpoken;

        /// <summary>
        /// Makes this screen's own looped instance of the shared effect, so stopping it here
        /// affects only this instance.
        /// </summary>
        public ScreenMouth (string p_character, ContentManager p_content, GraphicsDevice p_device, SoundEffect p_sndGnasher) : base(p_content, p_device)
        {
            m_sndGnasher = p_sndGnasher.CreateInstance();
            m_sndGnasher.IsLooped = true;

            m_character = p_character;
        }

        public override void LoadContent()
        {
            // Three frames per character; index 0 is the rest frame, shown at start and whenever
            // it is quiet.
            m_mouths = new Texture2D[] 
            { 
                m_content.Load<Texture2D>("Images/Mouthboard/Mouths/" + m_character + "_mouth1.png"),
                m_content.Load<Texture2D>("Images/Mouthboard/Mouths/" + m_character + "_mouth2.png"),
                m_content.Load<Texture2D>("Images/Mouthboard/Mouths/" + m_character + "_mouth3.png")
            };

            m_background = new GTImage(m_mouths[0]);
            AddChild(m_background);

            btn_back = new GTButton();
            btn_back.SetImage(m_content.Load<Texture2D>("Images/Mouthboard/back_button_mouth_default.png"), GTButton.ButtonState.Normal);
            btn_back.SetImage(m_content.Load<Texture2D>("Images/Mouthboard/back_button_mouth_active.png"), GTButton.ButtonState.Active);
            AddChild(btn_back);
            btn_back.EvtClick += OnBtnBackClick;

            if (GTDeviceInfo.IsTablet)
            {
                SetLayoutTablet();
            }
            else
            {
                SetLayoutPhone();
            }

            // Only the "gnasher" character plays the looped sound; the others are silent.
            if (m_character == "gnasher")
            {
                m_sndGnasher.Play();
            }
        }

        /// <summary>
        /// The setters follow the order MediaRecorder requires: source, then format, then encoder,
        /// then Prepare and Start. Writing to /dev/null keeps no audio; the recorder is used only
        /// to meter the microphone.
        /// </summary>
        public override void Initialize()
        {
            recorder = new MediaRecorder();
            recorder.SetAudioSource(AudioSource.Mic);
            recorder.SetOutputFormat(OutputFormat.Default);
            recorder.SetAudioSamplingRate(44100);
            recorder.SetOutputFile("/dev/null");
            recorder.SetAudioEncoder(AudioEncoder.Default);

            recorder.Prepare();
            recorder.Start();
        }

        public override void Update(GameTime gameTime)
        {
            if (recorder != null)
            {
                // MaxAmplitude returns the peak since the previous call, so each frame contributes
                // the loudest sample from its own interval.
                m_meterReadings.Enqueue(recorder.MaxAmplitude);
                if (m_meterReadings.Count > 10)
                {
                    m_meterReadings.Dequeue();
                }

                // Example: once the average stays above 1000, past 0.1 s the frame is index 1 and
                // past 0.2 s it is index 2. Past 0.3 s, 0.3 is subtracted (0.35 becomes 0.05) and
                // the frame returns to index 0, so the cycle repeats. Below 0.1 s the current
                // image is left as it is.
                if (GetMeterAverage() > 1000)
                {
                    m_timeSpoken = m_timeSpoken + gameTime.ElapsedGameTime.TotalSeconds;

                    if (m_timeSpoken > c_threshold * 3)
                    {
                        m_timeSpoken = m_timeSpoken - c_threshold * 3;
                        m_background.Image = m_mouths[0];
                    }
                    else if (m_timeSpoken > c_threshold * 2)
                    {
                        m_background.Image = m_mouths[2];
                    }
                    else if (m_timeSpoken > c_threshold)
                    {
                        m_background.Image = m_mouths[1];
                    }
                }
                else
                {
                    // Any quiet frame resets the timer, so the next burst of speech starts the
                    // cycle from the beginning.
                    m_timeSpoken = 0;
                    m_background.Image = m_mouths[0];
                }
            }
        }

        /// <summary>
        /// Only called right after an Enqueue, so Count is at least 1. The sum is kept in a long so
        /// that ten int readings cannot overflow, and the integer division truncates.
        /// </summary>
        private int GetMeterAverage()
        {
            long average = 0;
            foreach (int m in m_meterReadings)
            {
                average += m;
            }
            average /= m_meterReadings.Count;
            return (int)average;
        }

        /// <summary>
        /// Stops, resets and releases the recorder after the base shutdown, freeing the microphone
        /// once the screen ends.
        /// </summary>
        public override void End()
        {
            base.End();

            recorder.Stop();
            recorder.Reset();
            recorder.Release();
        }

        public override void Draw(GameTime gameTime)
        {
            m_device.Clear(Color.Black);
            m_spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Matrix.CreateScale(BPGame.Scale)); 
            Draw(m_spriteBatch);
            m_spriteBatch.End();
        }

        /// <summary>
        /// The gnasher sound is looped, so it is stopped before leaving.
        /// </summary>
        private void OnBtnBackClick(object sender, EventArgs e)
        {
            if (m_sndGnasher != null)
            {
                m_sndGnasher.Stop();
            }

            m_screenManager.PopScreen();
        }

        /// <summary>
        /// Both layouts use the same 768x1024 background centred on screen and the same back-button
        /// placement; only the scale factors differ.
        /// </summary>
        private void SetLayoutTablet()
        {
            m_background.Size = new Vector2(768, 1024);
            m_background.Anchor = Anchor.Center;
            m_background.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2, 1f);
            m_background.LocalScaleF = 1.2f;

            btn_back.Size = new Vector2(120, 218);
            btn_back.Anchor = Anchor.BottomRight;
            btn_back.Position = new Vector3(BPGame.ScreenWidth - 10, BPGame.ScreenHeight - 10, 2f);
        }

        private void SetLayoutPhone()
        {
            m_background.Size = new Vector2(768, 1024);
            m_background.Anchor = Anchor.Center;
            m_background.Position = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2, 1f);
            // Phones shrink both the background and the back button to 0.8, while tablets enlarge
            // the background to 1.2 and leave the button at its default scale.
            m_background.LocalScaleF = 0.8f;

            btn_back.Size = new Vector2(120, 218);
            btn_back.Anchor = Anchor.BottomRight;
            btn_back.Position = new Vector3(BPGame.ScreenWidth - 10, BPGame.ScreenHeight - 10, 2f);
            btn_back.LocalScaleF = 0.8f;
        }
    }
}
