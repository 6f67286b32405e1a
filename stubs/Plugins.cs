// Stand-ins for two small native plug-ins: Flurry analytics (FlurryManagerOpen, in the Prime31
// family of plug-ins), which prints each event, and the native dialog plug-in (DialogManager),
// which prints the dialog and answers as its submit button.
using System;
using UnityEngine;

public static class FlurryManagerOpen
{
	public static void logEvent(string eventName) { Debug.Log("Flurry: " + eventName); }
}

public class DialogManager
{
	static readonly DialogManager instance = new DialogManager();
	string submitLabel = "Ok";

	public static DialogManager Instance { get { return instance; } }

	public void SetLabel(string decide, string cancel, string close) { submitLabel = decide; }

	public void ShowSubmitDialog(string message, Action<bool> callback)
	{
		Debug.Log("Dialog: " + message + " [" + submitLabel + "]");
		callback(true);
	}
}

namespace Prime31
{
	/// <summary>
	/// Only named in a using of src/; nothing of it is called.
	/// </summary>
	public class Prime31Placeholder { }
}
