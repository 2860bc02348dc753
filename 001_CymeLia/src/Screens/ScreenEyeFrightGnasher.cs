/*
 * Shows a timed flip-book overlay on a half-dimmed backdrop while a sound plays, then removes
 * itself. LoadContent loads three frames, builds the darkened tile and the centred image, and
 * starts the sound. Update steps through a fixed frame sequence using a duration for each step and
 * pops the screen after the last step. End disposes the sound instance that LoadContent created,
 * so LoadContent must run first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using DraviRia.Utils;

namespace CymeLia
{
	namespace Screens
	{
		public class ScreenEyeFrightGnasher : GTScreen
		{
			private GTImage m_background;
			private GTImage m_gnasher;
			private Texture2D[] m_frames = new Texture2D[3];
			private SoundEffect m_sndGnasher;
			private SoundEffectInstance m_gnasherInstance;
			/// <summary>
			/// Frame numbers start at 1, and one is subtracted to index m_frames; the array is read
			/// in step with m_frameTimes, and both hold 37 entries.
			/// </summary>
			private int[] m_frameOrder = new int[] { 1, 2, 1, 2, 3, 2, 1, 2, 3, 1, 2, 1, 2, 3, 1, 2, 1, 2, 1, 2, 1, 2, 3, 1, 2, 3, 2, 1, 2, 1, 2, 3, 2, 1, 2, 3, 1 };
			/// <summary>
			/// How many seconds each step stays on screen; the length of this array decides when
			/// the screen pops.
			/// </summary>
			private float[] m_frameTimes = new float[] {
				0.1f, 0.1f, 0.1f, 0.1f, 0.17f, 0.1f, 0.1f, 0.1f, 0.2f, 0.2f,
				0.1f, 0.1f, 0.1f, 0.2f, 0.2f, 0.2f, 0.17f, 0.1f, 0.2f, 0.1f,
				0.1f, 0.1f, 0.2f, 0.4f, 0.1f, 0.2f, 0.2f, 0.1f, 0.1f, 0.1f,
				0.1f, 0.1f, 0.2f, 0.1f, 0.1f, 0.1f, 0.2f
			};
			private double m_timePassed = 0.0;
			private int m_frameIter = 0;

			public ScreenEyeFrightGnasher( ContentManager p_content, GraphicsDevice p_device, SoundEffect p_sndGnasher )
				: base( p_content, p_device )
			{
				m_sndGnasher = p_sndGnasher;
			}

			public override bool BlockDraw
			{
				get
				{
					return false;
				}
			}

			public override void LoadContent()
			{
				m_frames[0] = m_content.Load<Texture2D>( "Images/EyeFright/frame1.png" );
				m_frames[1] = m_content.Load<Texture2D>( "Images/EyeFright/frame2.png" );
				m_frames[2] = m_content.Load<Texture2D>( "Images/EyeFright/frame3.png" );

				m_gnasherInstance = m_sndGnasher.CreateInstance();

				m_background = new GTImage( m_content.Load<Texture2D>( "Images/tile.jpg" ) );
				m_background.Size = new Vector2( BPGame.ScreenWidth, BPGame.ScreenHeight );
				m_background.Tint = Color.Black * 0.5f;
				AddChild( m_background );

				m_gnasher = new GTImage( m_frames[m_frameOrder[m_frameIter] - 1] );
				m_gnasher.Size = new Vector2( 629, 851 );
				m_gnasher.Anchor = Anchor.Center;
				m_gnasher.Position = new Vector3( ( int )( BPGame.ScreenWidth / 2 ), ( int )( BPGame.ScreenHeight / 2 ), 2 );
				AddChild( m_gnasher );


				if( GTDeviceInfo.IsTablet )
				{
				}
				else
				{
					// Only non-tablet devices shrink the image, to three quarters.
					m_gnasher.LocalScaleF = 0.75f;
				}

				m_gnasherInstance.Play();
			}

			public override void Initialize()
			{
			}

			public override void End()
			{
				base.End();
				m_gnasherInstance.Dispose();
			}

			public override void Update( GameTime gameTime )
			{
				m_timePassed += gameTime.ElapsedGameTime.TotalSeconds;

				if( m_timePassed >= m_frameTimes[m_frameIter] )
				{
					// Subtracting instead of zeroing keeps the overshoot, so 0.13 s against a 0.1
					// s step carries 0.03 s into the next step; at most one step advances per
					// Update.
					m_timePassed -= m_frameTimes[m_frameIter];

					// Reaching index 37 pops the screen instead of swapping the image, so
					// m_frameOrder is never read out of range.
					if( ++m_frameIter >= m_frameTimes.Length )
					{
						m_screenManager.PopScreen();
					}
					else
					{
						m_gnasher.Image = m_frames[m_frameOrder[m_frameIter] - 1];
					}
				}
			}

			public override void Draw( GameTime gameTime )
			{
				m_spriteBatch.Begin( SpriteSortMode.Deferred, null, null, null, null, null, Matrix.CreateScale( BPGame.Scale ) );
				Draw( m_spriteBatch );
				m_spriteBatch.End();
			}
		}
	}
}
