/*
 * Blizzard setup, run from Init, places one or two snowdrifts on the board. On the first morning
 * of a blizzard run it gives the inn a bitter-cold effect. It applies coldness to every character
 * on the field and to the spawns reserved for the current turn. It reuses the snowy tile draw and
 * placement from Weather_Snowy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weather_Blizzard : Weather_Snowy
{
    protected override void SetupWeather()
    {
        CreateSnowydriftsOnTile();
        AddSupFxToInnForBlizzardOnThisDay();
        AddSupFxToUnitForBlizzardOnThisTurn();
    }

    void CreateSnowydriftsOnTile()
    {
        // A 50% chance of one snowdrift, otherwise two.
        int count = Random.Range(0, 100) < 50 ? 1 : 2;

        for(int i = 0; i < count; i++)
        {
            // needSpaceAlways true keeps a snowdrift off tiles beside another snowdrift. A failed
            // draw returns before the tile refresh.
            SkillTile targetTile = DrawSkillTileForSnowy(true, true);
            if (targetTile == null)
            {
                Debug.Log("Failed to find target row for snowy");
                return;
            }
            MakeSnowyRowsWithMoveSkill(targetTile, true);
        }

        UpdateAllSkillTileRowsForWeaterSkill();
    }

    void AddSupFxToInnForBlizzardOnThisDay()
    {
        if (CurPeriod != PeriodOfDay.MORNING)
            return;

        if (WeatherManager.Instance.IsWeatherTodaySameAsYesterdayOnThisWeek)
            return;

        int dayCount;
        string[] keyNameForSupFxOnInn;

        dayCount = WeatherManager.Instance.GetSameWeatherDaysCountOnThisWeek();

        keyNameForSupFxOnInn = new string[]
        {
            "mse_blizzard_bittercold",
        };

        // The duration covers the whole run of same weather; for example, three blizzard days give
        // 12 turns.
        int durationTurn = 4 * dayCount;

        for (int i = 0; i < keyNameForSupFxOnInn.Length; i++)
        {
            InnManagerOnStage.Instance.AttachSupEffectByMSE(keyNameForSupFxOnInn[i], durationTurn);
        }
    }

    void AddSupFxToUnitForBlizzardOnThisTurn()
    {
        string mseKeyName = "mse_blizzard_coldness";
        MoveSkillEffectData mseData = TableDataManager.Instance.FindMoveSkillEffectData(mseKeyName);
        List<CharacterInStage> allCharacters = CharacterManager.Instance.CurCharactersOnField;

        bool isDefiniteDead = false;
        foreach(CharacterInStage character in allCharacters)
        {
            // Any character that reports a death latches the flag true. The flag is only used for
            // the log below.
            isDefiniteDead = character.ActionController.AttachSupEffectByColdnessAndCheckDeath()? true : isDefiniteDead;
        }

        if(isDefiniteDead)
        {
            Debug.Log("Occur Death By Freezing On This Turn");
        }

        // Turns are counted from 1, so turn 1 reads row 0 of each spawn table.
        int index = CurTurnOnWeek - 1;
        List<CharacterSpawnData> spawnTimeTable_Forest = SpawnManager.Instance.SpawnTimeTable_Forest[index];
        List<CharacterSpawnData> spawnTimeTable_Seaside = SpawnManager.Instance.SpawnTimeTable_Seaside[index];
        foreach(CharacterSpawnData data in spawnTimeTable_Forest)
        {
            // Each entry's existing coldness reservation is removed before it is reserved again.
            data.RemoveMSEDataWhenSpawn(mseData);
            data.ReserveMSEDataWhenSpawn(mseData);
        }
        foreach (CharacterSpawnData data in spawnTimeTable_Seaside)
        {
            data.RemoveMSEDataWhenSpawn(mseData);
            data.ReserveMSEDataWhenSpawn(mseData);
        }
    }
}
