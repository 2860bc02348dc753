// Stand-in for Android's Android.Net.Uri, Android.Widget.Toast (its text goes to standard output)
// and the Android.Text.Util namespace, which a file names but takes nothing from.
using System;

namespace Android.Net
{
	public class Uri
	{
		private string m_uri;

		private Uri(string p_uri)
		{
			m_uri = p_uri;
		}

		public static Uri Parse(string p_uri)
		{
			return new Uri(p_uri);
		}

		public string Scheme
		{
			get
			{
				int colon = m_uri.IndexOf(':');
				return colon < 0 ? null : m_uri.Substring(0, colon).ToLowerInvariant();
			}
		}

		public override string ToString()
		{
			return m_uri;
		}
	}
}

namespace Android.Widget
{
	public enum ToastLength
	{
		Long = 1
	}

	public class Toast
	{
		private string m_text;

		private Toast(string p_text)
		{
			m_text = p_text;
		}

		public static Toast MakeText(Android.Content.Context p_context, string p_text, ToastLength p_duration)
		{
			return new Toast(p_text);
		}

		public void Show()
		{
			Console.WriteLine("Toast: " + m_text);
		}
	}
}

namespace Android.Text.Util
{
	internal static class Linkify
	{
	}
}
