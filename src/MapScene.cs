/*
 * Runs the prefecture map screen. Init places the map and player for the tutorial island or the
 * saved prefecture, tints high-probability regions, and adds flags and roaming markers. It also
 * starts a GPS lookup, which Update polls until a result arrives. Tapping a region reads its id
 * from the object name and asks the ticket dialog to confirm the price. A confirmed, affordable
 * trip deducts tickets, scrolls the map, walks the player there, moves the roaming creatures and
 * rebuilds the news. The isCompletFade, isSelected, isGetGps and isCloseTutorialWindow flags
 * decide when taps are accepted.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class MapScene : AdjustTimeScene {

    /// <summary>
    /// Duration in seconds of the eased scroll run by UpdateMapPosition.
    /// </summary>
    private const float MOVE_TIME = 0.3f;
    private const float PLAYER_MOVE_TIME = 0.5f;

    /// <summary>
    /// Static, so the name outlives this object, which SceneDestroy destroys; GetPrevSceneName
    /// returns it.
    /// </summary>
    [System.NonSerialized]
    public static string prevSceneName;

    [SerializeField]
    private GameObject map;
    [SerializeField]
    private UIScrollView scrollView;
    [SerializeField]
    private GameObject selector;
    [SerializeField]
    private GameObject colorMap;
    [SerializeField]
    private UISprite player;
    [SerializeField]
    private UISprite antenna;
    [SerializeField]
    private DigitSprite ticketCounter;
    [SerializeField]
    private GameObject ticketCounterMax;
    [SerializeField]
    private MapTicketDialog ticketDialog;
    [SerializeField]
    private GameObject ultra;
    [SerializeField]
    private GameObject super1;
    [SerializeField]
    private GameObject super2;
    [SerializeField]
    private GameObject super3;
    [SerializeField]
    private TsuchinokoNewsWindow newsWindow;
    [SerializeField]
    private UI2DSprite currentName;
    [SerializeField]
    private UI2DSprite gpsName;
    [SerializeField]
    private GameObject gpsMessage;
    [SerializeField]
    private UISprite flagPrefab;
    [SerializeField]
    private UISprite tutorialIsland;


    [SerializeField]
    private UISprite superPrefab;
    [SerializeField]
    private GameObject osusumeButton;
    
    /// <summary>
    /// Set once a destination is chosen, or the current prefecture is re-tapped, and never cleared
    /// here, so OnSelect ignores later taps. SetPlayerTarget also reads it to tell a walk the
    /// player asked for (sound plus finish callback) from the silent first placement.
    /// </summary>
    private bool isSelected = false;

    /// <summary>
    /// selectId, ticketNum and ticketItem are captured in OnSelect and read again in OnDialogClose,
    /// because the dialog callback receives only the result.
    /// </summary>
    private int selectId;
    private int ticketNum;
    private UserItemData ticketItem;

    /// <summary>
    /// Scroll animation state: MoveMapCenter fills these and UpdateMapPosition advances them each
    /// frame while isMoving is true.
    /// </summary>
    private Vector2 targetPosition;
    private Vector2 startPosition;
    private float elapsedTime;
    private bool isMoving = false;
    /// <summary>
    /// True while the first-visit message is open, so OpenTsuchinokoNews does not stack another
    /// dialog on it.
    /// </summary>
    private bool isOpenFirstNews = false;

    /// <summary>
    /// True only between a finished fade-in or door-open and the next leaving action; gates both
    /// taps and news.
    /// </summary>
    private bool isCompletFade = false;

    /// <summary>
    /// Latch so UpdateGps applies the GPS result once; the tutorial also needs it before a tap is
    /// accepted.
    /// </summary>
    private bool isGetGps = false;

    /// <summary>
    /// Set when the first tutorial window closes. The arrow step starts only after both this and
    /// the GPS result are in, whichever comes second.
    /// </summary>
    private bool isCloseTutorialWindow = false;

    #region implemented abstract members of BaseScene

    public override void SceneInit()
    {
        base.SceneInit();
        InitMap();
        SetTicketNum();
        UpdateOnce += FadeIn;
        gpsMessage.SetActive(true);

        // The lookup runs as a coroutine on gm and returns nothing here. UpdateGps reads
        // gm.gpsPrefectureId each frame, and gpsMessage stays visible until then.
        StartCoroutine(gm.GetGpsPrefectureId());
    }

    public override void SceneDestroy()
    {
        base.SceneDestroy();

        // Saved on leaving so spent tickets, the new current prefecture and the news state
        // persist.
        SaveDataManager.SaveUser(DataManager.userData);

        if (isTutorial)
        {
            tc.ResetArrow();
        }

        Destroy(gameObject);
    }

    public override string GetPrevSceneName()
    {
        return prevSceneName;
    }

    public override void SetPrevSceneName(string name)
    {
        prevSceneName = name;
    }

    #endregion


    protected override void Update()
    {
        base.Update();

        // Outside the tutorial, per-frame work waits until the time manager has a date-time (news
        // stamping uses nowDateTime); the tutorial goes ahead without it.
        if (!isTutorial && !gm.timeManager.isGetDateTime)
        {
            return;
        }

        UpdateMapPosition();

        UpdateGps();

        // The tutorial never recolors the map or opens news.
        if (isTutorial)
        {
            return;
        }

        // SetMapColor reruns only when gm reports a change to the high-probability data.
        if (gm.UpdateHighProbabilityMap())
        {
            SetMapColor();
        }

        OpenTsuchinokoNews();
    }

    /// <summary>
    /// Tap handler for a region. Taps are dropped before the fade completes and after a selection
    /// is made. In the tutorial, taps are also dropped until the first window has closed and GPS
    /// has arrived.
    /// </summary>
    public void OnSelect(GameObject target)
    {
        if (!isCompletFade)
        {
            return;
        }

        if (isSelected)
        {
            return;
        }

        if (isTutorial)
        {
            if (!isCloseTutorialWindow || !isGetGps)
            {
                return;
            }
        }

        // Names follow map_select_NN, so map_select_07 gives id 7; the same two-digit form is
        // built in GetSprite.
        Regex regex = new Regex("map_select_(\\d+)");
        Match match = regex.Match(target.name);
        int id = StringUtil.ToInt(match.Groups[1].Value);

        // The tutorial accepts only the GPS prefecture. Otherwise, tapping the current prefecture
        // costs nothing and leaves the map like the back button.
        if (isTutorial)
        {
            if (id != DataManager.userData.gpsPrefectureId)
            {
                return;
            }
        }
        else
        {
            if (id == DataManager.userData.currentPrefectureId)
            {
                isSelected = true;
                OnBackClick();
                return;
            }
        }

        SetEnabledButtons(false);

        selectId = id;

        // The tutorial trip is charged the fixed tutorial amount that OnCloseTutorialWindow1
        // granted earlier. A normal trip is priced by the from/to ticket table.
        if (isTutorial)
        {
            ticketNum = TutorialController.TUTORIAL_TICKET_NUM;
        }
        else
        {
            ticketNum = MapTicketTableMaster.GetTicketNum(DataManager.userData.currentPrefectureId, selectId);
        }

        ticketItem = UserData.GetTicketItem();

        string prefecture = PrefectureMaster.GetPrefecture(selectId).name;
        string message = TextMaster.GetText("TEXT_USE_TICKET", prefecture, ticketNum.ToString());
        // The dialog shows the tickets held, not the price; the balance is checked only in
        // OnDialogClose.
        ticketDialog.Setup(message, ticketItem.num);

        OpenDialog(null, OnDialogClose, ticketDialog.gameObject);
    }

    /// <summary>
    /// A declined dialog just returns. In the tutorial, buttons stay disabled even after a decline.
    /// </summary>
    private void OnDialogClose(Dialog.RESULT result)
    {

        if (!isTutorial)
        {
            SetEnabledButtons(true);
        }

        if (result != Dialog.RESULT.YES)
        {
            return;
        }

        // With too few tickets, the same dialog is reused with a shortage message, and YES there
        // goes to the shop. For example, holding 2 against a price of 3 ends up here and nothing
        // is deducted.
        if (ticketItem.num < ticketNum)
        {
            SetEnabledButtons(false);
            ticketDialog.Setup(TextMaster.GetText("TEXT_NOT_ENOUGH_TICKET"), ticketItem.num);
            OpenDialog(null, OnShopDialogClose, ticketDialog.gameObject);
            return;
        }

        // Deducted on the shared ticket item object before the on-screen counter is refreshed.
        ticketItem.num -= ticketNum;
        SetTicketNum();

        gm.ga.analytics.TrackEvent("EVT_TICKET", string.Empty, "USE", ticketNum);

        GotoSelectPlace();
    }

    /// <summary>
    /// isSelected must be set before SetPlayerTarget so the walk gets its sound and the
    /// OnFinishTween callback that leaves the scene. The creatures are moved and their markers
    /// redrawn before UpdateNews, so the news describes the new positions.
    /// </summary>
    private void GotoSelectPlace()
    {
        SetEnabledButtons(false);
        isSelected = true;

        MoveMapCenter(selectId);
        SetPlayerTarget(selectId);
        DataManager.userData.currentPrefectureId = selectId;

        MoveTsuchinoko();
        UpdateNews();
    }

    private void OnShopDialogClose(Dialog.RESULT result)
    {
        SetEnabledButtons(true);
        if (result == Dialog.RESULT.YES)
        {
            OnShopClick();
        }
    }

    /// <summary>
    /// Above 999 the digits are replaced by the max indicator: 1000 shows only ticketCounterMax,
    /// while 999 shows the digit counter.
    /// </summary>
    private void SetTicketNum()
    {
        ticketCounterMax.SetActive(false);
        ticketCounter.gameObject.SetActive(false);

        int num = UserData.GetTicketItem().num;
        if (num > 999)
        {
            ticketCounterMax.SetActive(true);
        }
        else
        {
            ticketCounter.gameObject.SetActive(true);
            ticketCounter.SetNum(UserData.GetTicketItem().num);
        }
    }

    private void SetPlaceName(UI2DSprite sprite, int id)
    {
        sprite.sprite2D = GameUtil.LoadMapPlaceName(id);
    }

    private void SetTutorialPlaceName()
    {
        currentName.sprite2D = Resources.Load<Sprite>("Prefabs/Place/map_ken_name_tutorial");
    }

    /// <summary>
    /// The tutorial starts with buttons off and the player on the island. Otherwise the map is
    /// centered instantly and the player placed with a zero-length tween. All markers are hidden
    /// first, and UpdateTsuchinokoPosition re-shows those that have data.
    /// </summary>
    private void InitMap()
    {
        tutorialIsland.gameObject.SetActive(isTutorial);

        int prefectureId = DataManager.userData.currentPrefectureId;
        if (isTutorial)
        {
            SetEnabledButtons(false);
            SetPlayerToIsland();
            SetTutorialPlaceName();
        }
        else
        {
            SetMapCenter(prefectureId);
            SetPlayerTarget(prefectureId, 0f);
            SetPlaceName(currentName, prefectureId);
        }

        antenna.gameObject.SetActive(false);
        super1.SetActive(false);
        super2.SetActive(false);
        super3.SetActive(false);
        ultra.SetActive(false);

        SetMapColor();
        UpdateTsuchinokoPosition();

        SetFlags();
    }

    /// <summary>
    /// Ids are zero-padded to two digits, so 5 looks up map_select_05/Sprite under colorMap.
    /// Returns null when no child matches.
    /// </summary>
    private UISprite GetSprite(int id)
    {
        string num = string.Format("{0:D2}", id);
        Transform target = colorMap.transform.FindChild("map_select_" + num + "/Sprite");

        if (target == null)
        {
            return null;
        }

        return target.GetComponent<UISprite>();
    }

    /// <summary>
    /// Uses the region's parent in map-local space. This is the anchor for the player, flags,
    /// antenna, markers and direction checks.
    /// </summary>
    private Vector3 GetSpritePosition(int id)
    {
        return GetSprite(id).transform.parent.localPosition;
    }

    /// <summary>
    /// Alpha is forced to 0.7 whatever the sprite had.
    /// </summary>
    private void SetColor(UISprite sprite, float r, float g, float b)
    {
        Color color = sprite.color;
        color.r = r;
        color.g = g;
        color.b = b;
        color.a = 0.7f;
        sprite.color = color;
    }

    /// <summary>
    /// Snaps with no easing and cancels any scroll in progress.
    /// </summary>
    private void SetMapCenter(int id)
    {
        Utility.SetScrollViewPosition(scrollView, GetMapPosition(id));
        isMoving = false;
    }

    /// <summary>
    /// Starts from the map parent's current offset, so a new move begun mid-scroll continues
    /// smoothly from where it is.
    /// </summary>
    private void MoveMapCenter(int id)
    {
        targetPosition = GetMapPosition(id);
        startPosition = map.transform.parent.localPosition;
        elapsedTime = 0.0f;
        isMoving = true;
    }

    /// <summary>
    /// The scroll offset is the negated region position times the map scale, which brings the
    /// region to the view center. For example, a region at (100, -40) with scale 2 gives (-200,
    /// 80).
    /// </summary>
    private Vector3 GetMapPosition(int id)
    {
        Vector3 position = -GetSpritePosition(id);
        position.x *= map.transform.localScale.x;
        position.y *= map.transform.localScale.y;
        return position;
    }

    /// <summary>
    /// The position is computed from the elapsed time before it is advanced. Once elapsed passes
    /// MOVE_TIME, the view snaps to the exact target so the last eased frame cannot leave it short.
    /// </summary>
    private void UpdateMapPosition()
    {
        if (!isMoving)
        {
            return;
        }

        Vector2 position;
        position.x = Easing.easeOutQuad(elapsedTime, startPosition.x, targetPosition.x - startPosition.x, MOVE_TIME);
        position.y = Easing.easeOutQuad(elapsedTime, startPosition.y, targetPosition.y - startPosition.y, MOVE_TIME);
        Utility.SetScrollViewPosition(scrollView, position);

        elapsedTime += Time.deltaTime;
        if (elapsedTime > MOVE_TIME)
        {
            Utility.SetScrollViewPosition(scrollView, targetPosition);
            isMoving = false;
        }
    }

    /// <summary>
    /// Every region is hidden first; only entries in highProbabilityMapInfo are tinted and shown.
    /// Red stays at 1.0 while green rises 0, 0.3, 0.6, 0.9 from red to yellow. An entry matching no
    /// listed color is still shown with its current tint.
    /// </summary>
    private void SetMapColor()
    {
        for (int i = 0; i < colorMap.transform.childCount; i++)
        {
            Transform child = colorMap.transform.GetChild(i);
            child.gameObject.SetActive(false);
        }

        foreach (HighProbabilityMapInfo info in DataManager.userData.highProbabilityMapInfo)
        {
            UISprite sprite = GetSprite(info.id);

            if (info.color == ProbabilityMasterData.COLOR_RED)
            {
                SetColor(sprite, 1.0f, 0f, 0f);
            }

            if (info.color == ProbabilityMasterData.COLOR_PINK)
            {
                SetColor(sprite, 1.0f, 0.3f, 0f);
            }

            if (info.color == ProbabilityMasterData.COLOR_ORANGE)
            {
                SetColor(sprite, 1.0f, 0.6f, 0f);
            }

            if (info.color == ProbabilityMasterData.COLOR_YELLOW)
            {
                SetColor(sprite, 1.0f, 0.9f, 0f);
            }

            sprite.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// gm moves the creatures first. Shadows then tween from each origin to its current spot, and
    /// the markers jump to the current spots.
    /// </summary>
    private void MoveTsuchinoko()
    {
        gm.MoveAllTsuchinoko();

        ShowTsuchinokoShadow();
        UpdateTsuchinokoPosition();
    }

    private void UpdateTsuchinokoPosition()
    {
        // The Nth roaming super has the Nth marker; a marker with no creature stays hidden.
        GameObject[] supers = { super1, super2, super3 };
        // Infos beyond the three markers are not displayed.
        List<MoveTsuchinokoInfo> superInfos = DataManager.userData.superTsuchinokoInfos;
        for (int i = 0; i < supers.Length && i < superInfos.Count; i++)
        {
            SetTsuchinokoMarker(supers[i], superInfos[i]);
        }

        // Only the first ultra entry gets the single ultra marker.
        if (DataManager.userData.ultraTsuchinokoInfos.Count > 0)
        {
            SetTsuchinokoMarker(ultra, DataManager.userData.ultraTsuchinokoInfos[0]);
        }
    }

    private void SetTsuchinokoMarker(GameObject marker, MoveTsuchinokoInfo tinfo)
    {
        marker.transform.localPosition = GetPlayerPrefecturePosition(tinfo.currentId);
        marker.SetActive(true);
    }

    /// <summary>
    /// Waits until gm.gpsPrefectureId is non-zero. A positive value is stored as the user's GPS
    /// prefecture; a negative one keeps the saved id, which the antenna and name then show. In the
    /// tutorial, step 0 finishes the tutorial after 1.5 s. If the first window has already closed,
    /// the arrow step starts instead.
    /// </summary>
    private void UpdateGps()
    {
        if (isGetGps)
        {
            return;
        }

        if (gm.gpsPrefectureId == 0)
        {
            return;
        }

        gpsMessage.SetActive(false);

        if (gm.gpsPrefectureId > 0)
        {
            DataManager.userData.gpsPrefectureId = gm.gpsPrefectureId;
        }

        gpsName.gameObject.SetActive(true);
        SetAntennaPosition(DataManager.userData.gpsPrefectureId);
        SetPlaceName(gpsName, DataManager.userData.gpsPrefectureId);
        isGetGps = true;

        if (isTutorial)
        {
            if (tc.GetStep() == 0)
            {
                Invoke("FinishTutorial", 1.5f);
            }
            else if (isCloseTutorialWindow)
            {
                StartTutorial2();
            }
        }
    }

    private void SetSpritePosition(GameObject go, int id)
    {
        go.SetActive(true);
        go.transform.localPosition = GetSpritePosition(id);
    }

    /// <summary>
    /// scale.x becomes -1 when the target lies to the player's right and 1 otherwise; the 5-unit
    /// nudge takes the same sign. For example, moving from x=0 to a region at x=50 gives scale -1
    /// and ends at 50 + playerX - 5.
    /// </summary>
    private void SetPlayerTarget(int id, float time = 0.5f)
    {
        Vector2 position = GetSpritePosition(id);
        PrefectureMasterData prefecture = PrefectureMaster.GetPrefecture(id);
        Vector2 scale = player.transform.localScale;

        scale.x = (player.transform.localPosition.x < position.x) ? -1 : 1;
        player.transform.localScale = scale;

        position.x += (prefecture.playerX + (5f * scale.x));
        position.y += prefecture.playerY;

        // The walk sound loops until OnFinishTween stops it.
        TweenPosition.Begin(player.gameObject, time, position);
        if (isSelected)
        {
            SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_WALK, true);
            player.GetComponent<TweenPosition>().SetOnFinished(new EventDelegate.Callback(OnFinishTween));
        }
    }

    /// <summary>
    /// Puts the player at offset (+15, -20) from the island and mirrors it. The view is then
    /// centered there with the same negate-and-scale rule as GetMapPosition.
    /// </summary>
    private void SetPlayerToIsland()
    {
        Vector3 position = tutorialIsland.transform.localPosition;
        position.x += 15f;
        position.y += -20f;
        player.transform.localPosition = position;

        Vector3 scale = player.transform.localScale;
        scale.x *= -1;
        player.transform.localScale = scale;

        position.x *= map.transform.localScale.x;
        position.y *= map.transform.localScale.y;
        Utility.SetScrollViewPosition(scrollView, -position);
        isMoving = false;
    }

    /// <summary>
    /// Runs after a chosen walk ends. If the tutorial step is finished, it goes to the game;
    /// otherwise it returns to the previous scene.
    /// </summary>
    private void OnFinishTween()
    {
        if (isTutorial)
        {
            gm.ga.analytics.TrackEvent("EVT_TUTORIAL", string.Empty, "MOVE");
        }

        SoundPlayer.GetInstance().StopAllSe();
        if (isTutorial && (tc.GetStep() == TutorialController.STEP_FINISHED))
        {
            GotoGame();
        }
        else
        {
            OnBackClick();
        }
    }

    /// <summary>
    /// Region anchor plus the per-prefecture antenna offset from the master data.
    /// </summary>
    private void SetAntennaPosition(int id)
    {
        SetSpritePosition(antenna.gameObject, id);

        PrefectureMasterData pm = PrefectureMaster.GetPrefecture(id);
        Vector3 position = antenna.transform.localPosition;
        position.x += pm.antennaX;
        position.y += pm.antennaY;
        antenna.transform.localPosition = position;
    }

    private void SetFlags()
    {
        foreach (PrefectureMasterData pm in DataManager.prefectureMaster.data)
        {
            SetFlag(pm);
        }
    }

    /// <summary>
    /// The flag number adds 1 while lastUsedSakeTime is still ahead of now and 2 while
    /// lastUsedFueTime is. Both ahead gives map_ic_flag_03; neither adds no flag.
    /// </summary>
    private void SetFlag(PrefectureMasterData pm)
    {
        ItemUseInfo itemInfo = UserData.GetItemUseInfo(pm.id);
        if (itemInfo == null)
        {
            return;
        }

        int spriteNo = 0;
        if (itemInfo != null)
        {
            if (itemInfo.lastUsedSakeTime > gm.timeManager.nowDateTime)
            {
                spriteNo += 1;
            }

            if (itemInfo.lastUsedFueTime > gm.timeManager.nowDateTime)
            {
                spriteNo += 2;
            }
        }

        if (spriteNo == 0)
        {
            return;
        }

        // Each flag is a clone placed beside the prefab with the prefab's scale, then made active.
        UISprite flag = (UISprite)Instantiate(flagPrefab);
        flag.transform.parent = flagPrefab.transform.parent;
        flag.transform.localScale = flagPrefab.transform.localScale;
        flag.gameObject.SetActive(true);

        flag.spriteName = "map_ic_flag_0" + spriteNo;
        Vector2 position = GetSpritePosition(pm.id);
        position.x += pm.flagX;
        position.y += pm.flagY;
        flag.transform.localPosition = position;
    }

    /// <summary>
    /// One fading shadow per super, starting at its origin prefecture.
    /// </summary>
    private void ShowTsuchinokoShadow()
    {
        foreach (MoveTsuchinokoInfo tinfo in DataManager.userData.superTsuchinokoInfos)
        {
            Vector3 position = GetPlayerPrefecturePosition(tinfo.originId);
            GameObject shadow = CreateTsuchinokoShadow(position);
            shadow.SetActive(true);
            MoveTsuchinokoShadow(shadow, tinfo);
        }
    }

    /// <summary>
    /// Over 0.5 s the shadow slides to the current prefecture while its alpha runs from 0.3 down to
    /// 0.
    /// </summary>
    private void MoveTsuchinokoShadow(GameObject go, MoveTsuchinokoInfo tinfo)
    {
        Vector3 position = GetPlayerPrefecturePosition(tinfo.currentId);
        TweenPosition.Begin(go, 0.5f, position);
        TweenAlpha.Begin(go, 0.5f, 0f);
        go.GetComponent<TweenAlpha>().from = 0.3f;
    }

    /// <summary>
    /// Shadows are drawn at 0.8 of the prefab scale.
    /// </summary>
    private GameObject CreateTsuchinokoShadow(Vector3 position)
    {
        UISprite shadow =(UISprite)Instantiate(superPrefab);
        Transform t = shadow.transform;
        t.parent = superPrefab.transform.parent;
        t.localPosition = position;
        t.localScale = superPrefab.transform.localScale * 0.8f;
        return t.gameObject;
    }

    /// <summary>
    /// Same anchor as SetPlayerTarget but without the facing nudge, so markers and shadows sit at
    /// the prefecture's player point.
    /// </summary>
    private Vector3 GetPlayerPrefecturePosition(int id)
    {
        Vector2 position = GetSpritePosition(id);
        PrefectureMasterData prefecture = PrefectureMaster.GetPrefecture(id);
        position.x += prefecture.playerX;
        position.y += prefecture.playerY;
        return position;
    }

    /// <summary>
    /// Fills a random news template with the region, current prefecture, origin prefecture, a
    /// random feature marked red and underlined in NGUI markup, and a compass word from
    /// GetDirection.
    /// </summary>
    private string GetTsuchinokoNews(MoveTsuchinokoInfo tinfo)
    {
        PrefectureMasterData currentPrefecture = PrefectureMaster.GetPrefecture(tinfo.currentId);
        List<TsuchinokoNewsMasterData> data = DataManager.tsuchinokoNewsMaster.data;
        int news = Random.Range(0, data.Count);
        string region = RegionMaster.GetRegion(currentPrefecture.region).name;
        string prefecture = currentPrefecture.name;
        string originPrefecture = PrefectureMaster.GetPrefecture(tinfo.originId).name;
        string feature = "[u][ff0000]" + GetFeature(tinfo.id) + "[-][/u]";
        string[] dirs = {
            TextMaster.GetText("TEXT_NORTH"),
            TextMaster.GetText("TEXT_EAST"),
            TextMaster.GetText("TEXT_SOUTH"),
            TextMaster.GetText("TEXT_WEST")};
        string direction = dirs[GetDirection(tinfo.originId, tinfo.currentId)];
        return TextMaster.GetText(data[news].text, region, prefecture, originPrefecture, feature, direction);
    }

    private string GetFeature(int id)
    {
        List<TsuchinokoFeatureMasterData> feature = TsuchinokoFeatureMaster.GetFeatures(id);
        int num = Random.Range(0, feature.Count);
        return TextMaster.GetText(feature[num].text);
    }

    /// <summary>
    /// Called every frame. On the first map visit, a one-time message opens and the flag is saved;
    /// its close handler calls back in so pending news can follow at once. Otherwise news opens
    /// only while gm.hasTsuchinokoNews is set; it is rebuilt, shown and time-stamped, and the flag
    /// is cleared so the next frame does not reopen it.
    /// </summary>
    private void OpenTsuchinokoNews()
    {
        if (!isCompletFade)
        {
            return;
        }

        if (isOpenFirstNews)
        {
            return;
        }


        if (!DataManager.userData.isNotFirstMap)
        {
            SetEnabledButtons(false);
            DataManager.userData.isNotFirstMap = true;
            isOpenFirstNews = true;
            OpenDialog(Dialog.TYPE.OK, TextMaster.GetText("TEXT_MAP_FIRST_NEWS"), OnCloseFirstNewsMessage);
            return;
        }

        if (!gm.hasTsuchinokoNews)
        {
            return;
        }

        SetEnabledButtons(false);
        UpdateNews();
        TsuchinokoNewsInfo info = DataManager.userData.lastNewsInfo;
        newsWindow.Setup(info.id, info.message);
        OpenDialog(Dialog.TYPE.CLOSE, null, OnCloseNews, newsWindow.gameObject);
        DataManager.userData.lastUpdateTsuchinokoNewsTime = gm.timeManager.nowDateTime;
        gm.hasTsuchinokoNews = false;
    }

    private void OnCloseFirstNewsMessage(Dialog.RESULT result)
    {
        SetEnabledButtons(true);
        isOpenFirstNews = false;
        OpenTsuchinokoNews();
    }

    /// <summary>
    /// Rebuilds and stores the news; OnNewsClick shows the stored copy later.
    /// </summary>
    private void UpdateNews()
    {
        MoveTsuchinokoInfo tinfo = GetNewsTsuchinoko();
        DataManager.userData.lastNewsInfo = CreateTsuchinokoNews(tinfo);
    }

    private TsuchinokoNewsInfo CreateTsuchinokoNews(MoveTsuchinokoInfo tinfo)
    {
        TsuchinokoNewsInfo info = new TsuchinokoNewsInfo();
        info.id = tinfo.id;
        info.message = GetTsuchinokoNews(tinfo);
        return info;
    }

    /// <summary>
    /// Picks the super with the lowest GetTsuchinokoCount and breaks ties with a random 0–99 key.
    /// For example, counts {2, 0, 0} pick one of the two zeros at random.
    /// </summary>
    private MoveTsuchinokoInfo GetNewsTsuchinoko()
    {
        List<SortInfo> li = new List<SortInfo>();
        foreach (MoveTsuchinokoInfo tinfo in DataManager.userData.superTsuchinokoInfos)
        {
            SortInfo info = new SortInfo();
            info.info = tinfo;
            info.count = UserData.GetTsuchinokoCount(tinfo.id);
            info.sortOrder = Random.Range(0, 100);
            li.Add(info);
        }

        li.Sort((a, b) => {
            if (a.count == b.count)
            {
                return a.sortOrder - b.sortOrder;
            }

            return a.count - b.count;
        });

        return li[0].info;
    }

    private void OnCloseNews(Dialog.RESULT result)
    {
        SetEnabledButtons(true);
    }

    private class SortInfo
    {
        public MoveTsuchinokoInfo info;
        public int count;
        public int sortOrder;
    }

    /// <summary>
    /// Returns an index into north, east, south, west. The larger axis difference wins, so (+30,
    /// +10) gives 1 (east), and a tie takes the vertical branch. A larger y counts as north.
    /// </summary>
    private int GetDirection(int src, int dst)
    {
        Vector2 srcPosition = GetSpritePosition(src);
        Vector2 dstPosition = GetSpritePosition(dst);

        if (Mathf.Abs(dstPosition.x - srcPosition.x) > Mathf.Abs(dstPosition.y - srcPosition.y))
        {
            return (dstPosition.x > srcPosition.x) ? 1 : 3;
        }
        else
        {
            return (dstPosition.y > srcPosition.y) ? 0 : 2;
        }
    }

    /// <summary>
    /// Reopens the stored news without rebuilding it.
    /// </summary>
    public void OnNewsClick()
    {
        if (DataManager.userData.lastNewsInfo == null)
        {
            return;
        }

        SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);

        SetEnabledButtons(false);
        TsuchinokoNewsInfo info = DataManager.userData.lastNewsInfo;
        newsWindow.Setup(info.id, info.message);
        OpenDialog(Dialog.TYPE.CLOSE, null, OnCloseNews, newsWindow.gameObject);
    }

    /// <summary>
    /// Entry matches how the previous scene left: a door from the shop, a wipe from the title, a
    /// slide otherwise. Each ends in OnCompleteFade, which opens the scene to taps.
    /// </summary>
    private void FadeIn()
    {
        string prevScene = SceneController.GetInstance().GetPrevSceneName();
        if (prevScene.Contains("ShopScene"))
        {
            DoorOpen();
        }
        else if (prevScene == "TitleScene")
        {
            WipeFader fader = GameObject.Find("WipeFader").GetComponent<WipeFader>();
            fader.FadeIn(OnCompleteFade);
        }
        else
        {
            SlideFader fader = GameObject.Find("SlideFader").GetComponent<SlideFader>();
            fader.FadeIn(OnCompleteFade);
        }
    }

    /// <summary>
    /// Clearing isCompletFade stops taps and news while the door closes.
    /// </summary>
    public void OnShopClick()
    {
        isCompletFade = false;

        SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
        SetEnabledButtons(false);

        DoorController door = GameObject.Find("Door").GetComponent<DoorController>();
        door.Close(0.5f, GotoShop);
    }

    private void GotoShop()
    {
        SceneController.GetInstance().ChangeScene("ShopScene");
    }

    private void DoorOpen()
    {
        DoorController door = GameObject.Find("Door").GetComponent<DoorController>();
        door.Open(0.5f, OnCompleteFade);
    }

    /// <summary>
    /// The tutorial window opens one second after the fade.
    /// </summary>
    private void OnCompleteFade()
    {
        isCompletFade = true;

        if (isTutorial)
        {
            Invoke("StartTutorial", 1.0f);
        }
    }

    public void OnBackClick()
    {
        isCompletFade = false;

        SoundPlayer.GetInstance().PlaySe(SoundPlayer.SE_BUTTON, false);
        SetEnabledButtons(false);

        SlideFader fader = GameObject.Find("SlideFader").GetComponent<SlideFader>();
        fader.FadeOut(GoBack);
    }

    private void GoBack()
    {
        SceneController.GetInstance().BackScene();
    }

    private void GotoGame()
    {
        SlideFader fader = GameObject.Find("SlideFader").GetComponent<SlideFader>();
        fader.FadeOut(OnCompleteGameFade);
    }

    private void OnCompleteGameFade()
    {
        SceneController.GetInstance().ChangeScene("GameScene");
    }

    /// <summary>
    /// Does nothing at step 0 or when the controller is not running.
    /// </summary>
    private void StartTutorial()
    {
        if (!isTutorial)
        {
            return;
        }

        if (tc.GetStep() == 0 || !tc.IsRunning())
        {
            return;
        }

        tc.OpenWindow(TutorialMessageMasterData.STEP_MAP2, OnCloseTutorialWindow1);
    }

    /// <summary>
    /// Grants exactly the tutorial amount that OnSelect will charge, so the tutorial trip nets zero
    /// tickets.
    /// </summary>
    private void OnCloseTutorialWindow1()
    {
        UserData.GetTicketItem().num += TutorialController.TUTORIAL_TICKET_NUM;
        SetTicketNum();
        isCloseTutorialWindow = true;

        if (isGetGps)
        {
            StartTutorial2();
        }
    }

    /// <summary>
    /// Points the tutorial arrow down at the antenna, 20 units above it, and scrolls to the GPS
    /// prefecture.
    /// </summary>
    private void StartTutorial2()
    {
        if (!isTutorial)
        {
            return;
        }

        tc.SetVisibleArrow(true);
        tc.SetArrowRotation(-180f);
        tc.SetArrowParent(antenna.transform);
        Vector3 position = Vector3.zero;
        position.y += 20f;
        tc.SetArrowPosition(position);
        MoveMapCenter(DataManager.userData.gpsPrefectureId);
    }

    /// <summary>
    /// Called by name from UpdateGps at step 0. It moves to the GPS prefecture as if selected, with
    /// no ticket dialog or charge.
    /// </summary>
    private void FinishTutorial()
    {
        selectId = DataManager.userData.gpsPrefectureId;
        GotoSelectPlace();
        tc.FinishTutorial();
        tc.SaveStep();
    }
}
