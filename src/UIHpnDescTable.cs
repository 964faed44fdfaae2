using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 의뢰고블 팝업의 동일선상 메시지 출력 인터페이스
/// </summary>
public class UIHpnDescTable : MonoBehaviour
{
    [SerializeField] private protected UILabel[] _textDescs = null;
    [SerializeField] private protected UILabel[] _textDescQuotes;
    [SerializeField] private protected UILabel[] _textDescQuoteOpeningChar;
    [SerializeField] private protected UITable _descTable = null;

    // 추후 nonR 의뢰에서 개별적으로 사용되는 경우 override해서 대응해도 OK. 지금은 레거시 코드에서는 쓰지 않음.
    // sample
    // "<127> 음..내 돈이 이렇게 흘러갈 수는 없는 노릇이야!", 네가 사람들 사이의 약속을 지키게 하자!\n얼마 되지 않는 용돈을 저당 잡혀서 돈을 모으는거야!
    public void SetDescriptionWithQuote(string descText)
    {
        // The parser returns the text with its quotes taken out, the quotes in order, and one
        // opening character that is shared by every quote label.
        UIQuoteParser.QuoteParseResult result = UIQuoteParser.Parse(descText);

        string replacedText = result.ReplacedText;
        List<string> quotes = result.Quotes;
        char openingChar = result.OpeningChar;

        // 리셋
        foreach (UILabel label in _textDescs)
        {
            label.text = "";
            label.gameObject.SetActive(false);
        }
        foreach (UILabel label in _textDescQuotes)
        {
            label.text = "";
            label.gameObject.SetActive(false);
        }

        if (string.IsNullOrEmpty(replacedText))
        {
            return;
        }

        // Text that starts with [QUOTE] puts each quote before its matching text piece; otherwise
        // each text piece comes before its quote. The index numbers the label names in that order,
        // which sets the table order.
        string[] splitText = replacedText.Split(new string[] { "[QUOTE]" }, System.StringSplitOptions.None); //현재 [QUOTE] 태그 사용처 없음. 뭐에 관련된 텍스트인지 모르겠음.
        {
            // 텍스트 배치 순서 검토
            if (splitText[0] == "")
            {
                // 기존 UIQuoteParser.Parse() 메서드에서 [QUOTE] 태그 제거 후 \n 태미네이터 처리 -> 레거시 텍스트는 14번 항목에서 [QUOTE] 태그를 시작으로 텍스트가 시작됨.
                int index = 0;
                // The loop runs to _textDescs.Length, so _textDescQuotes and
                // _textDescQuoteOpeningChar need at least that many elements whenever there are
                // that many quotes.
                for (int i = 0; i < _textDescs.Length; i++)
                {
                    if (i < quotes.Count)
                    {
                        _textDescQuotes[i].text = quotes[i];
                        _textDescQuoteOpeningChar[i].text = openingChar.ToString();
                        _textDescQuotes[i].name = string.Format("{0}_textDescQuote", index);
                        index++;
                    }
                    if (i < splitText.Length && splitText[i] != "")
                    {
                        _textDescs[i].text = splitText[i];
                        _textDescs[i].name = string.Format("{0}_textDesc", index);
                        index++;
                    }
                }
            }
            else
            {
                int index = 0;
                for (int i = 0; i < _textDescs.Length; i++)
                {
                    if (i < splitText.Length)
                    {
                        _textDescs[i].text = splitText[i];
                        _textDescs[i].name = string.Format("{0}_textDesc", index);
                        index++;
                    }
                    if (i < quotes.Count)
                    {
                        _textDescQuotes[i].text = quotes[i];
                        _textDescQuoteOpeningChar[i].text = openingChar.ToString();
                        _textDescQuotes[i].name = string.Format("{0}_textDescQuote", index);
                        index++;
                    }
                }
            }

            // Only labels with text are shown, so the table collapses the empty slots when it
            // repositions.
            foreach (UILabel label in _textDescs)
            {
                if (label.text != "")
                {
                    label.gameObject.SetActive(true);
                }
            }
            foreach (UILabel label in _textDescQuotes)
            {
                if (label.text != "")
                {
                    label.gameObject.SetActive(true);
                }
            }

            _descTable.Reposition();
        }
    }
}
