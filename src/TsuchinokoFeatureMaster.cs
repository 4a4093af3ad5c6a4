/*
 * Table of feature texts linked to creature ids.
 */
using System.Collections.Generic;

public class TsuchinokoFeatureMaster : UnityEngine.ScriptableObject
{

    public List<TsuchinokoFeatureMasterData> data = new List<TsuchinokoFeatureMasterData>();

    /// <summary>
    /// Builds a new list of every row with the given creature id, in table order; the list is
    /// empty, not null, when none match.
    /// </summary>
    public static List<TsuchinokoFeatureMasterData> GetFeatures(int tsuchinokoId)
    {
        List<TsuchinokoFeatureMasterData> list = new List<TsuchinokoFeatureMasterData> ();
        foreach (var data in DataManager.tsuchinokoFeatureMaster.data)
        {
            if(data.tsuchinokoId != tsuchinokoId)
            {
                continue;
            }
            list.Add (data);
        }
        return list;
    }
}

[System.Serializable]
public class TsuchinokoFeatureMasterData
{

    public int id;
    public int tsuchinokoId;
    public string text;
}
