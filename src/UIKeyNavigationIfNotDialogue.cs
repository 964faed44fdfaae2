using UnityEngine;

/// <summary>
/// Key navigation that leads nowhere while a story dialogue runs: its links are held back for the
/// dialogue's length and put back when it ends. Links set during the dialogue are kept for after
/// it.
/// </summary>
public class UIKeyNavigationIfNotDialogue : UIKeyNavigation
{
    private GameObject _heldUp;
    private GameObject _heldDown;
    private GameObject _heldLeft;
    private GameObject _heldRight;
    private bool _isHolding;

    void LateUpdate()
    {
        if (DialogueManager.isActive)
        {
            HoldLinks();
        }
        else if (_isHolding)
        {
            ReleaseLinks();
        }
    }

    private void HoldLinks()
    {
        _isHolding = true;
        if (onUp != null) { _heldUp = onUp; onUp = null; }
        if (onDown != null) { _heldDown = onDown; onDown = null; }
        if (onLeft != null) { _heldLeft = onLeft; onLeft = null; }
        if (onRight != null) { _heldRight = onRight; onRight = null; }
    }

    private void ReleaseLinks()
    {
        if (onUp == null) onUp = _heldUp;
        if (onDown == null) onDown = _heldDown;
        if (onLeft == null) onLeft = _heldLeft;
        if (onRight == null) onRight = _heldRight;

        _heldUp = _heldDown = _heldLeft = _heldRight = null;
        _isHolding = false;
    }
}
