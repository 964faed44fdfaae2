using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI controller of a skill tile; sits on the same object as SkillTile. It drives the area images
/// (SkillInfoArea) and the slot (SkillInfoType) placed directly under it, and shows the gold and
/// fame bursts of skills that fire on this tile.
/// </summary>
public class SkillInfoTile : MonoBehaviour
{
    const string AcquireEffectPath = "Prefabs/Effects/GoldAcquireEffect";

    // GoldAcquireEffect.Play types: 0 is gold, 1 is fame.
    const int AcquireEffectGold = 0;
    const int AcquireEffectFame = 1;

    SkillTile _refSkillTile;

    // 구역 타일들 - 자식 순서대로의 인덱스로 초기화됨
    List<SkillInfoArea> _skillInfoAreas = new List<SkillInfoArea>();

    // 스킬 설치 슬롯 (화면의 UISkillTile 버튼이 연결됨)
    SkillInfoType _skillSlot;

    public SkillTile RefSkillTile => _refSkillTile;

    #region Unity 생명주기
    /// <summary>
    /// The areas and the slot look this component up on their parent, so only direct children are
    /// collected.
    /// </summary>
    private void Awake()
    {
        _refSkillTile = GetComponent<SkillTile>();

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);

            SkillInfoArea area = child.GetComponent<SkillInfoArea>();
            if (area != null)
            {
                _skillInfoAreas.Add(area);
            }

            SkillInfoType slot = child.GetComponent<SkillInfoType>();
            if (slot != null)
            {
                _skillSlot = slot;
            }
        }
    }
    #endregion

    #region 전역 함수
    /// <summary>
    /// Back to the cleared look: each area gets its index, the slot's buttons are turned off.
    /// SkillTile.InitForClear calls UpdateUIOnSkillTile right after.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < _skillInfoAreas.Count; i++)
        {
            _skillInfoAreas[i].InitArea(i);
        }

        if (_skillSlot != null)
        {
            _skillSlot.ClearSlot();
        }
    }

    /// <summary>
    /// Redraws the tile from its current skill and the skill mode.
    /// </summary>
    public void UpdateUIOnSkillTile()
    {
        // The slot goes first: turning its button on fires a hover-out that hides the guides, which
        // the areas then draw again.
        if (_skillSlot != null)
        {
            _skillSlot.UpdateSlot();
        }

        foreach (SkillInfoArea area in _skillInfoAreas)
        {
            area.UpdateAreaInfo();
        }
    }

    public void SlotHoverInOrOut(bool isHoverIn)
    {
        foreach (SkillInfoArea area in _skillInfoAreas)
        {
            area.ShowAreaInfoWhenHoverInOrOut(isHoverIn);
        }
    }

    /// <summary>
    /// Called after the camera is tilted to this tile for its reserved skill: the tile is redrawn
    /// and, on a controller, the focus goes to the slot's delete button so the skill can be taken
    /// back; Cancel there returns the focus (UIKeyNavigationOnDeleteBtn).
    /// </summary>
    public void NotifyTileSlotPos()
    {
        UpdateUIOnSkillTile();

        if (_skillSlot == null)
        {
            return;
        }

        if (UICamera.currentScheme == UICamera.ControlScheme.Controller ||
            Managers.Instance.IsCurrentDeviceGamepad)
        {
            _skillSlot.FocusDeleteButton();
        }
    }

    // 골드 획득 연출 - 타일 위치에서
    public void ShowGoldAcquireEffect()
    {
        SpawnAcquireEffect().Play(AcquireEffectGold, _refSkillTile.Camp, 0.2f);
    }

    // 명성 획득 연출 - 진영별 이펙트
    public void ShowFameAcquireEffect(CampType camp)
    {
        SpawnAcquireEffect().Play(AcquireEffectFame, camp, 0f);
    }
    #endregion

    #region 세부 동작 함수
    /// <summary>
    /// Same parenting and scale as the bursts over guests (AnimationController), placed on this tile.
    /// The effect returns itself to the pool when it is done.
    /// </summary>
    GoldAcquireEffect SpawnAcquireEffect()
    {
        Transform effect = UILoader.SpawnByPath(AcquireEffectPath);
        effect.SetParent(transform.parent);
        effect.position = transform.position;
        effect.localScale = Vector3.one * 0.015f;

        return effect.GetComponent<GoldAcquireEffect>();
    }
    #endregion
}
