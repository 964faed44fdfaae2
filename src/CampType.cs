/// <summary>
/// Stored and cast as numbers. MOUNTAIN 0 and SEASIDE 1 index the two-camp arrays (emblems,
/// tables read "0" and "1"); INN is the shared inn; 98 is the spawn-only "both camps" code and
/// NONE is 99, the value FindOpponentCamp gives for anything that is not one of the two camps.
/// </summary>
public enum CampType
{
    MOUNTAIN = 0,
    SEASIDE = 1,
    INN = 2,
    ALL_OnlyForSpawn = 98,
    NONE = 99,
}
