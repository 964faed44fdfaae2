/*
 * Debug tool that walks every dialogue entry from TableDataManager, shows its localized text and
 * progress, and records characters that fontAsset and its fallback chain cannot render. The
 * PlayChecker coroutine does the work with short waits so each entry stays visible. StartCheck
 * resumes from _startIndex, RestartCheck resets the index and the collected characters, and
 * StopCheck pauses.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
public class FontAssetTester : MonoBehaviour
{
    [SerializeField]
    TMP_FontAsset fontAsset;
    [SerializeField]
    UILabel _number;
    [SerializeField]
    TextMeshProUGUI _textComment;
    [SerializeField]
    float _delayTime = 0.1f;

    [SerializeField]
    int _startIndex=0;
    /// <summary>
    /// Mirror of _strMissing, refreshed whenever a new missing character is found.
    /// </summary>
    public string MissingChar = "";

    Coroutine _checker;

    StringBuilder _strMissing = new StringBuilder();
  
    /// <summary>
    /// Dialogue tables must be loaded before any check starts.
    /// </summary>
    void Awake()
    {

        TableDataManager.Instance.LoadTableDatas();

       
    }
   

    public void StartCheck()
    {
        StopCheck();
               
        _checker = StartCoroutine(PlayChecker());
    }
    public void RestartCheck()
    {
        StopCheck();
        _startIndex = 0;
        _strMissing.Clear();
        _checker = StartCoroutine(PlayChecker());
    }
    IEnumerator PlayChecker()
    {
        yield return new WaitForSeconds(0.02f);
        for (int i = _startIndex; i < TableDataManager.Instance.DiagDatas.Count; i++)
        {
            var diagData = TableDataManager.Instance.DiagDatas[i];

            string strComment = Localization.Get(diagData.strComment);
            _textComment.text = strComment.ReplaceToRichText();

            _number.text = $"{i + 1} / {TableDataManager.Instance.DiagDatas.Count}";
            yield return new WaitForSeconds(0.03f);
            foreach (var c in strComment)
            {
                if(HasCharacterRecursive(fontAsset,c)==false)
                {
                    Debug.LogError($"# missing: {c}");
                    // The builder's contents are searched first, so each missing character is
                    // stored only once.
                    if(!_strMissing.ToString().Contains(c))
                    _strMissing.Append(c);
                    MissingChar=_strMissing.ToString();
                }
            }
            yield return new WaitForSeconds(_delayTime);
            
            // Records the last finished index, so resuming re-checks that entry before moving on.
            _startIndex = i;
        }

        Debug.LogError($"# missing characters: {_strMissing.ToString()}");
    }
    public void StopCheck()
    {
        if(_checker!=null)
        StopCoroutine(_checker);
    }
    /// <summary>
    /// Checks the font itself with fallback search and dynamic adding turned off, then each
    /// fallback asset depth-first. A null font counts as missing.
    /// </summary>
    public static  bool HasCharacterRecursive(TMP_FontAsset font, char c)
    {
        if (font == null) return false;
       if (font.HasCharacter(c,false,false)) return true;

        // fallback 폰트들도 재귀적으로 체크
        foreach (var fallback in font.fallbackFontAssetTable)
        {
            if (HasCharacterRecursive(fallback, c))
                return true;
        }

        return false;
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }
}
