/// <summary>
/// The count events' progress kept in the save between stages: black market and rumor counts per
/// camp and the weeks the local event has been used.
/// </summary>
[System.Serializable]
public class CountEventValues
{
    public int regCount_BlackMarket_M;
    public int regCount_BlackMarket_S;
    public int regCount_Rumor_M;
    public int regCount_Rumor_S;
    public int regCount_Local_Use;
}
