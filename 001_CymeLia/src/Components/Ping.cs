/*
 * An image that swells outward and plays a sound on a repeating interval. Setting PingFactor,
 * clamped to 0..1, sets both the interval and the tint. Update adds up elapsed time and grows the
 * scale from 1 to about 21 over each interval. It plays the sound each time the interval passes.
 * Bounds is centred on Position and follows the current scale.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using DraviRia.Utils;

namespace CymeLia.Components
{
    public class Ping : GTImage
    {
        private const float m_scanTimeMin = 0.2f; // min frequency of the ping

		private const float m_scanTimeMax = 2f; // max frequency of the ping
		
		private SoundEffect m_sound;

        private double m_timePassed;
        /// <summary>
        /// Holds 5 seconds until PingFactor is first set, which replaces it with a value from 0.2
        /// to 2.
        /// </summary>
        private float m_scanPingTime = 5f; // how often scan will play (in seconds)

        private float m_pingFactor = 1f;

		public Ping(Texture2D p_image, SoundEffect p_sound) : base(p_image)
		{
            m_sound = p_sound;
        }

        public float PingFactor
        {
            get { return m_pingFactor; }
            set
            {
                m_pingFactor = value.Clamp(0, 1);
                m_scanPingTime = DraviRia.Utils.GTExtensions.Lerp(m_scanTimeMin, m_scanTimeMax, m_pingFactor);
                // The colour runs red to orange over 0..0.5, then orange to lime green; 0.75 gives
                // the midpoint of orange and lime green.
                if (m_pingFactor > 0.5)
                {
                    m_tint = Color.Lerp(Color.Orange, Color.LimeGreen, (m_pingFactor - 0.5f) * 2);
                }
                else
                {
                    m_tint = Color.Lerp(Color.Red, Color.Orange, m_pingFactor * 2);
                }
            }
        }

        public override Rectangle Bounds
        {
            get
            {
				return new Rectangle((int)Position.X - (int)(m_width * Scale.X) / 2, (int)Position.Y - (int)(m_height * Scale.Y) / 2, (int)(m_width * Scale.X), (int)(m_height * Scale.Y));
			}
        }


		public override void Update(GameTime p_gameTime)
		{
            if ( !Enabled  )
            {
                // Resetting while disabled makes the next enabled cycle start again at scale 1.
                m_timePassed = 0;
                return;
            }

            m_timePassed += p_gameTime.ElapsedGameTime.TotalSeconds;
            float percent = (float)m_timePassed / m_scanPingTime;
            if ( percent > 1.0f )
            {
                m_sound.Play();
                // Subtracting keeps the overshoot, so intervals do not drift: with a 0.2 s
                // interval and 0.21 s accumulated, 0.01 s carries over.
                m_timePassed -= m_scanPingTime;
            }

            // Scale grows linearly with the elapsed share of the interval; percent is taken before
            // the wrap, so the frame that plays the sound is drawn slightly past 21.
            LocalScale = Vector3.One * ( 1.0f + percent * 20.0f );
		}


    }
}
