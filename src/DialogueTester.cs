/*
 * Toggles playback of a named dialogue through DialoguePortraitPopup. Start must load table data
 * and initialize the popup before any playback. ButtonInteract either begins the dialogue or ends
 * it early, and FinishDialogue resets the isPlaying flag and button text in both paths.
 * UpdateLabel copies the typed name into dialogueName for the next start.
 */
using UnityEngine;

public class DialogueTester : MonoBehaviour
{
    public string dialogueName = "diag1";

    public UIButton buttonObj;
    public UILabel buttonLabel;
    public UILabel nameLabel;

    bool isPlaying = false;

    // Use this for initialization
    void Start ()
    {
        // 하단 매니저들이 활성화되어 있지 않으면 초기화. 차례대로
        TableDataManager.Instance.LoadTableDatas();
        // 초기화
        DialoguePortraitPopup.Instance.Init();
    }
	
	public void ButtonInteract()
    {
        if(!isPlaying)
        {
            // FinishDialogue is private, so NonPublic and Instance flags are needed to find it. If
            // it were renamed, GetMethod would return null.
            var finishMethod = this.GetType().GetMethod("FinishDialogue", System.Reflection.BindingFlags.Public
                                                            | System.Reflection.BindingFlags.NonPublic
                                                            | System.Reflection.BindingFlags.Instance);

            // 대화 재생
            DialoguePortraitPopup.Instance.Begin(dialogueName, finishMethod, this);
            isPlaying = true;
            buttonLabel.text = "대화 중지";
        }
        else
        {
            // 대화 중지 (스킵)
            DialoguePortraitPopup.Instance.EndDialogue();
            // Stopping resets state directly by calling FinishDialogue after EndDialogue.
            FinishDialogue();
        }

    }

    void FinishDialogue()
    {
        isPlaying = false;
        buttonLabel.text = "대화 시작";
    }

    public void UpdateLabel()
    {
        dialogueName = nameLabel.text;
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }
}
