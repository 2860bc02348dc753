/*
 * Helpers for generic clamping and linear interpolation.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DraviRia.Utils
{
	public static class GTExtensions
	{
		public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
		{
			if (val.CompareTo(min) < 0)
			{
				return min;
			}
			if (val.CompareTo(max) > 0)
			{
				return max;
			}
			return val;
		}
		
		/// <summary>
		/// The factor is not clamped: Lerp(10, 20, 0.25) gives 12.5, and a factor of 1.5 gives 25.
		/// </summary>
		public static float Lerp(float min, float max, double factor)
		{
			return (float)(min + factor * (max - min));
		}
	}
}
