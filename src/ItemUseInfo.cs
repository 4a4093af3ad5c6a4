/*
 * Per-id pair of last use times, created or overwritten by UserData.SetItemUseTime; the empty
 * constructor leaves both times at DateTime.MinValue.
 */
using UnityEngine;


public class ItemUseInfo
{

    public int id;

    //お酒を使用した時刻
    public System.DateTime lastUsedSakeTime;

    //笛を使用した時刻
    public System.DateTime lastUsedFueTime;

    public ItemUseInfo(){
    }

    public ItemUseInfo(int id, System.DateTime lastUsedSakeTime, System.DateTime lastUsedFueTime){
        this.id = id;
        this.lastUsedSakeTime = lastUsedSakeTime;
        this.lastUsedFueTime = lastUsedFueTime;
    }
}
