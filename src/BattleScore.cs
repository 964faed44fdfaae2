/*
 * Fills a battle result panel from the counts passed in and from the winning camp that
 * BattleManager.Instance reports. One Init call sets the survivor labels, shows each reward row
 * only when its value is nonzero and colors the doubt change by its sign. It then fits the
 * background to the repositioned table and plays a Spine appear animation that hands over to a
 * looping idle one for the same camp.
 */
using Spine.Unity;
using UnityEngine;

public class BattleScore : MonoBehaviour {

    public UILabel humanSurvivorLabel;
    public UILabel humanDeathLabel;
    public UILabel pilgrimSurvivorLabel;
    public UILabel pilgrimDeathLabel;
    public SkeletonAnimation battleResultSkel;

    public UILabel resultDoubtLabel;
    public UISprite resultDoubtSprite;

    [SerializeField] UILabel _resultTokenLabel;
    [SerializeField] UISprite _resultTokenSprite;

    [SerializeField] UILabel _resultGoldLabel;
    [SerializeField] UISprite _resultGoldSprite;

    [SerializeField] UILabel _resultSpoilsLabel;
    [SerializeField] UISprite _resultSpoilsSprite;

    [SerializeField] UILabel _resultbtCountLabel;
    [SerializeField] UISprite _resultbtCountSprite;

    [SerializeField] UISprite _resultBg;
    [SerializeField] UITable _resultTable;

    public void Init(int _numOfAdvSurvivor, int _advCount, int _numOfPilSurvivor, int _pilCount, int _countSpoils)
    {
        CampType winnerCamp = BattleManager.Instance.WinnerCamp;

        int doubtVar = 0;
        int tokenCount = 0;
        int goldCount = 0;
        string winnerCampStr = "";

        doubtVar = BattleManager.Instance.GetDoubtVar(winnerCamp, true);
        tokenCount = BattleManager.Instance.GetTokenCount(winnerCamp);
        goldCount = BattleManager.Instance.GetGoldTipForSup(winnerCamp);

        resultDoubtLabel.text = TextEffect.AddPlusSign(doubtVar);
        // The sprite name comes from the sign of the change and the camp: doubtVar 3 with SEASIDE
        // gives "h_doubt_increase_f". Zero takes the decrease name, but the sprite is hidden
        // further down.
        resultDoubtSprite.spriteName = "h_doubt" + (doubtVar > 0 ? "_increase" : "_decrease") + (winnerCamp == CampType.SEASIDE ? "_f" : "_s");

        _resultTokenSprite.gameObject.SetActive(tokenCount != 0);
        _resultTokenLabel.text = TextEffect.AddPlusSign(tokenCount);
        _resultTokenSprite.spriteName = DICommonResourceNames.GetSpriteName_TokenIcon((int)winnerCamp);

        _resultGoldSprite.gameObject.SetActive(goldCount != 0);
        // Unlike the token and spoils rows, the gold text is set without AddPlusSign.
        _resultGoldLabel.text = goldCount.ToString();

        if (_countSpoils != 0) {
            _resultSpoilsSprite.gameObject.SetActive(true);
            _resultSpoilsLabel.text = TextEffect.AddPlusSign(_countSpoils);
        } else {
            _resultSpoilsSprite.gameObject.SetActive(false);
        }

        if (doubtVar > 0)
        {
            resultDoubtSprite.gameObject.SetActive(true);
            resultDoubtLabel.color = UIColor.Red;
        }
        else if(doubtVar < 0)
        {
            resultDoubtSprite.gameObject.SetActive(true);
            resultDoubtLabel.color = UIColor.Blue;
        }
        else
        {
            resultDoubtSprite.gameObject.SetActive(false);
        }
        
        humanSurvivorLabel.text = _numOfAdvSurvivor.ToString();
        humanDeathLabel.text = "/ " + _advCount.ToString();

        pilgrimSurvivorLabel.text = _numOfPilSurvivor.ToString();
        pilgrimDeathLabel.text = "/ " + _pilCount.ToString();

        // NONE selects the "_both" animation suffix and hides the battle count row. Every camp
        // other than NONE and SEASIDE falls into the forest branch.
        if(winnerCamp == CampType.NONE) {
            winnerCampStr = "_both";
            _resultbtCountSprite.gameObject.SetActive(false);
        } else if (winnerCamp == CampType.SEASIDE) {
            winnerCampStr = "_seaside";
            _resultbtCountSprite.gameObject.SetActive(true);
            _resultbtCountLabel.color = UIColor.CampSeaside;
            _resultbtCountLabel.text = "+1";
        } else {
            winnerCampStr = "_forest";
            _resultbtCountSprite.gameObject.SetActive(true);
            _resultbtCountLabel.color = UIColor.CampMountain;
            _resultbtCountLabel.text = "+1";
        }

        _resultBg.gameObject.SetActive(true);
        // Reposition runs before tableWidth is read, so the width reflects the rows just shown or
        // hidden. A table 300 wide gives a background 340 wide.
        _resultTable.Reposition();
        _resultBg.width = (int)_resultTable.tableWidth + 40;

        Spine.TrackEntry trackEntry = battleResultSkel.state.SetAnimation(0, "appear" + winnerCampStr, false);

        // Applies the new animation's pose at once without advancing time.
        battleResultSkel.Update(0);

        // Complete fires when the non-looping appear ends, and the handler then loops idle with
        // the same camp suffix.
        trackEntry.Complete += delegate {
            battleResultSkel.state.SetAnimation(0, "idle" + winnerCampStr, true);
        };

    }
    
}
