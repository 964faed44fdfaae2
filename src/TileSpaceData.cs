/*
 * Holds one table row describing a tile space: its camp and position, plus up to four levels, each
 * with a tile name and an opening code that GetOpenStageNums turns into stage numbers.
 */
using UnityEngine;

// this class for reading from csv
public class TileSpaceData
{
    public int uid;
    public string uName;
    public CampType campType;
    public int tilePos;
    public string openLv1;
    public string tileNameLv1;
    public string openLv2;
    public string tileNameLv2;
    public string openLv3;
    public string tileNameLv3;
    public string openLv4;
    public string tileNameLv4;

    //
    public string[] GetAllTileNames => new string[4] {tileNameLv1, tileNameLv2, tileNameLv3, tileNameLv4};
    
    //
    public int[] GetOpenStageNums => new int[]
    {
        GetOpenStageNum(1),
        GetOpenStageNum(2),
        GetOpenStageNum(3),
        GetOpenStageNum(4)
    };

    /// <summary>
    /// Splits the opening code with DIConstants.SeperatorForSlash and returns (first - 1) * 4 +
    /// second, so parts 2 and 3 give 7. A missing code gives 99, while first part 1 with second
    /// part -1 gives -1, which TileSpace treats as already open. A part that fails to parse reads
    /// as 0, and a code with no second part throws at the index.
    /// </summary>
    private int GetOpenStageNum(int lv)
    {
        int openStageNum = 99; // 99 means not unlocked
        
        string curOpenLv;
        switch (lv)
        {
            case 1: curOpenLv = openLv1; break;
            case 2: curOpenLv = openLv2; break;
            case 3: curOpenLv = openLv3; break;
            case 4: curOpenLv = openLv4; break;
            default: return openStageNum;
        }
        
        if (string.IsNullOrEmpty(curOpenLv))
        {
            return openStageNum;
        }

        string[] weekUid_bit = curOpenLv.Split(DIConstants.SeperatorForSlash, System.StringSplitOptions.None);

        short weekCounter;
        short.TryParse(weekUid_bit[1], out weekCounter); /* weekCounter as WUID Int */
        
        short stageNumOfFirstLv;
        short.TryParse(weekUid_bit[0], out stageNumOfFirstLv);
                
        if(weekCounter == -1) // default  tile, already bought = stage number '-1' 
        {
            Debug.Log("Already Bought");
                    
            if (stageNumOfFirstLv == 1)
            {
                return -1; // no alarm
            }
        }
        
        openStageNum = (stageNumOfFirstLv - 1) * 4 + weekCounter;
        
        return openStageNum;
    }
}
