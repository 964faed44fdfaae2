/*
 * Shows the helper images of one area inside a skill tile. Awake hides every image and finds the
 * SkillInfoTile on the parent object, which the other methods read through RefSkillTile, so Awake
 * must run before InitArea, UpdateAreaInfo or hover handling. UpdateAreaInfo first picks guide
 * images from the skill-mode state, then UpdateAreaEffectImgs shows the weather effect and,
 * outside skill mode, re-shows images from the tile's skill state. ToggleOnAreaInfoImg keeps at
 * most one entry of _imgSkillAreaInfos active.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 소대 타일에서의 개별 구역 타일에 대한 설명 근거가 될 애니메이션, 하위 클래스에서만 사용
/// </summary>
public class SkillInfoArea : MonoBehaviour
{
    // 기본 구역 이미지
    [SerializeField]
    Image _imgDefaultArea;

    // 상태에 따라 켜지는 구역 도우미 이미지들 - CanSetUp, ReservedSame, ReservedDiff, UsingPlayerSkill, UsingNonePlayerSkill (5개)
    [SerializeField]
    GameObject[] _imgSkillAreaInfos = new GameObject[5];

    // 날씨 스킬이 구역 위에 있으면 활성화되는 이펙트들 - MuddyRoad, LightningRow, Snowdrift, IcyRoad
    [SerializeField]
    GameObject[] _imgSkillAreaEffect = new GameObject[2];

    // 타일에 대한 UI 정보를 확인하는 UI 컨트롤러; 클래스 초기화 시 설정됨
    SkillInfoTile _parentUICtrlComponent;
    #region Unity 생명주기

    private void Awake()
    {
        // Starts with every area image off so nothing shows before the first UpdateAreaInfo.
        HideAllAreaImgs();
        HideSkillAreaEffectImg();
        _parentUICtrlComponent = transform.parent.GetComponent<SkillInfoTile>();
    }
    #endregion
    #region 전역 함수
    public void InitArea(int nIndex)
    {
        bool isCity = (_parentUICtrlComponent.RefSkillTile.SkillTileType == UsableTileType.CITY);
        bool isPlace = (_parentUICtrlComponent.RefSkillTile.SkillTileType == UsableTileType.CROSSROAD);

        InitAreaAlpha(nIndex);
    }
    /// <summary>
    /// 구역 키트에서 2번째마다 기본 구역 이미지를 투명하게 함
    /// </summary>
    void InitAreaAlpha(int nIndex)
    {
        // Only even indexes are made transparent: areas 0, 2 and 4 get alpha 0, while 1 and 3 keep
        // their color. Nothing restores the alpha afterwards.
        if (nIndex % 2 == 0)
        {
            Color Alpha0 = _imgDefaultArea.color;
            Alpha0.a = 0f;
            _imgDefaultArea.color = Alpha0;
        }
    }

    /// <summary>
    /// The order matters: outside skill mode UpdateAreaGuideImgs hides everything, and
    /// UpdateAreaEffectImgs then turns the reserved or in-use image back on.
    /// </summary>
    public void UpdateAreaInfo()
    {
        // 가이드 이미지 (별모양, 스킬 설치가능 가이드, 예약중...) 표시
        UpdateAreaGuideImgs();

        // 장판 이펙트와 겹쳐지는 스킬 이펙트 - 두개 중 하나만 표시되도록 수정함.
        UpdateAreaEffectImgs();
    }

    public void ShowAreaInfoWhenHoverInOrOut(bool isHoverIn)
    {
        if (isHoverIn)
        {
            // Hover-in shows CanSetUp only when the tile holds a skill in the SELECTED state;
            // otherwise the images stay as they were.
            if (_parentUICtrlComponent.RefSkillTile.RefSkillOnTile != null
                && _parentUICtrlComponent.RefSkillTile.RefSkillOnTile.State == SkillState.SELECTED)
            {
                ToggleOnAreaInfoImg("CanSetUp");
            }
        }
        else
        {
            // Hover-out hides every info image whatever the skill state, until the next
            // UpdateAreaInfo sets them again.
            HideAllAreaImgs();
        }
    }
    #endregion
    #region 세부 동작 함수
    void ToggleOnAreaInfoImg(string typeName)
    {
        int curImgType = DecodeAreaImgType(typeName);
        // Turns on only the matching index and turns off all others. An unknown name returns 99,
        // which matches no index, so every image ends up off.
        for (int i = 0; i < _imgSkillAreaInfos.Length; i++)
        {
            if (i == curImgType)
            {
                _imgSkillAreaInfos[i].SetActive(true);
            }
            else
            {
                _imgSkillAreaInfos[i].SetActive(false);
            }
        }
    }

    int DecodeAreaImgType(string typeName)
    {
        switch (typeName)
        {
            case "CanSetUp": return 0;
            case "ReservedSame": return 1;
            case "ReservedDiff": return 2;
            case "UsingPlayerSkill": return 3;
            case "UsingNonePlayerSkill": return 4;
            default: return 99;
        }
    }
    void HideAllAreaImgs()
    {
        for (int i = 0; i < _imgSkillAreaInfos.Length; i++)
        {
            _imgSkillAreaInfos[i].SetActive(false);
        }
    }
    void ShowSkillAreaEffectImg()
    {
        int curSkillEffectType;

        // A missing skill or a null UName becomes an empty string, which falls to the default case
        // of -1.
        string curSkillUName = _parentUICtrlComponent.RefSkillTile.RefSkillOnTile?.UName ?? "";
        switch (curSkillUName)
        {
            case "mSkill_Wea_MuddyRoad": curSkillEffectType = 0; break;
            case "mSkill_Wea_LightningRow": curSkillEffectType = 1; break;
            case "mSkill_Wea_Snowdrift": curSkillEffectType = 2; break;
            case "mSkill_Wea_IcyRoad": curSkillEffectType = 3; break;
            default: curSkillEffectType = -1; break;
        }
        for (int i = 0; i < _imgSkillAreaEffect.Length; i++)
        {
            // Activates only the element whose index equals the type. For example, type 1 turns on
            // element 1 only, while -1 or a type past the array end turns every element off.
            _imgSkillAreaEffect[i].SetActive(i == curSkillEffectType);
        }
    }
    void HideSkillAreaEffectImg()
    {

        // Only element 0 is faded, and only when it is already active. It plays its tween
        // backwards and is deactivated in the finish callback, so it stays visible while it fades
        // out.
        if (_imgSkillAreaEffect[0].activeSelf == true)
        {
            UITweener tweener = _imgSkillAreaEffect[0].GetComponent<UITweener>();
            tweener.PlayReverse();
            tweener.SetOnFinished(new EventDelegate.Callback(() => {
                _imgSkillAreaEffect[0].SetActive(false);
            }));
        }
    }
    void UpdateAreaEffectImgs()
    {
        MoveSkill refSkill = _parentUICtrlComponent.RefSkillTile.RefSkillOnTile;
        ShowSkillAreaEffectImg();

        // In skill mode the guide pass has already chosen the images, so this block only runs
        // outside it. Here any reserved skill shows ReservedSame, because no selected skill is
        // compared.
        if (!StageView.Instance.IsOnSkillMode)
        {
            if (refSkill == null)
            {
                HideAllAreaImgs();
            }
            else if (refSkill.State == SkillState.RESERVED)
            {
                ToggleOnAreaInfoImg("ReservedSame");
            }
            else if (refSkill.State == SkillState.ON_USING)
            {
                if (refSkill.IsPlayerSkill)
                {
                    ToggleOnAreaInfoImg("UsingPlayerSkill");
                }
                else
                {
                    ToggleOnAreaInfoImg("UsingNonePlayerSkill");
                }
            }
        }
    }

    void UpdateAreaGuideImgs()
    {
        if (StageView.Instance.IsOnSkillMode)
        {
            // A selectable tile shows no info image in skill mode; only tiles that cannot be
            // chosen show why.
            if (_parentUICtrlComponent.RefSkillTile.IsSelectable)
            {
                HideAllAreaImgs();
            }
            else
            {
                MoveSkill refCurSkill = SkillManager.Instance.CurSelectedPlayerMoveSkill;
                MoveSkill refSkillAtTile = _parentUICtrlComponent.RefSkillTile.RefSkillOnTile;

                if (refSkillAtTile == null)
                {
                    HideAllAreaImgs();
                }
                else if (refSkillAtTile.State == SkillState.RESERVED)
                {
                    // 만약 예약중인 스킬이 기존 선택된 스킬과 같은 스킬인 경우
                    if (refCurSkill == refSkillAtTile)
                    {
                        ToggleOnAreaInfoImg("ReservedSame");
                    }
                    else
                    {
                        ToggleOnAreaInfoImg("ReservedDiff");
                    }
                }
                else if (refSkillAtTile.State == SkillState.ON_USING)
                {
                    if (refSkillAtTile.IsPlayerSkill)
                    {
                        ToggleOnAreaInfoImg("UsingPlayerSkill");
                    }
                    else
                    {
                        ToggleOnAreaInfoImg("UsingNonePlayerSkill");
                    }
                }
                else
                {
                    // States other than RESERVED and ON_USING, such as SELECTED, show nothing
                    // here. Hover-in handles SELECTED.
                    HideAllAreaImgs();
                }
            }
        }
        else
        {
            HideAllAreaImgs();
        }
    }
    #endregion
}
