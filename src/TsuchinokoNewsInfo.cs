/// <summary>
/// A news id with its message, stored in UserData as lastNewsInfo.
/// </summary>
public class TsuchinokoNewsInfo{

    public int id;
    public string message;
}
