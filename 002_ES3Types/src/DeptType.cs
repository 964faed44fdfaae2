public enum DeptType
{
}
