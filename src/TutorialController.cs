/*
 * Runs the field tutorial through a single scene-wide instance, which Awake registers and
 * GetInstance hands to callers. Callers start it with StartTutorial and then show each message
 * step with OpenWindow. OpenWindow records the step, shows that step's messages and writes the
 * step to the user save at once. InitStep maps a saved step back to a resume point. FinishTutorial
 * hides the lock, finger and arrow, marks the step finished and grants the present items.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
	/// <summary>
	/// Value FinishTutorial leaves in step once the tutorial is over.
	/// </summary>
	public const int STEP_FINISHED = 999;
	public const int TUTORIAL_PRODUCT_ID = 6;
	public const int TUTORIAL_OMANJYU_NUM = 20;
	public const int TUTORIAL_ITEM_ID = 2;
	public const int TUTORIAL_TICKET_NUM = 3;

	/// <summary>
	/// Saved steps at which the field takes up the tutorial again.
	/// </summary>
	public enum STEP
	{
		/// <summary>
		/// Each value matches one of the resume points InitStep can choose.
		/// </summary>
		TUTORIAL_TSUCHINOKO = TutorialMessageMasterData.STEP_GAME2,
		ITEM_SAKE_RESELECT = TutorialMessageMasterData.STEP_SHOP2,
		ITEM_RESELECT = TutorialMessageMasterData.STEP_ITEM3,
		PICTURE_BOOK = TutorialMessageMasterData.STEP_ITEM4,
		MAP_RETURN = TutorialMessageMasterData.STEP_PICTURE_BOOK3,
		FINISH_TUTORIAL = TutorialMessageMasterData.STEP_MAP2,
	}

	/// <summary>
	/// The field's tutorial windows, by their message step.
	/// </summary>
	public enum WINDOW
	{
		SAKE = TutorialMessageMasterData.STEP_GAME1,
		SAKE_SELECTED = TutorialMessageMasterData.STEP_GAME2,
		BACK_HOME = TutorialMessageMasterData.STEP_GAME3,
		INCREASE = TutorialMessageMasterData.STEP_ITEM1,
		ITEM = TutorialMessageMasterData.STEP_ITEM4,
		DISCOVER = TutorialMessageMasterData.STEP_PICTURE_BOOK1,
		BACK_HOME2 = TutorialMessageMasterData.STEP_MAP1,
		CONGRATULATIONS = TutorialMessageMasterData.STEP_FINISH,
	}
	
	/// <summary>
	/// Set by Awake, so GetInstance returns null before any controller has woken, and the most
	/// recent Awake wins if several exist.
	/// </summary>
	private static TutorialController instance = null;
	
	[SerializeField] private TutorialWindow window;
	[SerializeField] private GameObject locker;
	[SerializeField] private UISprite arrow;
	[SerializeField] private UISprite finger;

	public static readonly Vector3 POSITION_GAME1 = new Vector3(0, -72);
	
	public static readonly Vector3 POSITION_SHOP1 = new Vector3(174, 193);
	public static readonly Vector3 POSITION_SHOP2 = new Vector3(204, 206);
	public static readonly Vector3 POSITION_SHOP3 = new Vector3(-172, -303);
	public static readonly Vector3 POSITION_SHOP4 = new Vector3(220, 212);
	public static readonly Vector3 POSITION_SHOP5 = new Vector3(235, 358);
	public static readonly Vector3 POSITION_SHOP6 = new Vector3(0, -72);
	
	public static readonly Vector3 POSITION_ITEM1 = new Vector3(0, -72);
	public static readonly Vector3 POSITION_ITEM2 = new Vector3(-220, 148);
	
	public static readonly Vector3 POSITION_PICTURE_BOOK1 = new Vector3(0, -72);
	public static readonly Vector3 POSITION_PICTURE_BOOK2 = new Vector3(0, -38);
	
	public static readonly Vector3 POSITION_MAP1 = new Vector3(0, -12);
	
	private bool isRunning;
	private int step;
	
	// Use this for initialization
	void Awake ()
	{
		instance = this;
	}
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public static TutorialController GetInstance()
	{
		return instance;
	}
	
	public void StartTutorial()
	{
		isRunning = true;
	}
	
	public void FinishTutorial()
	{
		SetLock(false);
		SetVisibleFinger(false);
		ResetArrow();
		isRunning = false;
		step = STEP_FINISHED;
		// Runs after the state is reset; PresentItem also persists the user data.
		PresentItem();
	}
	
	public bool IsRunning()
	{
		return isRunning;
	}
	
	public int GetStep()
	{
		return step;
	}
	
	public void SetLock(bool b)
	{
		locker.SetActive(b);
	}
	
	public void SetVisibleArrow(bool b)
	{
		arrow.gameObject.SetActive(b);
	}
	
	public void SetArrowParent(Transform parent)
	{
		// Reparenting keeps the world position and so changes the local one; restoring the old
		// local position keeps the arrow's offset relative to its new parent.
		var pos = arrow.transform.localPosition;
		arrow.transform.parent = parent;
		arrow.transform.localPosition = pos;
	}
	
	public void SetArrowPosition(Vector3 position)
	{
		arrow.transform.localPosition = position;
	}
	
	public void SetArrowRotation(float r)
	{
		arrow.transform.localRotation = Quaternion.Euler(0, 0, r);
	}
	
	public void ResetArrow()
	{
		// Undoes SetArrowParent, SetArrowPosition and SetArrowRotation, leaving the arrow hidden
		// at this controller's origin.
		arrow.transform.parent = transform;
		arrow.transform.localPosition = Vector3.zero;
		arrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
		arrow.gameObject.SetActive(false);
	}
	
	public void SetVisibleFinger(bool b)
	{
		finger.gameObject.SetActive(b);
	}

	public void PresentItem()
	{
		// Overwrites each listed item's count with itemNum rather than adding to it; if two
		// entries share an itemId, the later one wins.
		foreach (var item in DataManager.tutorialPresentMaster.data) {
			var userItemData = UserData.GetItem(item.itemId);
			userItemData.num = item.itemNum;
		}
		
		SaveDataManager.SaveUser(DataManager.userData);
	}
	
	public string GetStartSceneName()
	{
		return "GameScene";
	}
	
	/// <summary>
	/// Checks from the highest threshold down, so the first match picks the resume point. A saved
	/// step at or past STEP_ITEM1 but below STEP_PICTURE_BOOK1 resumes at STEP_SHOP2. Anything
	/// below STEP_GAME3 restarts from 0.
	/// </summary>
	public void InitStep(int step)
	{
		this.step = 0;
		if (step >= TutorialMessageMasterData.STEP_MAP1) {
			this.step = TutorialMessageMasterData.STEP_PICTURE_BOOK3;
		} else if (step >= TutorialMessageMasterData.STEP_PICTURE_BOOK1) {
			this.step = TutorialMessageMasterData.STEP_ITEM4;
		} else if (step >= TutorialMessageMasterData.STEP_ITEM1) {
			this.step = TutorialMessageMasterData.STEP_SHOP2;
		} else if (step >= TutorialMessageMasterData.STEP_GAME3) {
			this.step = TutorialMessageMasterData.STEP_GAME2;
		}
		
		Debug.Log("InitStep(" + step + ") -> " + this.step);
	}
	
	public void SaveStep()
	{
		// Copies the in-memory step into the user data and persists it immediately.
		DataManager.userData.tutorialStep = step;
		SaveDataManager.SaveUser(DataManager.userData);
	}

	public void OpenWindow(int step, TutorialWindow.OnClose callback = null)
	{
		// Assigned before SaveStep so the saved value is the step being opened; the save happens
		// when the window opens, not when it closes.
		this.step = step;
		window.Open(TutorialMessageMaster.GetMessages(step), callback);
		SaveStep();
	}
}
