/// <summary>
/// The player's held count for one item id; UserData.Init creates one per master item.
/// </summary>
public class UserItemData
{

    public int id;
    public int num;
}
