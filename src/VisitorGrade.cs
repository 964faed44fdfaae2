/// <summary>
/// Indices into the per-grade visit counts (normal, rare and unique visitors are 0 to 2); the
/// counts have MAX (4) slots.
/// </summary>
public enum VisitorGrade
{
    Minus = 0,
    Normal = 1,
    Plus = 2,
    MAX = 4,
}
