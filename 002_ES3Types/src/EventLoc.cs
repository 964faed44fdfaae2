/// <summary>
/// Where an inn event plays (0 is the stage); the number also picks the dialogue background
/// sprite. LOC_PREINTER events play before an intermission.
/// </summary>
public enum EventLoc
{
    LOC_PREINTER = 1,
}
