/*
 * Component, created once and shared, that turns the current week's weather list into a per-day
 * table and answers weather questions for the running stage. Instance creates it on a new
 * GameObject on first use and reads free mode from StageView at that moment. Init must then build
 * the table before any lookup. Day numbers come from StageManager or FM_StageManager depending on
 * that mode, serve as 1-based keys, and drive effect playback, icon names and same-weather counts.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;


public class WeatherManager : MonoBehaviour
{
	private static WeatherManager _instance;
	private List<Weather> _weathers = new List<Weather>();
	/// <summary>
	/// Keys are day numbers starting at 1.
	/// </summary>
	private Dictionary<int, WeatherData> _weatherDrawnTableByDay = new Dictionary<int, WeatherData>();
    private bool _isFreeMode;

	public static WeatherManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("~WeatherManager");
				_instance = go.AddComponent<WeatherManager>();
				// Free mode is read only here, so later changes in StageView do not reach an
				// existing instance.
				_instance._isFreeMode = StageView.Instance.IsFreeMode;
            }
			return _instance;
		}
	}

	public List<Weather> Weathers => _weathers;

	public void Init()
	{
		this.MakeWeatherTable();
	}

	private void MakeWeatherTable() // 일자별로 사용할 날씨 테이블 생성
	{
		this._weatherDrawnTableByDay = new Dictionary<int, WeatherData>();
		// The week's weathersEachDay string is split into weather ids; id i is stored under day i
		// + 1, so three ids fill days 1 to 3.
		string[] weatherIds = (this._isFreeMode ? FM_StageManager.Instance.CurWeekInitData : StageManager.Instance.CurWeekInitData).weathersEachDay.Split(DIConstants.SeparatorChar);
		for (int i = 0; i < weatherIds.Length; i++)
		{
			this._weatherDrawnTableByDay.Add(i + 1, TableDataManager.Instance.FindWeatherData(weatherIds[i]));
		}
	}

	public void PlayWeatherEffectOnThisTurn() // 호출 시점에 날씨 이펙트 테이블에서 날씨를 찾아 애니메이션 적용
	{
		// A day with no entry falls back to SUNNY with an error log instead of throwing.
		bool hasWeather = this._weatherDrawnTableByDay.TryGetValue(this.DayCount, out WeatherData weatherData);
		WeatherType weatherType = WeatherType.SUNNY;
		if (hasWeather)
		{
			weatherType = weatherData.weatherType;
		}
		else
		{
			UnityEngine.Debug.LogError("Error - Can't Find WeatherType: Set SUNNY");
		}

		if(this._isFreeMode)
		{
			FM_StageManager.Instance.PlayWeatherEffect(weatherType);
		}
		else
		{
			StageManager.Instance.PlayWeatherEffect(weatherType);
		}
	}

	public string FindWeatherIconName(int dayCount)
	{
		// Days above 5 are rejected before the lookup and get the sunny icon name.
		if (dayCount > 5)
		{
			UnityEngine.Debug.Log(string.Format("Invalid Daycount - Day{0:D2}", dayCount));
			return "icon_weather_sunny";
		}
		WeatherData weatherData;
        if (this._weatherDrawnTableByDay.TryGetValue(dayCount, out weatherData))
        {
            return weatherData.timelineImg;
        }
        else
        {
            UnityEngine.Debug.LogError(string.Format("Error - Can't Find WeatherType [{0}]", dayCount));
            return "icon_weather_sunny";
        }
    }

	public void CreateWeatherEffect()
	{
		WeatherData weatherData;
		// Does nothing when today has no entry in the table.
		if (this._weatherDrawnTableByDay.TryGetValue(this.DayCount, out weatherData))
		{
			switch (weatherData.weatherType)
			{
				case WeatherType.RAINY:
					new Weather_Rainy().Init(weatherData);
					break;
				case WeatherType.LIGHTNING:
                    // On even turn counts a lightning day plays the w_rainy_lv1 effect instead, so
                    // the lightning effect appears only on odd turns.
                    if ((StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount) % 2 == 0) {
                        WeatherData rainyLv1Data = TableDataManager.Instance.FindWeatherData("w_rainy_lv1");
                        new Weather_Rainy().Init(rainyLv1Data);
                    } else {
                        new Weather_Lightning().Init(weatherData);
                    }
					break;
                case WeatherType.HEATWAVE:
					new Weather_Heatwave().Init(weatherData);
                    break;
                case WeatherType.SNOWY:
					new Weather_Snowy().Init(weatherData);
                    break;
                case WeatherType.BLIZZARD:
					new Weather_Blizzard().Init(weatherData);
                    break;
                default:
					new Weather_Sunny().Init(weatherData);
					break;
			}
		}
	}

	public string WeatherIconNameOnThisTurn => this.FindWeatherIconName(this.DayCount);

	/// <summary>
	/// Indexes the table directly, so it throws KeyNotFoundException when today has no entry,
	/// unlike the TryGetValue-based members.
	/// </summary>
	public WeatherType WeatherTypeOnThisTurn => this._weatherDrawnTableByDay[this.DayCount].weatherType;

	public WeatherType WeatherTypeOnNextTurnAtThisWeek
    {
		get
		{
			WeatherData weatherData;
			// NONE means the next day lies past the last entry of the week.
			if (!this._weatherDrawnTableByDay.TryGetValue(this.DayCount + 1, out weatherData))
			{
				return WeatherType.NONE;
			}
			return weatherData.weatherType;
		}
	}

	/// <summary>
	/// Counts consecutive days from today whose weather equals today's, in dictionary order, and
	/// stops at the first mismatch. For example, rainy, rainy, sunny with today rainy gives 2.
	/// </summary>
	public int GetSameWeatherDaysCountOnThisWeek()
	{	
		int sameDayCount = 0;
		WeatherType weatherType = this._weatherDrawnTableByDay[this.DayCount].weatherType;
		foreach (KeyValuePair<int, WeatherData> dayEntry in this._weatherDrawnTableByDay)
		{
			if (dayEntry.Key < this.DayCount)
			{
				continue;
			}
			if (weatherType != dayEntry.Value.weatherType)
			{
				break;
			}
			sameDayCount++;
		}
		return sameDayCount;
	}

	/// <summary>
	/// Returns false on day 1 without a lookup, which avoids asking for key 0.
	/// </summary>
	public bool IsWeatherTodaySameAsYesterdayOnThisWeek => this.DayCount != 1 && this._weatherDrawnTableByDay[this.DayCount].weatherType == this._weatherDrawnTableByDay[this.DayCount - 1].weatherType;

	private int DayCount
	{
		get
		{
			if (!this._isFreeMode)
			{
				return StageManager.Instance.DayCount;
			}
			return FM_StageManager.Instance.DayCountOnWeek;
		}
	}
}
