using UnityEngine;

// SKELETON: to be made to work (field issue; share buttons: picture book issue)
public class GameTsuchinokoWindow : MonoBehaviour {
	public void Setup(TsuchinokoMasterData data) {}
}
