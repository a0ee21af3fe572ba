// Stand-in for the Lumos feedback service, which is not rebuilt: ShowDialog logs that the
// feedback dialog opened and records it.
using UnityEngine;

public static class LumosFeedback
{
	/// <summary>How often the dialog was opened.</summary>
	public static int DialogsShown { get; private set; }

	public static void ShowDialog()
	{
		DialogsShown++;
		Debug.Log("Lumos: the feedback dialog opened");
	}
}
