// Stand-in for Prime31's Etcetera Android plug-in (toasts, e-mail composer): each call prints one line.
using System;

public static class EtceteraAndroid
{
	public static void showToast(string text, bool useShortDuration)
	{
		Console.WriteLine("[Toast] " + text);
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Console.WriteLine("[Email] " + subject.Replace('\n', ' '));
	}
}
