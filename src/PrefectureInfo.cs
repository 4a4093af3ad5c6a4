/*
 * Saved per-prefecture state: the ids and times of items used there, the last visit time and the
 * creatures placed in it. SaveDataManager writes each record to its own file.
 */
using System.Collections.Generic;

public class PrefectureInfo
{

    public int id;
    public int usedSakeId;
    public int usedFueId;
    public System.DateTime lastUsedSakeTime;
    public System.DateTime lastUsedFueTime;
    public System.DateTime lastVisitTime;
    public List<TsuchinokoInfo> tsuchinokos = new List<TsuchinokoInfo>();

    /// <summary>
    /// Resets every field except id, and clears the existing list instead of replacing it.
    /// </summary>
    public void Init(int id)
    {
        this.id = id;
        this.usedFueId = 0;
        this.usedSakeId = 0;
        this.lastUsedFueTime = System.DateTime.MinValue;
        this.lastUsedSakeTime = System.DateTime.MinValue;
        this.lastVisitTime = System.DateTime.MinValue;
        this.tsuchinokos.Clear();
    }
}
