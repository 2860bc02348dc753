// Stand-in for the Flurry analytics client: each call is one line on standard output.
using System;
using System.Collections.Generic;

/// <summary>
/// No call reaches Flurry's service, as the real client's do; activity arguments are ignored.
/// </summary>
public class FlurryClient
{
	private static readonly FlurryClient s_instance = new FlurryClient();

	public static FlurryClient Instance
	{
		get { return s_instance; }
	}

	public void OnStartActivity(Android.App.Activity p_activity)
	{
		Console.WriteLine("Flurry: session started");
	}

	public void OnStopActivity(Android.App.Activity p_activity)
	{
		Console.WriteLine("Flurry: session ended");
	}

	public void LogEvent(string p_name)
	{
		Console.WriteLine("Flurry: " + p_name);
	}

	public void LogEvent(string p_name, Dictionary<string, object> p_parameters)
	{
		string line = "Flurry: " + p_name;
		foreach (KeyValuePair<string, object> parameter in p_parameters)
		{
			line += " " + parameter.Key + "=" + parameter.Value;
		}
		Console.WriteLine(line);
	}
}
