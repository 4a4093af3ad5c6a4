/*
 * Asset table of shop message texts, each with an id; it defines no lookup helper.
 */
using System.Collections.Generic;


public class ShopMessageMaster : UnityEngine.ScriptableObject
{

    public List<ShopMessageMasterData> data = new List<ShopMessageMasterData> ();
}

[System.Serializable]
public class ShopMessageMasterData
{

    public int id;
    public string text;
}
