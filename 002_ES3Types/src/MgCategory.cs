public enum MgCategory
{
}
