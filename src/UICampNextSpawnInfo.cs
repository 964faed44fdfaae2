/*
 * Fills the next-spawn thumbnails for one camp from SpawnManager's per-turn tables. SEASIDE reads
 * the Seaside table and every other camp reads the Forest table. The table is indexed by the week
 * turn count in free mode and by the stage turn count otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICampNextSpawnInfo : MonoBehaviour
{
    [SerializeField] private UICharacterThumb[] _nextSpawnCharacter;
    [SerializeField] private UILabel _textEmpty;

    public void UpdateUI(CampType camp)
    {
        List<CharacterSpawnData>[] refSpawnTable = ((camp == CampType.SEASIDE) 
            ? SpawnManager.Instance.SpawnTimeTable_Seaside 
            : SpawnManager.Instance.SpawnTimeTable_Forest);

        int turnIndex = StageView.Instance.IsFreeMode 
            ? FM_StageManager.Instance.TurnCountOnWeek 
            : StageManager.Instance.TurnCount;

        // When the turn index is past the end of the table or the turn's list is empty, all
        // thumbnails are hidden and the localized "none" label is shown instead.
        if (refSpawnTable.Length > turnIndex && refSpawnTable[turnIndex].Count != 0)
        {
            // Every slot is activated. Slots past the turn's list are set empty, and spawns beyond
            // the number of slots are not shown.
            for (int i = 0; i < this._nextSpawnCharacter.Length; i++)
            {
                if (i < refSpawnTable[turnIndex].Count)
                {
                    this._nextSpawnCharacter[i].SetCharacterThumbnailBySpawnData(refSpawnTable[turnIndex][i]);
                }
                else
                {
                    this._nextSpawnCharacter[i].SetEmpty();
                }
                this._nextSpawnCharacter[i].gameObject.SetActive(true);
            }
            this._textEmpty.gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < this._nextSpawnCharacter.Length; i++)
            {
                this._nextSpawnCharacter[i].gameObject.SetActive(false);
            }

            this._textEmpty.text = Localization.Get("STRSYS_UI_COMMON_NONE");
            this._textEmpty.gameObject.SetActive(true);
        }

    }
}
