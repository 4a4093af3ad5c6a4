/// <summary>
/// Capture tally for one creature id. New records start with isPictureBook false, and
/// UserData.ExistsNewTsuchinokoCaptureInfo reports them once count is above zero.
/// </summary>
public class TsuchinokoCaptureInfo
{

    public int id;
    public int count;
    public bool isPictureBook;

    public TsuchinokoCaptureInfo(){
    }

    public TsuchinokoCaptureInfo(int id, int count){
        this.id = id;
        this.count = count;
        this.isPictureBook = false;
    }
}
