/*
 * Pulls spans tagged with "<d>" and "</>" out of a string. Each span is replaced with the marker
 * "[QUOTE]", and its contents are collected in order in Quotes. The character right after each
 * opening tag is left out of the quote, and the one from the last span is returned as OpeningChar.
 * Line breaks next to a marker are then removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIQuoteParser
{
    private static readonly string OPENING_QUOTE_TAG = "<d>";
    private static readonly string CLOSING_QUOTE_TAG = "</>";

    public class QuoteParseResult
    {
        public string Original;
        public string ReplacedText;
        public char OpeningChar;
        public List<string> Quotes = new List<string>();
    }

    public static QuoteParseResult Parse(string input)
    {
        QuoteParseResult result = new QuoteParseResult()
        {
            Original = input
        };

        if (string.IsNullOrEmpty(input))
        {
            result.ReplacedText = input;
            return result;
        }

        char openingChar = '\0';

        // 가장 앞 부분의 " 부터
        int openingQuoteIdx = input.IndexOf(OPENING_QUOTE_TAG);

        // 뒤로 가며 text 에 치환
        // " 를 만나면 " 를 찾아내기 전 까지 모두 읽어온다
        int passCount = 0;
        // Each pass searches from the start again, since handled tags are gone from the rewritten
        // string. An opening tag with no closing tag leaves the string unchanged, so the pass
        // limit below ends the loop after 11 passes with a log line.
        while (openingQuoteIdx != -1)
        {
            int closingQuoteIdx = input.IndexOf(CLOSING_QUOTE_TAG);

            // 한 쌍의 닫는 " 를 찾았다면 그 다음 문자열을 읽기 시작
            if (closingQuoteIdx != -1)
            {
                // Trace for "A<d>«hi»</>B": the opening index is 1 and the closing index is 8. The
                // quote starts at 1 + 3 + 1 = 5 and is 8 - 1 - 3 - 1 = 3 characters long, giving
                // "hi»", with OpeningChar '«' and the text "A[QUOTE]B".
                string quote = input.Substring(openingQuoteIdx + OPENING_QUOTE_TAG.Length + 1, closingQuoteIdx - openingQuoteIdx - OPENING_QUOTE_TAG.Length - 1);
                result.Quotes.Add(quote);

                openingChar = input.ToCharArray()[openingQuoteIdx + OPENING_QUOTE_TAG.Length];
                input = input.Substring(0, openingQuoteIdx) + "[QUOTE]" + input.Substring(closingQuoteIdx + CLOSING_QUOTE_TAG.Length, input.Length - closingQuoteIdx - CLOSING_QUOTE_TAG.Length);
            }

            openingQuoteIdx = input.IndexOf(OPENING_QUOTE_TAG);

            passCount++;
            if (passCount > 10)
            {
                Debug.Log("!!! String Error : " + input + " ");
                break;
            }
        }

        // Longer patterns are replaced first, so "\n\n" and "\r\n" are removed whole instead of
        // leaving part of a line break after the marker.
        input = input.Replace("[QUOTE]\n\n", "[QUOTE]");
        input = input.Replace("[QUOTE]\r\n", "[QUOTE]");
        input = input.Replace("[QUOTE]\n", "[QUOTE]");
        input = input.Replace("[QUOTE]\r", "[QUOTE]");
        input = input.Replace("\n[QUOTE]", "[QUOTE]");
        result.ReplacedText = input;
        result.OpeningChar = openingChar;


        return result;
    }


}
