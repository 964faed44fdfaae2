using System.Collections.Generic;

/// <summary>
/// One draw of a battle: the tokens each camp drew this time, each with the effects shown on its
/// thumbnail.
/// </summary>
public struct DrawedTokensInfo
{
    public List<(string, List<BtCharThumbFXType>)> inForestOnThisTime;
    public List<(string, List<BtCharThumbFXType>)> inSeasideOnThisTime;
}
