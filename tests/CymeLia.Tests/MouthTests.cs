using System;
using System.IO;
using System.Threading;

using Microsoft.Xna.Framework.Graphics;

using CymeLia.Screens;
using DraviRia.Utils;
using Xunit;

namespace CymeLia.Tests
{
	public class MouthTests
	{
		[Fact]
		public void TheMouthMovesWhileTheMicrophoneHearsSpeechAndRestsAfter()
		{
			string speech = Path.Combine(Path.GetTempPath(), "cymelia-speech.wav");
			// 8000 Hz for 0.8 s gives 6400 samples.
			WriteLoudWave(speech, 8000, 0.8);
			Environment.SetEnvironmentVariable("ANDROID_MICROPHONE", speech);
			TestGame game = TestGame.AtMenu();
			game.Tap("m_btnObvazaBigmouth");
			game.Tap("btn_start");
			// The path only has to be set until start has been tapped.
			Environment.SetEnvironmentVariable("ANDROID_MICROPHONE", null);
			Assert.IsType<ScreenMouth>(game.Top);
			Texture2D[] mouths = (Texture2D[])TestGame.Field(game.Top, "m_mouths");
			GTImage mouth = (GTImage)game.Node("m_background");

			bool[] shown = new bool[3];
			for (int i = 0; i < 20; i++)
			{
				Thread.Sleep(20);
				game.Step();
				// IndexOf gives -1 and the indexing throws unless the shown image is one of the
				// three mouth textures.
				shown[Array.IndexOf(mouths, mouth.Image)] = true;
			}
			Assert.True(shown[1] && shown[2]);

			// 20 frames at 20 ms, plus 600 ms, plus 11 more frames is well past the 0.8 s
			// recording, so the mouth must be back at rest.
			Thread.Sleep(600);
			for (int i = 0; i < 11; i++)
			{
				Thread.Sleep(20);
				game.Step();
			}
			Assert.Same(mouths[0], mouth.Image);

			game.Tap("btn_back");
			Assert.IsType<ScreenMouthMenu>(game.Top);
		}

		/// <summary>
		/// A 16-bit mono PCM WAV of a loud square wave.
		/// </summary>
		private static void WriteLoudWave(string p_path, int p_rate, double p_seconds)
		{
			int samples = (int)(p_rate * p_seconds);
			using BinaryWriter writer = new BinaryWriter(File.Create(p_path));
			writer.Write("RIFF".ToCharArray());
			// RIFF size is the 36 header bytes after this field plus the data bytes, 2 per 16-bit
			// mono sample.
			writer.Write(36 + samples * 2);
			writer.Write("WAVEfmt ".ToCharArray());
			writer.Write(16);
			// Format 1 is PCM, followed by one channel.
			writer.Write((short)1);
			writer.Write((short)1);
			writer.Write(p_rate);
			// The byte rate is rate × 2 and the block align is 2, for one 16-bit channel.
			writer.Write(p_rate * 2);
			writer.Write((short)2);
			writer.Write((short)16);
			writer.Write("data".ToCharArray());
			writer.Write(samples * 2);
			for (int i = 0; i < samples; i++)
			{
				// The sign flips every 20 samples, a 40-sample period (200 Hz at 8000 Hz), at
				// ±20000 out of the 16-bit range.
				writer.Write((short)((i / 20) % 2 == 0 ? 20000 : -20000));
			}
		}
	}
}
