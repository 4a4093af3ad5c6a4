/*
 * Asset table holding one float rate per id; it defines no lookup helper.
 */
using System.Collections.Generic;


public class MissProbabilityMaster : UnityEngine.ScriptableObject
{

	public List<MissProbabilityMasterData> data = new List<MissProbabilityMasterData> ();

}

[System.Serializable]
public class MissProbabilityMasterData
{

	public int id;
	public float rate;
}
