/*
 * Routes the process's web requests through a local proxy and checks which ad shows after the
 * splash, what a tap logs and opens, and that closing returns to the menu; the second test holds
 * the connection open, then drops it.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Microsoft.Xna.Framework.Graphics;

using CymeLia.Screens;
using Xunit;

namespace CymeLia.Tests
{
	public class AdTests
	{
		/// <summary>
		/// Frames until the ad screen has its answer and shows an ad.
		/// </summary>
		private static void WaitForAd(TestGame p_game)
		{
			// Up to 500 rounds of 10 ms plus one frame, about five seconds; it gives up silently,
			// leaving the caller's assertions to fail.
			for (int i = 0; i < 500 && !p_game.Node("m_ad").Enabled; i++)
			{
				Thread.Sleep(10);
				p_game.Step();
			}
		}

		/// <summary>
		/// Width 30 marks the served image and 4 the built-in one; the ftp link is refused, so that
		/// row expects the built-in ad's id and link.
		/// </summary>
		[Theory]
		[InlineData("http://ads.example/offer", 30, "42", "http://ads.example/offer")]
		[InlineData("ftp://ads.example/offer", 4, "0", "http://www.comics.example")]
		public void ShowsTheServedAdOrTheBuiltInOneWhenTheAnswerIsRefused(string p_servedLink, int p_shownWidth, string p_clickedId, string p_clickedLink)
		{
			TestGame game = new TestGame();
			string image = Path.Combine(Path.GetTempPath(), "cymelia-ad.png");
			using (FileStream file = File.Create(image))
			{
				new Texture2D(game.GraphicsDevice, 30, 40).SaveAsPng(file, 30, 40);
			}
			// Port 0 lets the system pick a free port, freed at once for the ad server.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			HttpListener server = AdServer.Start(port, "42", p_servedLink, image);
			IWebProxy proxy = WebRequest.DefaultWebProxy;
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
			try
			{
				game.Run(3.1);
				WaitForAd(game);
			}
			finally
			{
				WebRequest.DefaultWebProxy = proxy;
				server.Stop();
			}
			Assert.IsType<ScreenAd>(game.Top);
			Assert.Equal(p_shownWidth, ((Texture2D)TestGame.Field(game.Top, "m_adImage")).Width);
			game.Tap("m_ad");
			Assert.Contains("Flurry: AdClicked ad_id=" + p_clickedId + "\n", game.Log);
			Assert.Contains("Browser: Intent { act=android.intent.action.VIEW dat=" + p_clickedLink + " }", game.Log);
			game.CloseAd();
			Assert.IsType<ScreenMenu>(game.Top);
		}

		[Fact]
		public void WhileTheServerKeepsItsAnswerTheGameRunsOnAndTheBuiltInAdComesWhenItFails()
		{
			TestGame game = new TestGame();
			TcpListener server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			IWebProxy proxy = WebRequest.DefaultWebProxy;
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
			try
			{
				game.Run(3.2);
				Assert.IsType<ScreenAd>(game.Top);
				Assert.False(game.Node("m_ad").Enabled);
				// Closing the pending connection unanswered makes the ad request fail.
				server.AcceptTcpClient().Close();
				WaitForAd(game);
			}
			finally
			{
				WebRequest.DefaultWebProxy = proxy;
				server.Stop();
			}
			Assert.Equal(4, ((Texture2D)TestGame.Field(game.Top, "m_adImage")).Width);
		}
	}
}
