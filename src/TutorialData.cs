/*
 * Holds one tutorial entry: an index, title and description text, a file with its format, and a
 * linked event name.
 */
using UnityEngine;

public class TutorialData
{
    public string uName;
    public int index;
    public string strTitle;
    public string strDesc;
    public string fileName;
    public TutorialFileFormat fileFormat;
    public string refEventUName;


}
