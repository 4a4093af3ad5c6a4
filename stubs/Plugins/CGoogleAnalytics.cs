// Stand-in for the Google Analytics plug-in (CGoogleAnalytics): sends nothing, prints each screen
// and event the game tracks.
using UnityEngine;

public class CGoogleAnalytics : MonoBehaviour
{
	// The game reaches the tracker through this member; the stand-in is its own tracker.
	public CGoogleAnalytics analytics
	{
		get { return this; }
	}

	public void TrackScreenview(string screenName)
	{
		Debug.Log("[Analytics] screen " + screenName);
	}

	public void TrackEvent(string category, string label, string action, long value = 0)
	{
		Debug.Log("[Analytics] event " + category + " " + action + " label=" + label + " value=" + value);
	}
}
