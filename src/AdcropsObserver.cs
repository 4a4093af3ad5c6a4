using UnityEngine;

public class AdcropsObserver : MonoBehaviour {
	public static bool isPending = false;

	// Use this for initialization
	void Start () {
		Debug.Log ("AdcropsObserver.Start()");

		//전면광고가 로드완료되어지만 광고 시간 텀때문에 출력취소가 되었다.
		//그래서 다시 시도해보기위한 변수
		Debug.Log ("isPending : "+isPending);
	}

	public static void Show() {

		//플러그인 임을 명시
		using ( AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			// Calls the static Java method adcrops on the current activity's class; the using
			// blocks release both Java references.
			using ( AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {

				//adcrops 함수 호출
				jo.CallStatic("adcrops");	
			}
		}
	}
}
