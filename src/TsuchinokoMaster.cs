/*
 * Creature master table and its lookups over DataManager.tsuchinokoMaster. Single lookups return
 * the first matching row in table order, or null. List lookups return a new list that may be
 * empty. GetTsuchinokos returns rows in catalogue order without MISS rows.
 */
using System.Collections.Generic;

public class TsuchinokoMaster : UnityEngine.ScriptableObject {

    /// <summary>
    /// The values equal TsuchinokoMasterData's TYPE_ constants, so a cast to int compares directly
    /// with the type field.
    /// </summary>
    public enum Type
    {
        NORMAL = TsuchinokoMasterData.TYPE_NORMAL,
        COLOR1 = TsuchinokoMasterData.TYPE_COLOR1,
        COLOR2 = TsuchinokoMasterData.TYPE_COLOR2,
        LOCAL = TsuchinokoMasterData.TYPE_LOCAL,
        // The local creature is the rare one of its prefecture.
        RARE = TsuchinokoMasterData.TYPE_LOCAL,
        SUPER = TsuchinokoMasterData.TYPE_SUPER,
        ULTRA = TsuchinokoMasterData.TYPE_ULTRA,
        KING = TsuchinokoMasterData.TYPE_KING,
        FEVER = TsuchinokoMasterData.TYPE_FEVER,
        MISS = TsuchinokoMasterData.TYPE_MISS,
    }

    public List<TsuchinokoMasterData> data = new List<TsuchinokoMasterData>();

    public static TsuchinokoMasterData GetTsuchinoko(int id)
    {
        return DataManager.tsuchinokoMaster.data.Find(c => c.id == id);
    }

    public static TsuchinokoMasterData GetLocalTsuchinoko(int prefectureId)
    {
        // Takes the first row with that prefecture id, whatever its type.
        return DataManager.tsuchinokoMaster.data.Find(c => c.prefectureId == prefectureId);
    }


    public static TsuchinokoMasterData GetTypeTsuchinoko(int type)
    {
        return DataManager.tsuchinokoMaster.data.Find (c => c.type == type);
    }

    public static List<TsuchinokoMasterData> GetTypeTsuchinokos(int type)
    {
        List<TsuchinokoMasterData> list = new List<TsuchinokoMasterData> ();
        foreach (var data in DataManager.tsuchinokoMaster.data)
        {
            if(data.type != type)
            {
                continue;
            }
            list.Add (data);
        }
        return list;
    }

    public static List<TsuchinokoMasterData> GetTsuchinokos()
    {
        List<TsuchinokoMasterData> list = new List<TsuchinokoMasterData> ();
        foreach (var data in DataManager.tsuchinokoMaster.data)
        {
            // MISS rows are left out of the result.
            if(data.type == TsuchinokoMasterData.TYPE_MISS)
            {
                continue;
            }
            list.Add (data);
        }

        // Sorts ascending by no, so no 4 comes before no 7. List.Sort is not stable, so rows that
        // share a no may come out in any order.
        list.Sort ((x, y) => {
            return x.no - y.no;
        });

        return list;
    }
}

[System.Serializable]
public class TsuchinokoMasterData {

    public const int ID_PURUNOKO = 1;
    public const int ID_KING = 55;

    public const int TYPE_NORMAL = 1;
    public const int TYPE_COLOR1 = 2;
    public const int TYPE_COLOR2 = 3;
    public const int TYPE_LOCAL = 4;
    public const int TYPE_SUPER = 5;
    public const int TYPE_ULTRA = 6;
    public const int TYPE_KING = 7;
    public const int TYPE_FEVER = 8;
    public const int TYPE_MISS = 9;

    public int id;
    public int no;
    public string name;
    /// <summary>
    /// Holds one of the TYPE_ constants, which the Type enum and the lookups above compare against.
    /// </summary>
    public int type;
    public int power;
    public int powerTicket;
    public int powerOmanjyu;
	public int se;
    public int prefectureId;
    public string feature;
    public string birthplace;
    public string stature;
    public string weight;
    public string description;
}
