/// <summary>
/// Three thumbnail effect kinds: DEAD 0, AVOID 1, PROVOKE 2.
/// </summary>
public enum BtCharThumbFXType
{
    DEAD = 0,
    AVOID = 1,
    PROVOKE = 2,
}
