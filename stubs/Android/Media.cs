// Stand-in for the device's microphone (Android.Media.MediaRecorder). The microphone hears the
// 16-bit PCM WAV file named by the setting ANDROID_MICROPHONE (none: silence), in real time from
// Start on; nothing is written to the output file.
using System;
using System.Diagnostics;
using System.IO;

namespace Android.Media
{
	public enum AudioSource
	{
		Mic = 1
	}

	public enum OutputFormat
	{
		Default = 0
	}

	public enum AudioEncoder
	{
		Default = 0
	}

	public class MediaRecorder
	{
		private short[] m_samples = new short[0];
		private int m_samplesPerSecond = 1;
		private Stopwatch m_clock = new Stopwatch();
		private long m_heard;

		public void SetAudioSource(AudioSource p_source) { }
		public void SetOutputFormat(OutputFormat p_format) { }
		public void SetAudioSamplingRate(int p_rate) { }
		public void SetOutputFile(string p_path) { }
		public void SetAudioEncoder(AudioEncoder p_encoder) { }

		public void Prepare()
		{
			string path = Environment.GetEnvironmentVariable("ANDROID_MICROPHONE");
			if (!string.IsNullOrEmpty(path))
			{
				ReadWave(File.ReadAllBytes(path));
			}
		}

		public void Start()
		{
			m_heard = 0;
			m_clock.Restart();
		}

		/// <summary>
		/// The largest absolute sample heard since the last call.
		/// </summary>
		public int MaxAmplitude
		{
			get
			{
				long now = Math.Min((long)(m_clock.Elapsed.TotalSeconds * m_samplesPerSecond), m_samples.Length);
				int max = 0;
				for (long i = m_heard; i < now; i++)
				{
					max = Math.Max(max, Math.Abs((int)m_samples[i]));
				}
				m_heard = Math.Max(m_heard, now);
				return max;
			}
		}

		public void Stop()
		{
			m_clock.Stop();
		}

		public void Reset() { }
		public void Release() { }

		/// <summary>
		/// Takes the "fmt " chunk's channels and rate and the "data" chunk's samples.
		/// </summary>
		private void ReadWave(byte[] p_file)
		{
			int position = 12;
			while (position + 8 <= p_file.Length)
			{
				string chunk = System.Text.Encoding.ASCII.GetString(p_file, position, 4);
				int size = BitConverter.ToInt32(p_file, position + 4);
				int body = position + 8;
				if (chunk == "fmt ")
				{
					m_samplesPerSecond = BitConverter.ToInt16(p_file, body + 2) * BitConverter.ToInt32(p_file, body + 4);
				}
				else if (chunk == "data")
				{
					size = Math.Min(size, p_file.Length - body);
					m_samples = new short[size / 2];
					Buffer.BlockCopy(p_file, body, m_samples, 0, m_samples.Length * 2);
				}
				position = body + size + (size & 1);
			}
		}
	}
}
