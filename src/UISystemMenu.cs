/*
 * Popup menu whose buttons open the save/load, difficulty, settings, rulebook and credit views or
 * return to the title view. Views loaded through ViewLoader hide this menu in their completion
 * callback. While the settings popup is open, the menu's buttons and their key navigation are
 * disabled, and they are turned back on by its close callback.
 */
using System;

using UnityEngine;

public class UISystemMenu : FunctionPopupBase
{
  [SerializeField] UIButton[] _systemMenuBtns;

  public void Init()
  {
  } //func : init

  public override void Show(Action callbackClose)
  {
    base.Show(callbackClose);
  }

  public void Hide()
  {
    base.Close(null);
  }

  void SetButtonsEnable(bool isEnable)
  {
    foreach (UIButton systemMenuBtn in _systemMenuBtns)
    {
      systemMenuBtn.enabled = isEnable;
      // Key navigation is toggled together with the button, so clicks and navigation are switched
      // on or off as one.
      systemMenuBtn.GetComponent<UIKeyNavigation>().enabled = isEnable;
    } //loop : ui buttons
  } //func : set button enable

  public void ShowSaveLoadPopup()
  {
    ViewLoader.Instance.LoadView(ViewType.SaveLoadView, -1,
    () =>
    {
      Hide();
    });

    // The flag passed here is true for the save and save-load entries and false for the load
    // entry.
    InnLobbyView.Instance.CheckOpenSaveLoadInLobby(true);
  } //func : show save load

  public void ShowSavePopup()
  {
    ViewLoader.Instance.LoadView(ViewType.SaveLoadView, -1, () => { Hide(); });
    InnLobbyView.Instance.CheckOpenSaveLoadInLobby(true);
  } //func : show save popup

  public void ShowLoadPopup()
  {
    ViewLoader.Instance.LoadView(ViewType.SaveLoadView, -1, () => { Hide(); });
    InnLobbyView.Instance.CheckOpenSaveLoadInLobby(false);
  }

  public void ShowDifficultyPopup()
  {
    string confirm = Localization.Get("STRSYS_UI_COMMON_CONFIRM");
    string cancel = Localization.Get("STRSYS_UI_TITLE_CANCEL");

    DifficultyPopup.Show(confirm, cancel, false, (result) =>
    {
      // Reads the choice from the DifficultyPopup found in the scene, falling back to EASY if none
      // is found. The choice is applied and the lobby UI rebuilt only on Ok.
      DifficultyType difficultyType =
        GameObject.FindObjectOfType<DifficultyPopup>()?.GetSelectedDifficultyType ?? DifficultyType.EASY;

      if (result == PopupResultType.Ok)
      {
        RecordDataManager.Instance.SetDifficultyInLobby(difficultyType);
        InnLobbyView.Instance.InitLobbyViewUI();
      } //if : 승락
    });
  } //func : show difficulty popup

  public void ShowSettingsPopup()
  {
    // The buttons come back only when the settings popup's close callback runs.
    SettingsPopup.Instance.Show(() =>
    {
      SetButtonsEnable(true);
    });

    SetButtonsEnable(false);
  } //func : show setting popup

  public void ShowRulebook()
  {
    UIRulebook.Instance.Show(null);
  }

  public void HideRulebook()
  {
    UIRulebook.Instance.Close(null);
  }

  public void ShowCredit()
  {
    ViewLoader.Instance.LoadView(ViewType.CreditView, -1, () => { Hide(); });
  } //func : show credit

  public void BacktoTitleView()
  {
    // Returning to the title is ignored while the rulebook is open.
    if (UIRulebook.Instance.IsOpened == true)
      return;

    CommonMethods.ReturnToTitleView(false, () =>
    {
      Hide();
    });
  } //func : return to the title scene
}
