/*
 * Keeps a stack of screens where only the top one receives input. Updating runs from the top down
 * and drawing from the bottom up, and each stops at the first screen that blocks.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DraviRia.Utils
{
	public class GTScreenManager
	{
		private Stack<GTScreen> m_screens = new Stack<GTScreen>();
		
		public GTScreenManager()
		{
		}
		
		public void Update(GameTime gameTime)
		{
			this.HandleInput();
			foreach (GTScreen screen in m_screens)
			{
				screen.Update(gameTime);
				if (screen.BlockUpdate)
				{
					break;
				}
			}
		}
		
		private void HandleInput()
		{
			// Needs at least one screen to have been pushed.
			GTInput.Update(m_screens.Peek());
		}
		
		public void Draw(GameTime gameTime)
		{
			// Screens are gathered top-down and pushing reverses them. A non-blocking pause screen
			// over a game therefore draws the game first, then the pause.
			Stack<GTScreen> stack = new Stack<GTScreen>();
			foreach (GTScreen screen in m_screens)
			{
				stack.Push(screen);
				if (screen.BlockDraw)
				{
					break;
				}
			}
			foreach (GTScreen screen in stack)
			{
				screen.Draw(gameTime);
			}
		}
		
		public void PushScreen(GTScreen p_screen)
		{
			m_screens.Push(p_screen);
			p_screen.Begin(this);
		}
		
		public void PopScreen()
		{
			m_screens.Pop().End();
			// Needs at least two screens: one to pop and one to resume.
			m_screens.Peek().Resume();
		}
		
		public void ReplaceScreen(GTScreen p_screen)
		{
			// The screen beneath is covered again at once, so it is not resumed.
			m_screens.Pop().End();
			this.PushScreen(p_screen);
		}
	}
}
