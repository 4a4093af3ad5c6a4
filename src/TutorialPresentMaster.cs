/*
 * Asset table of tutorial present entries, each naming an item id and a count.
 */
using System.Collections.Generic;

public class TutorialPresentMaster : UnityEngine.ScriptableObject
{

    public List<TutorialPresentMasterData> data = new List<TutorialPresentMasterData> ();

}

[System.Serializable]
public class TutorialPresentMasterData
{

    public int id;
    public int itemId;
    public int itemNum;

}
