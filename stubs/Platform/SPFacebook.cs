// Stand-in for the Android plugin's Facebook wrapper (SPFacebook): init, login with the device's Facebook account, Graph /me from the device file; results arrive on a later frame.
using System;
using UnityEngine;

public class SPFacebook : SA_Singleton<SPFacebook> {
	public Action OnInitCompleteAction;
	public Action<FBResult> OnAuthCompleteAction;

	public bool IsInited { get; private set; }
	public bool IsLoggedIn { get; private set; }

	public void Init() {
		Engine.Later(() => {
			IsInited = true;
			if (OnInitCompleteAction != null)
				OnInitCompleteAction();
		});
	}

	public void Login(string scopes = "") {
		LogIn(r => { if (OnAuthCompleteAction != null) OnAuthCompleteAction(r); });
	}

	// Logs in when the device has a Facebook account, then hands the result to done.
	internal void LogIn(Action<FBResult> done) {
		Engine.Later(() => {
			IsLoggedIn = Device.Facebook != null;
			Engine.Print(IsLoggedIn ? "Facebook: logged in as " + Device.Facebook["name"] : "Facebook: no account on this phone, login failed");
			done(IsLoggedIn
				? new FBResult("{\"is_logged_in\":true,\"user_id\":\"" + Device.Facebook["id"] + "\"}")
				: new FBResult("{\"is_logged_in\":false}"));
		});
	}

	public void Logout() {
		if (IsLoggedIn)
			Engine.Print("Facebook: logged out");
		IsLoggedIn = false;
	}

	// "/me..." answers the account's JSON; anything else, or logged out, an empty text.
	public void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback) {
		bool me = IsLoggedIn && query.StartsWith("/me");
		FB.Answer(callback, me ? new FBResult(Device.FacebookJson) : new FBResult(""));
	}
}
