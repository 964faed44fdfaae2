/*
 * Shows the monthly goal panel inside the lobby. ShowMenu sets the shared header title,
 * re-initializes the goal popup and stores a callback. QuitMenu runs that callback once and then
 * hides the panel.
 */
using System;
using UnityEngine;

/// <summary>
/// 월간 목표 5W 템플릿
/// </summary>
public class UIMGoalInfoInLobby : MonoBehaviour
{
    [SerializeField] private UILobbyMenuHeader _lobbyCommonHeader;
    [SerializeField] UIMGoalPopupBase _mgoalInfo;

    System.Action _outAction;

    public void ShowMenu(System.Action outAction)
    {
        _lobbyCommonHeader.ShowMenuHeader(Localization.Get("STRSYS_UI_MONTHLYGOAL_TITLE"));

        UpdateUI();

        _outAction = outAction;
        
        gameObject.SetActive(true);
    }

    public bool QuitMenu()
    {
        _outAction?.Invoke();
        // Cleared so a second QuitMenu call does not run the same callback again.
        _outAction = null;

        gameObject.SetActive(false);
        // 임시
        return true;
    }

    public void UpdateUI()
    {
        _mgoalInfo.Init();
    }
}
