/// <summary>
/// Gallery collection flags, passed as ints.
/// </summary>
public enum GallerySet
{
    Selline_1to10_10 = 1,
    Yuda_1to30_30 = 2,
}
