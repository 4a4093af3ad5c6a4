/// <summary>
/// Saved state of one creature placed in a prefecture: id, whether it is a tsuchinoko, rarity,
/// power, carried ticket or omanjyu, and position. New instances default isTsuchinoko to true, and
/// the full constructor leaves x and y at zero.
/// </summary>
public class TsuchinokoInfo
{

    public int id;
    public bool isTsuchinoko = true;
    public bool isRare;
    public int power;
    public bool hasTicket;
    public bool hasOmanjyu;
    public float x;
    public float y;

    public TsuchinokoInfo(){
    }

    public TsuchinokoInfo(int id, bool isTsuchinoko, bool isRare, int power, bool hasTicket, bool hasOmanjyu){
        this.id = id;
        this.isTsuchinoko = isTsuchinoko;
        this.isRare = isRare;
        this.power = power;
        this.hasTicket = hasTicket;
        this.hasOmanjyu = hasOmanjyu;
    }
}
