// Stand-in for the Android plugin's Google Play games: sign-in with the device's account, achievements and leaderboards kept in memory; results arrive on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState { STATE_CONNECTED, STATE_DISCONNECTED, STATE_CONNECTING }

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection> {
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	GPConnectionState current = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState state { get { return instance.current; } }

	// Succeeds when the device has a Google Play account.
	public void connect() {
		current = GPConnectionState.STATE_CONNECTING;
		Engine.Later(() => {
			bool ok = Device.GooglePlayId != null;
			current = ok ? GPConnectionState.STATE_CONNECTED : GPConnectionState.STATE_DISCONNECTED;
			Engine.Print(ok ? "Google Play: signed in as " + Device.GooglePlayId : "Google Play: no account on this phone, sign-in failed");
			ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult(ok));
		});
	}
}

public class GooglePlayConnectionResult {
	public GooglePlayConnectionResult(bool success) { IsSuccess = success; }

	public bool IsSuccess { get; private set; }
}

public class GooglePlayResult {
	public bool isSuccess;
	public string message;

	public GooglePlayResult(bool success, string message) {
		isSuccess = success;
		this.message = message;
	}
}

public class GP_GamesResult : GooglePlayResult {
	public GP_GamesResult(bool success, string message) : base(success, message) { }
}

public class GooglePlayerTemplate {
	public string playerId;
}

public class GPLeaderBoard {
}

// Achievements, scores and leaderboards need a signed-in player; without one they are dropped or fail.
public class GooglePlayManager : SA_Singleton<GooglePlayManager> {
	public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;
	public static event Action<GP_GamesResult> ActionSoreSubmited;

	readonly List<string> achievements = new List<string>();
	readonly Dictionary<string, long> best = new Dictionary<string, long>();

	public GooglePlayerTemplate player {
		get { return GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED ? new GooglePlayerTemplate { playerId = Device.GooglePlayId } : null; }
	}

	public void UnlockAchievementById(string id) {
		if (player == null || achievements.Contains(id))
			return;
		achievements.Add(id);
		Engine.Print("Google Play: achievement unlocked: " + id);
	}

	public void ShowAchievementsUI() {
		// Lists only the achievements unlocked since the last reset, with no locked ones or
		// progress, unlike the Google Play achievements screen.
		Engine.Print("Google Play achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements)));
	}

	public void loadLeaderBoards() {
		bool ok = player != null;
		Engine.Later(() => ActionLeaderboardsLoaded?.Invoke(new GooglePlayResult(ok, ok ? "Leader boards loaded." : "Not signed in.")));
	}

	public GPLeaderBoard GetLeaderBoard(string id) {
		return best.ContainsKey(id) ? new GPLeaderBoard() : null;
	}

	public void showLeaderBoardById(string id) {
		long score;
		// Shows only this device's own best score, with no other players, unlike the Google Play
		// leaderboard screen.
		Engine.Print("Google Play leaderboard " + id + ": " + (best.TryGetValue(id, out score) ? Device.GooglePlayId + " " + score : "no scores"));
	}

	public void submitScoreById(string id, long score) {
		bool ok = player != null;
		if (ok && (!best.ContainsKey(id) || score > best[id]))
			best[id] = score;
		Engine.Later(() => ActionSoreSubmited?.Invoke(new GP_GamesResult(ok, ok ? "Score submitted." : "Not signed in.")));
	}
}
