/*
 * The contract GTInput uses to hit-test nodes and send them touch and click calls.
 */
using System;
using Microsoft.Xna.Framework;

namespace DraviRia.Utils
{
	public delegate void ButtonEventHandler(object sender, EventArgs e);
	
	public interface IClickable
	{
		float Layer
		{
			get;
		}
		
		bool HitTest(Vector2 p_position);
		
		void OnClick();
		
		void OnTouchDown();
		
		void OnTouchUp();
	}
}
