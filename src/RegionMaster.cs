/*
 * Master list of region ids and names; GetRegion returns the first row with the given id, or null.
 */
using System.Collections.Generic;

public class RegionMaster : UnityEngine.ScriptableObject {

	public List<RegionMasterData> data = new List<RegionMasterData> ();

    public static RegionMasterData GetRegion(int id)
    {
		return DataManager.regionMaster.data.Find (c => c.id == id);
    }

}

[System.Serializable]
public class RegionMasterData {

	public int id;
	public string name;
}
