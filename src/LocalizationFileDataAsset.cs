/*
 * Asset holding a list of localization text files, creatable from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Scriptable Object/LocalizationFileDataAsset")]
public class LocalizationFileDataAsset : ScriptableObject
{
    public TextAsset[] textAssets;
}
