/// <summary>
/// Where an inn event plays; the number also picks the dialogue background sprite.
/// </summary>
public enum EventLoc
{
    LOC_PREINTER = 0,
}
