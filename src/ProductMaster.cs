/*
 * Exchange product table. Each row has a type holding one of the TYPE numbers, a description, an
 * item id and count, an omanjyu amount and an image index.
 */
using System.Collections.Generic;


public class ProductMaster : UnityEngine.ScriptableObject
{

    public List<ProductMasterData> data = new List<ProductMasterData> ();

    /// <summary>
    /// The exchange categories, as ShopManager lists them.
    /// </summary>
    public enum TYPE
    {
        TICKET = 1,
        OTHER = 2,
        SAKE = 3,
    }
}

[System.Serializable]
public class ProductMasterData
{

    public int id;
    public int type;
    public string description;
    public int itemId;
    public int num;
    public int omanjyu;
    public int imageIndex;
}
