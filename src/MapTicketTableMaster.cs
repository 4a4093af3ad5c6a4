/*
 * Master table listing, for each source id, a ticket number per destination id, stored as strings.
 */
using System.Collections.Generic;


public class MapTicketTableMaster : UnityEngine.ScriptableObject
{

    public List<MapTicketTableMasterData> data = new List<MapTicketTableMasterData> ();

    public static int GetTicketNum(int src, int dst){
        var d = DataManager.mapTicketTableMaster.data.Find (c => c.id == src);
        if(d == null)
        {
            return 0;
        }
        // A missing row, a missing key or an unparsable value all give 0, because TryParse sets
        // result to 0 on failure; a stored "2" gives 2.
        var a = d.tickets.Find (c => c.key == dst.ToString());
        if (a == null)
        {
            return 0;
        }

        int result = 0;
        int.TryParse(a.value, out result);
        return result;
    }

}

[System.Serializable]
public class MapTicketTableMasterData
{

    public int id;
    public List<StringKeyValuePair>tickets = new List<StringKeyValuePair>();
}
