/*
 * Holds the screen's width, height, scale and tablet flag, which are written only through
 * SetMetrics. SetMetrics must run before GTInput.Update, because that method divides every touch
 * position by Scale.
 */
namespace DraviRia.Utils
{
	public static class GTDeviceInfo
	{
		private static int m_width;
		private static int m_height;
		private static float m_scale;
		private static bool m_isTablet;
		
		public static int Width
		{
			get
			{
				return m_width;
			}
		}
		
		public static int Height
		{
			get
			{
				return m_height;
			}
		}
		
		public static float Scale
		{
			get
			{
				return m_scale;
			}
		}
		
		public static bool IsTablet
		{
			get
			{
				return m_isTablet;
			}
		}
		
		public static void SetMetrics(int p_width, int p_height, float p_scale, bool p_isTablet)
		{
			m_width = p_width;
			m_height = p_height;
			m_scale = p_scale;
			m_isTablet = p_isTablet;
		}
	}
}
