// Stand-in for the Flurry Analytics Android plug-in: each event prints one line instead of being sent.
using System;
using System.Collections.Generic;
using System.Linq;

public static class FlurryAndroid
{
	public static void logEvent(string eventName)
	{
		Console.WriteLine("[Flurry] " + eventName);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		string args = string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value));
		Console.WriteLine("[Flurry] " + eventName + " {" + args + "}");
	}
}
