/*
 * Sunny weather leaves the board untouched; its setup does nothing.
 */
using UnityEngine;

public class Weather_Sunny : Weather
{
    protected override void SetupWeather()
    {

    }
}
