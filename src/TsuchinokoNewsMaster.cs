/*
 * Asset table of news texts keyed by id; it defines no lookup helper.
 */
using System.Collections.Generic;


public class TsuchinokoNewsMaster : UnityEngine.ScriptableObject
{

    public List<TsuchinokoNewsMasterData> data = new List<TsuchinokoNewsMasterData> ();

}

[System.Serializable]
public class TsuchinokoNewsMasterData
{

    public int id;
    public string text;
}
