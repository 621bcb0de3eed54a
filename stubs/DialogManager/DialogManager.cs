// Stand-in for the native dialog plug-in (DialogManager): a dialog stays open until the host calls DialogManager.Answer.
using System;
using System.Collections.Generic;

public class DialogManager
{
	public class Dialog
	{
		public string Kind;      // "submit" or "select"
		public string Title;
		public string Message;
		public Action<bool> Callback;
		public override string ToString() { return Kind + " \"" + Title + "\": " + Message; }
	}

	static DialogManager instance;
	public static DialogManager Instance { get { if (instance == null) instance = new DialogManager(); return instance; } }

	// The dialog on screen (null when none) and every dialog shown, oldest first.
	public static Dialog Open { get; internal set; }
	public static readonly List<Dialog> Shown = new List<Dialog>();

	public void SetLabel(string decide, string cancel, string close) { }

	public void ShowSubmitDialog(string title, string message, Action<bool> callback) { Show("submit", title, message, callback); }
	public void ShowSelectDialog(string title, string message, Action<bool> callback) { Show("select", title, message, callback); }

	void Show(string kind, string title, string message, Action<bool> callback)
	{
		Open = new Dialog { Kind = kind, Title = title, Message = message, Callback = callback };
		Shown.Add(Open);
	}

	// Closes the open dialog; its callback gets the answer on the frame loop before the next frame, as the plug-in's message
	// comes on the main thread. False when no dialog is open.
	public static bool Answer(bool yes)
	{
		Dialog d = Open;
		if (d == null) return false;
		Open = null;
		if (d.Callback != null) UnityEngine.Engine.Post(() => { try { d.Callback(yes); } catch (Exception e) { UnityEngine.Engine.Report(e); } });
		return true;
	}
}
