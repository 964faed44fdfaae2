/*
 * Heatwave setup acts only in the morning. It attaches two inn effects for the length of the
 * heatwave run. For the spawn entries of the next four turns, it may mark each entry with a
 * cancel-spawn effect whose chance depends on the unit grade. Later periods of a heatwave day
 * change nothing on the board.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weather_Heatwave : Weather
{
    protected override void SetupWeather()
    {
        if (CurPeriod == PeriodOfDay.MORNING)
        {
            AddSupFxToInnForHeatwaveOnThisDay();
            AddSupFxToUnitForHeatwaveOnThisDay();
        }
    }


    void AddSupFxToUnitForHeatwaveOnThisDay()
    {
        for(int i = 0; i < 4; i++)
        {
            // Covers four consecutive rows from the current week turn. At turn 1 that is rows 0 to
            // 3, so the tables need three rows past the current one.
            int index = CurTurnOnWeek - 1 + i;
            List<CharacterSpawnData> spawnTimeTable_Forest = SpawnManager.Instance.SpawnTimeTable_Forest[index];
            List<CharacterSpawnData> spawnTimeTable_Seaside = SpawnManager.Instance.SpawnTimeTable_Seaside[index];
            MoveSkillEffectData mseData = TableDataManager.Instance.FindMoveSkillEffectData("mse_heatwave_cancelSpawn_unit");
            foreach (CharacterSpawnData data in spawnTimeTable_Forest)
            {
                // Clearing first means a unit marked on an earlier heatwave day is rolled again
                // rather than kept.
                data.RemoveMSEDataWhenSpawn(mseData);
                if (DetermineToCancelSpawn(data.Grade))
                {
                    data.ReserveMSEDataWhenSpawn(mseData);
                }
            }
            foreach (CharacterSpawnData data in spawnTimeTable_Seaside)
            {
                data.RemoveMSEDataWhenSpawn(mseData);
                if (DetermineToCancelSpawn(data.Grade))
                {
                    data.ReserveMSEDataWhenSpawn(mseData);
                }
            }
        }
    }

    bool DetermineToCancelSpawn(CharacterGrade grade)
    {
        // STORY never cancels, UNIQUE cancels at 66%, RARE at 50% and any other grade at 33%.
        int[] percentages = new int[] { 33, 50, 66 };
        int curPercentage = 0;
        switch (grade)
        {
            case CharacterGrade.STORY:
                curPercentage = 0;
                break;
            case CharacterGrade.UNIQUE:
                curPercentage = percentages[2];
                break;
            case CharacterGrade.RARE:
                curPercentage = percentages[1];
                break;
            default:
                curPercentage = percentages[0];
                break;
        }
        // Random.Range(0, 100) gives 0..99, so a limit of 66 succeeds on 66 of the 100 values.
        return Random.Range(0, 100) < curPercentage;
    }


    void AddSupFxToInnForHeatwaveOnThisDay()
    {
        // Only the first day of a run attaches the effects; later days of the same weather keep
        // the ones already set.
        if (WeatherManager.Instance.IsWeatherTodaySameAsYesterdayOnThisWeek)
            return;

        int dayCount;
        string[] keyNameForSupFxOnInn;

        dayCount = WeatherManager.Instance.GetSameWeatherDaysCountOnThisWeek();

        keyNameForSupFxOnInn = new string[]
        {
            "mse_heatwave_incWispCooldown", "mse_heatwave_cancelSpawn_inn",
        };

        int durationTurn = 4 * dayCount;

        for (int i = 0; i < keyNameForSupFxOnInn.Length; i++)
        {
            InnManagerOnStage.Instance.AttachSupEffectByMSE(keyNameForSupFxOnInn[i], durationTurn);
        }
    }
}
