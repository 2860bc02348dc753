/*
 * A button whose click flips IsOn, showing the Active texture while it is on. Its touch handlers
 * only raise events, so pressing it does not change how it looks.
 */
using System;

namespace DraviRia.Utils
{
	public class GTToggleButton : GTButton
	{
		private bool m_isOn;
		
		public GTToggleButton() : base()
		{
		}
		
		/// <summary>
		/// These override the base events, so subscribing through a GTButton reference also reaches
		/// them.
		/// </summary>
		public override event ButtonEventHandler EvtClick;
		
		public override event ButtonEventHandler EvtTouchDown;
		
		public override event ButtonEventHandler EvtTouchUp;
		
		public bool IsOn
		{
			get
			{
				return m_isOn;
			}
			set
			{
				m_isOn = value;
				// A disabled button keeps its Disabled state but still records the new value.
				if (m_state != GTButton.ButtonState.Disabled)
				{
					m_state = (m_isOn ? GTButton.ButtonState.Active : GTButton.ButtonState.Normal);
				}
			}
		}
		
		public override void OnClick()
		{
			if (m_state == GTButton.ButtonState.Disabled)
			{
				return;
			}
			this.IsOn = !m_isOn;
			if (EvtClick != null)
			{
				EvtClick(this, System.EventArgs.Empty);
			}
		}
		
		public override void OnTouchDown()
		{
			if (m_state == GTButton.ButtonState.Disabled)
			{
				return;
			}
			if (EvtTouchDown != null)
			{
				EvtTouchDown(this, System.EventArgs.Empty);
			}
		}
		
		public override void OnTouchUp()
		{
			if (m_state == GTButton.ButtonState.Disabled)
			{
				return;
			}
			if (EvtTouchUp != null)
			{
				EvtTouchUp(this, System.EventArgs.Empty);
			}
		}
	}
}
