// Stand-in for the ad server the ad screen asks. It answers
// GET /clymene/fetch.php?action=get_ad&app_key=... with one ad from its settings and serves that
// ad's image itself. The app reaches it through http_proxy=http://127.0.0.1:PORT, so the server's
// name in the app stays as it is.
// Settings: AD_SERVER_PORT (8089), AD_ID (1), AD_LINK, AD_IMAGE (an image file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

public static class AdServer
{
	private const string c_fetchPath = "/clymene/fetch.php";
	private const string c_imagePath = "/clymene/ad_image";

	public static void Main()
	{
		string port = Environment.GetEnvironmentVariable("AD_SERVER_PORT") ?? "8089";
		string id = Environment.GetEnvironmentVariable("AD_ID") ?? "1";
		string link = Environment.GetEnvironmentVariable("AD_LINK");
		string image = Environment.GetEnvironmentVariable("AD_IMAGE");
		if (link == null || image == null)
		{
			Console.Error.WriteLine("Set AD_LINK and AD_IMAGE (and AD_SERVER_PORT, AD_ID if wanted).");
			Environment.Exit(2);
		}
		Start(int.Parse(port), id, link, image);
		Console.WriteLine("Ad server listening on port " + port);
		System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
	}

	/// <summary>
	/// Answers on every address of the port, and so also the requests a proxy client sends.
	/// </summary>
	public static HttpListener Start(int p_port, string p_id, string p_link, string p_imageFile)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://+:" + p_port + "/");
		listener.Start();
		listener.BeginGetContext(OnRequest, new object[] { listener, p_id, p_link, p_imageFile });
		return listener;
	}

	private static void OnRequest(IAsyncResult p_result)
	{
		object[] state = (object[])p_result.AsyncState;
		HttpListener listener = (HttpListener)state[0];
		HttpListenerContext context;
		try
		{
			context = listener.EndGetContext(p_result);
		}
		catch (Exception)
		{
			return;
		}
		listener.BeginGetContext(OnRequest, state);

		HttpListenerRequest request = context.Request;
		Console.WriteLine("Ad server: " + request.HttpMethod + " " + request.Url);
		byte[] body;
		if (request.Url.AbsolutePath == c_fetchPath && request.QueryString["action"] == "get_ad")
		{
			Dictionary<string, string> ad = new Dictionary<string, string>();
			ad["id"] = (string)state[1];
			ad["link"] = (string)state[2];
			ad["image"] = request.Url.GetLeftPart(UriPartial.Authority) + c_imagePath;
			body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(ad));
			context.Response.ContentType = "text/json";
		}
		else if (request.Url.AbsolutePath == c_imagePath)
		{
			body = File.ReadAllBytes((string)state[3]);
		}
		else
		{
			body = new byte[0];
			context.Response.StatusCode = 404;
		}
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}
}
