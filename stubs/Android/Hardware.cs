// Stand-in for the device's accelerometer (Android.Hardware). The reading is the setting
// ANDROID_ACCELEROMETER=x,y,z in m/s² (0,9.81,0 by default: a phone held upright), delivered to each
// registered listener about every 20 ms from a thread of its own, as Android does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Android.Hardware
{
	public interface ISensorEventListener
	{
		void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
		void OnSensorChanged(SensorEvent e);
	}

	public enum SensorType
	{
		Accelerometer = 1
	}

	public enum SensorDelay
	{
		Game = 1
	}

	public enum SensorStatus
	{
	}

	public class Sensor
	{
		internal Sensor() { }
	}

	public class SensorEvent
	{
		private IList<float> m_values;

		internal SensorEvent(IList<float> p_values)
		{
			m_values = p_values;
		}

		public IList<float> Values
		{
			get { return m_values; }
		}
	}

	public class SensorManager
	{
		private const int c_gameDelayMs = 20;

		private Sensor m_accelerometer = new Sensor();
		private Dictionary<ISensorEventListener, CancellationTokenSource> m_listeners = new Dictionary<ISensorEventListener, CancellationTokenSource>();

		public Sensor GetDefaultSensor(SensorType p_type)
		{
			return m_accelerometer;
		}

		/// <summary>
		/// The delay argument is ignored, and the values never change after this call: the setting
		/// is read once here and every event carries a copy of those same three numbers, unlike a
		/// live accelerometer.
		/// </summary>
		public bool RegisterListener(ISensorEventListener p_listener, Sensor p_sensor, SensorDelay p_delay)
		{
			float[] values = ReadSetting();
			CancellationTokenSource stop = new CancellationTokenSource();
			lock (m_listeners)
			{
				m_listeners[p_listener] = stop;
			}
			Thread thread = new Thread(() =>
			{
				while (!stop.IsCancellationRequested)
				{
					p_listener.OnSensorChanged(new SensorEvent((float[])values.Clone()));
					stop.Token.WaitHandle.WaitOne(c_gameDelayMs);
				}
			});
			thread.IsBackground = true;
			thread.Start();
			return true;
		}

		public void UnregisterListener(ISensorEventListener p_listener)
		{
			lock (m_listeners)
			{
				if (m_listeners.Remove(p_listener, out CancellationTokenSource stop))
				{
					stop.Cancel();
				}
			}
		}

		private static float[] ReadSetting()
		{
			string setting = Environment.GetEnvironmentVariable("ANDROID_ACCELEROMETER");
			if (string.IsNullOrEmpty(setting))
			{
				setting = "0,9.81,0";
			}
			string[] parts = setting.Split(',');
			float[] values = new float[3];
			for (int i = 0; i < 3; i++)
			{
				values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
			}
			return values;
		}
	}
}
