/*
 * Tutorial message table in which each row ties a text to a step; GetMessages collects the rows
 * for one step.
 */
using System.Collections.Generic;

public class TutorialMessageMaster : UnityEngine.ScriptableObject
{

    public List<TutorialMessageMasterData> data = new List<TutorialMessageMasterData> ();

    /// <summary>
    /// Returns a new list of the step's rows in table order; the list is empty when the step has
    /// none.
    /// </summary>
    public static List<TutorialMessageMasterData> GetMessages(int step)
    {
        List<TutorialMessageMasterData> list = new List<TutorialMessageMasterData> ();
        foreach (var data in DataManager.tutorialMessageMaster.data)
        {
            if(data.step != step)
            {
                continue;
            }
            list.Add (data);
        }

        return list;
    }
}

[System.Serializable]
public class TutorialMessageMasterData
{

    /// <summary>
    /// Step numbers that the step field holds. No constant names 4, so rows with step 4 can only be
    /// reached by the number itself.
    /// </summary>
    public const int STEP_GAME1 = 1;
    public const int STEP_GAME2 = 2;
    public const int STEP_GAME3 = 3;
    public const int STEP_SHOP1 = 5;
    public const int STEP_SHOP2 = 6;
    public const int STEP_ITEM1 = 7;
    public const int STEP_ITEM2 = 8;
    public const int STEP_ITEM3 = 9;
    public const int STEP_ITEM4 = 10;
    public const int STEP_PICTURE_BOOK1 = 11;
    public const int STEP_PICTURE_BOOK2 = 12;
    public const int STEP_PICTURE_BOOK3 = 13;
    public const int STEP_MAP1 = 14;
    public const int STEP_MAP2 = 15;
    public const int STEP_FINISH = 16;

    public int id;
    public int step;
    public string text;
}
