public enum DeptEffectType
{
}
