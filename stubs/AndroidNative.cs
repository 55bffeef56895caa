// Stand-in for the Android native dialog plugin: AndroidDialog.Create opens a YES/NO dialog that
// the player answers (the host's `tap YES` / `tap NO`); AndroidMessage.Create opens a message
// closed with its OK button. Open dialogs are listed for the host's `show`.
using System;
using System.Collections.Generic;

public enum AndroidDialogResult { YES, NO, CLOSED }

public class AndroidDialog {
	public static readonly List<AndroidDialog> open = new List<AndroidDialog>();
	public string title, message, yes, no;
	public event Action<AndroidDialogResult> ActionComplete;

	public static AndroidDialog Create(string title, string message, string yes, string no) {
		AndroidDialog d = new AndroidDialog { title = title, message = message, yes = yes, no = no };
		open.Add(d);
		return d;
	}

	/// <summary>The player presses a button; the dialog closes and reports it.</summary>
	public void Answer(AndroidDialogResult result) {
		open.Remove(this);
		if(ActionComplete != null) ActionComplete(result);
	}
}

public class AndroidMessage {
	public static readonly List<AndroidMessage> open = new List<AndroidMessage>();
	public string title, message, ok;
	public event Action ActionComplete;

	public static AndroidMessage Create(string title, string message) { return Create(title, message, "OK"); }
	public static AndroidMessage Create(string title, string message, string ok) {
		AndroidMessage m = new AndroidMessage { title = title, message = message, ok = ok };
		open.Add(m);
		return m;
	}

	public void Close() {
		open.Remove(this);
		if(ActionComplete != null) ActionComplete();
	}
}
