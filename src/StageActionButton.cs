/*
 * A UIButton subclass exposing an info label and a click entry point.
 */
using UnityEngine;

public class StageActionButton : UIButton
{
	[SerializeField]
	public UILabel infoLabel;

    protected override void OnInit()
    {
        base.OnInit();
    }

	public void OnClicked() {
	}
}
