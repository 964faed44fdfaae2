/*
 * Holds one tip row: departure and destination view types, a condition type with its parameter,
 * and description text.
 */
using UnityEngine;

public class TipData
{
    public string uName;
    public ViewType departureScene;
    public ViewType destinationScene;
    public TipConditionType type1;
    public string param1;
    public string strDesc;
}
