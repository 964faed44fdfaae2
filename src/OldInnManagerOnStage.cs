/*
 * Scene singleton holding the inn's stage state: earned gold, portal hit points against a maximum
 * of 1000, the doubt-change amounts for battle start and end (both 2 by default), two camp stats
 * and the support effects applied to it. Awake caches the InnAnimationController found on the same
 * GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class OldInnManagerOnStage : MonoBehaviour
{
    private static OldInnManagerOnStage _instance;
    /// <summary>
    /// Finds the component in the scene on first access and caches it; if no active one exists the
    /// lookup gives null and is retried on the next access.
    /// </summary>
    public static OldInnManagerOnStage Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<OldInnManagerOnStage>();
            }
            return _instance;
        }
    }

    private int _earnedGold;
    private int _portalHP;

    private bool _tempNeedChkPortalError;
    private bool[] _tempPortalErrorAtTurn;

    private DeptEffect _deptEffectAtService;

    private int _doubtValueVariationBattleBegin = 2;
    private int _doubtValueVariationBattleFinished = 2;

    private CampStatOnStage _campStat_Forest;
    private CampStatOnStage _campStat_Seaside;

    // readonly
    public CampStatOnStage CampStat_Forest => _campStat_Forest;
    public CampStatOnStage CampStat_Seaside => _campStat_Seaside;

    public int DoubtValueVariationBattleBegin => _doubtValueVariationBattleBegin;
    public int DoubtValueVariationBattleFinished => _doubtValueVariationBattleFinished;

    [SerializeField] GameObject _slotForMoveSkillOnInn;
    MoveSkill _moveSkillOnInn;

    List<SupportEffect> _supEffectsOnMe;

    InnAnimationController _innAnimation;

    private int _portalMaxHP = 1000;

    public int EarnedGold => _earnedGold;
    public int PortalHP => _portalHP;
    public int PortalMaxHP => _portalMaxHP;

    // readonly
    public DeptEffect DeptEffectAtService => _deptEffectAtService;
    public List<SupportEffect> SupEffectsOnMe => _supEffectsOnMe;

    private void Awake()
    {
        _innAnimation = GetComponent<InnAnimationController>();
    }
}
