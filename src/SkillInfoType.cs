using UnityEngine;

/// <summary>
/// The install slot of a skill tile, placed directly under its SkillInfoTile (beside the
/// SkillSlotInputHandler). UISkillTilePool binds one screen-space UISkillTile to each slot; the slot
/// opens that button while the tile can take the selected move skill, shows its delete button while
/// a player skill is reserved here, and turns the button's click, hover and delete into calls on
/// the tile.
/// </summary>
public class SkillInfoType : MonoBehaviour
{
    // 부모 타일의 UI 컨트롤러; Awake에서 설정됨. UISkillTilePool이 정렬과 짝짓기에 읽음
    [System.NonSerialized]
    public SkillInfoTile _parentUICtrlComponent;

    // 화면에 띄워지는 버튼; UISkillTilePool.Start 전까지는 없음
    UISkillTile _skillButton;

    bool _isActiveSlot;

    /// <summary>
    /// True while skill mode is on and the selected move skill can be placed on this tile; the
    /// setup button is shown exactly then.
    /// </summary>
    public bool IsActiveSlot => _isActiveSlot;

    #region Unity 생명주기
    private void Awake()
    {
        _parentUICtrlComponent = transform.parent.GetComponent<SkillInfoTile>();
    }
    #endregion

    #region 버튼 연결
    public void BindSkillButton(UISkillTile skillButton)
    {
        _skillButton = skillButton;
    }

    /// <summary>
    /// 스킬 설치 - 열린 슬롯에서만
    /// </summary>
    public void ClickSkillTileBtn()
    {
        if (!_isActiveSlot || !CanTakeTileInput())
        {
            return;
        }

        _parentUICtrlComponent.RefSkillTile.TryToReserveInnMoveSkillOnRow();
    }

    /// <summary>
    /// 예약 스킬 취소; SkillManager cancels only a reserved player skill and redraws the tile.
    /// </summary>
    public void ClickDeleteBtn()
    {
        if (!CanTakeTileInput())
        {
            return;
        }

        _parentUICtrlComponent.RefSkillTile.TryToCancelReservedInnMoveSkillOnRow();
    }

    /// <summary>
    /// Only an open slot shows or clears the hover guides, so the mouse-out that follows a click
    /// does not wipe the guides of a tile that has just taken a skill.
    /// </summary>
    public void HoverSkillTileBtn(bool isHover)
    {
        if (!_isActiveSlot)
        {
            return;
        }

        _parentUICtrlComponent.SlotHoverInOrOut(isHover);
    }

    public void FocusCameraThisSkillByRow()
    {
        CommonMethods.TiltCameraToRow(_parentUICtrlComponent.RefSkillTile.CloseTileRow);
    }
    #endregion

    #region 타일 컨트롤러에서 호출
    internal void UpdateSlot()
    {
        SkillTile refSkillTile = _parentUICtrlComponent.RefSkillTile;
        _isActiveSlot = StageView.Instance.IsOnSkillMode && refSkillTile.IsSelectable;

        MoveSkill refSkill = refSkillTile.RefSkillOnTile;
        bool canDelete = refSkill != null && refSkill.State == SkillState.RESERVED && refSkill.IsPlayerSkill;

        if (_skillButton == null)
        {
            return;
        }

        if (_isActiveSlot)
        {
            _skillButton.Activate();
        }
        else
        {
            _skillButton.Deactivate();
        }
        _skillButton.ShowDeleteButton(canDelete);
    }

    internal void ClearSlot()
    {
        _isActiveSlot = false;

        if (_skillButton != null)
        {
            _skillButton.Deactivate();
            _skillButton.ShowDeleteButton(false);
        }
    }

    internal void FocusDeleteButton()
    {
        if (_skillButton != null)
        {
            _skillButton.SetDeleteBtnAsHoveredObj();
        }
    }
    #endregion

    // Same guard as the move skill cards: only in the move phase and while no card or tile action
    // is still running.
    bool CanTakeTileInput()
    {
        if (PhaseManager.Instance.CurrentPhase.Type != PhaseType.Move)
        {
            return false;
        }

        return !(SkillManager.Instance.IsCardInProgress || SkillManager.Instance.IsTileInProgress);
    }
}
