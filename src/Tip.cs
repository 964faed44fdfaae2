/// <summary>
/// The loading tips that fit one view change; one of them is shown at random.
/// </summary>
public class Tip
{
    public string[] tipTexts;
}
