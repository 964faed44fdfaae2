public enum AtticObjectType
{
    OBJECT = 0,
    WISP = 1,
}
