/*
 * Master table of draw rates, with one row per color and combination of four flags. GetProbability
 * picks the row for the current conditions, and each row carries one rate field per Rate entry.
 */
using System.Collections.Generic;

public class ProbabilityMaster : UnityEngine.ScriptableObject
{

    public List<ProbabilityMasterData> data = new List<ProbabilityMasterData>();

    /// <summary>
    /// Indexes of the rate list that GameScene draws from.
    /// </summary>
    public enum Rate
    {
        COMMON,
        COMMON1,
        COMMON2,
        MISS,
        TICKET,
        OMANJYU,
        LOCAL,
        SUPER,
        ULTRA,
        /// <summary>
        /// Equals 9, the count of the entries above, which matches the nine rate fields in a row.
        /// </summary>
        NUM,
    }

    /// <summary>
    /// Flags are stored as ints, and only 1 counts as true. For example, color 3 with gps true and
    /// the other flags false matches the first row that has color 3, gps 1, and superT, ultraT and
    /// fever not equal to 1. Returns null if no row matches.
    /// </summary>
    public static ProbabilityMasterData GetProbability(int color, bool gps, bool superT, bool ultraT, bool fever)
    {
        return DataManager.probabilityMaster.data.Find (c => c.color == color && 
            (c.gps == 1) == gps && 
            (c.superT == 1) == superT && 
            (c.ultraT == 1) == ultraT && 
            (c.fever == 1) == fever);
    }
}

[System.Serializable]
public class ProbabilityMasterData
{
    public const int COLOR_YELLOW = 1;
    public const int COLOR_ORANGE = 2;
    public const int COLOR_PINK = 3;
    public const int COLOR_RED = 4;

    public int id;
    public int color;
    public int gps;
    public int superT;
    public int ultraT;
    public int fever;
    public float commonRate;
    public float common1Rate;
    public float common2Rate;
    public float missRate;
    public float ticketRate;
    public float omanjyuRate;
    public float localRate;
    public float superRate;
    public float ultraRate;
}
