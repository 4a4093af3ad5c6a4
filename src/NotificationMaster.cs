/*
 * Asset table of notification entries, each with an id, a day count and message text.
 */
using System.Collections.Generic;


public class NotificationMaster : UnityEngine.ScriptableObject
{

    public List<NotificationMasterData> data = new List<NotificationMasterData> ();
}

[System.Serializable]
public class NotificationMasterData
{

    public int id;
    public int days;
    public string message;
}
