/*
 * Master table of allowed moves, where each source id row holds string flags keyed by destination
 * id.
 */
using System.Collections.Generic;

public class MapMovableTableMaster : UnityEngine.ScriptableObject
{

    public List<MapMovableTableMasterData> data = new List<MapMovableTableMasterData> ();

    public static bool IsMovable(int src, int dst){
        var d = DataManager.mapMovableTableMaster.data.Find (c => c.id == src);
        if (d == null)
        {
            return false;
        }

        // The key is the destination id as a string, so IsMovable(3, 5) reads entry "5" of row 3.
        // A missing row or key, or any value other than "1", gives false.
        var a = d.movable.Find (c => c.key == dst.ToString());
        if (a == null)
        {
            return false;
        }
        return a.value == "1";
    }
}

[System.Serializable]
public class MapMovableTableMasterData
{

    public int id;
    public List<StringKeyValuePair> movable = new List<StringKeyValuePair>();
}
