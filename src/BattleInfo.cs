/// <summary>
/// A visitor's battle this turn: NoBattle (0) until a battle marks it.
/// </summary>
public enum BattleInfo
{
    NoBattle = 0,
    NoSupport = 1,
    FriendlySupport = 2,
}
