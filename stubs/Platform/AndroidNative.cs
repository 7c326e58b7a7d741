// Stand-in for the Android plugin's phone services: store page, local notifications, interstitial ads and the share sheet; they print what the phone would show.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AndroidNativeUtility {
	public static void OpenAppRatingPage(string url) { Engine.Print("open: " + url); }

	public static void HidePreloader() { }
}

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager> {
	readonly List<string> scheduled = new List<string>();

	public void CancelAllLocalNotifications() {
		Engine.Print("notifications: " + scheduled.Count + " cancelled");
		scheduled.Clear();
	}

	public int ScheduleLocalNotification(string title, string message, int seconds) {
		scheduled.Add(title + ": " + message);
		Engine.Print("notification in " + seconds + " s: " + title + ": " + message);
		return scheduled.Count;
	}
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController> {
	public event Action OnInterstitialLoaded;
	public event Action OnInterstitialFailedLoading;

	public bool IsInited { get; private set; }

	/// <summary>
	/// The unit id is ignored and no ad is loaded, unlike AdMob, which can fail to fill; here
	/// LoadInterstitialAd always reports loaded and never failed.
	/// </summary>
	public void Init(string unitId) { IsInited = true; }

	public void LoadInterstitialAd() { Engine.Later(() => OnInterstitialLoaded?.Invoke()); }

	public void ShowInterstitialAd() { Engine.Print("ad: interstitial shown"); }
}

public static class AndroidSocialGate {
	public static void StartShareIntent(string caption, string message, string subject = "") {
		Engine.Print("share: " + caption + ": " + message + (string.IsNullOrEmpty(subject) ? "" : " (" + subject + ")"));
	}
}
