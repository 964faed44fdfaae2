/*
 * When staying characters exist, shows their facility use and holds the phase until that display's
 * callback sets _chkEndPhase. Otherwise the phase ends at the first check.
 */
using System.Collections.Generic;

public class Phase_StayingInn : Phase
{
    private List<CharacterInStage> _characters;
    private bool _chkEndPhase;

    public override PhaseType Type { get => PhaseType.StayingInn; }

    protected override void OnEnter()
    {
        if (CharacterManager.Instance.HasStayingCharacters)
        {
            _chkEndPhase = false;
            InnManagerOnStage.Instance.ShowUsingFacilitiesAndReflectUsingInfo(() => { _chkEndPhase = true; });
        }
        else
            _chkEndPhase = true;
    }

    protected override void OnQuit() { }
    protected override void OnExecute() { }
    public override bool CheckEndPhase() => _chkEndPhase;
}
