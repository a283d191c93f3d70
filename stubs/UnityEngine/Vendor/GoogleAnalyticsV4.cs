// Stand-in for the Google Analytics for Unity plugin (v4): records and logs every hit.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4
{
	public static readonly List<string> Hits = new List<string>();

	public void StartSession() => Send("session start");

	public void StopSession() => Send("session stop");

	public void LogScreen(AppViewHitBuilder builder) => Send("screen " + builder.screenName);

	public void LogEvent(EventHitBuilder builder) =>
		Send("event " + builder.category + "/" + builder.action + "/" + builder.label + (builder.value.HasValue ? "/" + builder.value : ""));

	/// <summary>
	/// Hits are only kept in Hits and logged; nothing is sent to Google Analytics.
	/// </summary>
	static void Send(string hit)
	{
		Hits.Add(hit);
		Debug.Log("[GA] " + hit);
	}
}

public class EventHitBuilder
{
	internal string category, action, label;
	internal long? value;

	public EventHitBuilder SetEventCategory(string eventCategory) { category = eventCategory; return this; }
	public EventHitBuilder SetEventAction(string eventAction) { action = eventAction; return this; }
	public EventHitBuilder SetEventLabel(string eventLabel) { label = eventLabel; return this; }
	public EventHitBuilder SetEventValue(long eventValue) { value = eventValue; return this; }
}

public class AppViewHitBuilder
{
	internal string screenName;

	public AppViewHitBuilder SetScreenName(string name) { screenName = name; return this; }
}
