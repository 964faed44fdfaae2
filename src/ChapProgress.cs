/// <summary>
/// Chapters are numbered 1 to 12 and cast from the theme number; CHAP_12 is the last.
/// </summary>
public enum ChapProgress
{
    CHAP_12 = 12,
}
