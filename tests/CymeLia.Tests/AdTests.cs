using System.IO;
using System.Net;
using System.Net.Sockets;

using Microsoft.Xna.Framework.Graphics;

using CymeLia.Screens;
using Xunit;

namespace CymeLia.Tests
{
	public class AdTests
	{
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
	}
}
