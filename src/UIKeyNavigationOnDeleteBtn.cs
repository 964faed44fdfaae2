using UnityEngine;

/// <summary>
/// Key navigation of a skill tile's delete button; Cancel on it returns the focus to the tile's
/// own skill button.
/// </summary>
public class UIKeyNavigationOnDeleteBtn : UIKeyNavigation
{
    public void FocusBackToRefSkillBtn()
    {
        UISkillTile skillTile = GetComponentInParent<UISkillTile>();
        if (skillTile == null || !skillTile.IsActivated)
            return;

        UICamera.hoveredObject = skillTile.BtnSetupObj;
    }
}
