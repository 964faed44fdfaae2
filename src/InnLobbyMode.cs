/// <summary>
/// Nine lobby modes, NONE 0 through MGOAL 8; the default value is NONE.
/// </summary>
public enum InnLobbyMode
{
    NONE = 0,
    LOBBY = 1,
    ONLY_BACKGROUND = 2,
    ATTIC = 3,
    MANAGE = 4,
    MANANINGIMAGE = 5,
    KNOWHOW = 6,
    EXCHANGE = 7,
    MGOAL = 8,
}
