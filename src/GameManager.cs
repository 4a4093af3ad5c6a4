using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// Lives on Main for the whole run: starts the boot, holds the managers the scenes share, and
/// runs the rules that span scenes (daily colours, news, roaming creatures, GPS).
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>How many prefectures get a colour each day.</summary>
	private const int HIGH_PROBABILITY_NUM = 4;

	private const string GEOCODER_URL = "http://geoapi.heartrails.com/api/json?method=searchByGeoLocation&x={0}&y={1}";

	[NonSerialized] public TimeManager timeManager;
	[NonSerialized] public CGoogleAnalytics ga;
	/// <summary>0 while the lookup runs, -1 when the location is unknown.</summary>
	[NonSerialized] public int gpsPrefectureId;
	/// <summary>The item chosen in the item scene, used when the field starts.</summary>
	[NonSerialized] public ItemMasterData useItem;
	[NonSerialized] public bool hasTsuchinokoNews;

	private void Start()
	{
		ga = GameObject.Find("/GoogleAnalyticsManager").GetComponent<CGoogleAnalytics>();
		SceneController.GetInstance().ChangeScene("BootScene");
	}

	/// <summary>
	/// One local notification per NotificationMaster row, its days ahead, in place of those set before.
	/// </summary>
	public void InitNotification()
	{
		NotificationServices.CancelAllLocalNotifications();
		foreach (NotificationMasterData data in DataManager.notificationMaster.data)
		{
			LocalNotification notification = new LocalNotification();
			notification.fireDate = DateTime.Now.AddDays(data.days);
			notification.alertBody = data.message;
			NotificationServices.ScheduleLocalNotification(notification);
		}
	}

	/// <summary>
	/// Once a day some prefectures get a colour (a higher rate). True when the colours changed.
	/// </summary>
	public bool UpdateHighProbabilityMap()
	{
		UserData user = DataManager.userData;
		DateTime now = timeManager.nowDateTime;
		if (user.lastUpdateHighProbabilityMapTime.Date == now.Date)
		{
			return false;
		}

		List<int> ids = new List<int>();
		foreach (PrefectureMasterData data in DataManager.prefectureMaster.data)
		{
			ids.Add(data.id);
		}
		user.highProbabilityMapInfo.Clear();
		int colorNum = Enum.GetValues(typeof(ColorMaster.Color)).Length;
		for (int i = 0; i < HIGH_PROBABILITY_NUM && ids.Count > 0; i++)
		{
			int index = UnityEngine.Random.Range(0, ids.Count);
			HighProbabilityMapInfo info = new HighProbabilityMapInfo();
			info.id = ids[index];
			info.color = i % colorNum + 1;
			user.highProbabilityMapInfo.Add(info);
			ids.RemoveAt(index);
		}
		user.lastUpdateHighProbabilityMapTime = now;
		SaveDataManager.SaveUser(user);
		return true;
	}

	/// <summary>
	/// True when news is due: the day has changed since the news was last shown.
	/// </summary>
	public bool UpdateTsuchinokoNews()
	{
		return DataManager.userData.lastUpdateTsuchinokoNewsTime.Date < timeManager.nowDateTime.Date;
	}

	/// <summary>
	/// Asks the device for its location and the geocoder for its prefecture.
	/// </summary>
	public IEnumerator GetGpsPrefectureId()
	{
		gpsPrefectureId = 0;
		if (!Input.location.isEnabledByUser)
		{
			gpsPrefectureId = -1;
			yield break;
		}

		Input.location.Start();
		while (Input.location.status == LocationServiceStatus.Initializing)
		{
			yield return new WaitForSeconds(1f);
		}
		if (Input.location.status != LocationServiceStatus.Running)
		{
			gpsPrefectureId = -1;
			yield break;
		}

		LocationInfo location = Input.location.lastData;
		Input.location.Stop();
		WWW www = new WWW(string.Format(System.Globalization.CultureInfo.InvariantCulture, GEOCODER_URL, location.longitude, location.latitude));
		yield return www;

		gpsPrefectureId = -1;
		if (www.error != null)
		{
			yield break;
		}
		JToken place = JObject.Parse(www.text).SelectToken("response.location[0].prefecture");
		PrefectureMasterData prefecture = place == null ? null : PrefectureMaster.GetPrefectureFromName((string)place);
		if (prefecture != null)
		{
			gpsPrefectureId = prefecture.id;
		}
		Debug.Log("GetGpsPrefectureId() : " + gpsPrefectureId);
	}

	/// <summary>
	/// Every roaming creature moves on (a trip was made).
	/// </summary>
	public void MoveAllTsuchinoko()
	{
		MoveTsuchinoko(DataManager.userData.superTsuchinokoInfos);
		MoveTsuchinoko(DataManager.userData.ultraTsuchinokoInfos);
	}

	public static void MoveSuperTsuchinoko(int id)
	{
		MoveTsuchinoko(DataManager.userData.superTsuchinokoInfos, id);
	}

	public static void MoveUltraTsuchinoko(int id)
	{
		MoveTsuchinoko(DataManager.userData.ultraTsuchinokoInfos, id);
	}

	/// <summary>
	/// Each creature (or only the one with the id) moves to a prefecture the movable table allows
	/// and no other of its list holds, and keeps where it came from. With nowhere to go it stays.
	/// </summary>
	public static void MoveTsuchinoko(List<MoveTsuchinokoInfo> infos, int id = 0)
	{
		foreach (MoveTsuchinokoInfo info in infos)
		{
			if (id != 0 && info.id != id)
			{
				continue;
			}
			List<int> destinations = new List<int>();
			foreach (PrefectureMasterData data in DataManager.prefectureMaster.data)
			{
				if (MapMovableTableMaster.IsMovable(info.currentId, data.id) && infos.Find(c => c.currentId == data.id) == null)
				{
					destinations.Add(data.id);
				}
			}
			info.originId = info.currentId;
			if (destinations.Count > 0)
			{
				info.currentId = destinations[UnityEngine.Random.Range(0, destinations.Count)];
			}
		}
	}
}
