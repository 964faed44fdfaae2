/// <summary>
/// Stored as a number and used as an index into per-difficulty tables: EASY 0, NORMAL 1, HARD 2.
/// </summary>
public enum DifficultyType
{
    EASY = 0,
    NORMAL = 1,
    HARD = 2,
}
