/*
 * Shows one story or personality line according to its state: hidden for NONE, a lock marker with
 * an empty label for LOCKED, and the given text for NORMAL. Any other state leaves the slot
 * unchanged.
 */
using UnityEngine;

public class CharacterInfoStorySlot : MonoBehaviour
{
    [SerializeField]
    private UILabel labelText;

    [SerializeField]
    private GameObject lockedObj;

    public void SetText(string textDesc, CharacterPersonalityState pState)
    {
        switch(pState)
        {
            case CharacterPersonalityState.NONE:
                base.gameObject.SetActive(value: false);
                break;
            case CharacterPersonalityState.LOCKED:
                base.gameObject.SetActive(value: true);
                lockedObj.SetActive(value: true);
                labelText.text = "";
                break;
            case CharacterPersonalityState.NORMAL:
                base.gameObject.SetActive(value: true);
                lockedObj.SetActive(value: false);
                labelText.text = textDesc;
                break;
        }
    }
}
