// Stand-in for the Facebook SDK (FB, FBResult, namespace Facebook): the device's Facebook account logs in; the Graph /me, feed posts and app requests are answered from the device file on a later frame.
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

namespace Facebook {
	public enum HttpMethod { GET }

	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult {
	public FBResult(string text) {
		Text = text;
	}

	public string Text { get; private set; }
}

public static class FB {
	static int posts;

	public static bool IsLoggedIn { get { return SPFacebook.instance.IsLoggedIn; } }

	public static void Login(string scope = "", Facebook.FacebookDelegate callback = null) {
		// The scope is ignored and no login dialog is shown, unlike the Facebook SDK; the login
		// succeeds only when the device file has a Facebook account.
		SPFacebook.instance.LogIn(r => { if (callback != null) callback(r); });
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "",
		string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null,
		Facebook.FacebookDelegate callback = null) {
		List<string> parts = new List<string>();
		foreach (string s in new[] { linkName, linkCaption, linkDescription, link, picture })
			if (!string.IsNullOrEmpty(s))
				parts.Add(s);
		Engine.Print("Facebook: post" + (string.IsNullOrEmpty(toId) ? "" : " to " + toId) + ": " + string.Join(" | ", parts));
		string id = (IsLoggedIn ? Device.Facebook["id"] : "0") + "_" + (++posts);
		Answer(callback, new FBResult(Json.Serialize(new Dictionary<string, object> { { "id", id } })));
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null,
		string data = "", string title = "", Facebook.FacebookDelegate callback = null) {
		Engine.Print("Facebook: request " + title + ": " + message);
		if (!IsLoggedIn) {
			Answer(callback, new FBResult(""));
			return;
		}
		// No friend picker is shown, unlike the Facebook request dialog: the request goes to every
		// friend listed in the device file, and to, filters, excludeIds and maxRecipients are
		// ignored.
		List<object> ids = new List<object>();
		Dictionary<string, object> friends = Device.Facebook.ContainsKey("friends") ? Device.Facebook["friends"] as Dictionary<string, object> : null;
		if (friends != null && friends["data"] is List<object> list)
			foreach (object f in list)
				ids.Add(((Dictionary<string, object>)f)["id"]);
		Answer(callback, new FBResult(Json.Serialize(new Dictionary<string, object> { { "request", (++posts).ToString() }, { "to", ids } })));
	}

	// Logs out and restarts the post and request ids (tests call it between tests).
	public static void Reset() {
		posts = 0;
		SPFacebook.Reset();
	}

	internal static void Answer(Facebook.FacebookDelegate callback, FBResult result) {
		if (callback != null)
			Engine.Later(() => callback(result));
	}
}
