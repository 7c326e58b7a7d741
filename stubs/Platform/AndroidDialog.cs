// Stand-in for the Android plugin's native pop-ups (AndroidDialog, AndroidRateUsPopUp, AndroidMessage): print the pop-up, then wait for the host's AndroidDialog.Answer.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidDialogResult { YES, NO, RATED, REMIND, DECLINED, CLOSED }

public class AndroidDialog {
	static readonly List<AndroidDialog> open = new List<AndroidDialog>();

	public event Action<AndroidDialogResult> OnComplete;

	string[] answers;   // the answer words this pop-up takes; none = any word closes it

	protected void Show(string title, string message, string buttons, params string[] answers) {
		this.answers = answers;
		open.Add(this);
		Engine.Print("dialog: " + title + ": " + message + " (answer " + buttons + ")");
	}

	protected virtual void Answered(AndroidDialogResult result) { }

	public static AndroidDialog Create(string title, string message, string yes = "Yes", string no = "No") {
		AndroidDialog d = new AndroidDialog();
		d.Show(title, message, "yes = " + yes + ", no = " + no, "yes", "no");
		return d;
	}

	// The person's answer to the pop-up opened last; false when none is open.
	public static bool Answer(string result) {
		if (open.Count == 0)
			return false;
		AndroidDialog d = open[open.Count - 1];
		string word = (result ?? "").Trim().ToLowerInvariant();
		if (d.answers.Length > 0 && Array.IndexOf(d.answers, word) < 0) {
			Engine.Print("dialog: answer " + string.Join(" or ", d.answers));
			return true;
		}
		open.Remove(d);
		AndroidDialogResult r = d.answers.Length == 0 ? AndroidDialogResult.CLOSED : Enum.Parse<AndroidDialogResult>(word.ToUpperInvariant());
		d.Answered(r);
		Engine.Later(() => d.OnComplete?.Invoke(r));
		return true;
	}

	public static void Reset() { open.Clear(); }
}

public class AndroidRateUsPopUp : AndroidDialog {
	string url;

	public static AndroidRateUsPopUp Create(string title, string message, string url, string rate = "Rate", string remind = "Later", string declined = "No, thanks") {
		AndroidRateUsPopUp p = new AndroidRateUsPopUp { url = url };
		p.Show(title, message, "rated = " + rate + ", remind = " + remind + ", declined = " + declined, "rated", "remind", "declined");
		return p;
	}

	protected override void Answered(AndroidDialogResult result) {
		if (result == AndroidDialogResult.RATED)
			AndroidNativeUtility.OpenAppRatingPage(url);
	}
}

public class AndroidMessage : AndroidDialog {
	public static AndroidMessage Create(string title, string message, string ok = "Ok") {
		AndroidMessage m = new AndroidMessage();
		// Passes no answer words, so Answer takes any reply to this message and reports CLOSED.
		m.Show(title, message, "ok = " + ok);
		return m;
	}
}
