using UnityEngine;

/// <summary>
/// Enquiry panel of the settings; SettingScene only shows and hides it (the enquiry button opens
/// the enquiry URL).
/// </summary>
public class SettingEnquiry : MonoBehaviour {
}
