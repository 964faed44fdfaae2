using System.Collections.Generic;

/// <summary>
/// Autosave of the inn's stats on a day: gold, abilities, tokens, support effects on the inn and
/// the count events' counters; the _FM fields are free mode's own. isError marks a slot that was
/// never written.
/// </summary>
public class SaveInfo_InnStat
{
    public bool     isError = true;
    public int      curGold;
    public int      curAbilityOperExps;
    public int      curAbilityServExps;
    public int      curAbilityFoodExps;
    public int      curTokenAll;
    public int      curTokenMou;
    public int      curTokenSea;
    public List<SaveInfo_SupEffect> supFxInfosOnInn;

    public int      curSeTickCount;
    public int      curDeTickCount;
    public int      curDeDeathCountM;
    public int      curDeDeathCountS;
    public int      curReBtCountM;
    public int      curReBtCountS;
    public int      curLeInitCount;
    public int      curLeCurCount;
    public int      curAeStockCount;
    public int      curAeFacilType;

    public bool     didVolunteer;

    public int      curGold_FM;
    public int      curGoldSum_FM;
    public int      curToken_FM;
    public int      curBattleNumSum_FM;
}
