/*
 * Calls an Android Java plugin through AndroidJavaClass. activateGF is called with the current
 * Unity activity at start and again each time the app resumes. The static Show creates a
 * controller object and calls its show method with that activity. Each call looks the activity up
 * again, and all of this needs an Android player.
 */
using UnityEngine;

public class GFManager : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject a = up.GetStatic<AndroidJavaObject> ("currentActivity");
        AndroidJavaClass cls = new AndroidJavaClass ("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
        cls.CallStatic ("activateGF", a, false, true, true);
    }
	
    void OnApplicationPause(bool pauseStatus)
    {
        // Only the resume transition re-runs activation; entering pause does nothing.
        if(!pauseStatus)
        {
            AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            AndroidJavaObject a = up.GetStatic<AndroidJavaObject> ("currentActivity");
            AndroidJavaClass cls = new AndroidJavaClass ("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
            cls.CallStatic ("activateGF", a, false, true, true);
        }
    }

    public static void Show()
    {
        AndroidJavaObject controller = new AndroidJavaObject ("jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController");
        AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject a = up.GetStatic<AndroidJavaObject> ("currentActivity");
        controller.Call("show", a);
    }
}
