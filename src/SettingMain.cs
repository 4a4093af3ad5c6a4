using UnityEngine;

// SKELETON: to be made to work (settings issue)
public class SettingMain : MonoBehaviour {
}
