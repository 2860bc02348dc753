// Stand-in for Android's Android.Content (Context, Intent, shared preferences), Android.Content.PM
// and Android.Content.Res. The device it stands for has a browser and no app store, its screen size
// class comes from the setting ANDROID_SCREEN_SIZE, and its preferences are kept in files under
// the setting ANDROID_DATA.
using System;
using System.Collections.Generic;
using System.IO;

using Android.Content.Res;
using Android.Hardware;

namespace Android.Content
{
	public abstract class Context
	{
		public const string SensorService = "sensor";

		private SensorManager m_sensorManager = new SensorManager();
		private Resources m_resources = new Resources();

		public Resources Resources
		{
			get { return m_resources; }
		}

		public Context ApplicationContext
		{
			get { return this; }
		}

		/// <summary>
		/// Only the sensor service is answered; any other name gives null, where Android hands back
		/// its other system services.
		/// </summary>
		public object GetSystemService(string p_name)
		{
			return p_name == SensorService ? m_sensorManager : null;
		}

		/// <summary>
		/// The mode is ignored and each call builds a new object that reads the file afresh, where
		/// Android keeps one shared object per name.
		/// </summary>
		public ISharedPreferences GetSharedPreferences(string p_name, FileCreationMode p_mode)
		{
			return new SharedPreferencesFile(p_name);
		}

		/// <summary>
		/// The browser takes http and https; no other app is installed to take anything else.
		/// </summary>
		public void StartActivity(Intent p_intent)
		{
			// Nothing is launched: an http or https intent is only written to standard output, and
			// any other scheme throws ActivityNotFoundException, as Android does when no installed
			// app handles an intent.
			string scheme = p_intent.Data.Scheme;
			if (scheme != "http" && scheme != "https")
			{
				throw new ActivityNotFoundException("No Activity found to handle " + p_intent);
			}
			Console.WriteLine("Browser: " + p_intent);
		}
	}

	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";

		private string m_action;
		private Android.Net.Uri m_data;

		public Intent(string p_action, Android.Net.Uri p_data)
		{
			m_action = p_action;
			m_data = p_data;
		}

		public Android.Net.Uri Data
		{
			get { return m_data; }
		}

		public override string ToString()
		{
			return "Intent { act=" + m_action + " dat=" + m_data + " }";
		}
	}

	public class ActivityNotFoundException : Exception
	{
		public ActivityNotFoundException(string p_message) : base(p_message) { }
	}

	public enum FileCreationMode
	{
		Private = 0
	}

	public interface ISharedPreferences
	{
		bool GetBoolean(string p_key, bool p_default);
		int GetInt(string p_key, int p_default);
		long GetLong(string p_key, long p_default);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutBoolean(string p_key, bool p_value);
		ISharedPreferencesEditor PutInt(string p_key, int p_value);
		ISharedPreferencesEditor PutLong(string p_key, long p_value);
		bool Commit();
	}

	/// <summary>
	/// One file per name, a "key=value" line per entry, in the folder ANDROID_DATA (by default
	/// .android-data in the user's home). It is read when asked for and written on Commit.
	/// </summary>
	internal class SharedPreferencesFile : ISharedPreferences
	{
		private string m_path;
		private Dictionary<string, string> m_values = new Dictionary<string, string>();

		internal SharedPreferencesFile(string p_name)
		{
			string folder = Environment.GetEnvironmentVariable("ANDROID_DATA");
			if (string.IsNullOrEmpty(folder))
			{
				folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".android-data");
			}
			m_path = Path.Combine(folder, "shared_prefs", p_name);
			if (File.Exists(m_path))
			{
				foreach (string line in File.ReadAllLines(m_path))
				{
					int split = line.IndexOf('=');
					m_values[line.Substring(0, split)] = line.Substring(split + 1);
				}
			}
		}

		public bool GetBoolean(string p_key, bool p_default)
		{
			return m_values.ContainsKey(p_key) ? bool.Parse(m_values[p_key]) : p_default;
		}

		public int GetInt(string p_key, int p_default)
		{
			return m_values.ContainsKey(p_key) ? int.Parse(m_values[p_key]) : p_default;
		}

		public long GetLong(string p_key, long p_default)
		{
			return m_values.ContainsKey(p_key) ? long.Parse(m_values[p_key]) : p_default;
		}

		public ISharedPreferencesEditor Edit()
		{
			return new SharedPreferencesFileEditor(this);
		}

		internal void Write(Dictionary<string, string> p_changes)
		{
			foreach (KeyValuePair<string, string> change in p_changes)
			{
				m_values[change.Key] = change.Value;
			}
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> entry in m_values)
			{
				lines.Add(entry.Key + "=" + entry.Value);
			}
			Directory.CreateDirectory(Path.GetDirectoryName(m_path));
			File.WriteAllLines(m_path, lines);
		}
	}

	internal class SharedPreferencesFileEditor : ISharedPreferencesEditor
	{
		private SharedPreferencesFile m_preferences;
		private Dictionary<string, string> m_changes = new Dictionary<string, string>();

		internal SharedPreferencesFileEditor(SharedPreferencesFile p_preferences)
		{
			m_preferences = p_preferences;
		}

		public ISharedPreferencesEditor PutBoolean(string p_key, bool p_value)
		{
			m_changes[p_key] = p_value.ToString();
			return this;
		}

		public ISharedPreferencesEditor PutInt(string p_key, int p_value)
		{
			m_changes[p_key] = p_value.ToString();
			return this;
		}

		public ISharedPreferencesEditor PutLong(string p_key, long p_value)
		{
			m_changes[p_key] = p_value.ToString();
			return this;
		}

		/// <summary>
		/// Always returns true, or throws if the file cannot be written, where Android's commit
		/// returns false on a failed write.
		/// </summary>
		public bool Commit()
		{
			m_preferences.Write(m_changes);
			return true;
		}
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Portrait = 1
	}

	public enum LaunchMode
	{
		SingleInstance = 3
	}

	[Flags]
	public enum ConfigChanges
	{
		Keyboard = 0x10,
		KeyboardHidden = 0x20,
		Orientation = 0x80
	}
}

namespace Android.Content.Res
{
	[Flags]
	public enum ScreenLayout
	{
		SizeSmall = 1,
		SizeNormal = 2,
		SizeLarge = 3,
		SizeXlarge = 4,
		SizeMask = 0x0F
	}

	public class Resources
	{
		private Configuration m_configuration = new Configuration();

		public Configuration Configuration
		{
			get { return m_configuration; }
		}
	}

	/// <summary>
	/// The screen size class is the setting ANDROID_SCREEN_SIZE: small, normal (the default), large
	/// or xlarge.
	/// </summary>
	public class Configuration
	{
		public ScreenLayout ScreenLayout
		{
			get
			{
				string size = Environment.GetEnvironmentVariable("ANDROID_SCREEN_SIZE");
				return (ScreenLayout)Enum.Parse(typeof(ScreenLayout), "Size" + (string.IsNullOrEmpty(size) ? "normal" : size), true);
			}
		}
	}
}
