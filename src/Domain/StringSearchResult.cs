/*
 * Finds the first match of a search condition at or after a start index and keeps it with up to 10
 * characters of context on each side. A plain word is found with IndexOf using the condition's
 * comparison. A regex uses Match from the start index, and a match timeout becomes an
 * ApplicationException that callers report as row text. A null result means there is no further
 * match.
 */
using System.Text.RegularExpressions;

namespace Namespace1.Domain
{
    public class StringSearchResult
    {
        public string BeforeString { get; private set; } = "";
        public string GaitouString { get; private set; } = "";
        public string AfterString { get; private set; } = "";
        public int GaitouPos { get; private set; }
        private StringSearchResult()
        {
            
        }

        public static StringSearchResult? Create(StringSearchZyouken zyouken, int startIndex, string string1)
        {
            int gaitouPos, length;
            if (zyouken.Regex1 == null)
            {
                gaitouPos = string1.IndexOf(zyouken.SearchWord, startIndex, zyouken.StringComparison1);
                if (gaitouPos == -1)
                {
                    return null;
                }
                length = zyouken.SearchWord.Length;

            }else{
                Match reMatch;
                try
                {
                    reMatch = zyouken.Regex1.Match(string1,startIndex);
                }
                catch (RegexMatchTimeoutException ex)
                {
                    throw new ApplicationException("正規表現による検索で時間切れが発生しました。正規表現が複雑すぎる可能性があります。", ex);
                }
                if (!reMatch.Success) return null;
                    
                gaitouPos = reMatch.Index;
                length = reMatch.Length;
            }
            var result = new StringSearchResult
            {
                GaitouPos = gaitouPos,
                GaitouString = string1.Substring(gaitouPos, length),
            };
            // Example: a 3-character hit at 4 in a 20-character string gives befStart -6, clamped
            // to 0, so BeforeString holds 4 characters. afLen is 13, capped to 10, so AfterString
            // runs from 7 to 16.
            int befStart = gaitouPos - 10;
            if (befStart < 0) befStart = 0;
            result.BeforeString = string1.Substring(befStart, gaitouPos - befStart);
            var afLen = string1.Length - length - gaitouPos;
            if (afLen > 10) afLen = 10;
            result.AfterString = string1.Substring(gaitouPos + length, afLen);
            return result;
        }
    }
}
