/*
 * Draws a row of evenly spaced bar segments over a background image and lights a share of them to
 * show a value from 0 to 1. The constructor builds the segments as children centred on the node
 * and adds the background at another depth. It then calls SetValue(0), so every segment starts
 * hidden. SetValue shows the first segments in proportion to the value and tints them in three
 * colour bands by position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DraviRia.Utils;
using System;
using System.Collections.Generic;

namespace CymeLia.Components
{
    public class DorkDetectorBar : GTNode
    {

        private int m_numBars;
        private List<GTImage> m_bars = new List<GTImage>();

        public DorkDetectorBar(int p_numBars, ContentManager p_content)
        {
            m_numBars = p_numBars;

            Texture2D progress = p_content.Load<Texture2D>("Images/DorkDetector/" + "progress_bar_section.png");

            // Each segment is 19 wide with a 6 gap, a pitch of 25, and the trailing gap is
            // dropped: 10 bars give 10*25-6 = 244.
            int totalWidth = ((m_numBars * 25) - 6);

            for ( int i = 0; i < m_numBars; i++)
            {
                GTImage bar = new GTImage(progress);
                bar.Anchor = Anchor.CenterLeft;
                bar.Width = 19;
                bar.Height = 75;

                // With CenterLeft anchoring this offset is the segment's left edge, so the row is
                // centred on the node: for 10 bars, bar 0 sits at -122 and bar 9 at 103.
                int posOffset = (i * 25) - totalWidth / 2;
                this.AddChild(bar);
                bar.LocalPosition = new Vector3(posOffset, 0, 2f);

                m_bars.Add(bar);
            }


            GTImage background = new GTImage( p_content.Load<Texture2D>("Images/DorkDetector/" + "progress_bar_bg.png"));
            background.Size = new Vector2(615, 106);
            background.Anchor = Anchor.Center;
            this.AddChild(background);
            background.LocalPosition = new Vector3(0, 0, 1f);

            SetValue(0);
        }

        public void SetValue(float p_value)
        {
            float newVal = p_value.Clamp(0,1);
            // Math.Round rounds halves to even, so 0.25 with 10 bars gives 2.5, which becomes 2
            // bars.
            int numBars = (int)Math.Round(newVal * m_numBars);

            for ( int i = 0; i < m_bars.Count; i ++)
            {
                if (i < numBars)
                {
                    m_bars[i].Enabled = true;
                    // Band limits use integer division: with 10 bars the limit is 3, so indices
                    // 0–3 are green, 4–6 yellow and 7–9 red.
                    if (i <= m_numBars / 3)
                    {
                        m_bars[i].Tint = new Color(17, 185, 2, 255);
                    }
                    else if (i <= (m_numBars / 3) * 2)
                    {
                        m_bars[i].Tint = new Color(241, 209, 4, 255);
                    }
                    else
                    {
                        m_bars[i].Tint = new Color(225, 3, 2, 255);
                    }
                }
                else
                {
                    m_bars[i].Enabled = false;
                }
            }
        }
    }
}
