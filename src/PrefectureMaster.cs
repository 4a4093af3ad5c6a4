/*
 * Master list of prefectures with their region, background names, water color and marker
 * positions, plus two static lookups over DataManager.prefectureMaster.
 */
using System.Collections.Generic;


public class PrefectureMaster : UnityEngine.ScriptableObject
{

	public List<PrefectureMasterData> data = new List<PrefectureMasterData> ();

    public static PrefectureMasterData GetPrefecture(int id)
    {
        return DataManager.prefectureMaster.data.Find (c => c.id == id);
    }

    public static PrefectureMasterData GetPrefectureFromName(string name)
    {
        // Matches by substring and returns the first entry whose name contains the argument, so
        // "AB" finds "XABY". Like GetPrefecture, it returns null when nothing matches.
        return DataManager.prefectureMaster.data.Find(c => c.name.IndexOf(name) >= 0);
    }

}

[System.Serializable]
public class PrefectureMasterData
{

	public int id;
	public string name;
	public int region;
    public string bg;
    public string bgTop;
	public float waterR;
	public float waterG;
	public float waterB;
	public float playerX;
	public float playerY;
	public float antennaX;
	public float antennaY;
	public float flagX;
	public float flagY;
}
