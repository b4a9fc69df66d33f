/*
 * CleanString turns every kind of line break into two spaces so a hit's context fits on one line.
 * NormalizeFolderPath trims a folder path, ensures a trailing backslash and makes it absolute, and
 * returns an empty string for blank input.
 */
namespace Namespace1.Domain
{
    public static class StringCommon
    {
        /// <summary>
        /// 検索結果の改行を空白に置き換える
        /// </summary>
        public static string CleanString(string s1)
        {
            // CRLF is replaced first so it becomes two spaces rather than four.
            s1 = s1.Replace(Environment.NewLine, "  ");
            s1 = s1.Replace("\n", "  ");
            s1 = s1.Replace("\r", "  ");
            return s1;
        }

        /// <summary>
        /// 末尾に\追加
        /// </summary>
        public static string NormalizeFolderPath(string location)
        {
            location = location.Trim();
            if (location == "")
            {
                return "";
            }
            // When the result is Search's searchLocation, the trailing backslash keeps its
            // relative paths free of a leading separator, as its .git\ check expects.
            if (!location.EndsWith('\\'))
            {
                location += "\\";
            }
            location = new FileInfo(location).FullName;
            return location;
        }

    }
}
