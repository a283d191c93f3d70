// Stand-in for the OneSignal Unity SDK 2.x: initialisation and push notifications delivered by the host.
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
	public enum LOG_LEVEL { NONE, INFO, VERBOSE }

	public enum OSInFocusDisplayOption { Notification }

	public delegate void NotificationReceived(OSNotification notification);

	static LOG_LEVEL logLevel = LOG_LEVEL.NONE;
	static UnityBuilder initialised;

	/// <summary>
	/// visualLevel is ignored here, so no level shows alerts.
	/// </summary>
	public static void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel) => OneSignal.logLevel = logLevel;

	/// <summary>
	/// googleProjectNumber is ignored here.
	/// </summary>
	public static UnityBuilder StartInit(string appID, string googleProjectNumber = null) => new UnityBuilder { appID = appID };

	/// <summary>A push arrives on the device; the app's handler gets it once OneSignal is initialised.</summary>
	public static void DeliverNotification(OSNotification notification)
	{
		if (logLevel >= LOG_LEVEL.INFO) Debug.Log("OneSignal: notification " + notification.payload?.notificationID + " received");
		if (initialised != null && initialised.received != null) initialised.received(notification);
	}

	public class UnityBuilder
	{
		internal string appID;
		internal NotificationReceived received;

		public UnityBuilder HandleNotificationReceived(NotificationReceived handler) { received = handler; return this; }
		/// <summary>
		/// The display option is ignored here.
		/// </summary>
		public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption option) { return this; }

		public void EndInit()
		{
			initialised = this;
			if (logLevel >= LOG_LEVEL.INFO) Debug.Log("OneSignal: initialised " + appID);
		}
	}
}

public class OSNotification
{
	public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
	public string notificationID, title, body;
	public Dictionary<string, object> additionalData;
}
