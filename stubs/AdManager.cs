// Stand-in for the ad service. No ad network is here: every ad asked for finishes at once, not shown.
using System;

public enum AdType
{
	Offer,
}

public static class AdManager
{
	/// <summary>
	/// The last ad asked for, as "type zone", for the host to read.
	/// </summary>
	public static string LastRequest { get; private set; }

	public static void ShowAd(string zoneId, AdType type, Action<bool> onFinished)
	{
		LastRequest = type + " " + zoneId;
		onFinished(false);
	}
}
