/*
 * Shows one camp's inn vacancy sign on the map. SetStateAvailable takes the room-fullness
 * classification from GetCurNoVacancyTypeOnInn, or, when there is no vacancy, the inn's support
 * effects, and turns it into a MapState. SetSignAnimation then plays the matching Spine animation
 * and sound, or hides the sign. _nState remembers the last state that was applied, so repeated
 * calls with the same state do nothing. The capacity texts are refreshed from the camp's stats
 * only when common rooms still have space.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using TMPro;
using UnityEngine;


public class InnCapacityInfo : MonoBehaviour
{
    /// <summary>
    /// Each value pairs whether common rooms are full with whether suites exist and, if so, are
    /// full. Numbering starts at 1.
    /// </summary>
    private enum NoVacancyType
    {
        FULL_COMMON_WITH_NO_SUITE = 1,
        NOTFULL_COMMON_WITH_NO_SUITE,

        FULL_COMMON_FULL_SUITE,
        FULL_COMMON_NOTFULL_SUITE,
        NOTFULL_COMMON_FULL_SUITE,
        NOTFULL_COMMON_NOTFULL_SUITE,
    }

    /// <summary>
    /// These values are passed to SetSignAnimation as ints and cached in _nState. OPEN (0) is the
    /// one state that hides the sign instead of animating it.
    /// </summary>
    private enum MapState
    {
        OPEN = 0,
        CLOSE_COMMON,
        CLOSE_ALL,
        CLOSE_BY_RENTAL,
        CLOSE_COMMON_OPEN_SUITE,
        CLOSE_BOTH,
    }

    /// <summary>
    /// The vacancy marker is turned on only in the OPEN cases, where common rooms have space and
    /// any suite also has space.
    /// </summary>
    [SerializeField]
    private GameObject _availableSign;

    [SerializeField]
    private SkeletonAnimation _mapSign;

    [SerializeField]
    private TMP_Text _txtCapacity;

    [SerializeField]
    private TMP_Text _txtMaxCapacity;

    [SerializeField]
    private CampType _campType;

    /// <summary>
    /// Starts at -1, matching no state, so the first SetSignAnimation call always applies.
    /// </summary>
    private int _nState = -1;

    // 빈방이 있는지 여부만 나타냄.
    public void SetStateAvailable(bool isAvailable)
    {
        // The available path picks the sign from room fullness, while the other branch picks it
        // from support effects.
        if (isAvailable)
        {
            bool isUpdatedInnUI = false;
            // When the common rooms aren't full but the suite is, the sign is left as it is and
            // only the counts update.
            switch (GetCurNoVacancyTypeOnInn())
            {
                case NoVacancyType.FULL_COMMON_FULL_SUITE:
                    SetSignAnimation((int)MapState.CLOSE_BOTH);
                    _availableSign.gameObject.SetActive(false);
                    break;
                case NoVacancyType.FULL_COMMON_NOTFULL_SUITE:
                    SetSignAnimation((int)MapState.CLOSE_COMMON_OPEN_SUITE);
                    _availableSign.gameObject.SetActive(false);
                    break;
                case NoVacancyType.NOTFULL_COMMON_FULL_SUITE:
                    // This case changes no sign, so whatever sign was showing before stays on
                    // screen.
                    isUpdatedInnUI = true;
                    break;
                case NoVacancyType.FULL_COMMON_WITH_NO_SUITE:
                    SetSignAnimation((int)MapState.CLOSE_COMMON);
                    _availableSign.gameObject.SetActive(false);
                    break;
                case NoVacancyType.NOTFULL_COMMON_WITH_NO_SUITE:
                case NoVacancyType.NOTFULL_COMMON_NOTFULL_SUITE:
                    SetSignAnimation( (int)MapState.OPEN);
                    _availableSign.gameObject.SetActive(true);
                    isUpdatedInnUI = true;
                    break;
            }
            
            if(isUpdatedInnUI == true)
            {
                // Any camp other than MOUNTAIN reads the SEA stats, matching how FameInfo picks
                // its camp stats.
                var campStat = _campType == CampType.MOUNTAIN ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea;
                _txtCapacity.text = campStat.CurCapacity_All.ToString();
                _txtMaxCapacity.text = campStat.MaxCapacity_All.ToString();
            }
        }
        else
        {
            // With no vacancy, the sign comes only from the support effects on the inn, and room
            // counts are not consulted.
            List<SupportEffect> supInns = InnManagerOnStage.Instance.SupFXsOnInn;
            // I_CLOSEINN takes priority over I_RENTAL when both are present.
            if (supInns.Exists(x => x.SupType == SupportType.I_CLOSEINN))
            {
                SetSignAnimation((int)MapState.CLOSE_ALL);
            }
            else if (supInns.Exists(x => x.SupType == SupportType.I_RENTAL))
            {
                SetSignAnimation((int)MapState.CLOSE_BY_RENTAL);
            }
            else // If Top effect is I_CONTRACT
            {
                SetSignAnimation((int)MapState.CLOSE_ALL);
            }
            _availableSign.gameObject.SetActive(false);
        }
    }

    private void SetSignAnimation(int state)
    {
        // Skipping a repeated state stops the sign from replaying and the no-vacancy sound from
        // repeating.
        if (_nState == state)
        {
            return;
        }
        // The state is cached before the switch, so OPEN is cached too. A second OPEN call then
        // returns early and does not hide the sign again.
        _nState = state;
        string ani = "";
        switch (state)
        {
            case (int)MapState.CLOSE_COMMON:
                // The no-vacancy sound plays on entry to each state that shows a "novacancy"
                // animation, but not for "donotenter" or "occupied".
                ani = "novacancy"; // 입점형 입장 (다른맵 있으면 사운드만 나옴) Novacancy
                SoundManager.Instance.PlaySoundByName("sfx_novacancy", 0);
                break;
            case (int)MapState.CLOSE_ALL:
                ani = "donotenter"; //(맵있으면 닫힘) do not enter
                break;
            case (int)MapState.CLOSE_BY_RENTAL:
                ani = "occupied"; //대관 occupied
                break;
            case (int)MapState.CLOSE_COMMON_OPEN_SUITE:
                ani = "novacancy_vacantsuite"; // 평소엔 do not enter, 빈 스위트룸 있으면 Novacancy
                SoundManager.Instance.PlaySoundByName("sfx_novacancy", 0);
                break;
            case (int)MapState.CLOSE_BOTH:
                ani = "novacancy_both"; //both 영업마감 Novacancy
                SoundManager.Instance.PlaySoundByName("sfx_novacancy", 0);
                break;
            // OPEN and any unknown state hide the sign.
            default:
                StopSignAnimation();
                return;
        }
        // The sign object is reactivated first, because OPEN or an unknown state may have hidden
        // it earlier.
        _mapSign.gameObject.SetActive(true);
        // The animation runs on track 0 with looping off, so it plays once for each state change.
        _mapSign.state.SetAnimation(0, ani, false);
    }

    private void StopSignAnimation()
    {
        _mapSign.gameObject.SetActive(false);
    }

    private NoVacancyType GetCurNoVacancyTypeOnInn()
    {
        // An "empty" flag here means no vacancy, that is, full.
        bool isEmptyCommon = InnManagerOnStage.Instance.IsNoVacancy_Common(_campType);
        // Suite fullness is checked only when the camp has a suite room. Otherwise only the two
        // WITH_NO_SUITE results are possible.
        if(InnManagerOnStage.Instance.HasSuiteRoom(_campType) == true)
        {
            bool isEmptySuite = InnManagerOnStage.Instance.IsNoVacancy_Suite(_campType);
            // For example, full common rooms with a free suite give FULL_COMMON_NOTFULL_SUITE.
            // SetStateAvailable maps that to CLOSE_COMMON_OPEN_SUITE, which plays
            // "novacancy_vacantsuite" with sound and hides the vacancy marker.
            if (isEmptyCommon == true && isEmptySuite == true)
            {
                return NoVacancyType.FULL_COMMON_FULL_SUITE;
            }
            else if (isEmptyCommon == true && isEmptySuite == false)
            {
                return NoVacancyType.FULL_COMMON_NOTFULL_SUITE;
            }
            else if (isEmptyCommon == false && isEmptySuite == true)
            {
                return NoVacancyType.NOTFULL_COMMON_FULL_SUITE;
            }
            // (isEmptyCommon == false && isEmptySuite == false)
            return NoVacancyType.NOTFULL_COMMON_NOTFULL_SUITE;
        }
        else
        {
            // Without a suite, the common-room flag alone decides between the two no-suite types.
            if(isEmptyCommon == false)
            {
                return NoVacancyType.NOTFULL_COMMON_WITH_NO_SUITE;
            }
            return NoVacancyType.FULL_COMMON_WITH_NO_SUITE;
        }
    }
}
