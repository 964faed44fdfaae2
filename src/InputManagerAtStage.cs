using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// StageView에 구현된 InputAction을 다른 곳에서 함수 명으로 처리 가능하게 보조 해주는 클래스
/// 하지만 Stage 씬 코드가 아닌 곳에서 사용해서는 안됨(Stage.Actions로 매핑된 함수들이기 때문)
/// </summary>
public class InputManagerAtStage
{
    /// <summary>
    /// 플레이어 입력 액션
    /// </summary>
    static InputActionAsset playerInputAction;
    /// <summary>
    /// Assigned on every AddAllInputEvents call; all handlers read this static, so they act on the
    /// most recently registered view.
    /// </summary>
    static StageViewBase refStageViewBase;

    /// <summary>
    /// Stage.Action에 필요한 InputAction 기능들을 추가해주는 기능
    /// </summary>
    public static void AddAllInputEvents(StageViewBase viewBase)
    {
        refStageViewBase = viewBase;

        // If Managers.Instance is null, playerInputAction keeps its earlier value, and on a first
        // call the lookups below would hit a null reference.
        if (Managers.Instance != null)
        {
            // The asset is taken from the PlayerInput component on the same object as Managers.
            playerInputAction = Managers.Instance.GetComponent<PlayerInput>().actions;
        }

        // 향후 각 입력별로 들어오는 값들이 다르기 때문에, callback 초기화 매핑시 manual로 오버로딩해서 매핑해줘야함
        // 1) 스킬 누름, 마우스와 동시에 적용됨. 꾹 누르지 않고 뗐을 때 스킬 넣기.
        playerInputAction.FindActionMap("UI").FindAction("Num1").performed +=
            new System.Action<InputAction.CallbackContext>(OnSkill1);
        // Each key is wired to its own fixed handler, so the matching -= in RemoveAllInputEvents
        // finds an equal delegate and unsubscribes it.
        playerInputAction.FindActionMap("UI").FindAction("Num2").performed +=
            new System.Action<InputAction.CallbackContext>(OnSkill2);
        playerInputAction.FindActionMap("UI").FindAction("Num3").performed +=
            new System.Action<InputAction.CallbackContext>(OnSkill3);
        playerInputAction.FindActionMap("UI").FindAction("Num4").performed +=
            new System.Action<InputAction.CallbackContext>(OnSkill4);
        playerInputAction.FindActionMap("UI").FindAction("Num5").performed +=
            new System.Action<InputAction.CallbackContext>(OnSkill5);
        playerInputAction.FindActionMap("UI").FindAction("Num6").performed +=
            new System.Action<InputAction.CallbackContext>(OnSkill6);
        playerInputAction.FindActionMap("UI").FindAction("Num7").performed +=
            new System.Action<InputAction.CallbackContext>(OnSkill7);
        playerInputAction.FindActionMap("UI").FindAction("Num8").performed +=
            new System.Action<InputAction.CallbackContext>(OnSkill8);
        playerInputAction.FindActionMap("UI").FindAction("Num9").performed +=
            new System.Action<InputAction.CallbackContext>(OnSkill9);
        // Num0 maps to slot 10, after Num9, not to slot 0.
        playerInputAction.FindActionMap("UI").FindAction("Num0").performed +=
            new System.Action<InputAction.CallbackContext>(OnSkill0);
        // 2) 빠른 메뉴 활성화
        playerInputAction.FindActionMap("UI").FindAction("F1").performed +=
            new System.Action<InputAction.CallbackContext>(OnFunction1);
        playerInputAction.FindActionMap("UI").FindAction("F2").performed +=
            new System.Action<InputAction.CallbackContext>(OnFunction2);
        playerInputAction.FindActionMap("UI").FindAction("F3").performed +=
            new System.Action<InputAction.CallbackContext>(OnFunction3);
        playerInputAction.FindActionMap("UI").FindAction("F4").performed +=
            new System.Action<InputAction.CallbackContext>(OnFunction4);
        // 3) 스킬 모드 취소, 메뉴 취소
        playerInputAction.FindActionMap("UI").FindAction("Cancel").performed +=
            new System.Action<InputAction.CallbackContext>(OnCancel);
        // Cancel, Menu and RightClick each get their own handler, because each one falls through a
        // different chain of checks.
        playerInputAction.FindActionMap("UI").FindAction("Menu").performed +=
            new System.Action<InputAction.CallbackContext>(OnMenu);
        playerInputAction.FindActionMap("UI").FindAction("RightClick").performed +=
            new System.Action<InputAction.CallbackContext>(OnCancelSkillMode);
        // 4) 스킬 상세보기
        playerInputAction.FindActionMap("UI").FindAction("ViewDetail").started +=
            new System.Action<InputAction.CallbackContext>(OnShowDetail);
        // ViewDetail uses started and canceled rather than performed, so stats show while the key
        // is held and hide when it is released.
        playerInputAction.FindActionMap("UI").FindAction("ViewDetail").canceled +=
            new System.Action<InputAction.CallbackContext>(OnHideDetail);
        // 5) Alt기반으로 UI 전략 모드 - 여러 UI 함수 캡슐화
        playerInputAction.FindActionMap("UI").FindAction("CancelExecute").performed +=
            new System.Action<InputAction.CallbackContext>(OnStartBrowsingMode);
        // 6) 키보드 세부 조작
        playerInputAction.FindActionMap("UI").FindAction("Navigate").performed +=
            new System.Action<InputAction.CallbackContext>(OnNavigateReset);
    }

    /// <summary>
    /// This must mirror AddAllInputEvents exactly; any action left out here stays subscribed and
    /// fires again after the next Add.
    /// </summary>
    public static void RemoveAllInputEvents()
    {
        // Removal works because a delegate built from the same static method compares equal to the
        // one that was added.
        playerInputAction.FindActionMap("UI").FindAction("Num1").performed -=
            new System.Action<InputAction.CallbackContext>(OnSkill1);
        playerInputAction.FindActionMap("UI").FindAction("Num2").performed -=
            new System.Action<InputAction.CallbackContext>(OnSkill2);
        playerInputAction.FindActionMap("UI").FindAction("Num3").performed -=
            new System.Action<InputAction.CallbackContext>(OnSkill3);
        playerInputAction.FindActionMap("UI").FindAction("Num4").performed -=
            new System.Action<InputAction.CallbackContext>(OnSkill4);
        playerInputAction.FindActionMap("UI").FindAction("Num5").performed -=
            new System.Action<InputAction.CallbackContext>(OnSkill5);
        playerInputAction.FindActionMap("UI").FindAction("Num6").performed -=
            new System.Action<InputAction.CallbackContext>(OnSkill6);
        playerInputAction.FindActionMap("UI").FindAction("Num7").performed -=
            new System.Action<InputAction.CallbackContext>(OnSkill7);
        playerInputAction.FindActionMap("UI").FindAction("Num8").performed -=
            new System.Action<InputAction.CallbackContext>(OnSkill8);
        playerInputAction.FindActionMap("UI").FindAction("Num9").performed -=
            new System.Action<InputAction.CallbackContext>(OnSkill9);
        playerInputAction.FindActionMap("UI").FindAction("Num0").performed -=
            new System.Action<InputAction.CallbackContext>(OnSkill0);
        // 2) 빠른 메뉴 활성화 
        playerInputAction.FindActionMap("UI").FindAction("F1").performed -=
            new System.Action<InputAction.CallbackContext>(OnFunction1);
        playerInputAction.FindActionMap("UI").FindAction("F2").performed -=
            new System.Action<InputAction.CallbackContext>(OnFunction2);
        playerInputAction.FindActionMap("UI").FindAction("F3").performed -=
            new System.Action<InputAction.CallbackContext>(OnFunction3);
        playerInputAction.FindActionMap("UI").FindAction("F4").performed -=
            new System.Action<InputAction.CallbackContext>(OnFunction4);
        // 3) 스킬 모드 취소, 메뉴 취소
        playerInputAction.FindActionMap("UI").FindAction("Cancel").performed -=
            new System.Action<InputAction.CallbackContext>(OnCancel);
        playerInputAction.FindActionMap("UI").FindAction("Menu").performed -=
            new System.Action<InputAction.CallbackContext>(OnMenu);
        playerInputAction.FindActionMap("UI").FindAction("RightClick").performed -=
            new System.Action<InputAction.CallbackContext>(OnCancelSkillMode);
        // 4) 스킬 상세보기
        playerInputAction.FindActionMap("UI").FindAction("ViewDetail").started -=
            new System.Action<InputAction.CallbackContext>(OnShowDetail);
        playerInputAction.FindActionMap("UI").FindAction("ViewDetail").canceled -=
            new System.Action<InputAction.CallbackContext>(OnHideDetail);
        // 5) Alt기반으로 UI 전략 모드 - 여러 UI 함수 캡슐화
        playerInputAction.FindActionMap("UI").FindAction("CancelExecute").performed -=
            new System.Action<InputAction.CallbackContext>(OnStartBrowsingMode);
        // 6) 키보드 세부 조작
        playerInputAction.FindActionMap("UI").FindAction("Navigate").performed -=
            new System.Action<InputAction.CallbackContext>(OnNavigateReset);
    }
    #region 키 바인딩 코드 묶음, 하지만 직접 조작은 안함

    /// <summary>
    /// 키 입력에 대한 감지 처리 수행; 실행 버튼(E)의 눌렀는지 유지 상태; Update에서 구동
    /// </summary>
    public static void CheckKeyInput()
    {
        // Update-time polling stops while any popup, dialogue or game-over screen is up, so the
        // hold button never starts under them.
        if (PopupBase.Popups.Count != 0)
        {
            return;
        }
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }
        if (GameOverPopup.Instance.IsOpened)
        {
            return;
        }
        // 이동 단계, 행동 커밋 중이 아닐 때
        if (PhaseManager.Instance.CurrentType == PhaseType.Move && PhaseManager.Instance.CurrentPhase.HasExecuted == false)
        {
            // In the move phase a held Execute only counts when no skill mode, browsing mode,
            // event decision popup or stage menu is active. In all other cases the press is
            // stopped so a hold does not carry over.
            if (!HappeningDecisionPopup.Instance.IsOpened && !refStageViewBase.IsOnSkillMode
                && !refStageViewBase.IsOnBrowsingMode && !StageMenuPopup.Instance.IsOpened)
            {
                if (playerInputAction.FindActionMap("UI").FindAction("Execute").IsPressed())
                {
                    // StartPress is called every frame the key is held, so it must tolerate
                    // repeated calls while pressing.
                    refStageViewBase.exeActionLongPressBtn.StartPress(true);
                }
                else
                {
                    refStageViewBase.exeActionLongPressBtn.StopPress();
                }
            }
            else
            {
                refStageViewBase.exeActionLongPressBtn.StopPress();
            }
        }
        // 전투 단계, 행동 커밋 중이 아닐 때
        else if (PhaseManager.Instance.CurrentType == PhaseType.Battle && PhaseManager.Instance.CurrentPhase.HasExecuted == false)
        {
            // The battle phase has no extra UI checks, so a held Execute always drives the button
            // here.
            if (playerInputAction.FindActionMap("UI").FindAction("Execute").IsPressed())
            {
                refStageViewBase.exeActionLongPressBtn.StartPress(true);
            }
            else
            {
                refStageViewBase.exeActionLongPressBtn.StopPress();
            }
        }
    }

    /// <summary>
    /// 이동/전투 스킬에 대한 단축키 처리, 스킬 리스트의 n번째를 선택하거나 해제함
    /// </summary>
    private static void OnSkill1(InputAction.CallbackContext context)
    {
        // Numbers are 1-based slots; OnSkill subtracts one to get the list index.
        OnSkill(1);
    }
    private static void OnSkill2(InputAction.CallbackContext context)
    {
        OnSkill(2);
    }
    private static void OnSkill3(InputAction.CallbackContext context)
    {
        OnSkill(3);
    }
    private static void OnSkill4(InputAction.CallbackContext context)
    {
        OnSkill(4);
    }
    private static void OnSkill5(InputAction.CallbackContext context)
    {
        OnSkill(5);
    }
    private static void OnSkill6(InputAction.CallbackContext context)
    {
        OnSkill(6);
    }
    private static void OnSkill7(InputAction.CallbackContext context)
    {
        OnSkill(7);
    }
    private static void OnSkill8(InputAction.CallbackContext context)
    {
        OnSkill(8);
    }
    private static void OnSkill9(InputAction.CallbackContext context)
    {
        OnSkill(9);
    }
    private static void OnSkill0(InputAction.CallbackContext context)
    {
        OnSkill(10);
    }
    /// <summary>
    /// 단축키에 매핑된 함수 기능, 스킬 리스트의 n번째를 선택하거나 해제함
    /// </summary>
    /// <param name="slotNumber">단축키 번호</param>
    private static void OnSkill(int slotNumber)
    {
        // Shortcut keys do nothing while a popup or dialogue is active, or once the current phase
        // has executed.
        if (PopupBase.Popups.Count != 0)
        {
            return;
        }
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }
        if (PhaseManager.Instance.CurrentType == PhaseType.Move && PhaseManager.Instance.CurrentPhase.HasExecuted == false)
        {
            if (StageMenuPopup.Instance.IsOpened == false)
            {
                // While Compose is held the number keys pick event cards instead of move skills;
                // this happens in the move phase only.
                if (playerInputAction.FindActionMap("UI").FindAction("Compose").IsPressed())
                {
                    var happeningTileBtnList = refStageViewBase.UIHpnCardList.Items;
                    // Only the upper bound is checked. slotNumber is always 1 to 10 here, so slotNumber - 1 is
                    // never negative, and a number past the list end is ignored.
                    if (slotNumber - 1 < happeningTileBtnList.Count)
                    {
                        happeningTileBtnList[slotNumber - 1].ClickHappeningCard();
                    }
                }
                else
                {
                    var skillCardList = refStageViewBase.skillCardListForMoveAndBattle.MoveSkillCards;
                    if (slotNumber - 1 < skillCardList.Count)
                    {
                        skillCardList[slotNumber - 1].ClickSkillCard();
                    }
                }
            }
        }
        else if (PhaseManager.Instance.CurrentType == PhaseType.Battle && PhaseManager.Instance.CurrentPhase.HasExecuted == false)
        {
            var skillCardList = refStageViewBase.skillCardListForMoveAndBattle.BattleSkillCards;
            if (slotNumber - 1 < skillCardList.Count)
            {
                skillCardList[slotNumber - 1].ClickSkillCard();
            }
        }
    }

    /// <summary>
    /// 스테이지 조절창 단축키 관련 코드
    /// </summary>
    private static void OnFunction1(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count != 0)
        {
            return;
        }
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }
        // F-key menu tabs open only in the move phase before execution, and only when the menu is
        // closed. F1 to F4 open the tabs MONTHLY_REPORT, TODAY_LOG, EVENTS and SYSTEM.
        if (PhaseManager.Instance.CurrentType != PhaseType.Move || PhaseManager.Instance.CurrentPhase.HasExecuted)
        {
            return;
        }
        if (StageMenuPopup.Instance.IsOpened == false)
        {
            refStageViewBase.OpenMenuPopup(StageMenuTab.MONTHLY_REPORT);
        }
    }
    private static void OnFunction2(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count != 0)
        {
            return;
        }
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }
        if (PhaseManager.Instance.CurrentType != PhaseType.Move || PhaseManager.Instance.CurrentPhase.HasExecuted)
        {
            return;
        }
        if (StageMenuPopup.Instance.IsOpened == false)
        {
            refStageViewBase.OpenMenuPopup(StageMenuTab.TODAY_LOG);
        }
    }
    private static void OnFunction3(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count != 0)
        {
            return;
        }
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }
        if (PhaseManager.Instance.CurrentType != PhaseType.Move || PhaseManager.Instance.CurrentPhase.HasExecuted)
        {
            return;
        }
        if (StageMenuPopup.Instance.IsOpened == false)
        {
            refStageViewBase.OpenMenuPopup(StageMenuTab.EVENTS);
        }
    }
    private static void OnFunction4(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count != 0)
        {
            return;
        }
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }
        if (PhaseManager.Instance.CurrentType != PhaseType.Move || PhaseManager.Instance.CurrentPhase.HasExecuted)
        {
            return;
        }
        if (StageMenuPopup.Instance.IsOpened == false)
        {
            refStageViewBase.OpenMenuPopup(StageMenuTab.SYSTEM);
        }
    }

    /// <summary>
    /// OSC를 눌렀을 때; 전투 스킬 모드인 경우, 취소되거나, 메뉴가 켜져있는 경우 끄기 (팝업이 켜져있는 상태라면 이미 Popup Input에 의해서 끄고 있을 것임)
    /// </summary>
    static void OnCancel(InputAction.CallbackContext context)
    {
        // Popups on the PopupBase stack are closed by their own input handling, so this handler
        // steps aside for them.
        if (PopupBase.Popups.Count != 0)
        {
            return;
        }
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }
        // 이동 단계, 행동 커밋 않은 상태
        if (PhaseManager.Instance.CurrentType == PhaseType.Move && PhaseManager.Instance.CurrentPhase.HasExecuted == false)
        {
            // 툴팁이 켜져있다면 아무 동작 없이 끝내기
            if (CharacterInfoToolTip.Instance.IsActive)
            {
                // An open tooltip swallows Cancel entirely, including the menu-opening branch
                // below.
                return;
            }
            if (refStageViewBase.IsOnSkillMode)
            {
                // The order of this chain sets priority: only the first matching state is undone
                // per press.
                SkillManager.Instance.DeselectMoveSkill();
            }
            else if (HappeningDecisionPopup.Instance.IsOpened)
            {
                HappeningDecisionPopup.Instance.Close();
            }
            else if (GameOverPopup.Instance.IsOpened)
            {
            }
            // Back 버튼일 경우 확인창 말고 이전 창으로 넘어가기.
            else if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIKeyNavigationOnDeleteBtn>() != null)
            {
                // From a delete button, Cancel moves focus back to its linked skill button rather
                // than opening anything.
                UICamera.hoveredObject.GetComponent<UIKeyNavigationOnDeleteBtn>().FocusBackToRefSkillBtn();
            }
            // Sara 더보기/접기하는 상황에서는 접기 동작이 우선 실행됨
            else if (StageView.Instance.skillCardListForMoveAndBattle.IsOpenSaraSkillOption == true)
            {
                // Closing the expanded Sara option outranks closing the stage menu.
                StageView.Instance.skillCardListForMoveAndBattle.HideSaraSkillOption(true);
            }
            else if (StageMenuPopup.Instance.IsOpened)
            {
                // The menu stays open while Settings or the rulebook sits on top of it, so those
                // are closed first.
                if (!SettingsPopup.Instance.IsOpened && !UIRulebook.Instance.IsOpened)
                {
                    StageMenuPopup.Instance.Close();
                }
            }
            // Esc 는 메뉴가 닫혀있는 상황이면 메뉴를 여는 동작임
            else if (SettingsPopup.Instance.IsOpened == false && UIRulebook.Instance.IsOpened == false
                && QuestInfoPopup.Instance.IsOpened == false && FameInfoPopup.Instance.IsOpened == false
                && context.control.device is Keyboard && context.control.name == "escape")
            {
                // Only the keyboard Escape key opens the menu from Cancel. Other Cancel bindings,
                // such as a gamepad button, only close things.
                refStageViewBase.OpenMenuPopup(StageMenuTab.SYSTEM);
            }
        }
        // 전투 단계, 행동 커밋 않은 상태
        else if (PhaseManager.Instance.CurrentType == PhaseType.Battle && PhaseManager.Instance.CurrentPhase.HasExecuted == false)
        {
            // 툴팁이 켜져있다면 아무 동작 없이 끝내기
            if (CharacterInfoToolTip.Instance.IsActive)
            {
                return;
            }
            if (refStageViewBase.IsOnSkillMode)
            {
                SkillManager.Instance.DeselectBattleSkill();
            }
        }
    }

    /// <summary>
    /// Esc를 눌렀을 때; 이동 단계에서만 적용됨
    /// </summary>
    static void OnMenu(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count != 0)
        {
            return;
        }
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }
        // 이동 단계, 행동 커밋 전 상태
        if (PhaseManager.Instance.CurrentType == PhaseType.Move && PhaseManager.Instance.CurrentPhase.HasExecuted == false)
        {
            // Unlike Cancel, Menu hides an open tooltip and then goes on to the branches below.
            if (CharacterInfoToolTip.Instance.IsActive)
            {
                CharacterInfoToolTip.Instance.Hide();
            }
            // 스킬모드 or 팝업 다수, 메뉴 팝업이 아닌 팝업 켜짐 - 그런데 애초에 팝업 처리를 해줘서 여기는 전부 다 한 종류의 false 상황일 것임
            if (refStageViewBase.IsOnSkillMode)
            {
            }
            else if (HappeningDecisionPopup.Instance.IsOpened)
            {
            }
            else if (GameOverPopup.Instance.IsOpened)
            {
            }
            else if (StageMenuPopup.Instance.IsOpened)
            {
                if (SettingsPopup.Instance.IsOpened == false && UIRulebook.Instance.IsOpened == false)
                {
                    StageMenuPopup.Instance.Close();
                }
            }
            else
            {
                if (!SettingsPopup.Instance.IsOpened && !UIRulebook.Instance.IsOpened
                    && !QuestInfoPopup.Instance.IsOpened && !FameInfoPopup.Instance.IsOpened)
                {
                    refStageViewBase.OpenMenuPopup(StageMenuTab.SYSTEM);
                }
            }
        }
    }

    /// <summary>
    /// 마우스 우측 버튼을 눌렀을 때, macOS는 command + click
    /// </summary>
    static void OnCancelSkillMode(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count != 0)
        {
            return;
        }
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }
        // 이동 단계, 행동 커밋 전 상태
        if (PhaseManager.Instance.CurrentType == PhaseType.Move && PhaseManager.Instance.CurrentPhase.HasExecuted == false)
        {
            // 툴팁이 켜져있다면 아무 동작 없이 끝내기
            if (CharacterInfoToolTip.Instance.IsActive)
            {
                return;
            }
            // 스킬 선택 상태에서 우측 버튼을 눌러 스킬 선택을 취소하는 기능을 수행함. 메뉴를 우측 버튼으로 취소하진 않는다.
            if (refStageViewBase.IsOnSkillMode)
            {
                // In the move phase, right-click undoes one state per press in order: skill mode,
                // then browsing mode, then the Sara option. It never closes the menu.
                SkillManager.Instance.DeselectMoveSkill();
            }
            // 이미 UI 팝업이 켜져있다면 우클릭을 하면 안됨. 이는 게임 방식에 따라 중첩해서 처리해야해서 StageMenuPopup의 IsOpened만 조사하면 안됨
            else if (HappeningDecisionPopup.Instance.IsOpened)
            {
            }
            // 브라우징 모드에 진입하는 동시에 키보드 포커스가 사라지면 그 때 빈칸을 누르기 때문에 잘못된 포커스 현상이 특정 순서로 하면 뜬다. 우클릭 해서 해결
            else if (refStageViewBase.IsOnBrowsingMode)
            {
                refStageViewBase.OffBrowsingMode(true);
            }
            // Sara 더보기/접기하는 상황에서는 접기 동작이 실행됨
            else if (StageView.Instance.skillCardListForMoveAndBattle.IsOpenSaraSkillOption == true)
            {
                StageView.Instance.skillCardListForMoveAndBattle.HideSaraSkillOption(false);
                // This return ends the handler; nothing follows the if-chain, so it has no further
                // effect today.
                return;
            }
        }
        // 전투 단계, 행동 커밋 전 상태
        else if (PhaseManager.Instance.CurrentType == PhaseType.Battle && PhaseManager.Instance.CurrentPhase.HasExecuted == false)
        {
            // 툴팁이 켜져있다면 아무 동작 없이 끝내기
            if (CharacterInfoToolTip.Instance.IsActive)
            {
                return;
            }
            if (refStageViewBase.IsOnSkillMode)
            {
                SkillManager.Instance.DeselectBattleSkill();
            }
        }
    }

    /// <summary>
    /// Tab를 쭉 눌렀을 때, Phase.cs에 의하여 State 0에만 적용됨
    /// </summary>
    static void OnShowDetail(InputAction.CallbackContext context)
    {
        // 여러 팝업 활성화 중일 때는 적용하지 않음
        if (PopupBase.Popups.Count != 0)
        {
            // The detail view is blocked by popups and dialogue, but it is not limited by phase.
            return;
        }
        // 대사 중에도 적용하지 않음
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }
        // 스탯 보이기, 이동/전투 단계 구분 없이 Tab키 누르는 순간 보이고 뗐을 때 Hide 처리
        var curModelList = CharacterManager.Instance.Characters;
        // Null entries in Characters are skipped here and in OnHideDetail alike.
        for (int i = 0; i < curModelList.Count; i++)
        {
            var curModel = curModelList[i];
            if (curModel != null)
            {
                curModel.AnimationController.ShowStrokeByGradeColor();
                curModel.Hud.ShowStatusInfo(curModel.CurMovPower, curModel.CurCombatPower);
            }
        }
    }

    /// <summary>
    /// Tab를 뗐을 때, 표시된 스탯 숨기기
    /// </summary>
    static void OnHideDetail(InputAction.CallbackContext context)
    {
        // 스탯 보이기, 이동/전투 단계 구분 없이 Tab키 누르는 순간 보이고 뗐을 때 Hide 처리
        var curModelList = CharacterManager.Instance.Characters;
        // Hide runs with no popup or dialogue check, so a Tab release always clears what Show
        // drew, even if a popup opened in between.
        for (int i = 0; i < curModelList.Count; i++)
        {
            var curModel = curModelList[i];
            if (curModel != null)
            {
                curModel.AnimationController.HideStrokeByGradeColor();
                curModel.Hud.HideStatusInfo();
            }
        }
    }

    /// <summary>
    /// Alt를 눌렀을 때, 마우스 브라우징 상태 전환 (버튼들을 켜고/끄기)
    /// </summary>
    static void OnStartBrowsingMode(InputAction.CallbackContext context)
    {
        // 팝업 모드에서는 실행하지 않는다.
        if (FunctionPopupBase.Popups.Count > 0)
        {
            // This checks FunctionPopupBase.Popups, not PopupBase.Popups as the other handlers do.
            return;
        }
        if (refStageViewBase.IsOnBrowsingMode)
        {
            // Alt always leaves browsing mode. Entering it through this action happens only when
            // the current device is a gamepad.
            refStageViewBase.OffBrowsingMode(true);
        }
        // 컨트롤러(게임패드)에 대한 Alt 키는 Defacto 매핑임. (Xbox 기준)
        else
        {
            if (Managers.Instance.IsCurrentDeviceGamepad)
            {
                refStageViewBase.OnBrowsingMode(true);
            }
        }
    }

    /// <summary>
    /// 개발자 보기 모드 전환
    /// </summary>
    static void OnDeveloperViewMode(InputAction.CallbackContext context)
    {
        // No action is bound to this handler in AddAllInputEvents.
        StageView.Instance.SetOnDeveloperViewMode();
    }

    /// <summary>
    /// 스테이지 클리어 관련 UI 숨기기
    /// </summary>
    static void OnDeveloperHideStageClearUI(InputAction.CallbackContext context)
    {
        // No action is bound to this handler in AddAllInputEvents.
        StageView.Instance.HideStageClearUI();
        StageView.Instance.HideStageAdvSpawnUI();
        StageView.Instance.HideResetAchieveUI();
    }

    /// <summary>
    /// 방향 입력(Navigate) 시, 키보드 포커스가 비어 있다면 다시 잡아줌
    /// 스킬 선택 상태에서는 활성화된 스킬 타일에, 그 외에는 스킬 리스트의 첫번째 스킬에 포커스를 잡는다.
    /// </summary>
    static void OnNavigateReset(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count != 0)
        {
            return;
        }
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }
        // 이동 단계
        if (PhaseManager.Instance.CurrentType == PhaseType.Move && PhaseManager.Instance.CurrentPhase.HasExecuted == false)
        {
            // 툴팁이 켜져있다면 아무 동작 없이 끝내기
            if (CharacterInfoToolTip.Instance.IsActive)
            {
                return;
            }
            // In skill mode, focus goes back to the enabled skill tile instead of the skill list.
            if (refStageViewBase.IsOnSkillMode)
            {
                // 키보드 네비게이션 기능 강화, 만약 직전 선택된 항목이 있다면 불러온다. 
                if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIKeyNavigation>() == null)
                {
                    UISkillTilePool.Instance.HoverSkillTileButtonOfEnabled();
                }
                return;
            }
            if (refStageViewBase.IsOnBrowsingMode)
            {
                return;
            }
            if (StageMenuPopup.Instance.IsOpened)
            {
                return;
            }
            // 키보드 focus지정이 풀려있다면 강제로 스킬 리스트의 제일 첫번째 스킬에 키보드 focus를 잡는다.
            if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIKeyNavigation>() == null)
            {
                // Focus falls back to move skill index 0, so the list is expected to have at least
                // one card whenever this runs.
                refStageViewBase.skillCardListForMoveAndBattle.HoverMoveSkillButtonByIndex(0);
            }
        }
        // 전투 단계
        else if (PhaseManager.Instance.CurrentType == PhaseType.Battle && PhaseManager.Instance.CurrentPhase.HasExecuted == false)
        {
            // 툴팁이 켜져있다면 아무 동작 없이 끝내기
            if (CharacterInfoToolTip.Instance.IsActive)
            {
                return;
            }
            if (refStageViewBase.IsOnSkillMode)
            {
                return;
            }
            // 이동 단계 참고하여 전투 단계에도 작성
            if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIKeyNavigation>() == null)
            {
                // This is the battle-phase counterpart of the move-skill refocus, with no browsing
                // or menu checks.
                refStageViewBase.skillCardListForMoveAndBattle.HoverBattleSkillButtonByIndex(0);
            }
        }
    }
    #endregion
}
