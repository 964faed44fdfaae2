/*
 * Holds one weather row: its type and level, display name and description, a timeline image, and
 * notice text.
 */
using UnityEngine;

public class WeatherData
{
    public int uid;
    public string uName;
    public string strName;
    public string strDesc;
    public WeatherType weatherType;
    public int level;
    public string timelineImg;
    public string strNoticeDesc;
}
