/*
 * Turns touch input into press and release events for this image's area. Each enabled Update
 * counts the touches that are pressed or moving inside Bounds. It fires EvtTouchDown when the
 * count rises from zero and EvtTouchUp when it drops to zero, then stores the count for the next
 * frame.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using DraviRia.Utils;
using Microsoft.Xna.Framework.Input.Touch;


namespace CymeLia.Components
{
    public class DorkDetectorTouchArea : GTImage
    {
        public DorkDetectorTouchArea(Texture2D p_image): base (p_image)
        {

        }

        /// <summary>
        /// Touch count from the previous enabled Update; it is not changed while disabled.
        /// </summary>
        int m_touches = 0;

        public virtual event ButtonEventHandler EvtTouchDown;
        public virtual event ButtonEventHandler EvtTouchUp;

        public override void Update(GameTime p_time)
        {
            if (!this.Enabled)
                return;

            int touches = 0;
            foreach (TouchLocation loc in GTInput.Touches)
            {
                if (loc.State == TouchLocationState.Moved || loc.State == TouchLocationState.Pressed)
                {
                    // Dividing by GTDeviceInfo.Scale converts device-pixel touch positions into
                    // the unscaled coordinates used for the Bounds test.
                    Vector2 position = loc.Position * (1f / GTDeviceInfo.Scale);
                    if (this.Bounds.Contains((int)position.X, (int)position.Y))
                    {
                        touches++;
                    }
                }
            }

            if (m_touches == 0 && touches > m_touches)
            {
                EvtTouchDown(this, EventArgs.Empty);
            }
            else if (touches <= 0 && m_touches > 0)
            {
                EvtTouchUp(this, EventArgs.Empty);
            }
            m_touches = touches;
        }
    }
}
