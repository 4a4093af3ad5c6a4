/*
 * Static helpers that build sprite names and resource paths from numeric ids, choose share
 * messages, and compute item expiry and remaining stock from master data. Ids are zero-padded to
 * two digits, so id 7 becomes '07'. Most of the helpers depend on DataManager's tables having been
 * loaded.
 */
using UnityEngine;
using System;

public class GameUtil {
	public static Sprite LoadTsuchinoko( int id )
	{
		// {0:D2} pads to at least two digits; 123 stays '123'.
		string idStr = string.Format("{0:D2}", id);
		return Resources.Load<Sprite>("Prefabs/Tsuchinoko/Sprites/tutinoko_" + idStr + "_01");
	}

	public static string GetTsuchinokoStarSpriteName(int type)
	{
		// Maps each type to a star level from 1 to 5; several types share a level, e.g. both color
		// types give 2, and any unlisted type keeps 1.
		int rea = 1;
		if( type == TsuchinokoMasterData.TYPE_NORMAL ) {rea = 1;}
		if( type == TsuchinokoMasterData.TYPE_COLOR1 ) {rea = 2;}
		if( type == TsuchinokoMasterData.TYPE_COLOR2 ) {rea = 2;}
		if( type == TsuchinokoMasterData.TYPE_LOCAL ) {rea = 3;}
		if( type == TsuchinokoMasterData.TYPE_SUPER ) {rea = 4;}
		if( type == TsuchinokoMasterData.TYPE_ULTRA ) {rea = 5;}
		if( type == TsuchinokoMasterData.TYPE_KING ) {rea = 4;}
		if( type == TsuchinokoMasterData.TYPE_FEVER ) {rea = 3;}

		return "zukan_rea_0" + rea.ToString();
	}

	public static string GetTsuchinokoNameSpriteName(int id)
	{
		string idStr = string.Format("{0:D2}", id);
		return "zukan_tutinoko_name_" + idStr;
	}
	
	public static Sprite LoadGamePlaceName(int id)
	{
		string idStr = string.Format("{0:D2}", id);
		return Resources.Load<Sprite>("Prefabs/Place/place_frame_name_" + idStr);
	}

	public static Sprite LoadMapPlaceName(int id)
	{
		string idStr = string.Format("{0:D2}", id);
		return Resources.Load<Sprite>("Prefabs/Place/map_ken_name_" + idStr);
	}

	public static void SetCameraDepth(float depth)
	{
		// Looks up the root object named Main Camera by path on each call; if none exists, Find
		// returns null and the next line throws.
		GameObject cameraGameObject = GameObject.Find("/Main Camera");
		Camera camera = cameraGameObject.GetComponent<Camera>();
		camera.depth = depth;
	}

	/// <summary>
	/// Checks run from king down to local and return at the first match; every other type,
	/// including color and fever, gets the normal text.
	/// </summary>
	public static string GetSnsMessage(TsuchinokoMasterData data)
	{
	
		string name = data.name;
		// キング
		if(data.type == TsuchinokoMasterData.TYPE_KING) {
			return TextMaster.GetText("TEXT_SNS_MESSAGE_KING", null);
		}

		// ウルトラ
		if(data.type == TsuchinokoMasterData.TYPE_ULTRA) {
			return TextMaster.GetText("TEXT_SNS_MESSAGE_ULTRA", null);
		}

		// スーパー：つちのこ名
		if(data.type == TsuchinokoMasterData.TYPE_SUPER) {
			return TextMaster.GetText("TEXT_SNS_MESSAGE_SUPER", new string[]{ name });
		}

		// えりあ：県名、つちのこ名
		if(data.type == TsuchinokoMasterData.TYPE_LOCAL) {
			// Only the local message needs a prefecture name, looked up from the row's
			// prefectureId.
			string ppName = PrefectureMaster.GetPrefecture(data.prefectureId).name;
			return TextMaster.GetText("TEXT_SNS_MESSAGE_LOCAL", new string[]{ ppName, name });
		}

		// ノーマル
		return TextMaster.GetText("TEXT_SNS_MESSAGE_NORMAL", null);
	}

	public static DateTime GetItemValidTime(int id, DateTime usedTime)
	{
		// Id 0 or an unset time means no item is active, and MinValue is returned as that marker.
		if(id == 0 || usedTime == DateTime.MinValue) {
			return DateTime.MinValue;
		}

		ItemMasterData item = ItemMaster.GetItem(id);
		// effectiveTime is taken as minutes; e.g. an item used at 10:00 with 30 expires at 10:30.
		TimeSpan span = new TimeSpan(0, item.effectiveTime, 0);
		return usedTime + span;
	}

	public static int GetRestOmanjyu()
	{
		int max = StringUtil.ToInt(ConstantsMaster.GetValue("OMANJYU_MAX"));
		// Room left before the cap: with OMANJYU_MAX of 10 and 7 held this returns 3, and it goes
		// below zero if more than the cap is held.
		return max - UserData.GetOmanjyuItem().num;
	}

	public static int GetRestTicket()
	{
		int max = StringUtil.ToInt(ConstantsMaster.GetValue("TICKET_MAX"));
		return max - UserData.GetTicketItem().num;
	}
}
