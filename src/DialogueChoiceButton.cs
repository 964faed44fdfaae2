using UnityEngine;

/// <summary>
/// One option of a player node. Clicking it picks its option in the running dialogue and moves
/// the dialogue on.
/// </summary>
public class DialogueChoiceButton : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelText;

    private int _choiceIndex;

    public void SetText(int choiceIndex, string text)
    {
        _choiceIndex = choiceIndex;
        _labelText.text = text;
    }

    public void OnClick()
    {
        if (!DialogueManager.isActive || DialogueManager.nodeData == null)
            return;

        // The chosen option is the node's current comment; Next follows its link.
        DialogueManager.nodeData.commentIndex = _choiceIndex;
        DialoguePortraitPopup.Instance.Interact();
    }
}
