/*
 * Keeps the button active only in the prologue build and opens a Steam store page on click.
 */
using UnityEngine;

public class UIButtonGoToSteam : MonoBehaviour
{
    private void Awake()
    {
        this.gameObject.SetActive(DIConstants.CurBuildType == GameBuildType.PROLOGUE);
    }

    public void ClickGoSteam()
    {
        Application.OpenURL("https://store.steampowered.com/app/2552310/");
    }
}
