/*
 * Player save record and the static helpers that read and change it. Init builds a new game:
 * default settings, the start and GPS prefecture from the constants table, a zero count for every
 * master item, and random starting prefectures for the super and ultra creatures, which it then
 * passes to GameManager.MoveTsuchinoko. The static methods work on DataManager.userData, not on
 * the instance they are called through. Several of them create a missing entry on first use
 * instead of returning null.
 */
using System.Collections.Generic;

public class UserData
{
    //start:\u30C6\u30F3\u30D7\u30EC
    public bool isNotFirst;
    public bool isNotFirstMap;
    public int tutorialStep;
    public int bgmVolume;
    public int seVolume;
    //finish:\u30C6\u30F3\u30D7\u30EC

    public static readonly int MAX_VOLUME = 5;

    /// <summary>
    /// The prefecture the player is in; GetCurrentPrefectureInfo looks up or creates its
    /// PrefectureInfo.
    /// </summary>
    public int currentPrefectureId;
    public System.DateTime lastUpdateHighProbabilityMapTime;
    public System.DateTime lastUpdateTsuchinokoNewsTime;
    public List<HighProbabilityMapInfo> highProbabilityMapInfo = new List<HighProbabilityMapInfo>();
    public List<UserItemData> items = new List<UserItemData>();

    /// <summary>
    /// Movable creatures, one entry per SUPER or ULTRA master row; currentId holds a prefecture id.
    /// </summary>
    public List<MoveTsuchinokoInfo> superTsuchinokoInfos = new List<MoveTsuchinokoInfo>();
    public List<MoveTsuchinokoInfo> ultraTsuchinokoInfos = new List<MoveTsuchinokoInfo>();
    /// <summary>
    /// One record per creature id, added by AddTsuchinokoCount on the first capture.
    /// </summary>
    public List<TsuchinokoCaptureInfo> tsuchinokoCountInfos = new List<TsuchinokoCaptureInfo>();

    public int gpsPrefectureId;
    public TsuchinokoNewsInfo lastNewsInfo;
    public int changeSceneCount;
    public List<ItemUseInfo> itemUseInfos = new List<ItemUseInfo>();


    public void Init(){

        //start:\u30C6\u30F3\u30D7\u30EC
        this.isNotFirst = false;
        this.isNotFirstMap = false;
        this.tutorialStep = 0;
        // Both volumes start at 1 on a scale that goes up to MAX_VOLUME.
        this.bgmVolume = 1;
        this.seVolume = 1;
        //finish:\u30C6\u30F3\u30D7\u30EC

        //ゲーム開始地点
        this.changeSceneCount = 0;
        this.currentPrefectureId = StringUtil.ToInt(ConstantsMaster.GetValue("START_PREFECTURE_ID"));
        // The GPS prefecture starts equal to the start prefecture.
        this.gpsPrefectureId = this.currentPrefectureId;

        //アイテムを初期化
        this.items.Clear();
        // Adds one entry per master item, each with count 0, so after Init GetItem finds every
        // master item id.
        foreach(var data in DataManager.itemMaster.data)
        {
            UserItemData item = new UserItemData();
            item.id = data.id;
            item.num = 0;
            this.items.Add (item);
        }
        //スーパーとウルトラの初期位置を決める
        InitTsuchinokoPosition (this.superTsuchinokoInfos, TsuchinokoMaster.GetTypeTsuchinokos(TsuchinokoMasterData.TYPE_SUPER));
        InitTsuchinokoPosition(this.ultraTsuchinokoInfos, TsuchinokoMaster.GetTypeTsuchinokos(TsuchinokoMasterData.TYPE_ULTRA));

        //位置を反映する
        GameManager.MoveTsuchinoko(this.superTsuchinokoInfos);
        GameManager.MoveTsuchinoko(this.ultraTsuchinokoInfos);

        this.lastUpdateHighProbabilityMapTime = System.DateTime.MinValue;
        this.lastUpdateTsuchinokoNewsTime = System.DateTime.MinValue;
    }

    /// <summary>
    /// Rebuilds infos with one entry per master row; originId stays 0.
    /// </summary>
    private void InitTsuchinokoPosition(List<MoveTsuchinokoInfo> infos, List<TsuchinokoMasterData> tsuchinokos){
        infos.Clear();
        foreach(var data in tsuchinokos){
            MoveTsuchinokoInfo info = new MoveTsuchinokoInfo();
            info.id = data.id;
            // Called before the Add, so only the positions of earlier entries are passed as taken.
            info.currentId = GetTsuchinokoFirstPosition(infos);
            infos.Add (info);
        }
    }

    private int GetTsuchinokoFirstPosition(List<MoveTsuchinokoInfo> list){
        
        int[] ids = new int[list.Count];
        for (int i = 0; i < ids.Length; i++)
        {
            MoveTsuchinokoInfo info = list [i];
            ids [i] = info.currentId;
        }
        List<int> posList = new List<int> ();
        foreach(var data in DataManager.prefectureMaster.data){
            if (Utility.IsOverlap (data.id, ids))
            {
                continue;
            }
            posList.Add (data.id);
        }
        // Random.Range with int bounds excludes the maximum, so each remaining prefecture is
        // equally likely; posList must not be empty.
        return posList [UnityEngine.Random.Range (0, posList.Count)];
    }

    /// <summary>
    /// Never returns null, because GetPrefectureInfo creates a missing entry.
    /// </summary>
    public static PrefectureInfo GetCurrentPrefectureInfo(){
        return UserPrefectureData.GetPrefectureInfo (DataManager.userData.currentPrefectureId);
    }

    /// <summary>
    /// Returns null when the id has no entry.
    /// </summary>
    public static UserItemData GetItem(int id){
        return DataManager.userData.items.Find (c => c.id == id);
    }

    /// <summary>
    /// Looks up the master id of the ticket item type, then returns the player's entry for that id.
    /// </summary>
    public static UserItemData GetTicketItem(){
        var data = ItemMaster.GetItemByType (ItemMasterData.TYPE_TICKET);
        return GetItem (data.id);
    }

    public static UserItemData GetOmanjyuItem(){
        var data = ItemMaster.GetItemByType (ItemMasterData.TYPE_MANJYU);
        return GetItem (data.id);
    }

    /// <summary>
    /// Returns 0 for a creature never captured, since such a creature has no record.
    /// </summary>
    public static int GetTsuchinokoCount(int id){
        var info = DataManager.userData.tsuchinokoCountInfos.Find (c => c.id == id);
        if(info == null){
            return 0;
        }
        return info.count;
    }

    /// <summary>
    /// Creates a missing record at 0 before incrementing, so the first capture returns 1.
    /// </summary>
    public static int AddTsuchinokoCount(int id){
        var list = DataManager.userData.tsuchinokoCountInfos;
        var info = list.Find (c => c.id == id);
        if(info == null){
            info = new TsuchinokoCaptureInfo (id, 0);
            list.Add (info);
        }
        info.count++;
        return info.count;
    }

    public static TsuchinokoCaptureInfo GetTsuchinokoCaptureInfo(int id){
        return DataManager.userData.tsuchinokoCountInfos.Find (c => c.id == id);
    }

    /// <summary>
    /// True when some record has captures but isPictureBook is still false.
    /// </summary>
    public static bool ExistsNewTsuchinokoCaptureInfo(){
        foreach (var info in DataManager.userData.tsuchinokoCountInfos)
        {
            if(info.count > 0 && !info.isPictureBook){
                return true;
            }
        }
        return false;
    }

    public static ItemUseInfo GetItemUseInfo(int id){
        return DataManager.userData.itemUseInfos.Find (c => c.id == id);
    }

    /// <summary>
    /// Inserts or overwrites by id, and always replaces both times together.
    /// </summary>
    public static void SetItemUseTime(int id, System.DateTime sakeTime, System.DateTime fueTime){
        var list = DataManager.userData.itemUseInfos;
        var info = list.Find (c => c.id == id);
        if(info == null){
            info = new ItemUseInfo (id, sakeTime, fueTime);
            list.Add (info);
        }else{
            info.id = id;
            info.lastUsedSakeTime = sakeTime;
            info.lastUsedFueTime = fueTime;
        }
    }
}
