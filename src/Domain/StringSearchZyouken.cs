using System.Text.RegularExpressions;

namespace Namespace1.Domain
{
    /// <summary>
    /// Turns the case and regex choices into one condition for StringSearchResult.Create. A plain
    /// search gets a culture comparison that is case-sensitive or ignores case. A regex gets
    /// Multiline, so ^ and $ work on each line, plus IgnoreCase when case is not significant, and a
    /// 15-second match timeout. An invalid pattern throws an ApplicationException carrying a
    /// message for the user.
    /// </summary>
    public class StringSearchZyouken
    {
        /// <summary>
        /// This is left at its default when a regex is built, because Create then does not use it.
        /// </summary>
        public StringComparison StringComparison1 { get; private set; }
        public Regex? Regex1 { get; private set; }
        public string SearchWord { get; private set; }

        public StringSearchZyouken(bool isOomoziKomoziKubetu, bool isSeikiHyougen, string searchWord)
        {
            if (!isSeikiHyougen)
            {
                if (isOomoziKomoziKubetu)
                {
                    StringComparison1 = StringComparison.InvariantCulture;
                }
                else
                {
                    StringComparison1 = StringComparison.CurrentCultureIgnoreCase;
                }
            }
            if (isSeikiHyougen)
            {
                try
                {
                    if (isOomoziKomoziKubetu) Regex1 = new(searchWord, RegexOptions.Multiline, TimeSpan.FromSeconds(15));
                    else Regex1 = new(searchWord, RegexOptions.IgnoreCase | RegexOptions.Multiline, TimeSpan.FromSeconds(15));
                }
                catch (RegexParseException ex)
                {
                    throw new ApplicationException("正規表現として正しくありません。", ex);
                }
            }
            SearchWord = searchWord;
        }

        /// <summary>
        /// Derived from Regex1, so Create takes the regex path exactly when this is true.
        /// </summary>
        public bool IsSeikiHyougen
        {
            get
            {
                return Regex1 != null;
            }
        }
    }
}
