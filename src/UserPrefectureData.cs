/*
 * In-memory list of the saved prefecture records.
 */
using System.Collections.Generic;

public class UserPrefectureData
{

    public List<PrefectureInfo> prefectureInfos = new List<PrefectureInfo>();

    /// <summary>
    /// Rebuilds the list from save files and skips prefectures without one, so those stay absent
    /// until requested.
    /// </summary>
    public void Load(){
        this.prefectureInfos.Clear();
        foreach(var data in DataManager.prefectureMaster.data){
            var pInfo = SaveDataManager.LoadPrefecture (data.id);
            if(pInfo == null){
                continue;
            }
            this.prefectureInfos.Add (pInfo);
        }
    }

    /// <summary>
    /// On a miss, adds a freshly initialized record to the list without writing a file, so repeated
    /// calls return the same object.
    /// </summary>
    public static PrefectureInfo GetPrefectureInfo(int id){
        var list = DataManager.userPrefectureData.prefectureInfos;
        var info = list.Find (c => c.id == id);
        if(info == null){
            info = new PrefectureInfo ();
            info.Init (id);
            list.Add (info);
        }
        return info;
    }
}
