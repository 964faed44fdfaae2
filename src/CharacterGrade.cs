/// <summary>
/// NORMAL to STORY are 0 to 3 and index the four-slot per-grade tables (tip, fame, favourite
/// facility, room weights, visits by grade); UNIQUE is 2, the grade the favour tables single out.
/// Compared by order: NONE (-1) is below every grade, and the spawn pool runs from NORMAL to
/// UNIQUE. Spawn rules give grades as numbers ("g+1" means RARE or above); 98 asks the spawner
/// for a random grade and is never a character's own.
/// </summary>
public enum CharacterGrade
{
    NONE = -1,
    NORMAL = 0,
    RARE = 1,
    UNIQUE = 2,
    STORY = 3,
    RANDOM_OnlyForSpawn = 98,
}
