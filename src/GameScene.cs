using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// GameScene.
/// </summary>
public class GameScene : AdjustTimeScene
{
	/// <summary>Time.</summary>
	private const float INTERVAL = 60f;
	
	/// <summary>Time.</summary>
	private const float TSUCHINOKO_SPAN = 60f;
	
	/// <summary>Time.</summary>
	private const float MIN_SOUND_INTERVAL = 10f;
	
	/// <summary>Time.</summary>
	private const float MAX_SOUND_INTERVAL = 60f;

	/// <summary>Tsuchinoko object.</summary>
	public GameObject tsuchinokoPrefab;

	/// <summary>Field object.</summary>
	public GameObject field;

	/// <summary>InPosition object.</summary>
	public GameObject inPosition;
	
	/// <summary>PotPosition object.</summary>
	public GameObject potPosition;

    /// <summary>ShakePosition object.</summary>
    public GameObject shakePosition;

	/// <summary>OutPosition object.</summary>
	public GameObject outPosition;

	/// <summary>SakeCounter object.</summary>
	[SerializeField]
	private GameItemCounter sakeCounter = null;
	
	/// <summary>FueCounter object.</summary>
	[SerializeField]
	private GameItemCounter fueCounter = null;

	/// <summary>Map button.</summary>
	[SerializeField]
	private UIButton mapButton = null;

	/// <summary>Shop button.</summary>
	[SerializeField]
	private UIButton shopButton = null;
	
	/// <summary>Item button.</summary>
	[SerializeField]
	private UIButton itemButton = null;

	/// <summary>PictureBook button.</summary>
	[SerializeField]
    private	UIButton pictureBookButton = null;

	/// <summary>Antenna.</summary>
	[SerializeField]
	private UISprite antenna = null;

	/// <summary>TsuchinokoWindow object.</summary>
	[SerializeField]
	private GameTsuchinokoWindow tsuchinokoWindow = null;

    /// <summary>Front objects.</summary>
	[SerializeField]
    private GameObject frontObjects = null;

	/// <summary>TopButtons object.</summary>
    [SerializeField]
    private TopButtons topButtons = null;

	/// <summary>Place objects.</summary>
	[SerializeField]
    private GameObject placeObjects = null;

	/// <summary>Gps message.</summary>
	[SerializeField]
	private GameObject gpsMessage = null;

	/// <summary>Place name.</summary>
	[SerializeField]
	private UI2DSprite placeName = null;

	/// <summary>UpRateIcon object.</summary>
	[SerializeField]
	private UISprite upRateIcon = null;

	/// <summary>BottomObjects object.</summary>
    [SerializeField]
    private GameObject bottomObjects = null;

	/// <summary>NewsIcon object.</summary>
    [SerializeField]
    private UISprite newsIcon = null;

	/// <summary>NewIcon object.</summary>
    [SerializeField]
    private UISprite newIcon = null;

	/// <summary>List of Tsuchinoko.</summary>
	private List<FieldTsuchinoko> list = new List<FieldTsuchinoko>();
	
	/// <summary>Flag of start.</summary>
	private bool isStart = false;

	/// <summary>Flag of pause.</summary>
	private bool isPause = false;

	/// <summary>Flag of fade.</summary>
	private bool isFade = false;

	/// <summary>Flag of Gps.</summary>
    private bool isGetGps = false;

	/// <summary>PrefectureInfo object.</summary>
	private PrefectureInfo pinfo = null;
	
	/// <summary>PotBgController object.</summary>
	private PotBgController potBgController = null;

	/// <summary>TsuchinokoInfos.</summary>
	private TsuchinokoInfo[] infos;

	/// <summary>Total number of Tsuchinoko.</summary>
	private int total = 0;

	/// <summary>Number of Local Tsuchinoko to be generated in this hour.</summary>
	private int tsuchinokoLimit = 0;

	/// <summary>Spawn interval Tsuchinoko</summary>
	private float tsuchinokoSpan = TSUCHINOKO_SPAN;

	/// <summary>Maximum Number of Tsuchinoko.</summary>
	private int tsuchinokoMax = 0;
	
	/// <summary>Possibility of Local Tsuchinoko.</summary>
	private float totalRate = 0f;

	/// <summary>Possibility of Fairy.</summary>
	[NonSerialized]
	public int omanjyuLeafNum = 0;

	/// <summary>Item limit to fairy.</summary>
	[NonSerialized]
	public int ticketLeafNum  = 0;
	
	/// <summary>Fever.</summary>
	[NonSerialized]
	public bool isFever = false;
	
	/// <summary>FeverEffect object.</summary>
	private FeverEffect feverEffect = null;
	
	/// <summary>Previous Spawn interval Tsuchinoko</summary>
	private float prevTsuchinokoSpan;
	
	/// <summary>Previous Maximum Number of Tsuchinoko.</summary>
	private int prevTsuchinokoMax;
	
	/// <summary>FeverStart.</summary>
	private bool isFeverStart = false;
	
	/// <summary>End time of Fever.</summary>
	private DateTime feverEndTime;
	
	/// <summary>Flag of the remains of FEVER tsuchinoko.</summary>
	private bool existsFeverTsuchinoko = false;
	
	/// <summary>Start time of FEVER effect.</summary>
	private DateTime feverEffectStartTime;
	
	/// <summary>ProbabilityMasterData object.</summary>
	private ProbabilityMasterData probabilityMaster = null;

	/// <summary>Standard Tsuchinoko.</summary>
	private TsuchinokoMasterData normalTsuchinoko = null;

	/// <summary>White Tsuchinoko.</summary>
	private TsuchinokoMasterData color1Tsuchinoko = null;

	/// <summary>Pink Tsuchinoko.</summary>
	private TsuchinokoMasterData color2Tsuchinoko = null;

	/// <summary>Local Tsuchinoko.</summary>
	private TsuchinokoMasterData localTsuchinoko = null;
	
	/// <summary>Regional Tsuchinoko.</summary>
	private TsuchinokoMasterData superTsuchinoko = null;

	/// <summary>Rare Tsuchinoko.</summary>
	private TsuchinokoMasterData ultraTsuchinoko = null;

	/// <summary>FEVER Tsuchinoko.</summary>
	private TsuchinokoMasterData feverTsuchinoko = null;

	/// <summary>Flag of potin.</summary>
	private bool potin = false;

	/// <summary>Flag of max up.</summary>
	[NonSerialized]
	public bool isMaxUp;

	/// <summary>sakeMaster object.</summary>
	private ItemMasterData sakeMaster = null;
	
	/// <summary>fueMaster object.</summary>
	private ItemMasterData fueMaster = null;

	/// <summary>Flag of starting item.</summary>
	private bool isStartItem = false;

	/// <summary>NextSoundTime.</summary>
	private float nextSoundTime = 0f;
	
	/// <summary>TutorialTsuchinokoCount.</summary>
	private int tutorialTsuchinokoCount = 0;
	
	/// <summary>Queue of tsuchinoko dialog.</summary>
	private Queue<int> dialogQueue = new Queue<int>();
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	public override void SceneInit()
	{
		// Base setup runs first because isTutorial, tc and gm are read straight after it.
		base.SceneInit();
		
		// Tutorial - Lock buttons
		if (isTutorial)
		{
			// Tutorial steps turn single buttons back on one at a time from the tutorial window
			// callbacks.
			SetEnabledButtons(false);
		}

		// Flag reset
		isStart = false;
		isPause = false;
		isFade = false;
        isGetGps = false;
        // Cleared here so the news tween and sound in Update can fire once again in this scene.
        gm.hasTsuchinokoNews = false;

		// Get PrefectureInfo
		pinfo = GetCurrentPrefectureInfo();

		// Pot
		potBgController = PotBgController.GetInstance();
		potBgController.SetActive(true);
		potBgController.SetBg(pinfo.id); // 開始時にbg取得
		// The pot must be set up before any creature is added, because Remove shakes it and
		// FieldTsuchinoko objects may touch it.
		potBgController.pot.Setup(true, 500);

		// Place name
		SetPlaceName();
		
		// Tsuchinoko
		total = 0;
		// The list may still hold objects from an earlier init, so it is cleared before the
		// counters and limits are reset.
		RemoveAll();
		existsFeverTsuchinoko = false;
		tsuchinokoSpan = TSUCHINOKO_SPAN;
		// tsuchinokoLimit is the base cap; tsuchinokoMax starts equal to it and is raised only by
		// a sake item or by fever.
		tsuchinokoLimit = StringUtil.ToInt(ConstantsMaster.GetValue("TSUTINOKO_MAX"));
		tsuchinokoMax = tsuchinokoLimit;
		// InitTsuchinoko must run before SetRate, because SetRate reads superTsuchinoko and
		// ultraTsuchinoko to choose the probability row.
		InitTsuchinoko();

		// Update rate
		SetRate();

		// Local prefectures in Gps
		antenna.gameObject.SetActive(pinfo.id == DataManager.userData.gpsPrefectureId);

		// Item
		sakeCounter.gameObject.SetActive(false);
		fueCounter.gameObject.SetActive(false);

        // Hide possibility of new tsuchinoko
		newsIcon.gameObject.SetActive(false);
        // The news icon starts hidden and only StartMapButtonTween shows it; the new icon follows
        // saved capture data.
        newIcon.gameObject.SetActive(UserData.ExistsNewTsuchinokoCaptureInfo());

		// Sound
		InitSound();

		// Fade
		FadeIn();

		// Show gps message
		gpsMessage.SetActive(true);

		// The lookup runs as a coroutine and writes gm.gpsPrefectureId; UpdateGps polls that value
		// every frame until it is non-zero.
		StartCoroutine(gm.GetGpsPrefectureId());
	}
	
	/// <summary>
	/// Raises the scene start event.
	/// </summary>
	public override void SceneStart()
	{
		// When a fade is running, isStart stays false until the fade or door callback sets it, so
		// Update does nothing before Load has run.
		base.SceneStart();

		// Flag start after fade
		isStart = !isFade;
	}

	/// <summary>
	/// Destroy this instance.
	/// </summary>
	public override void SceneDestroy()
	{
		base.SceneDestroy();

		// pinfo is read here, so SceneInit must have run before the scene is destroyed.
		Debug.Log("SceneDestroy() lastVisitTime : " + pinfo.lastVisitTime.ToString("yyyy/MM/dd HH:mm:ss"));
		Debug.Log("now : " + gm.timeManager.nowDateTime.ToString("yyyy/MM/dd HH:mm:ss"));

		// Save
		Save();

		// Destroy SakeEffect
		SakeEffect sake = GetComponent<SakeEffect>();
		if (sake != null)
		{
			sake.DestroyEffect();
		}

		// Destroy FueEffect
		FueEffect fue = GetComponent<FueEffect>();
		if (fue != null)
		{
			fue.DestroyEffect();
		}

		// Destroy KingEffect
		KingEffect king = GetComponent<KingEffect>();
		if (king != null)
		{
			king.DestroyEffect();
		}

		// Destroy FeverEffect
		FeverEffect feverEffect = GetComponent<FeverEffect>();
		if (feverEffect != null)
		{
			feverEffect.DestroyEffect();
		}
		
		// Hide pot
		PotBgController.GetInstance().SetActive(false);
		
		// Destroy game object
		Destroy(gameObject);
	}

	/// <summary>
	/// Raises the application pause event.
	/// </summary>
	/// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
	private void OnApplicationPause(bool pauseStatus)
	{
		// Before start, Load has not run yet, so saving would write an empty creature list over
		// the stored one.
		if (!isStart)
		{
			return;
		}
		if (pauseStatus)
		{
			// Going to the background saves at once, because the app may be killed without
			// SceneDestroy ever running.
			Save();
		}
		else
		{
			if (!isTutorial)
			{
				// On resume the catch-up runs once on the next Update through UpdateOnce, so the
				// time manager has a chance to refresh first.
				UpdateOnce += ResumeTsuchinoko;
			}
		}
	}

	/// <summary>
	/// Load this instance.
	/// </summary>
	private void Load()
	{
		// Tutorial runs never load saved creatures; only step 0 gets the single fixed one.
		if (isTutorial)
		{
			// Need tsuchinoko in Step 0 only
			if (tc.GetStep() == 0)
			{
				TutorialTsuchinoko();
			}
		}
		else
		{
			// First time
			if (pinfo.lastVisitTime == DateTime.MinValue)
			{
				pinfo.lastVisitTime = gm.timeManager.nowDateTime;
				DefaultTsuchinoko();
			}
			else
			{
				Debug.Log("LoadTsuchinoko()");
				LoadTsuchinoko();
			}
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update()
	{
		// The order below matters: time must be known, the scene started, no exit dialog open, and
		// the game not paused, before anything spawns.
		base.Update();
		
		// Wait until it finishes get time
		if (!gm.timeManager.isGetDateTime)
		{
			return;
		}
		
		if (!isStart)
		{
			return;
		}
		
		// Forbid operation while exit dialog is opening
		if (isOpenExitDialog)
		{
			return;
		}
		
		// Escape is the Android back key; the game saves before exiting, because ExitApp may not
		// return.
		if (Input.GetKey(KeyCode.Escape) && !isOpenExitDialog)
		{
			Save();
			ExitApp();
			return;
		}

		// Pause
		if (isPause)
		{
			return;
		}

		PlaySound();
		UpdateGps();
		
		// Tutorial - Append when come back from PictureBook in Step 10 only
		if (isTutorial) {
			// In tutorial step 10, creatures spawn only after coming back from another scene,
			// never on the first entry from the title.
			if (tc.GetStep() == TutorialMessageMasterData.STEP_ITEM4 && SceneController.GetInstance().GetPrevSceneName() != "TitleScene")
			{
				AddForElapsed();
			}
			// Tutorial frames stop here, so items, fever and the daily rate change never run
			// during the tutorial.
			return;
		}
	
		// Items are checked before AddForElapsed, so a sake or fue that has just run out no longer
		// changes the span or cap for this frame's spawns.
		UpdateItem();

		// Append
		AddForElapsed();
		
		UpdateFever();

		// Update possibility changes after 0:00
		if (gm.UpdateHighProbabilityMap())
		{
			SetRate();
		}
		
		// Update possibility of new tsuchinoko
		if (!gm.hasTsuchinokoNews && gm.UpdateTsuchinokoNews())
		{
			SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_NEWS, false);
			StartMapButtonTween();
			gm.hasTsuchinokoNews = true;
		}
	}

	/// <summary>
	/// Update the gps.
	/// </summary>
	private void UpdateGps()
	{
		if (isGetGps)
		{
			return;
		}
		// Zero means the GPS lookup has not finished; the message stays on and polling goes on.
		if (gm.gpsPrefectureId == 0)
		{
			return;
		}
	
		gpsMessage.SetActive(false);
		isGetGps = true;

		// Update gps infomation
		if (gm.gpsPrefectureId > 0)
		{
			DataManager.userData.gpsPrefectureId = gm.gpsPrefectureId;
			antenna.gameObject.SetActive(pinfo.id == gm.gpsPrefectureId);
			SetRate();
		}
	}

	/// <summary>
	/// Start the map button tween.
	/// </summary>
	private void StartMapButtonTween()
	{
		// The scale is taken from the current local scale, so starting the tween again would make
		// it grow each time.
		Vector2 scale = mapButton.transform.localScale * 1.2f;
		TweenScale.Begin(mapButton.gameObject, 0.6f, scale);
		mapButton.GetComponent<TweenScale>().style = UITweener.Style.PingPong;
		newsIcon.gameObject.SetActive(true);
	}

	/// <summary>
	/// Set the name of place.
	/// </summary>
	private void SetPlaceName()
	{
		if (isTutorial && tc.GetStep() < (int)TutorialController.STEP.FINISH_TUTORIAL)
		{
			placeName.sprite2D = Resources.Load<Sprite>("Prefabs/Place/place_frame_name_tutorial");
		}
		else
		{
			placeName.sprite2D = GameUtil.LoadGamePlaceName(pinfo.id);
		}
		placeName.MakePixelPerfect();
	}

	/// <summary>
	/// Save this instance.
	/// </summary>
	private void Save()
	{
		Debug.Log("Save()");

		// Tutorial - Don't save
		if (!isTutorial)
		{
			// The saved list is rebuilt from scratch; creatures already caught are left out, so
			// they are gone on the next load.
			pinfo.tsuchinokos.Clear();
			foreach(FieldTsuchinoko ftsuchinoko in list)
			{
				if (ftsuchinoko.isCatch)
				{
					continue;
				}
				pinfo.tsuchinokos.Add(ftsuchinoko.info);
			}
			SaveDataManager.SavePrefecture(pinfo);
		}
		
		// User data is saved even in the tutorial, so tutorial step state is kept.
		SaveDataManager.SaveUser(DataManager.userData);
	}

	/// <summary>
	/// Gets the current prefecture info.
	/// </summary>
	/// <returns>The current prefecture info.</returns>
	private PrefectureInfo GetCurrentPrefectureInfo()
	{
		if (isTutorial && tc.GetStep() < (int)TutorialController.STEP.FINISH_TUTORIAL)
		{	
			// Tokyo
			PrefectureInfo p = new PrefectureInfo();
			p.Init(1);
			return p;
		}
		else
		{
			return UserData.GetCurrentPrefectureInfo();
		}
	}
	
	/// <summary>
	/// Add Tsuchinoko.
	/// </summary>
	/// <param name="isNew">Flag of new tsuchinoko creation.</param>
	private void AddTsuchinoko(bool isNew)
	{
		// In the tutorial, GetTsuchinoko always returns a normal creature; otherwise a null result
		// is possible when no rate row is chosen.
		TsuchinokoInfo info = GetTsuchinoko(probabilityMaster);
		
		// The position is picked before the object exists, so a new creature never blocks its own
		// spot in IsHit.
		Vector2 pos = GetRandomPosition();
		info.x = pos.x;
		info.y = pos.y;
        AddTsuchinoko(info, isNew);
	}

	/// <summary>
    /// Add Tsuchinoko.
	/// </summary>
    /// <param name="info">Information of tsuchinoko.</param>
    /// <param name="isNew">Flag of new tsuchinoko creation.</param>
    private void AddTsuchinoko(TsuchinokoInfo info, bool isNew)
    {
        GameObject obj = (GameObject)Instantiate(tsuchinokoPrefab);
        obj.transform.parent = field.transform;
        obj.transform.localPosition = tsuchinokoPrefab.transform.localPosition;
        obj.transform.localScale = tsuchinokoPrefab.transform.localScale;

        FieldTsuchinoko tsuchinoko = obj.GetComponent<FieldTsuchinoko>();
		// The third argument is true for restored creatures, so FieldTsuchinoko can tell a loaded
		// one from a new spawn.
		tsuchinoko.Setup(this, info, !isNew);
		// The serial only breaks ties in Compare, so a wrap to 0 only shifts draw order among
		// creatures at the same height.
		tsuchinoko.serial = total;
		total++;

		// Reset serial number
        if (total >= int.MaxValue)
        {
			total = 0;
		}
		list.Add(tsuchinoko);

		// Flag FEVER tsuchinoko
		if (tsuchinoko.master.type == (int)TsuchinokoMaster.Type.FEVER)
		{
			// The flag stops GetFeverTsuchinoko from making a second fever creature while one is
			// on the field.
			existsFeverTsuchinoko = true;
		}
	}
	
	/// <summary>
	/// Create the default tsuchinoko.
	/// </summary>
	private void DefaultTsuchinoko()
	{
		RemoveAll();

		// TSUTINOKO_INITIAL_NUM is read as is; a value of 0 or less adds nothing.
		int num = StringUtil.ToInt(ConstantsMaster.GetValue("TSUTINOKO_INITIAL_NUM"));
		for(int i = 0; i < num; ++i)
		{
			AddTsuchinoko(true);
		}

		Sort();
	}

	/// <summary>
	/// Load the tsuchinoko infos.
	/// </summary>
	private void LoadTsuchinoko()
	{
		RemoveAll();
		
		// Load here
		foreach(TsuchinokoInfo info in pinfo.tsuchinokos)
		{
            AddTsuchinoko(info, false);
		}
		
		// Saved creatures are added first, so LoadForElapsed counts them against the cap.
		LoadForElapsed();
		
		Sort();
	}
	
	/// <summary>
	/// Resume the tsuchinoko.
	/// </summary>
	private void ResumeTsuchinoko()
	{
		Debug.Log("ResumeTsuchinoko()");
		// Creatures already on the field stay; only the time spent in the background is added.
		LoadForElapsed();
		Sort();
	}

	/// <summary>
	/// Create the tsuchinoko for the tutorial.
	/// </summary>
	private void TutorialTsuchinoko()
	{
		RemoveAll();
		
		TsuchinokoInfo info = new TsuchinokoInfo(normalTsuchinoko.id,
		                                         true,
		                                         false,
		                                         normalTsuchinoko.power,
		                                         false,
		                                         false);
		// The tutorial creature is placed at the field origin so the guide finger can point at a
		// fixed spot.
		info.x = 0f;
		info.y = 0f;
		
        AddTsuchinoko(info, true);
		
		Sort();
	}

	/// <summary>
	/// Determines if position is hit.
	/// </summary>
	/// <returns><c>true</c> if this position is hit; otherwise, <c>false</c>.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	private bool IsHit(float x, float y) {
		
		foreach(FieldTsuchinoko ftsuchinoko in list) {
			// Two creatures clash when their starting points are less than 60 units apart on both
			// x and y, a 120x120 square around the point.
			if (ftsuchinoko.initPos.x > x - 60f && ftsuchinoko.initPos.x < x + 60f &&
				ftsuchinoko.initPos.y > y - 60f && ftsuchinoko.initPos.y < y + 60f)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Gets the random position.
	/// </summary>
	/// <returns>The random position.</returns>
	private Vector2 GetRandomPosition()
	{
		Vector2 pos = new Vector2();
		
		BoxCollider2D collider = field.GetComponent<BoxCollider2D>();
	
		// 5
		for (int i = 0; i < 5; i++)
		{
			// Random.Range with ints leaves out its upper bound, so the +1 keeps the right and top
			// edges in play. For a 400-wide collider centred at 0, x falls from -200 to 200.
			pos.x = UnityEngine.Random.Range(-(int)collider.size.x / 2, (int)collider.size.x / 2 + 1) + collider.center.x;
			pos.y = UnityEngine.Random.Range(-(int)collider.size.y / 2, (int)collider.size.y / 2 + 1) + collider.center.y;
			
			// After 5 tries the last position is used even if it overlaps, so a crowded field
			// never loops forever.
			if (!IsHit(pos.x, pos.y))
			{
				return pos;
			}
		}
		
		return pos;			
	}
	
	/// <summary>
	/// Remove the specified tsuchinoko.
	/// </summary>
	/// <param name="t">FieldTsuchinoko object.</param>
	public void Remove(FieldTsuchinoko t)
	{
		Destroy(t.gameObject);
		// The list entry is removed right away, but Destroy takes effect at the end of the frame,
		// so t can still be read below.
		list.Remove(t);
		
		// Clear flag of FEVER tsuchinoko
		if (t.master.type == (int)TsuchinokoMaster.Type.FEVER)
		{
			existsFeverTsuchinoko = false;
		}
		
		// If potin is 0, flag of potin off 
		UpdatePotIn();

		// If hit pot, shake pot
		if (t.info.isTsuchinoko && !potin)
		{
			potBgController.pot.startShake();
		}

		// Tutorial - Process when tsuchinoko is destoried
		if (isTutorial)
		{
			if (tc.GetStep() == TutorialMessageMasterData.STEP_GAME2)
			{
				// Delayed by one second so the catch animation can finish before the next tutorial
				// window opens.
				Invoke("StartTutorial3", 1f);
			}

			if (tc.GetStep() == TutorialMessageMasterData.STEP_ITEM4)
			{
				tutorialTsuchinokoCount++;
				// Step 10 goes on to the collection tutorial after three removals;
				// tutorialTsuchinokoCount is reset in StartItemTutorial2.
				if (tutorialTsuchinokoCount >= 3)
				{
					StartPictureBookTutorial();
				}
			}
		}
	}

	/// <summary>
	/// Remove all tsuchinoko.
	/// </summary>
	public void RemoveAll()
	{
		foreach(FieldTsuchinoko ftsuchinoko in list)
        {
            Destroy(ftsuchinoko.gameObject);
		}
		
		list.Clear();
		// With the list empty no fever creature can remain, so the flag must be cleared along with
		// it.
		existsFeverTsuchinoko = false;
	}

	/// <summary>
	/// Adds time for elapsed.
	/// </summary>
	private void AddForElapsed()
	{
		DateTime now = gm.timeManager.nowDateTime;

		int n;

		// Infinity if spawn time is 0
		if (tsuchinokoSpan == 0f) 
		{
			n = tsuchinokoMax;
		}
		else
		{
			// Number of tsuchinoko
			TimeSpan ts = now - pinfo.lastVisitTime;
			// Whole spans only. With a 60 s span and 150 s passed, n = 2.
			n = (int)(ts.TotalSeconds / tsuchinokoSpan);
		}

		// Append
		if (n > 0)
		{
			Debug.Log("AddForElapsed() n : " + n);
			Debug.Log("lastVisitTime : " + pinfo.lastVisitTime.ToString("yyyy/MM/dd HH:mm:ss"));

			// Maximum number of newly added
			int num = list.Count;
			// The loop bound is worked out again on each pass, but it uses num saved before the
			// loop, so it is fixed. With max 10, 8 on the field and n = 2, two are added.
			for(int i = 0; i < Mathf.Min(tsuchinokoMax - num, n); ++i)
			{
				AddTsuchinoko(true);
			}

			Sort();
			
			// The clock jumps to now, so seconds past the last whole span are dropped. In the 150
			// s example, 30 s are lost.
			pinfo.lastVisitTime = now;
		}
	}

	/// <summary>
	/// Loads the elapsed time.
	/// </summary>
	private void LoadForElapsed()
	{
		Debug.Log("LoadForElapsed() lastVisitTime : " + pinfo.lastVisitTime.ToString("yyyy/MM/dd HH:mm:ss"));
		Debug.Log("now : " + gm.timeManager.nowDateTime.ToString("yyyy/MM/dd HH:mm:ss"));

		DateTime now = gm.timeManager.nowDateTime;

		// Last time of checking of in-game
		DateTime checkedTime = pinfo.lastVisitTime;

		// An item is in use only when it has an id and a start time; an id with MinValue is picked
		// but not started yet.
		bool useFue = pinfo.usedFueId != 0 && pinfo.lastUsedFueTime != DateTime.MinValue;
		bool useSake = pinfo.usedSakeId != 0 && pinfo.lastUsedSakeTime != DateTime.MinValue;

		ItemMasterData fueMaster = ItemMaster.GetItem(pinfo.usedFueId);
		TimeSpan fueTimeSpan;
		DateTime fueEnd = DateTime.MinValue;

		ItemMasterData sakeMaster = ItemMaster.GetItem(pinfo.usedSakeId);
		TimeSpan sakeTimeSpan;
		DateTime sakeEnd = DateTime.MinValue;

		// These keep the true end times, because fueEnd and sakeEnd are clamped to now below. The
		// end-of-load check needs the real ones.
		DateTime originFueEnd = fueEnd;
		DateTime originSakeEnd = sakeEnd;

		int num = list.Count;
		int plus = 0;

		Debug.Log("checkedTime : " + checkedTime);
		Debug.Log("[1] num : " + num + ", add : " + plus);

		// Fue
		if (useFue)
		{
			fueTimeSpan = new TimeSpan(0, fueMaster.effectiveTime, 0);
			fueEnd = pinfo.lastUsedFueTime + fueTimeSpan;
			originFueEnd = fueEnd;

			// Clamped so offline catch-up never counts time that has not happened yet.
			if (fueEnd > now)
			{
				fueEnd = now;
			}
			// An item that ran out before the last check adds nothing in this pass.
			if (fueEnd < checkedTime)
			{
				useFue = false;
			}
		}

		// Sake
		if (useSake)
		{
			sakeTimeSpan = new TimeSpan(0, sakeMaster.effectiveTime, 0);
			sakeEnd = pinfo.lastUsedSakeTime + sakeTimeSpan;
			originSakeEnd = sakeEnd;

			if (sakeEnd > now)
			{
				sakeEnd = now;
			}
			if (sakeEnd < checkedTime)
			{
				useSake = false;
			}
		}

		Debug.Log("fueEnd : " + fueEnd + ", sakeEnd : " + sakeEnd);

		// 1. Fue + Sake
		if (useFue && useSake)
		{
			// The overlap ends when the first of the two items runs out. sake effect is the raised
			// cap, and fue effect is the number of seconds per spawn.
			DateTime end = fueEnd < sakeEnd ? fueEnd : sakeEnd;
			int endNum = sakeMaster.effect;
			int intervel = fueMaster.effect;

			// n min every Interval
			long n = (long)(end - checkedTime).TotalSeconds / intervel;		
			// numLimit - num
			n = (endNum - num) > 0 ? (int)Mathf.Min(endNum - num, n) : 0;
			plus += (int)n;
			num += (int)n;
			// The clock moves only by the time the added creatures used, not to the end of the
			// overlap.
			checkedTime = checkedTime.AddSeconds(n * intervel);

			Debug.Log("[2] num : " + num + ", add : " + plus);
		}

		// 2. Sake
		// Sake during Sake + Fue
		if (useSake && pinfo.lastUsedSakeTime > pinfo.lastUsedFueTime)
		{
			// 1 min
			long n = (long)(sakeEnd - checkedTime).TotalSeconds / 60;
			// The check for a positive gap keeps n from going below zero when the field is already
			// over the cap.
			n = (sakeMaster.effect - num) > 0 ? (int)Mathf.Min(sakeMaster.effect - num, n) : 0;
			plus += (int)n;
			num += (int)n;
			checkedTime = checkedTime.AddSeconds(n * 60f);

			Debug.Log("[3] num : " + num + ", add : " + plus);
		}
		
		// 3. Fue
		// Fue during Sake + Fue
		if (useFue && pinfo.lastUsedFueTime > pinfo.lastUsedSakeTime)
		{
			Debug.Log("checkedTime : " + checkedTime.ToString("yyyy/MM/dd HH:mm:ss") + ", fueEnd : " + fueEnd.ToString("yyyy/MM/dd HH:mm:ss"));

			// 1 min
			long n = (long)(fueEnd - checkedTime).TotalSeconds / fueMaster.effect;
			
			Debug.Log("fue.effect : " + fueMaster.effect + ", TotalSeconds : " + (fueEnd - checkedTime).TotalSeconds);
			
			n = tsuchinokoLimit - num > 0 ? (int)Mathf.Min(tsuchinokoLimit - num, n) : 0;
			plus += (int)n;
			num += (int)n;
			checkedTime = checkedTime.AddSeconds(n * fueMaster.effect);

			Debug.Log("[4] num : " + num + ", add : " + plus + ", n : " + n);

			Debug.Log("-> checkedTime : " + checkedTime.ToString("yyyy/MM/dd HH:mm:ss"));
		}

		// 4. Add normal
		// 1 min
		long normalNum = (long)(now - checkedTime).TotalSeconds / 60;
		normalNum = tsuchinokoLimit - num > 0 ? (int)Mathf.Min(tsuchinokoLimit - num, normalNum) : 0;
		plus += (int)normalNum;
		checkedTime = checkedTime.AddSeconds(normalNum * 60);

		Debug.Log("[5] num : " + num + ", add : " + plus + ", n : " + normalNum);

		// Append
		for(int i = 0; i < plus; ++i)
		{
			AddTsuchinoko(false);
		}

		// Items are switched on or off from the real end times. One that ran out offline is
		// cleared here, and one still running gets its span or cap again.
		SetEnabledSakeItem(originSakeEnd > now, now);
		SetEnabledFueItem(originFueEnd > now, now);

		// lastVisitTime becomes the clock after the last whole interval, so part of an interval is
		// kept for AddForElapsed.
		pinfo.lastVisitTime = checkedTime;

		Debug.Log("lastVisitTime : " + pinfo.lastVisitTime.ToString("yyyy/MM/dd HH:mm:ss"));
	}

	/// <summary>
	/// Sort this instance.
	/// </summary>
    public void Sort()
    {
      	// Ascending order
       	list.Sort(delegate(FieldTsuchinoko a, FieldTsuchinoko b) { 
			// Compare puts creatures still on the field first, higher y before lower, and serial
			// breaks ties.
			return Compare(a, b);
		});
		
        // Z-axis order
        int order = 2;
        foreach(FieldTsuchinoko ftsuchinoko in list)
        {
            ftsuchinoko.SetOrder(order + (ftsuchinoko.isCatch ? 100 : 0));
			order += 2;
		}
	}

	/// <summary>
	/// Compare the specified a and b.
	/// </summary>
	/// <param name="a">FieldTsuchinoko object.</param>
	/// <param name="b">FieldTsuchinoko object.</param>
	private int Compare(FieldTsuchinoko a, FieldTsuchinoko b)
	{
		// Push on the front
		if (a.isCatch && !b.isCatch)
		{
			return 1;
		}
		if (!a.isCatch && b.isCatch)
		{
			return -1;
		}

		// The larger y sorts first and so gets a lower order. Creatures further up the screen are
		// drawn behind those below them.
		float sa = b.initPos.y - a.initPos.y;
		if (sa != 0)
		{
			return (sa > 0) ? 1 : -1;
		}
		
		// The serial keeps the order stable between frames for creatures at the same height.
		return a.serial - b.serial;
	}

	/// <summary>
	/// Check the fairy.
	/// </summary>
	/// <returns><c>true</c>, if fairy was checked, <c>false</c> otherwise.</returns>
	public bool CheckOmanjyuNum()
	{
		// The rest count minus what creatures on the field already claim must stay above zero for
		// another one to be offered.
		return GameUtil.GetRestOmanjyu() - omanjyuLeafNum > 0;
	}

	/// <summary>
	/// Checks the ticket.
	/// </summary>
	/// <returns><c>true</c>, if ticket was checked, <c>false</c> otherwise.</returns>
	public bool CheckTicketNum()
	{
		return GameUtil.GetRestTicket() - ticketLeafNum > 0;
	}

	/// <summary>
	/// Gets the max last visit time.
	/// </summary>
	/// <returns>The max last visit time.</returns>
	public DateTime GetMaxTime()
	{
		DateTime checkedTime = pinfo.lastVisitTime;
		long num = list.Count;

		// A full field returns MinValue, which stands for no time to wait.
		if (num >= tsuchinokoMax)
		{
			return DateTime.MinValue;
		}

		bool useFue = pinfo.usedFueId != 0 && pinfo.lastUsedFueTime != DateTime.MinValue;
		bool useSake = pinfo.usedSakeId != 0 && pinfo.lastUsedSakeTime != DateTime.MinValue;

		DateTime fueEnd = DateTime.MinValue;
		DateTime sakeEnd = DateTime.MinValue;

		// Calculate item time

		// Sake
		if (useSake)
		{
			sakeEnd = GetItemValidTime(pinfo.usedSakeId, pinfo.lastUsedSakeTime);
		}
		
		// Fue
		if (useFue)
		{
			fueEnd = GetItemValidTime(pinfo.usedFueId, pinfo.lastUsedFueTime);
		}

		// 1. Fue + Sake
		if (useFue && useSake)
		{
			DateTime end = fueEnd < sakeEnd ? fueEnd : sakeEnd;
			long incrementNum = tsuchinokoMax - num;
			// This uses the current tsuchinokoSpan for every phase, while LoadForElapsed uses 60 s
			// or the fue effect. The two match only while the span set here agrees.
			long n = (long)((end - checkedTime).TotalSeconds / tsuchinokoSpan);

			// Range over
			if (n >= incrementNum)
			{
				// The time when the field will be full: the clock plus the spawns still needed
				// times the span.
				return checkedTime + new TimeSpan(0, 0, (int)(incrementNum * tsuchinokoSpan));
			}

			num += n;
			checkedTime += new TimeSpan(0, 0, (int)(n * tsuchinokoSpan));
		}

		// 2. Sake
		// Sake during Sake + Fue
		if (useSake && sakeEnd > fueEnd)
		{
			long incrementNum = tsuchinokoMax - num;

			// 1 min
			long n = (long)(sakeEnd - checkedTime).TotalSeconds / 60;
			
			// Range over
			if (n >= incrementNum)
			{
				return checkedTime + new TimeSpan(0, 0, (int)(incrementNum * 60));
			}
			
			num += n;
			checkedTime += new TimeSpan(0, 0, (int)(n * 60));
		}
		
		// 3. Fue
		// Fue during Sake + Fue
		if (useFue && fueEnd > sakeEnd)
		{
			long incrementNum = tsuchinokoLimit - num;
			// Once the field is at the base limit, the fue phase has nothing left to add and the
			// current clock is the answer.
			if (incrementNum <= 0)
			{
				return checkedTime;
			}

			long n = (long)((fueEnd - checkedTime).TotalSeconds / tsuchinokoSpan);
			
			// Range over
			if (n >= incrementNum)
			{
				return checkedTime + new TimeSpan(0, 0, (int)(incrementNum * tsuchinokoSpan));
			}
			
			num += n;
			checkedTime += new TimeSpan(0, 0, (int)(n * tsuchinokoSpan));
		}

		// 4. Add normal
		long normalNum = tsuchinokoLimit - num;
		if (normalNum <= 0)
		{
			return checkedTime;
		}

		
		return checkedTime + new TimeSpan(0, 0, (int)(normalNum * tsuchinokoSpan));
	}

	/// <summary>
	/// Track the tsuchinoko event.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void TrackTsuchinokoEvent(int id)
	{
		// The id is sent as the event label, with a value of 1 for each capture.
		gm.ga.analytics.TrackEvent("EVT_TSUCHNOKO", "" + id, "GET", 1);
	}

	/// <summary>
	/// Pause the tsuchinoko.
	/// </summary>
	private void PauseTsuchinoko()
    {
        // The flag is set first so Update stops spawning while the creatures are paused.
        isPause = true;

		// Pause the FieldTsuchinoko
        foreach (FieldTsuchinoko ftsuchinoko in list)
        {
			ftsuchinoko.Pause();
		}
	}

	/// <summary>
	/// Play the tsuchinoko.
	/// </summary>
	private void PlayTsuchinoko()
    {
		// Play the FieldTsuchinoko
		foreach (FieldTsuchinoko ftsuchinoko in list)
        {
			ftsuchinoko.Play();
		}
		
		// The flag is cleared last so no spawn runs before every creature is moving again.
		isPause = false;
	}

	/// <summary>
	/// Open the tsuchinoko dialog with id specified.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void OpenTsuchinokoDialog(int id)
	{
		// Buttons lock before the fever check, so queued captures also keep the buttons off until
		// the queue is done.
		SetEnabledButtons(false);
		
		// While fever runs, dialogs wait in the queue and open one by one after
		// OnCompleteFeverEffect.
		if (isFever)
		{
			dialogQueue.Enqueue(id);
			return;
		}
		
		TsuchinokoMasterData tmaster = TsuchinokoMaster.GetTsuchinoko(id);
		// Catching the fever creature sets isFever here. Closing this dialog then starts the fever
		// effect, and captures from now on are queued.
		isFever = tmaster.type == (int)TsuchinokoMaster.Type.FEVER;
		newIcon.gameObject.SetActive(UserData.ExistsNewTsuchinokoCaptureInfo());

		tsuchinokoWindow.Setup(tmaster);
		OpenDialogM(tsuchinokoWindow.gameObject, OnCloseTsuchinokoDialog);
		
		PauseTsuchinoko();
		
		if (isTutorial)
		{
			TutorialController.GetInstance().SetLock(true);
			// One second later the tutorial window opens over the capture dialog; SetLock holds
			// tutorial input until then.
			Invoke("StartTutorial2", 1f);
		}		
	}

	/// <summary>
	/// Raises the close tsuchinoko dialog event.
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnCloseTsuchinokoDialog(Dialog.RESULT result)
	{
		PlayTsuchinoko();
		// Tutorial screens keep buttons off; each tutorial step turns on only its own button.
		SetEnabledButtons(!isTutorial);
		
		if (isFever)
		{
			// Fever starts only after its dialog closes, so the queue stays held until
			// OnCompleteFeverEffect.
			StartFeverEffect();
		}

		OpenTsuchinokoDialogQueue();
	}

	/// <summary>
	/// Open the tsuchinoko dialog queue.
	/// </summary>
	private void OpenTsuchinokoDialogQueue()
	{
		// Cancel under fever
		if (isFever)
		{
			// During fever the queue is held; OnCompleteFeverEffect calls this again.
			return;
		}
		
		if (dialogQueue.Count == 0)
		{
			return;
		}
		
		int id = dialogQueue.Dequeue();
		// King tsuchinoko
		if (id == TsuchinokoMasterData.ID_KING)
		{
			StartKingEffect();
		}
		else
		{
			OpenTsuchinokoDialog(id);
		}
	}

	/// <summary>
	/// Start the king effect.
	/// </summary>
	public void StartKingEffect()
	{
		SetEnabledButtons(false);
		
		// Under fever, push to queue
		if (isFever)
		{
			// The buttons are already locked above, so they stay off until the king effect runs
			// later.
			dialogQueue.Enqueue(TsuchinokoMasterData.ID_KING);
			return;
		}
		
		PauseTsuchinoko();

		// Hide objects
		field.gameObject.SetActive(false);
		potBgController.SetActivePot(false);
		bottomObjects.gameObject.SetActive(false);

		// 1st
		bool isFirst = UserData.GetTsuchinokoCount(TsuchinokoMasterData.ID_KING) == 1;
        gameObject.AddComponent<KingEffect>().Setup(OnCompleteKingEffect, isFirst ? OnWaitKingEffect : null);
    }
	
	/// <summary>
	/// Raises the complete king effect event.
	/// </summary>
	private void OnCompleteKingEffect()
	{
		// Show objects
		field.gameObject.SetActive(true);
		potBgController.SetActivePot(true);
		bottomObjects.gameObject.SetActive(true);
		
		PlayTsuchinoko();
		// Buttons come back on at once here, even in the tutorial.
		SetEnabledButtons(true);

		// After a first king, OnCloseKingDialog has already opened the next queued capture.
		if (UserData.GetTsuchinokoCount(TsuchinokoMasterData.ID_KING) != 1)
		{
			OpenTsuchinokoDialogQueue();
		}
	}
	
	/// <summary>
	/// Raises the wait king effect event.
	/// </summary>
	private void OnWaitKingEffect()
	{
		// First alert process from here
		newIcon.gameObject.SetActive(UserData.ExistsNewTsuchinokoCaptureInfo());
		tsuchinokoWindow.Setup(TsuchinokoMaster.GetTsuchinoko(TsuchinokoMasterData.ID_KING));
		OpenDialogM(tsuchinokoWindow.gameObject, OnCloseKingDialog);
		
		// Show pot
		potBgController.SetActivePot(true);
	}

	/// <summary>
	/// Raises the close king dialog event.
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnCloseKingDialog(Dialog.RESULT result)
	{
		// Continue to display KingEffect
		gameObject.GetComponent<KingEffect>().Play();

		// Hide pot
		potBgController.SetActivePot(false);
		
		// The next queued capture is opened while the king effect may still be playing.
		OpenTsuchinokoDialogQueue();
	}

	/// <summary>
	/// Start the fever effect.
	/// </summary>
	public void StartFeverEffect()
	{
		isFever = true;
		// isFeverStart stays false until the effect calls OnFeverStart. UpdateFever times nothing
		// and SetRate uses no fever row until then.
		isFeverStart = false;
		
		SetEnabledButtons(false);
		bottomObjects.gameObject.SetActive(false);
		placeObjects.gameObject.SetActive(false);
		
		feverEffect = gameObject.AddComponent<FeverEffect>();
		feverEffect.Setup();
		feverEffect.onComplete = OnCompleteFeverEffect;
		feverEffect.onPot = OnVisiblePotFeverEffect;
		feverEffect.onStart = OnFeverStart;
		feverEffect.onEnd = OnFeverEnd;
		feverEffect.onMessage = OnFeverMessage;

		// The whole effect is timed from here, including the intro. RestoreItem moves item start
		// times forward by this amount.
		feverEffectStartTime = gm.timeManager.nowDateTime;
	}
	
	/// <summary>
	/// Raises the fever message event.
	/// </summary>
	private void OnFeverMessage()
	{
		SoundPlayer.GetInstance().PlayBgm(SoundPlayer.BGM_SAMBA);
	}
	
	/// <summary>
	/// Raises the fever start event.
	/// </summary>
	private void OnFeverStart()
	{
		// The item-driven span and cap are saved so OnFeverEnd can put them back after the fever
		// values.
		prevTsuchinokoSpan = tsuchinokoSpan;
		prevTsuchinokoMax = tsuchinokoMax;
		
		// A span of 0 makes AddForElapsed fill up to the fever cap every frame.
		tsuchinokoSpan = 0f;
		tsuchinokoMax = StringUtil.ToInt(ConstantsMaster.GetValue("TSUCHINOKO_FEVER_MAX"));
		// TSUCHINOKO_FEVER_TIME is read as seconds.
		int time = StringUtil.ToInt(ConstantsMaster.GetValue("TSUCHINOKO_FEVER_TIME"));
		TimeSpan timeSpan = new TimeSpan(0, 0, time);
		feverEndTime = gm.timeManager.nowDateTime + timeSpan;
		
		isFeverStart = true;
		
		SetRate();
	}

	/// <summary>
	/// Raises the fever end event.
	/// </summary>
	private void OnFeverEnd()
	{
		PauseTsuchinoko();
		
		// Items are paused during fever, so their start times shift forward by how long fever
		// lasted and no item time is used up by it.
		RestoreItem();

		// isFeverStart is already false from UpdateFever, so SetRate goes back to the normal row.
		tsuchinokoSpan = prevTsuchinokoSpan;
		tsuchinokoMax = prevTsuchinokoMax;
		SetRate();

		// Fue or not
		int bgm = IsValidFue(gm.timeManager.nowDateTime) ? SoundPlayer.BGM_GAME_FUE : SoundPlayer.BGM_GAME;
		SoundPlayer.GetInstance().PlayBgm(bgm);
	}

	/// <summary>
	/// Raises the visible pot fever effect event.
	/// </summary>
	private void OnVisiblePotFeverEffect()
	{
		potBgController.SetActivePot(false);
	}
	
	/// <summary>
	/// Raises the complete fever effect event.
	/// </summary>
	private void OnCompleteFeverEffect()
	{
		potBgController.SetActivePot(true);
		bottomObjects.gameObject.SetActive(true);
		placeObjects.gameObject.SetActive(true);
		
		SetEnabledButtons(true);
		// isFever is cleared before the queue opens, so OpenTsuchinokoDialogQueue shows the queued
		// dialogs.
		isFever = false;
		
		PlayTsuchinoko();
		
		OpenTsuchinokoDialogQueue();
	}
	
	/// <summary>
	/// Updates the fever.
	/// </summary>
	private void UpdateFever()
	{
		// Runs only after OnFeverStart. The intro is not part of the timed length.
		if (!isFever || !isFeverStart)
		{
			return;
		}
		
		DateTime now = gm.timeManager.nowDateTime;
		if (now < feverEndTime)
		{
			return;
		}
		
		// isFeverStart is cleared so StopFever is called only once; the effect then calls
		// OnFeverEnd.
		feverEffect.StopFever();
		isFeverStart = false;
	}

	/// <summary>
	/// Restores the item.
	/// </summary>
	private void RestoreItem()
	{
		// The time spent in fever counts from the start of the effect to now. It covers the intro
		// and the outro.
		TimeSpan diffTimeSpan = gm.timeManager.nowDateTime - feverEffectStartTime;
		
		bool useFue = pinfo.usedFueId != 0 && pinfo.lastUsedFueTime != DateTime.MinValue;
		bool useSake = pinfo.usedSakeId != 0 && pinfo.lastUsedSakeTime != DateTime.MinValue;
		
		if (useFue)
		{
			pinfo.lastUsedFueTime = pinfo.lastUsedFueTime + diffTimeSpan;
			fueCounter.Setup(pinfo.usedFueId, pinfo.lastUsedFueTime);
		}
		if (useSake)
		{
			pinfo.lastUsedSakeTime = pinfo.lastUsedSakeTime + diffTimeSpan;
			sakeCounter.Setup(pinfo.usedSakeId, pinfo.lastUsedSakeTime);
		}
		SetUserItemInfo();
	}

	///<summary>
	/// Sets the rate.
	///</summary>
	private void SetRate()
	{
		// Possibility others
		int color = 0;
		// Prefectures not on the high-probability map keep color 0, which hides the up-rate icon.
		HighProbabilityMapInfo hpinfo = DataManager.userData.highProbabilityMapInfo.Find((HighProbabilityMapInfo c) => {
			return c.id == pinfo.id;
		});
		if (hpinfo != null)
		{
			color = hpinfo.color;
		}
		
		// Possibility gps
		bool isGps = DataManager.userData.gpsPrefectureId == pinfo.id;
		bool isSuper = (superTsuchinoko != null);
		bool isUltra = (ultraTsuchinoko != null);
		// The row is chosen by map color, by GPS presence, by whether a super or ultra creature is
		// here, and by the fever stage.
		probabilityMaster = ProbabilityMaster.GetProbability(color, isGps, isSuper, isUltra, isFeverStart);
		SetUpRateIcon(color);
	}

	///<summary>
	/// Sets the up rate icon.
	///</summary>
	///<param name="color">Number of the color.</param>
	private void SetUpRateIcon(int color)
	{
		// Color 0 hides the icon; colors other than the four below leave the sprite name as it
		// was.
		upRateIcon.gameObject.SetActive(color > 0);
		
		if (color == (int)ColorMaster.Color.RED)
		{
		    upRateIcon.spriteName = "game_ic_tutinoko_up_01";
		}	
		if (color == (int)ColorMaster.Color.BLUE)
		{
		    upRateIcon.spriteName = "game_ic_tutinoko_up_02";
		}	
		if (color == (int)ColorMaster.Color.YELLOW)
		{
		    upRateIcon.spriteName = "game_ic_tutinoko_up_03";
		}	
		if (color == (int)ColorMaster.Color.GREEN)
		{
		    upRateIcon.spriteName = "game_ic_tutinoko_up_04";
		}
	}

	/// <summary>
	/// Init the tsuchinoko.
	/// </summary>
	private void InitTsuchinoko()
	{
		// The leaf counts start again at zero for each scene, since the creatures that claimed
		// them are removed.
		omanjyuLeafNum = 0;
		ticketLeafNum = 0;

		normalTsuchinoko = TsuchinokoMaster.GetTypeTsuchinoko((int)TsuchinokoMaster.Type.NORMAL);
		color1Tsuchinoko = TsuchinokoMaster.GetTypeTsuchinoko((int)TsuchinokoMaster.Type.COLOR1);
		color2Tsuchinoko = TsuchinokoMaster.GetTypeTsuchinoko((int)TsuchinokoMaster.Type.COLOR2);
		localTsuchinoko = TsuchinokoMaster.GetLocalTsuchinoko(pinfo.id);
		feverTsuchinoko = TsuchinokoMaster.GetTypeTsuchinoko((int)TsuchinokoMaster.Type.FEVER);	

		// Rare tsuchnioko
		superTsuchinoko = null;
		foreach(MoveTsuchinokoInfo s in DataManager.userData.superTsuchinokoInfos) 
		{
			if (s.currentId != pinfo.id) {
				continue;
			}
			superTsuchinoko = TsuchinokoMaster.GetTsuchinoko(s.id);
			break;
		}			

		ultraTsuchinoko = null;
		foreach(MoveTsuchinokoInfo u in DataManager.userData.ultraTsuchinokoInfos) 
		{
			if (u.currentId != pinfo.id) {
				continue;
			}
			ultraTsuchinoko = TsuchinokoMaster.GetTsuchinoko(u.id);
			break;
		}
	}

	/// <summary>
	/// Gets the tsuchinoko.
	/// </summary>
	/// <returns>The tsuchinoko.</returns>
	/// <param name="probabilityMaster">ProbabilityMasterData object.</param>
	private TsuchinokoInfo GetTsuchinoko(ProbabilityMasterData probabilityMaster)
	{
		// Tutorial
		if (isTutorial)
		{
			return new TsuchinokoInfo(normalTsuchinoko.id,
			                          true,
			                          false,
			                          normalTsuchinoko.power,
			                          false,
			                          false);
		}

		// Fever
		TsuchinokoInfo feverInfo = GetFeverTsuchinoko();
		if (feverInfo != null)
		{
			return feverInfo;
		}
		
		// Possibility
		float[] rateList = new float[(int)ProbabilityMaster.Rate.NUM];
		rateList[(int)ProbabilityMaster.Rate.COMMON] = probabilityMaster.commonRate;
		rateList[(int)ProbabilityMaster.Rate.COMMON1] = probabilityMaster.common1Rate;
		rateList[(int)ProbabilityMaster.Rate.COMMON2] = probabilityMaster.common2Rate;
		rateList[(int)ProbabilityMaster.Rate.MISS] = probabilityMaster.missRate;
		rateList[(int)ProbabilityMaster.Rate.TICKET] = probabilityMaster.ticketRate;
		rateList[(int)ProbabilityMaster.Rate.OMANJYU] = probabilityMaster.omanjyuRate;
		rateList[(int)ProbabilityMaster.Rate.LOCAL] = probabilityMaster.localRate;
		rateList[(int)ProbabilityMaster.Rate.SUPER] = probabilityMaster.superRate;
		rateList[(int)ProbabilityMaster.Rate.ULTRA] = probabilityMaster.ultraRate;
		
		// Choose picks an index in proportion to the weights; the order of the Rate enum matters
		// for the MISS..OMANJYU range below.
		int chooseNum = Utility.Choose(rateList);

		// Standard tsuchinoko
		if (chooseNum == (int)ProbabilityMaster.Rate.COMMON)
		{
			return new TsuchinokoInfo(normalTsuchinoko.id,
					                      true,
					                      false,
					                      normalTsuchinoko.power,
					                      false,
					                      false);
		}
		
		// White tsuchinoko
		if (chooseNum == (int)ProbabilityMaster.Rate.COMMON1)
		{
			return new TsuchinokoInfo(color1Tsuchinoko.id,
			                          true,
			                          false,
			                          color1Tsuchinoko.power,
			                          false,
			                          false);
		}

		// Pink tsuchinoko
		if (chooseNum == (int)ProbabilityMaster.Rate.COMMON2)
		{
			return new TsuchinokoInfo(color2Tsuchinoko.id,
			                          true,
			                          false,
			                          color2Tsuchinoko.power,
			                          false,
			                          false);
		}
		
		// Mistake
		if (chooseNum >= (int)ProbabilityMaster.Rate.MISS && chooseNum <= (int)ProbabilityMaster.Rate.OMANJYU)
		{
			// Random ID
			int id = GetMissId();
			TsuchinokoMasterData tmaster = TsuchinokoMaster.GetTsuchinoko(id);
			int power = tmaster.power;
			if (chooseNum == (int)ProbabilityMaster.Rate.TICKET)
			{
				power = tmaster.powerTicket;
			}
			if (chooseNum == (int)ProbabilityMaster.Rate.OMANJYU)
			{
				power = tmaster.powerOmanjyu;
			}
			
			return new TsuchinokoInfo(id,
			                          false,
			                          false,
			                          power,
			                          chooseNum == (int)ProbabilityMaster.Rate.TICKET,
			                          chooseNum == (int)ProbabilityMaster.Rate.OMANJYU);
		}

		// Local tsuchinoko
		if (chooseNum == (int)ProbabilityMaster.Rate.LOCAL)
		{
			return new TsuchinokoInfo(localTsuchinoko.id,
			                          true,
			                          true,
			                          localTsuchinoko.power,
			                          false,
			                          false);
		}
		// Regional tsuchinoko
		if (chooseNum == (int)ProbabilityMaster.Rate.SUPER)
		{
			return new TsuchinokoInfo(superTsuchinoko.id,
			                          true,
			                          true,
			                          superTsuchinoko.power,
			                          false,
			                          false);
		}
		// Rare tsuchinoko
		if (chooseNum == (int)ProbabilityMaster.Rate.ULTRA)
		{
			return new TsuchinokoInfo(ultraTsuchinoko.id,
			                          true,
			                          true,
			                          ultraTsuchinoko.power,
			                          false,
			                          false);
		}

		return null;
	}

	/// <summary>
	/// Gets the fever tsuchinoko.
	/// </summary>
	/// <returns>The fever tsuchinoko.</returns>
	private TsuchinokoInfo GetFeverTsuchinoko()
	{
		// Tsuchinoko Limit
		if (isFever || existsFeverTsuchinoko)
		{
			return null;
		}
		
		// Rate
		float rate = StringUtil.ToFloat(ConstantsMaster.GetValue("TSUCHINOKO_FEVER_RATE"));
		// The rate is a percentage from 0 to 100. A rate of 2 spawns a fever creature on about 2
		// in 100 draws.
		float r = UnityEngine.Random.value * 100;
		
		if (r >= rate)
		{
			return null;
		}
		
		// Set here as well as in AddTsuchinoko, so a second draw before the object is added cannot
		// make another one.
		existsFeverTsuchinoko = true;
		return new TsuchinokoInfo(feverTsuchinoko.id,
		                          true,
		                          true,
		                          feverTsuchinoko.power,
		                          false,
		                          false);
	}

	/// <summary>
	/// Gets the miss identifier.
	/// </summary>
	/// <returns>The miss identifier.</returns>
	private int GetMissId()
	{
		List<MissProbabilityMasterData> missList = DataManager.missProbabilityMaster.data;
		
		float[] rateList = new float[missList.Count];
		for(int i = 0; i < missList.Count; i++)
		{
			rateList[i] = missList[i].rate;
		}
		
		// Count identifier
		int missNum = Utility.Choose(rateList);
		
		return missList[missNum].id;
	}

	/// <summary>
	/// Updates the pot in.
	/// </summary>
	public void UpdatePotIn()
	{
		potin = false;
		foreach(FieldTsuchinoko ftsuchinoko in list)
		{
			if (ftsuchinoko.isPotIn)
			{
				potin = true;
				break;
			}
		}
	}
	
	/// <summary>
	/// Sets the pot in.
	/// </summary>
	public void SetPotIn()
	{
		potin = true;
	}

	/// <summary>
	/// Sets the sake item.
	/// </summary>
	/// <param name="b">If set to <c>true</c> b.</param>
	/// <param name="id">Identifier.</param>
	public void SetSakeItem(bool b, int id = 0)
	{
		if (b)
		{
			sakeMaster = ItemMaster.GetItem(id);
			// Sake raises the cap to its effect value, and turning it off goes back to the base
			// limit.
			tsuchinokoMax = sakeMaster.effect;
		}
		else
		{
			tsuchinokoMax = tsuchinokoLimit;
		}
	}
	
	/// <summary>
	/// Sets the fue item.
	/// </summary>
	/// <param name="b">If set to <c>true</c> b.</param>
	/// <param name="id">Identifier.</param>
	public void SetFueItem(bool b, int id = 0)
	{
		if (b)
		{
			fueMaster = ItemMaster.GetItem(id);
			// Fue sets the spawn span to its effect value in seconds, and turning it off goes back
			// to 60 s.
			tsuchinokoSpan = fueMaster.effect;
		}
		else
		{
			tsuchinokoSpan = TSUCHINOKO_SPAN;
		}
	}

	/// <summary>
	/// Starts the sake item.
	/// </summary>
	/// <param name="now">Now.</param>
	private void StartSakeItem(DateTime now)
	{
		if (pinfo.usedSakeId == 0)
		{
			return;
		}
		
		// At first
		if (pinfo.lastUsedSakeTime == DateTime.MinValue)
		{
			gameObject.AddComponent<SakeEffect>().Setup(pinfo.usedSakeId);
			
			pinfo.lastUsedSakeTime = now;
			pinfo.lastVisitTime = now;
			SetUserItemInfo();
		}
		else
		{
			// An item already running only shows its water again, with no intro effect.
			PotBgController.GetInstance().SetWaterAlpha(1f);
		}
		
		SetSakeItem(true, pinfo.usedSakeId);
		sakeCounter.Setup(pinfo.usedSakeId, pinfo.lastUsedSakeTime);
	}

	/// <summary>
	/// Starts the fue item.
	/// </summary>
	/// <param name="now">Now.</param>
	private void StartFueItem(DateTime now)
	{
		if (pinfo.usedFueId == 0)
		{
			return;
		}
		
		// At first
		if (pinfo.lastUsedFueTime == DateTime.MinValue)
		{
			gameObject.AddComponent<FueEffect>().Setup(pinfo.usedFueId);
			
			pinfo.lastUsedFueTime = now;
			pinfo.lastVisitTime = now;
			SetUserItemInfo();

			// Fue switches the music only when first used; on reload InitSound has already picked
			// the fue music.
			SoundPlayer.GetInstance().PlayBgm(SoundPlayer.BGM_GAME_FUE);
		}
		
		SetFueItem(true, pinfo.usedFueId);
		fueCounter.Setup(pinfo.usedFueId, pinfo.lastUsedFueTime);
	}

	/// <summary>
	/// Checks the finish sake item.
	/// </summary>
	/// <param name="now">Now.</param>
	private void CheckFinishSakeItem(DateTime now)
	{
		// Items never run out during fever; RestoreItem moves their start times forward
		// afterwards.
		if (isFever)
		{
			return;
		}
		
		if (pinfo.usedSakeId == 0 || pinfo.lastUsedSakeTime == DateTime.MinValue)
		{
			return;
		}
		// effectiveTime is in minutes. An item of 30 runs out 1800 s after its start.
		if ((now - pinfo.lastUsedSakeTime).TotalSeconds <= sakeMaster.effectiveTime * 60)
		{
			return;
		}
		
		SetEnabledSakeItem(false, now);
	}

	/// <summary>
	/// Checks the finish fue item.
	/// </summary>
	/// <param name="now">Now.</param>
	private void CheckFinishFueItem(DateTime now)
	{
		if (isFever)
		{
			return;
		}
		
		if (pinfo.usedFueId == 0 || pinfo.lastUsedFueTime == DateTime.MinValue)
		{
			return;
		}
		if ((now - pinfo.lastUsedFueTime).TotalSeconds <= fueMaster.effectiveTime * 60)
		{
			return;
		}
		
		SetEnabledFueItem(false, now);
	}
	
	/// <summary>
	/// Sets the enabled sake item.
	/// </summary>
	/// <param name="b">If set to <c>true</c> b.</param>
	/// <param name="now">Now.</param>
	private void SetEnabledSakeItem(bool b, DateTime now)
	{
		if (b)
		{
			StartSakeItem(now);
		}
		else
		{
			// Clearing both the id and the time marks the item as not in use for every useFue or
			// useSake check.
			pinfo.usedSakeId = 0;
			pinfo.lastUsedSakeTime = DateTime.MinValue;
			SetUserItemInfo();
			
			sakeCounter.gameObject.SetActive(false);
			
			SetSakeItem(false, 0);
			
			PotBgController.GetInstance().SetWaterAlpha(0f);
		}
	}

	/// <summary>
	/// Sets the enabled fue item.
	/// </summary>
	/// <param name="b">If set to <c>true</c> b.</param>
	/// <param name="now">Now.</param>
	private void SetEnabledFueItem(bool b, DateTime now)
	{
		if (b)
		{
			StartFueItem(now);
		}
		else
		{
			pinfo.usedFueId = 0;
			pinfo.lastUsedFueTime = DateTime.MinValue;
			SetUserItemInfo();
			
			fueCounter.gameObject.SetActive(false);
			
			SetFueItem(false, 0);

			// During fever the fever music stays, and OnFeverEnd picks the music after that.
			if (!isFever)
			{
				SoundPlayer.GetInstance().PlayBgm(SoundPlayer.BGM_GAME);
			}
		}
	}
	
	/// <summary>
	/// Updates the item.
	/// </summary>
	private void UpdateItem()
	{
		DateTime now = gm.timeManager.nowDateTime;

		// Fist time only
		if (!isStartItem)
		{			
			// Set  GameManager.UseItem
			UseItem();

			// UseItem must run first, so an item just bought has an id with a MinValue time and
			// StartSakeItem treats it as a first use.
			StartSakeItem(now);
			StartFueItem(now);
			isStartItem = true;
		}
		
		CheckFinishSakeItem(now);
		CheckFinishFueItem(now);
	}

	/// <summary>
	/// Uses the item.
	/// </summary>
	private void UseItem()
	{
		if (gm.useItem == null)
		{
			return;
		}
		
		if (gm.useItem.type == (int)ItemMaster.Type.SAKE)
		{
			pinfo.usedSakeId = gm.useItem.id;
			// MinValue marks it as a first use, so StartSakeItem plays the effect and sets the
			// real start time.
			pinfo.lastUsedSakeTime = DateTime.MinValue;
		}

		if (gm.useItem.type == (int)ItemMaster.Type.FUE)
		{
			pinfo.usedFueId = gm.useItem.id;
			pinfo.lastUsedFueTime = DateTime.MinValue;
		}

		// Cleared so the same purchase is not used again when the scene reloads.
		gm.useItem = null;
	}

	/// <summary>
	/// Determines if is valid fue the specified now.
	/// </summary>
	/// <returns><c>true</c> if is valid fue the specified now; otherwise, <c>false</c>.</returns>
	/// <param name="now">Now.</param>
	private bool IsValidFue(DateTime now)
	{
		bool useFue = pinfo.usedFueId != 0 && pinfo.lastUsedFueTime != DateTime.MinValue;
		if (!useFue)
		{
			return false;
		}
		
		ItemMasterData fueMaster = ItemMaster.GetItem(pinfo.usedFueId);
		TimeSpan fueTimeSpan = new TimeSpan(0, fueMaster.effectiveTime, 0);
		DateTime fueEnd = pinfo.lastUsedFueTime + fueTimeSpan;
		
		return fueEnd > now;
	}

	/// <summary>
	/// Sets the user item info.
	/// </summary>
	private void SetUserItemInfo()
	{
		DateTime sakeEnd = DateTime.MinValue;
		DateTime fueEnd = DateTime.MinValue;

		// Get sake end time
		if (pinfo.usedSakeId != 0 && pinfo.lastUsedSakeTime != DateTime.MinValue)
		{
			sakeEnd = GetItemValidTime(pinfo.usedSakeId, pinfo.lastUsedSakeTime);
		}

		// Get fue end time
		if (pinfo.usedFueId != 0 && pinfo.lastUsedFueTime != DateTime.MinValue)
		{
			fueEnd = GetItemValidTime(pinfo.usedFueId, pinfo.lastUsedFueTime);
		}
		
		// The end times are MinValue for items not in use.
		UserData.SetItemUseTime(pinfo.id, sakeEnd, fueEnd);
	}

	/// <summary>
	/// Gets the item valid time.
	/// </summary>
	/// <returns>The item valid time.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="usedTime">Used time.</param>
	private DateTime GetItemValidTime(int id, DateTime usedTime)
	{
		ItemMasterData item = ItemMaster.GetItem(id);
		// effectiveTime is in minutes.
		TimeSpan effectiveTimeSpan = new TimeSpan(0, item.effectiveTime, 0);
		return usedTime + effectiveTimeSpan;
	}

	/// <summary>
	/// Inits the sound.
	/// </summary>
	private void InitSound()
	{
		// Not started FEVER
		int bgm = IsValidFue(gm.timeManager.nowDateTime) ? SoundPlayer.BGM_GAME_FUE : SoundPlayer.BGM_GAME;
		SoundPlayer.GetInstance().PlayBgm(bgm);

		// Init sound time
		nextSoundTime = UnityEngine.Random.Range(MIN_SOUND_INTERVAL, MAX_SOUND_INTERVAL);
	}

	/// <summary>
	/// Plaies the sound.
	/// </summary>
	private void PlaySound()
	{
		if (nextSoundTime <= 0)
		{
			// Int Range leaves out the top, so r is 0 or 1 and the two sounds are equally likely.
			int r = UnityEngine.Random.Range(0, 2);
			int id = (r == 0) ? SoundPlayer.SE_WIND : SoundPlayer.SE_BIRD;
			SoundPlayer.GetInstance().PlaySe(id, false);
			// The next ambient sound plays 10 to 60 s later.
			nextSoundTime = UnityEngine.Random.Range(MIN_SOUND_INTERVAL, MAX_SOUND_INTERVAL);
		}
		
		if (nextSoundTime > 0)
		{
			nextSoundTime -= Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Fade in
	/// </summary>
	public void FadeIn()
	{
		string sceneName = SceneController.GetInstance().GetPrevSceneName();
		
		// From PictureBookScene
		if (sceneName == "PictureBookScene")
		{
			// isFade keeps isStart false until OnCompleteFadeIn, which loads the creatures and
			// starts the game.
			isFade = true;

			// Hide before fade
			field.SetActive(false);
			frontObjects.SetActive(false);
			
			GameFromPictureBookFader component = gameObject.AddComponent<GameFromPictureBookFader>();
			
			Debug.Log("StartFade()");
			
			component.StartFade(topButtons.gameObject, placeObjects, OnCompleteFadeIn);
		}
		// From ShopScene
		else if (sceneName == "ShopScene")
		{
			DoorOpen();
		}
		// From MapScene
		else if (sceneName == "MapScene")
		{
			SlideFader fader = GameObject.Find("SlideFader").GetComponent<SlideFader>();
			fader.FadeIn(null);
			// The slide fade does not block, so creatures load at once. isStart was already set by
			// SceneStart, since isFade stayed false.
			Load();
			StartTutorial();
		}
		// From TitleScene
		else if (sceneName == "TitleScene")
		{
			// Coming from the title, the wipe waits one frame through UpdateOnce and only then
			// shows the tutorial.
			UpdateOnce += WipeIn;
			Load();
		}
		// From other
		else
		{
			Load();
			StartTutorial();
		}
	}
	
	/// <summary>
	/// Wipe in
	/// </summary>
	private void WipeIn()
	{
		WipeFader fader = GameObject.Find("WipeFader").GetComponent<WipeFader>();
		fader.FadeIn(StartTutorial);
	}

	/// <summary>
	/// Raises the complete fade in event.
	/// </summary>
	public void OnCompleteFadeIn()
	{
        Debug.Log("OnCompleteFadeIn()");

        // Show after fade
        field.SetActive(true);
        frontObjects.SetActive(true);

        // Load runs only after the field is shown again, so the new creature objects start out
        // active.
        Load();
		isStart = true;
		StartTutorial();
	}

	/// <summary>
	/// "Shop" -> "Game" fade in.
	/// </summary>
	public void DoorOpen()
	{
		// isFade makes SceneStart leave isStart false, and OnCompleteDoorOpen sets it once the
		// door is open.
		isFade = true;
		field.SetActive(false);
		frontObjects.SetActive(false);

		DoorController door = GameObject.Find("Door").GetComponent<DoorController>();
		door.Open(0.5f, OnCompleteDoorOpen);
	}
	
	/// <summary>
	/// Raises the complete door open event.
	/// </summary>
	private void OnCompleteDoorOpen()
	{
		field.SetActive(true);
		frontObjects.SetActive(true);
		
		Load();
		isStart = true;
		StartTutorial();
	}

	/// <summary>
	/// Raises the picture book click event.
	/// </summary>
	public void OnPictureBookClick()
	{
		// Tutorial
		if (isTutorial)
		{
			gm.ga.analytics.TrackEvent("EVT_TUTORIAL", string.Empty, "ZUKAN", 0);
			tc.ResetArrow();
		}

		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SetEnabledButtons(false);

		field.SetActive(false);
		frontObjects.SetActive(false);
		// The pot is reset before leaving so it does not show during the fade out.
		potBgController.pot.Setup(false);

		GameToPictureBookFader component = gameObject.AddComponent<GameToPictureBookFader>();
		component.StartFade(topButtons.gameObject, placeObjects, GotoPictureBook);
	}

	/// <summary>
	/// Gotos the picture book.
	/// </summary>
	private void GotoPictureBook()
	{
		SceneController.GetInstance().ChangeScene("PictureBookScene", false, false);
	}

	/// <summary>
	/// Raises the shop click event.
	/// </summary>
	public void OnShopClick()
	{
		// Tutorial
		if (isTutorial)
		{
			tc.ResetArrow();
			gm.ga.analytics.TrackEvent("EVT_TUTORIAL", string.Empty, "SHOP", 0);
		}
		
		// The arrow is hidden even outside the tutorial.
		tc.SetVisibleArrow(false);
		
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SetEnabledButtons(false);

		field.SetActive(false);
		frontObjects.SetActive(false);
		potBgController.pot.Setup(false);

		DoorController door = GameObject.Find("Door").GetComponent<DoorController>();
		door.Close(0.5f, GotoShop);
	}

	/// <summary>
	/// Gotos the shop.
	/// </summary>
	private void GotoShop()
	{
		SceneController.GetInstance().ChangeScene("ShopScene", false, false);
	}
	
	/// <summary>
	/// Raises the map click event.
	/// </summary>
	public void OnMapClick()
	{
		// Tutorial
		if (isTutorial)
		{		
			tc.ResetArrow();
			gm.ga.analytics.TrackEvent("EVT_TUTORIAL", string.Empty, "MAP", 0);
		}

		tc.SetVisibleArrow(false);
		
		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		SetEnabledButtons(false);
		
		SlideFader fader = GameObject.Find("SlideFader").GetComponent<SlideFader>();
		fader.FadeOut(GotoMap);
	}
	
	/// <summary>
	/// Gotos the map.
	/// </summary>
	private void GotoMap()
	{
		SceneController.GetInstance().ChangeScene("MapScene", false, false);
	}
	
	/// <summary>
	/// Raises the item click event.
	/// </summary>
	public void OnItemClick()
	{
		// Tutorial
		if (isTutorial)
		{
			tc.ResetArrow();
			gm.ga.analytics.TrackEvent("EVT_TUTORIAL", string.Empty, "ITEM", 0);
		}

		SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
		// No save or fade here; SceneDestroy saves when the scene changes.
		SceneController.GetInstance().ChangeScene("ItemScene", false, false);
	}

	/// <summary>
	/// Starts the tutorial.
	/// </summary>
	private void StartTutorial()
	{
		if (!isTutorial)
		{
			return;
		}
		
		// Step 2
		if (tc.GetStep() == (int)TutorialController.STEP.TUTORIAL_TSUCHINOKO)
		{
			StartTutorial3();
		}
		// Step 6
		else if (tc.GetStep() == (int)TutorialController.STEP.ITEM_SAKE_RESELECT)
		{
			StartItemTutorial();
		}
		// Step 9
		else if (tc.GetStep() == (int)TutorialController.STEP.ITEM_RESELECT)
		{
			StartItemTutorial2();
		}
		// Step 13
		else if (tc.GetStep() == (int)TutorialController.STEP.MAP_RETURN)
		{
			StartMapTutorial();
		}
		// Step 15
		else if (tc.GetStep() == (int)TutorialController.STEP.FINISH_TUTORIAL)
		{
			StartFinishTutorial();
		}
		// Step 10
		else if (tc.GetStep() == (int)TutorialController.STEP.PICTURE_BOOK)
		{
			StartPictureBookTutorial();
		}
		// Step 1
		else
		{
			tc.OpenWindow((int)TutorialController.WINDOW.SAKE, OnCloseTutorialWindow1);
		}
	}

	/// <summary>
	/// Raises the close tutorial window1 event.
	/// </summary>
	private void OnCloseTutorialWindow1()
	{
		tc.SetVisibleFinger(true);
	}

	/// <summary>
	/// Starts the tutorial2.
	/// </summary>
	private void StartTutorial2()
	{
		if (!isTutorial)
		{
			return;
		}
		
		tc.SetVisibleArrow(false);
		tc.SetVisibleFinger(false);
		tc.SetLock(false);
		
		tc.OpenWindow((int)TutorialController.WINDOW.SAKE_SELECTED, null);
	}

	/// <summary>
	/// Starts the tutorial3.
	/// </summary>
	private void StartTutorial3()
	{
		if (!isTutorial)
		{
			return;
		}
		
		tc.OpenWindow((int)TutorialController.WINDOW.BACK_HOME, OnCloseTutorialWindow3);
	}

	/// <summary>
	/// Raises the close tutorial window3 event.
	/// </summary>
	private void OnCloseTutorialWindow3()
	{
		tc.SetArrowParent(shopButton.transform);
		tc.SetVisibleArrow(true);
		tc.SetArrowPosition(TutorialController.POSITION_GAME1);
		
		shopButton.isEnabled = true;
	}

	/// <summary>
	/// Starts the item tutorial.
	/// </summary>
	private void StartItemTutorial()
	{
		if (!isTutorial)
		{
			return;
		}
		
		tc.OpenWindow((int)TutorialController.WINDOW.INCREASE, OnCloseItemTutorialWindow);
	}
	
	/// <summary>
	/// Raises the close item tutorial window event.
	/// </summary>
	private void OnCloseItemTutorialWindow()
	{
		tc.SetArrowParent(itemButton.transform);
		tc.SetVisibleArrow(true);
		tc.SetArrowPosition(TutorialController.POSITION_ITEM1);
		
		itemButton.isEnabled = true;
	}

	/// <summary>
	/// Starts the item tutorial2.
	/// </summary>
	private void StartItemTutorial2()
	{
		if (!isTutorial)
		{
			return;
		}
		
		tc.OpenWindow((int)TutorialController.WINDOW.ITEM, OnCloseItemTutorialWindow2);
		
		// Store item effects
		pinfo.lastVisitTime = gm.timeManager.nowDateTime;
		tutorialTsuchinokoCount = 0;
	}

	/// <summary>
	/// Raises the close item tutorial window2 event.
	/// </summary>
	private void OnCloseItemTutorialWindow2()
	{
		// Runs UpdateItem by hand because Update skips items during the tutorial, so the item
		// chosen in the tutorial starts here.
		UpdateItem();
	}

	/// <summary>
	/// Starts the picture book tutorial.
	/// </summary>
	private void StartPictureBookTutorial()
	{
		if (!isTutorial)
		{
			return;
		}
		
		tc.OpenWindow((int)TutorialController.WINDOW.DISCOVER, OnClosePictureBookTutorialWindow);
	}

	/// <summary>
	/// Raises the close picture book tutorial window event.
	/// </summary>
	private void OnClosePictureBookTutorialWindow()
	{
		tc.SetArrowParent(pictureBookButton.transform);
		tc.SetVisibleArrow(true);
		tc.SetArrowPosition(TutorialController.POSITION_PICTURE_BOOK1);
		
		pictureBookButton.isEnabled = true;
	}

	/// <summary>
	/// Starts the map tutorial.
	/// </summary>
	private void StartMapTutorial()
	{
		if (!isTutorial)
		{
			return;
		}
		
		tc.OpenWindow((int)TutorialController.WINDOW.BACK_HOME2, OnCloseMapTutorialWindow);
	}
	
	/// <summary>
	/// Raises the close map tutorial window event.
	/// </summary>
    private void OnCloseMapTutorialWindow()
    {
		tc.SetArrowParent(mapButton.transform);
		tc.SetVisibleArrow(true);
		tc.SetArrowPosition(TutorialController.POSITION_MAP1);
		
		mapButton.isEnabled = true;
	}
	
	/// <summary>
	/// Starts the finish tutorial.
	/// </summary>
	private void StartFinishTutorial()
	{
		if (!isTutorial)
		{
			return;
		}
		
		tc.OpenWindow((int)TutorialController.WINDOW.CONGRATULATIONS, OnCloseFinishTutorialWindow);
	}
	
	/// <summary>
	/// Raises the close finish tutorial window event.
	/// </summary>
	private void OnCloseFinishTutorialWindow()
	{
		// isTutorial is cleared before SetEnabledButtons, so buttons and later frames follow the
		// normal rules.
		isTutorial = false;
		tc.FinishTutorial();
		tc.SaveStep();

		gm.ga.analytics.TrackEvent("EVT_TUTORIAL", string.Empty, "END", 0);
		
		SetEnabledButtons(true);

		// The real prefecture starts out fresh with the initial set, and the clock starts now.
		pinfo.lastVisitTime = gm.timeManager.nowDateTime;
		DefaultTsuchinoko();
	}
}
