public enum NamePoolType
{
}
