/*
 * Keeps a battle preview panel above the inn's on-stage position every frame, and fills it with
 * attack, HP and doubt numbers for the mountain camp (the "Forest" labels) and the seaside camp.
 * ShowBattleInfo reads whether characters are in battle, shows or hides the battle object to
 * match, and animates the six labels toward the fetched values. _isBattle holds the result of the
 * previous call, so the camera shake plays only when a battle begins. The disappear sound plays
 * only when a battle ends during the Move phase. HideObjBattle clears that flag, so the next
 * battle start shakes again.
 */
using UnityEngine;

public class UIMovePreviewInfo : MonoBehaviour
{
    [SerializeField]
    private GameObject objBattle;

    [SerializeField]
    private UILabel textAtkForest;
    [SerializeField]
    private UILabel textHpForest;
    [SerializeField]
    private UILabel textVarDoubtForest;

    [SerializeField]
    private UILabel textAtkSeaside;
    [SerializeField]
    private UILabel textHpSeaside;
    [SerializeField]
    private UILabel textVarDoubtSeaside;

    private Camera _camera;

    // bool for changing battle stat sfx
    private bool _isBattle = false;

    private void Awake()
    {
        _camera = Camera.main;

        objBattle.SetActive(false);

        textAtkForest.text = textHpForest.text = textVarDoubtForest.text = "0";
        textAtkSeaside.text = textHpSeaside.text = textVarDoubtSeaside.text = "0";
    }

    private void Update()
    {
        if (_camera == null)
            return;

        // The inn's world position goes through the main camera's viewport into the UI camera's
        // world space, then rises 0.3 units so the panel sits above the inn.
        Vector3 newPos = _camera.WorldToViewportPoint(InnManagerOnStage.Instance.transform.position);
        newPos = UICamera.mainCamera.ViewportToWorldPoint(newPos) + new Vector3(0, 0.3f, 0);
        transform.position = newPos;

        // Local y is held at -320 or higher so the panel stays on screen, and z is forced to 0
        // while doing so.
        if (transform.localPosition.y < -320f)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, -320f, 0f);
        }
    }

    public void ShowBattleInfo()
    {
        bool beInBattle = CharacterManager.Instance.BeInBattle;

        objBattle.SetActive(beInBattle);

        // MOVE UI로 돌아오자마자 재생되는 현상을 막기 위해
        if (_isBattle != beInBattle && _isBattle == true && PhaseManager.Instance.CurrentType == PhaseType.Move)
        {
            // sfx
            SoundManager.Instance.PlaySoundByName("sfx_stage_battle_alert_disappear");
        }

        if (beInBattle)
        {
            // The shake runs only on the false-to-true change, because _isBattle still holds the
            // previous call's state at this point.
            if (!_isBattle)
            {
                // shake effect on only when battle state starts
                CameraControl cam = Camera.main.GetComponent<CameraControl>();
                if (cam != null)
                {
                    cam.PlayCameraEffect(CameraEffectType.SHAKE);
                }
            }

            // Index 0 feeds the attack label and index 1 the HP label, so each returned array
            // needs at least two entries.
            int[] listAttackerStats = CharacterManager.Instance.GetEnteringCharacterStat(CampType.MOUNTAIN);
            int[] listDefenderStats = CharacterManager.Instance.GetEnteringCharacterStat(CampType.SEASIDE);
            int doubtVarForest = BattleManager.Instance.GetDoubtVar(CampType.MOUNTAIN);
            int doubtiVarSeaside = BattleManager.Instance.GetDoubtVar(CampType.SEASIDE);

            // Each label animates from its current text toward its target; the doubt labels differ
            // only in passing true as the fourth argument.
            StartCoroutine(TextEffect.StartChangeValue(textAtkForest, 0.1f, listAttackerStats[0], false, null, 1.5f));
            StartCoroutine(TextEffect.StartChangeValue(textHpForest, 0.1f, listAttackerStats[1], false, null, 1.5f));
            StartCoroutine(TextEffect.StartChangeValue(textVarDoubtForest, 0.1f, doubtVarForest, true, null, 1.5f));

            StartCoroutine(TextEffect.StartChangeValue(textAtkSeaside, 0.1f, listDefenderStats[0], false, null, 1.5f));
            StartCoroutine(TextEffect.StartChangeValue(textHpSeaside, 0.1f, listDefenderStats[1], false, null, 1.5f));
            StartCoroutine(TextEffect.StartChangeValue(textVarDoubtSeaside, 0.1f, doubtiVarSeaside, true, null, 1.5f));
        }

        // The flag is stored last, so the sound and shake checks above compare against the
        // previous call.
        _isBattle = beInBattle;
    }

    public void HideObjBattle()
    {
        objBattle.SetActive(false);
        // With the flag cleared, the next ShowBattleInfo in battle shakes again and plays no
        // disappear sound.
        _isBattle = false;
    }
}
