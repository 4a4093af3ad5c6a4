/// <summary>
/// Tracks a moving creature: id, the prefecture it is in now, and the prefecture it started in.
/// </summary>
public class MoveTsuchinokoInfo
{
    public int id;
    public int currentId;
    public int originId;
}
