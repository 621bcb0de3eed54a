// Stand-in for the Prime31 Etcetera plug-in for Android: local notifications recorded with incrementing ids.
using System.Collections.Generic;

public static class EtceteraAndroid
{
	// Notifications scheduled and not cancelled: id -> "secondsFromNow|title|subtitle|tickerText".
	public static readonly SortedDictionary<int, string> Scheduled = new SortedDictionary<int, string>();
	// Every call, e.g. "scheduleNotification 1 25200 ...", "cancelNotification 1".
	public static readonly List<string> Calls = new List<string>();
	static int nextId;

	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
	{
		int id = ++nextId;
		string d = secondsFromNow + "|" + title + "|" + subtitle + "|" + tickerText;
		Scheduled[id] = d;
		Calls.Add("scheduleNotification " + id + " " + d);
		return id;
	}

	public static void cancelNotification(int notificationId)
	{
		Scheduled.Remove(notificationId);
		Calls.Add("cancelNotification " + notificationId);
	}
}
