/*
 * Base for weather kinds. Init copies the table row's id, name keys, level and notice key, then
 * calls the virtual SetupWeather so that a subclass can act on the board at once. Subclasses use
 * the draw helpers to pick random empty normal skill tiles, place weather skills on them, and then
 * refresh all tiles. The turn and period properties read from the free-mode manager or from the
 * story stage manager, depending on StageView's mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weather
{
    protected int _uid;
    protected string _uName;

    /// <summary> 날씨명 L10N Key </summary>
    protected string _strName;

    /// <summary> 날씨 설명 L10N Key </summary>
    protected string _strDesc;

    protected WeatherType _type;
    protected int _level;

    protected string _timelineImg;
    protected string _strNoticeDesc;

    protected WeatherState _state;

    public int UID { get { return _uid; } }
    public string UName { get { return _uName; } }
    public string L10N_Name { get { return Localization.Get(_strName, true); } }
    public string L10N_Desc { get { return Localization.Get(_strDesc, true); } }
    public WeatherType Type { get { return _type; } }
    public int Level { get { return _level; } }
    public string TimelineImg { get { return _timelineImg; } }
    public string L10N_NoticeDesc { get { return Localization.Get(_strNoticeDesc, true); } }
    public WeatherState State { get { return _state; } }

    /// <summary>
    /// Returns this so that creation and setup can be chained. The subclass's board effects run
    /// inside this call, so fields that SetupWeather reads, such as _level, are assigned before it.
    /// </summary>
    public Weather Init(WeatherData baseData)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _strName = baseData.strName;
        _strDesc = baseData.strDesc;
        _level = baseData.level;
        _strNoticeDesc = baseData.strNoticeDesc;

        SetupWeather();

        return this;
    }

    protected virtual void SetupWeather() { }

    /// <summary>
    /// Picks targetCount distinct tiles. Each pick removes its tile from the pool, so no tile
    /// repeats, and targetCount must not exceed the pool size.
    /// </summary>
    protected List<SkillTile> DrawTargetRowsAmongNormalTile(int targetCount)
    {
        List<SkillTile> rowsOnWeather = new();
        List<SkillTile> normalSkillTiles = StageView.Instance.SkillTileMap.FindEmptyNormalSkillTile();

        for (int i = 0; i < targetCount; i++)
        {
            int index = Random.Range(0, normalSkillTiles.Count);
            rowsOnWeather.Add(normalSkillTiles[index]);
            normalSkillTiles.RemoveAt(index);
        }
        return rowsOnWeather;
    }

    protected List<SkillTile> DrawTargetRowsAmongNormalTileWithRange(int targetCount, int lowNum, int highNum, CampType targetCamp = CampType.INN)
    {
        // Rows are clamped to 2..11. For example, a request for rows 1 to 15 searches rows 2 to
        // 11.
        lowNum = lowNum < 2 ? 2 : lowNum;
        highNum = highNum > 11 ? 11 : highNum;

        List<SkillTile> rowsOnWeather = new();
        // With targetCamp INN the camp is not filtered; any other camp keeps only that camp's
        // tiles.
        List<SkillTile> normalSkillTiles = targetCamp == CampType.INN ? 
            StageView.Instance.SkillTileMap.FindEmptyNormalSkillTile().FindAll(x => x.CloseTileRow >= lowNum && x.CloseTileRow <= highNum) 
            : StageView.Instance.SkillTileMap.FindEmptyNormalSkillTile().FindAll(x => x.CloseTileRow >= lowNum && x.CloseTileRow <= highNum && x.Camp == targetCamp);
        if(normalSkillTiles == null || normalSkillTiles.Count == 0)
        {
            Debug.LogError("Error - No Exist Tile with range");
            // Callers get null, not an empty list, when no tile matches.
            return null;
        }

        for (int i = 0; i < targetCount; i++)
        {
            var index = Random.Range(0, normalSkillTiles.Count);
            rowsOnWeather.Add(normalSkillTiles[index]);
            normalSkillTiles.RemoveAt(index);
        }
        return rowsOnWeather;
    }

    protected void UpdateAllSkillTileRowsForWeaterSkill()
    {
        StageView.Instance.SkillTileMap.UpdateAllSkillTileInfoForSkillMode();
    }

    /// <summary>
    /// In story mode this and CurTurnOnWeek both return StageManager.TurnCount; only free mode
    /// tells the two apart.
    /// </summary>
    protected int CurTurnTotal
    {
        get
        {
            return StageView.Instance.IsFreeMode ?
                FM_StageManager.Instance.TurnCountTotal : StageManager.Instance.TurnCount;
        }
    }

    protected int CurTurnOnWeek
    {
        get
        {
            return StageView.Instance.IsFreeMode ?
                FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
        }
    }

    protected PeriodOfDay CurPeriod
    {
        get
        {
            return StageView.Instance.IsFreeMode ?
                FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
        }
    }
}
