/*
 * Keeps one persistent analytics object across scenes and passes screen views, events and timings
 * to the Android Google Analytics plugin. The first instance starts tracking in Awake and survives
 * scene loads; each later copy destroys its own GameObject. After each scene load it reports a
 * screen view chosen by build index, and the click helpers fix the category and the On Click
 * action.
 */
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Analytics manager for Android only
/// </summary>
public class AnalyticsManager : MonoBehaviour {

	public static  AnalyticsManager Instance;

	void Awake()
	{
		if(Instance != null)
		{
			Destroy (this.gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad (this.gameObject);
		AndroidGoogleAnalytics.Instance.StartTracking ();
	}

	void OnLevelWasLoaded()
	{
		// Build indices 1 and 3 report Main Menu, and 2 and 4 report Gameplay; any other index
		// sends no view.
		switch(SceneManager.GetActiveScene().buildIndex)
		{
		case 1:
		case 3:
			SendView ("Main Menu");
			break;

		case 2:
		case 4:
			SendView ("Gameplay");
			break;
		}
	}

	public void OnClickMainMenuAnalytic(string label)
	{
		AndroidGoogleAnalytics.Instance.SendEvent ("Main Menu", "On Click", label);
	}

	public void OnClickGameplayAnalytics(string label)
	{
		AndroidGoogleAnalytics.Instance.SendEvent ("Gameplay", "On Click", label);
	}

	public void SendView(string Screen)
	{
		AndroidGoogleAnalytics.Instance.SendView (Screen);
	}

	public void SendEvent(string category, string action, string label)
	{
		AndroidGoogleAnalytics.Instance.SendEvent (category, action, label);
	}

	public void SendEvent(string category, string action, string label, long value)
	{
		AndroidGoogleAnalytics.Instance.SendEvent (category, action, label, value);
	}

	public void SendTiming(string category, long time, string name, string label)
	{
		AndroidGoogleAnalytics.Instance.SendTiming (category, time, name, label);
	}
}
