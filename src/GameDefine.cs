/// <summary>
/// Holder that files import with "using static GameDefine"; the game's enums and constants they use are
/// declared at global scope.
/// </summary>
public static class GameDefine
{
}
