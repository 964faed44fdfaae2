/// <summary>
/// Gallery collection flags, passed as ints: the uids of the gallery rows that the events show.
/// </summary>
public enum GallerySet
{
    Selline_1to10_10 = 799022,    // w09_stage_05
    Yuda_1to30_30 = 799025,       // w36_stage_03
}
