/// <summary>
/// Inn event names, read with ToString.
/// </summary>
public enum EventInn
{
    w09_stage_05 = 0,
    w36_stage_03 = 1,
}
