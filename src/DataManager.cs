/*
 * Holds the game's lookup tables and the player's save as static fields that the rest of the code
 * reads directly. LoadMaster fills every table field by loading a ScriptableObject asset from the
 * resources folder. InitUserData then loads or creates the save and applies its volumes to the
 * sound player. InitUserData reads a constant through DataManager.constantsMaster, so LoadMaster
 * must run first. The table classes below read the list held on the matching DataManager field,
 * mostly by a linear search.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataManager {
	public static ConstantsMaster constantsMaster;
	public static InAppMaster inAppMaster;
	public static ItemMaster itemMaster;
	public static TsuchinokoMaster tsuchinokoMaster;
	public static ProbabilityMaster probabilityMaster;
	public static PrefectureMaster prefectureMaster;
	public static MapMovableTableMaster mapMovableTableMaster;
	public static MapTicketTableMaster mapTicketTableMaster;
	public static TextMaster textMaster;
	public static TsuchinokoNewsMaster tsuchinokoNewsMaster;
	public static RegionMaster regionMaster;
	public static ShopMessageMaster shopMessageMaster;
	public static ProductMaster productMaster;
	public static TsuchinokoFeatureMaster tsuchinokoFeatureMaster;
	public static MissProbabilityMaster missProbabilityMaster;
	public static TutorialMessageMaster tutorialMessageMaster;
	public static TutorialPresentMaster tutorialPresentMaster;
	public static NotificationMaster notificationMaster;

	public static UserData userData;
	public static UserPrefectureData userPrefectureData;

	/// <summary>
	/// Folder inside a Resources directory; asset names are appended without a file extension, as
	/// Resources.Load expects.
	/// </summary>
	private static readonly string MASTER_PATH = "Prefabs/Master/";

	/// <summary>
	/// A missing asset makes Resources.Load return null, so the Count log on the next line throws
	/// and every field after it stays unassigned.
	/// </summary>
	public static void LoadMaster()
	{
		constantsMaster	= (ConstantsMaster)Resources.Load( MASTER_PATH + "ConstantsMaster");
		Debug.Log("ConstantsMaster : " + constantsMaster.data.Count);

		inAppMaster		= (InAppMaster)Resources.Load( MASTER_PATH + "InAppMaster");
		Debug.Log("InAppMaster : " + inAppMaster.data.Count);

		itemMaster 		= (ItemMaster)Resources.Load( MASTER_PATH + "ItemMaster" );
		Debug.Log("ItemMaster : " + itemMaster.data.Count);

		tsuchinokoMaster= (TsuchinokoMaster)Resources.Load( MASTER_PATH + "TsuchinokoMaster" );
		Debug.Log("TsuchinokoMaster : " + tsuchinokoMaster.data.Count);

		probabilityMaster = (ProbabilityMaster)Resources.Load( MASTER_PATH + "ProbabilityMaster" );
		Debug.Log("ProbabilityMaster : " + probabilityMaster.data.Count);

		prefectureMaster = (PrefectureMaster)Resources.Load( MASTER_PATH + "PrefectureMaster" );
		Debug.Log("PrefectureMaster : " + prefectureMaster.data.Count);

		mapMovableTableMaster = (MapMovableTableMaster)Resources.Load( MASTER_PATH + "MapMovableTableMaster" );
		Debug.Log("MapMovableTableMaster : " + mapMovableTableMaster.data.Count);

		mapTicketTableMaster = (MapTicketTableMaster)Resources.Load( MASTER_PATH + "MapTicketTableMaster" );
		Debug.Log("MapTicketTableMaster : " + mapTicketTableMaster.data.Count);

		textMaster = (TextMaster)Resources.Load( MASTER_PATH + "TextMaster" );
		Debug.Log("TextMaster : " + textMaster.data.Count);

		tsuchinokoNewsMaster = (TsuchinokoNewsMaster)Resources.Load( MASTER_PATH + "TsuchinokoNewsMaster" );
		Debug.Log("TsuchinokoNewsMaster : " + tsuchinokoNewsMaster.data.Count);

		regionMaster = (RegionMaster)Resources.Load( MASTER_PATH + "RegionMaster" );
		Debug.Log("RegionMaster : " + regionMaster.data.Count);

		shopMessageMaster = (ShopMessageMaster)Resources.Load( MASTER_PATH + "ShopMessageMaster" );
		Debug.Log("ShopMessageMaster : " + shopMessageMaster.data.Count);

		productMaster = (ProductMaster)Resources.Load( MASTER_PATH + "ProductMaster" );
		Debug.Log("ProductMaster : " + productMaster.data.Count);

		tsuchinokoFeatureMaster = (TsuchinokoFeatureMaster)Resources.Load( MASTER_PATH + "TsuchinokoFeatureMaster" );
		Debug.Log("TsuchinokoFeatureMaster : " + tsuchinokoFeatureMaster.data.Count);

		missProbabilityMaster = (MissProbabilityMaster)Resources.Load( MASTER_PATH + "MissProbabilityMaster" );
		Debug.Log("MissProbabilityMaster : " + missProbabilityMaster.data.Count);

		tutorialMessageMaster = (TutorialMessageMaster)Resources.Load( MASTER_PATH + "TutorialMessageMaster" );
		Debug.Log("TutorialMessageMaster : " + tutorialMessageMaster.data.Count);

		tutorialPresentMaster = (TutorialPresentMaster)Resources.Load( MASTER_PATH + "TutorialPresentMaster" );
		Debug.Log("TutorialPresentMaster : " + tutorialPresentMaster.data.Count);

		notificationMaster = (NotificationMaster)Resources.Load( MASTER_PATH + "NotificationMaster" );
		Debug.Log("NotificationMaster : " + notificationMaster.data.Count);
	}

	/// <summary>
	/// Prefecture data is loaded first, then the user save; a null result from
	/// SaveDataManager.LoadUser is treated as a first launch.
	/// </summary>
	public static void InitUserData()
	{
		userPrefectureData = new UserPrefectureData();
		userPrefectureData.Load();

		userData = SaveDataManager.LoadUser();

		Debug.Log("SAVE DATA LOAD : " + (userData != null) );
		if(userData != null) {
			Debug.Log("bgmVolume : " + userData.bgmVolume);
		}

		// On a first launch a fresh UserData is initialized and saved at once, so the next start
		// finds a save.
		if(userData == null) {
			userData = new UserData();
			userData.Init();
			SaveDataManager.SaveUser( userData );
		}

		// A non-positive id means no prefecture is set yet; the fallback comes from the
		// START_PREFECTURE_ID constant, and it is only changed in memory here, not saved.
		if(userData.gpsPrefectureId <= 0) {
			userData.gpsPrefectureId = StringUtil.ToInt(ConstantsMaster.GetValue("START_PREFECTURE_ID"));
		}

		// Volumes are stored as integers scaled by UserData.MAX_VOLUME; the float cast avoids
		// integer division, so with a max of 10 a stored 7 gives 0.7 rather than 0.
		SoundPlayer.GetInstance().SetBgmVolume((float)userData.bgmVolume / UserData.MAX_VOLUME);
		SoundPlayer.GetInstance().SetSeVolume((float)userData.seVolume / UserData.MAX_VOLUME);
	}
}

// 定数マスター
public class ConstantsMaster : ScriptableObject {
	public List<StringKeyValuePair> data = new List<StringKeyValuePair>();

	/// <summary>
	/// Returns the value of the first pair with this key. If no pair matches, Find returns null and
	/// reading value throws, so callers must pass keys that exist in the asset.
	/// </summary>
	public static string GetValue(string key)
	{
		return DataManager.constantsMaster.data.Find( c => c.key == key).value;
	}
}

[System.Serializable]
public class StringKeyValuePair
{
	public string key;
	public string value;
}

// 課金マスター
public class InAppMaster : ScriptableObject {
	public List<InAppMasterData> data = new List<InAppMasterData>();

	/// <summary>
	/// Returns the first row with this entry id, or null if none matches.
	/// </summary>
	public static InAppMasterData GetData(string entryId)
	{
		return DataManager.inAppMaster.data.Find( c => c.entryId == entryId);
	}

	/// <summary>
	/// Copies entry ids in list order, one per row; duplicates are kept and an empty table gives an
	/// empty array.
	/// </summary>
	public static string[] GetEntryIds()
	{
		string[] ids = new string[DataManager.inAppMaster.data.Count];
		for(int i = 0; i < ids.Length; i ++) {
			ids[i] = DataManager.inAppMaster.data[i].entryId;
		}
		return ids;
	}
}

[System.Serializable]
public class InAppMasterData
{
	public string id;
	public string type;
	public int num;
	public int price;
	public string entryId;
}

// アイテムマスター
public class ItemMaster : ScriptableObject {
	public List<ItemMasterData> data = new List<ItemMasterData>();

	/// <summary>
	/// Enum values are tied to the ItemMasterData type constants, so casting between Type and a
	/// row's int type field keeps the same number.
	/// </summary>
	public enum Type {
		TICKET = ItemMasterData.TYPE_TICKET,
		FUE = ItemMasterData.TYPE_FUE,
		SAKE = ItemMasterData.TYPE_SAKE,
		MANJYU = ItemMasterData.TYPE_MANJYU,
	}

	public static ItemMasterData GetItem(int id)
	{
		return DataManager.itemMaster.data.Find( c => c.id == id);
	}

	/// <summary>
	/// Returns only the first row of that type in list order, or null; GetItemsByType returns every
	/// row of a type.
	/// </summary>
	public static ItemMasterData GetItemByType(int type)
	{
		return DataManager.itemMaster.data.Find( c => c.type == type);
	}

	/// <summary>
	/// Builds a new list on each call, so adding to or removing from it leaves the master list
	/// unchanged; an unknown type gives an empty list.
	/// </summary>
	public static List<ItemMasterData> GetItemsByType(int type)
	{
		List<ItemMasterData> itemList = new List<ItemMasterData>();
		foreach(ItemMasterData item in DataManager.itemMaster.data) {
			if(item.type != type) {
				continue;
			}

			itemList.Add(item);
		}

		return itemList;
	}
}

[System.Serializable]
public class ItemMasterData
{
	/// <summary>
	/// Values held in each row's type field and mirrored by ItemMaster.Type.
	/// </summary>
	public const int TYPE_TICKET = 1;
	public const int TYPE_FUE = 2;
	public const int TYPE_SAKE = 3;
	public const int TYPE_MANJYU = 4;

	public int id;
	public string name;
	public int type;
	public string description;
	/// <summary>
	/// Read as minutes by GameUtil.GetItemValidTime.
	/// </summary>
	public int effectiveTime;
	public int effect;
	public int number;
	public int imageIndex;
}
