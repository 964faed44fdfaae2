using System;
using UnityEngine;

/// <summary>
/// One happening on the stage, built from a HappeningCaseData row: an item run when it is drawn,
/// the choices (coped items) the player may reserve, and an item run when it expires unanswered.
/// The case counts its deadline down each turn once drawn; a reserved choice is put to use at the
/// turn's end, and an unanswered case expires when the count runs out.
/// </summary>
public class HappeningCase
{
    // Normal DB
    private int _uid;
    private string _uName;
    private string _strTitle;
    private string _strDesc;
    private string _strNotice;
    private bool _useHpnCard;
    private string _noticeEventName;
    private string _strDeadline;
    private bool _useNoticePopup;
    private bool _hideExpireInfo;
    private bool _needVisitor;
    private string _illustImg;
    private string _thumbnailImg;

    private HappeningItem _hpnWhenDrawed;
    private HappeningItem[] _hpnWhenCoped;
    private HappeningItem _hpnAtExpiration;

    // Normal Member
    private HpnCaseState _state;
    // -1 until the case is drawn
    private int _deadline = -1;
    private int _remainedTurn;
    private bool _isHidden;
    private string _unitSpawnID;
    private bool _isUnitHpn;
    private string _facilIDForUnitHpn;

    public string UName => _uName;
    public string L10N_Title => Localization.Get(_strTitle);
    public string L10N_DecisionDesc => Localization.Get(_strDesc);
    public string L10N_NoticeDesc => Localization.Get(_strNotice);
    public string NoticeEventName => _noticeEventName;
    public bool UseHpnCard => _useHpnCard;
    public bool UseNoticePopup => _useNoticePopup;
    public bool HideExpireInfo => _hideExpireInfo;
    public bool NeedVisitor => _needVisitor;
    public string IllustImg => _illustImg;
    /// <summary>
    /// Background of the card of a unit happening: the case's thumbnail, or its illustration when
    /// the table gives none.
    /// </summary>
    public string HpnCardBgImgRelatedFacil => string.IsNullOrEmpty(_thumbnailImg) ? _illustImg : _thumbnailImg;

    public HappeningItem HpnWhenDrawed => _hpnWhenDrawed;
    public HappeningItem[] HpnWhenCoped => _hpnWhenCoped;
    public HappeningItem HpnAtExpiration => _hpnAtExpiration;

    public HpnCaseState State => _state;
    public int Deadline => _deadline;
    public int RemainedTurn => _remainedTurn;
    public bool IsHidden => _isHidden;
    public string UnitSpawnID => _unitSpawnID;
    public bool IsUnitHpn => _isUnitHpn;
    public string FacilIDForUnitHpn => _facilIDForUnitHpn;
    public bool IsDrawed => _deadline >= 0;

    /// <summary>
    /// The camp of the case's choices, else of its drawn or expiration item; INN when it has none.
    /// </summary>
    public CampType MainCampType
    {
        get
        {
            if (_hpnWhenCoped != null && _hpnWhenCoped.Length > 0 && _hpnWhenCoped[0] != null) return _hpnWhenCoped[0].CampType;
            if (_hpnWhenDrawed != null) return _hpnWhenDrawed.CampType;
            if (_hpnAtExpiration != null) return _hpnAtExpiration.CampType;
            return CampType.INN;
        }
    }

    public HappeningItem CurReservedHpnItem => FindCopedItem(x => x.State == HpnItemState.RESERVED);
    public HappeningItem CurProgressingItem => FindCopedItem(x => x.State == HpnItemState.IN_PROGRESS || x.State == HpnItemState.RESULT);
    public HappeningItem CurDoneCopedItem => FindCopedItem(x => x.State == HpnItemState.DONE);

    private HappeningItem FindCopedItem(Predicate<HappeningItem> match)
    {
        if (_hpnWhenCoped == null) return null;
        return Array.Find(_hpnWhenCoped, x => x != null && match(x));
    }

    // 초기화 코드 ////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// A new, not yet drawn case. A unit happening belongs to the visitor with the spawn ID, at
    /// the facility that visitor wants.
    /// </summary>
    public void Init(HappeningCaseData baseData, string unitSpawnID, bool isUnitHpn)
    {
        if (baseData == null)
        {
            Debug.Log("Error: Not Found HappeningCaseData");
            return;
        }
        CommonInit(baseData);

        _hpnWhenDrawed = MakeHpnItem(baseData.drawItem);
        _hpnWhenCoped = MakeHpnItems(baseData.copeItems);
        _hpnAtExpiration = MakeHpnItem(baseData.expireItem);

        _state = HpnCaseState.NORMAL;
        _deadline = -1;
        _remainedTurn = 0;
        _isHidden = !_useHpnCard;
        _unitSpawnID = unitSpawnID;
        _isUnitHpn = isUnitHpn;
        _facilIDForUnitHpn = null;

        if (_isUnitHpn && !string.IsNullOrEmpty(unitSpawnID))
        {
            CharacterInStage unit = CharacterManager.Instance.Characters.Find(x => x.SpawnID == unitSpawnID);
            _facilIDForUnitHpn = unit?.FacilityIDToWant;
        }
    }

    /// <summary>
    /// Restores a saved case; its items are taken in save order from savedItems, starting at
    /// itemIndex, which is moved past them.
    /// </summary>
    public void Init(SaveInfo_HpnCase saveData, SaveInfo_HpnItem[] savedItems, ref int itemIndex)
    {
        HappeningCaseData baseData = TableDataManager.Instance.FindHappeningCaseData(saveData.uName);
        if (baseData == null)
        {
            Debug.Log("Error: Invalid SaveData - hpnCaseInfo");
            return;
        }
        CommonInit(baseData);

        if (!string.IsNullOrEmpty(baseData.drawItem))
        {
            _hpnWhenDrawed = RestoreHpnItem(savedItems, ref itemIndex);
        }
        if (!string.IsNullOrEmpty(saveData.copedItems))
        {
            string[] copedNames = saveData.copedItems.Split(DIConstants.SeparatorChar);
            _hpnWhenCoped = new HappeningItem[copedNames.Length];
            for (int i = 0; i < copedNames.Length; ++i)
            {
                _hpnWhenCoped[i] = RestoreHpnItem(savedItems, ref itemIndex);
            }
        }
        if (!string.IsNullOrEmpty(baseData.expireItem))
        {
            _hpnAtExpiration = RestoreHpnItem(savedItems, ref itemIndex);
        }

        _state = (HpnCaseState)saveData.hpnCaseState;
        _deadline = saveData.deadline;
        _remainedTurn = saveData.remainedTurn;
        _isHidden = saveData.isHidden;
        _unitSpawnID = saveData.unitSpawnID;
        _noticeEventName = saveData.noticeEventName;
        _isUnitHpn = saveData.isUnitHpn;
        _facilIDForUnitHpn = saveData.facilIDForUnitHpn;
    }

    private void CommonInit(HappeningCaseData baseData)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _strTitle = baseData.strTitle;
        _strDesc = baseData.strDesc;
        _strNotice = baseData.strNotice;
        _useHpnCard = baseData.useHpnCard;
        _noticeEventName = baseData.noticeEvent;
        _strDeadline = baseData.deadline;
        _useNoticePopup = baseData.useNoticePopup;
        _hideExpireInfo = baseData.hideExpireInfo;
        _needVisitor = baseData.needVisitor;
        _illustImg = baseData.illustImg;
        _thumbnailImg = baseData.thumbnailImg;
    }

    private HappeningItem MakeHpnItem(string itemUName)
    {
        if (string.IsNullOrEmpty(itemUName)) return null;
        HappeningItemData data = TableDataManager.Instance.FindHappeningItemData(itemUName);
        if (data == null)
        {
            Debug.Log($"Error - Not Found HappeningItemData : {itemUName}");
            return null;
        }
        HappeningItem item = new HappeningItem();
        item.Init(this, data);
        return item;
    }

    private HappeningItem[] MakeHpnItems(string itemUNames)
    {
        if (string.IsNullOrEmpty(itemUNames)) return null;
        string[] names = itemUNames.Split(DIConstants.SeparatorChar);
        HappeningItem[] items = Array.ConvertAll(names, MakeHpnItem);
        // Unknown names are dropped, so callers never meet a null choice.
        return Array.FindAll(items, x => x != null);
    }

    private HappeningItem RestoreHpnItem(SaveInfo_HpnItem[] savedItems, ref int itemIndex)
    {
        if (savedItems == null || itemIndex >= savedItems.Length) return null;
        HappeningItem item = new HappeningItem();
        item.Init(this, savedItems[itemIndex]);
        ++itemIndex;
        return item;
    }

    //[ 진행 ] /////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// The case shows up: its deadline starts, the drawn item runs at once and the choices become
    /// selectable.
    /// </summary>
    public void Draw()
    {
        _deadline = CommonMethods.ConvertStrTurnInfoToInt(_strDeadline);
        _remainedTurn = _deadline;
        _state = HpnCaseState.NORMAL;

        if (_hpnWhenDrawed != null)
        {
            _hpnWhenDrawed.ExecuteHpnItemByForce();
        }
        if (_hpnWhenCoped != null)
        {
            foreach (HappeningItem item in _hpnWhenCoped)
            {
                item.SetReady();
            }
        }
    }

    /// <summary>
    /// Only one choice is reserved at a time: another reserved one is cancelled first.
    /// </summary>
    public void Reserve(HappeningItem hpnItem)
    {
        if (hpnItem == null || _state == HpnCaseState.COPED || _state == HpnCaseState.EXPIRED) return;

        HappeningItem reserved = CurReservedHpnItem;
        if (reserved != null && reserved != hpnItem)
        {
            reserved.CancelReserved();
        }

        hpnItem.Reserve();
        _state = HpnCaseState.RESERVED;
    }

    public void Cancel(HappeningItem hpnItem)
    {
        if (hpnItem == null) return;

        hpnItem.CancelReserved();
        if (CurReservedHpnItem == null && _state == HpnCaseState.RESERVED)
        {
            _state = HpnCaseState.NORMAL;
        }
    }

    /// <summary>
    /// End of turn: a reserved choice is put to use, an unanswered case counts down and expires,
    /// and items in progress move on toward their result.
    /// </summary>
    public void WrapUp()
    {
        if (!IsDrawed) return;

        switch (_state)
        {
            case HpnCaseState.RESERVED:
                HappeningItem reserved = CurReservedHpnItem;
                if (reserved != null)
                {
                    reserved.FirmUpUsing();
                    QuestManager.Instance.Check_ByFirmUpSkill(reserved, _uName);
                    // The other choices cannot be taken any more.
                    foreach (HappeningItem item in _hpnWhenCoped)
                    {
                        if (item != reserved && item.State == HpnItemState.NORMAL) item.Close();
                    }
                    _state = HpnCaseState.COPED;
                }
                else
                {
                    _state = HpnCaseState.NORMAL;
                }
                break;

            case HpnCaseState.NORMAL:
                _remainedTurn--;
                if (_remainedTurn < 0)
                {
                    BeExpired(false);
                }
                break;
        }

        if (_hpnWhenCoped != null)
        {
            foreach (HappeningItem item in _hpnWhenCoped)
            {
                item.WrapUp();
            }
        }
        _hpnAtExpiration?.WrapUp();
    }

    /// <summary>
    /// The case ends unanswered: a reserved choice is refunded, the rest are closed and the
    /// expiration item is put to use. When isImmediately is set, the expiration item also moves on
    /// at once, as at a turn's end.
    /// </summary>
    public void BeExpired(bool isImmediately)
    {
        if (_state == HpnCaseState.EXPIRED || _state == HpnCaseState.COPED) return;

        CurReservedHpnItem?.CancelReserved();
        if (_hpnWhenCoped != null)
        {
            foreach (HappeningItem item in _hpnWhenCoped)
            {
                if (item.State == HpnItemState.NORMAL || item.State == HpnItemState.NOT_DRAW) item.Close();
            }
        }

        _remainedTurn = 0;
        _state = HpnCaseState.EXPIRED;

        if (_hpnAtExpiration != null)
        {
            _hpnAtExpiration.ReserveAndFirmUpEnforceByIntermission();
            if (isImmediately)
            {
                _hpnAtExpiration.WrapUp();
            }
        }
    }

    /// <summary>
    /// Makes the choice in progress give its result on the next check.
    /// </summary>
    public bool ChangeRemainTurnToZero()
    {
        HappeningItem progressing = CurProgressingItem;
        if (progressing == null) return false;
        return progressing.ChangeRemainTurnToZero();
    }
}
