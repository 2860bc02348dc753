// Stand-in for Android's display and window (Android.Views, Android.Util), Android.OS.Bundle and
// the Xamarin runtime's Android.Runtime. The display's size in pixels is the setting
// ANDROID_DISPLAY=WxH (480x800 by default).
using System;

using Android.Util;

namespace Android.Views
{
	public interface IWindowManager
	{
		Display DefaultDisplay { get; }
	}

	internal class WindowManager : IWindowManager
	{
		private Display m_display = new Display();

		public Display DefaultDisplay
		{
			get { return m_display; }
		}
	}

	public class Display
	{
		private int m_width = 480;
		private int m_height = 800;

		internal Display()
		{
			string size = Environment.GetEnvironmentVariable("ANDROID_DISPLAY");
			if (!string.IsNullOrEmpty(size))
			{
				string[] parts = size.Split('x');
				m_width = int.Parse(parts[0]);
				m_height = int.Parse(parts[1]);
			}
		}

		public int Width
		{
			get { return m_width; }
		}

		public int Height
		{
			get { return m_height; }
		}

		/// <summary>
		/// The caller reads nothing back; Width and Height give the size.
		/// </summary>
		public void GetMetrics(DisplayMetrics p_metrics) { }
	}

	/// <summary>
	/// The desktop window has no status bar to hide; the flags are taken and change nothing.
	/// </summary>
	public class Window
	{
		public void SetFlags(WindowManagerFlags p_flags, WindowManagerFlags p_mask) { }
	}

	public enum WindowFeatures
	{
		NoTitle = 1
	}

	[Flags]
	public enum WindowManagerFlags
	{
		Fullscreen = 0x400
	}
}

namespace Android.Util
{
	public class DisplayMetrics
	{
	}
}

namespace Android.OS
{
	public class Bundle
	{
	}
}

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		/// <summary>
		/// The ids in Resource.Designer.cs are the app's own; there is no library to renumber.
		/// </summary>
		public static void UpdateIdValues() { }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}
}
