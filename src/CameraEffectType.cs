/// <summary>
/// Four camera effect kinds, SHAKE 0 through THUNDERBOLT 3, in order.
/// </summary>
public enum CameraEffectType
{
    SHAKE = 0,
    HURT = 1,
    BATTLE = 2,
    THUNDERBOLT = 3,
}
