using UnityEngine;

/// <summary>
/// The back key's quit: the first press only arms it, and a second press while the quit alarm
/// (2 seconds) is still up quits the application.
/// </summary>
public static class AndroidSystemControl
{
	public static float QuitWaitTime = 2f;
	/// <summary>
	/// Unscaled time of the press that armed the quit, or -1 when it is not armed.
	/// </summary>
	public static float LastPressTime = -1f;

	/// <summary>
	/// Returns true when this press quits; false when it is the first press, and the caller shows
	/// the quit alarm.
	/// </summary>
	public static bool QuitByBackButton()
	{
		if (LastPressTime >= 0f && Time.unscaledTime - LastPressTime <= QuitWaitTime)
		{
			LastPressTime = -1f;
			Application.Quit();
			return true;
		}
		LastPressTime = Time.unscaledTime;
		return false;
	}
}
