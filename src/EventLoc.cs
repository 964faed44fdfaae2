/// <summary>
/// Where an inn event plays (0 is the stage); the number also picks the dialogue background
/// sprite. LOC_PREINTER events play on entering an intermission (the week's lobby, the
/// epilogue's), LOC_INTER ones during it.
/// </summary>
public enum EventLoc
{
    LOC_STAGE = 0,
    LOC_PREINTER = 1,
    LOC_INTER = 2,
}
