/// <summary>
/// 0 to 2, cast from loop indices and used in the favourscore_lvl_n sprite names.
/// </summary>
public enum FavorRank
{
    NORMAL = 0,
    LIKE = 1,
    LOVE = 2,
}
