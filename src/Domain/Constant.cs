/*
 * Defines what a search examines: everything, only folder and file names, or only file contents.
 */
namespace Namespace1.Domain
{
    public class Constant
    {
        public enum SearchTarget
        {
            すべて,
            フォルダ名とファイル名のみ,
            ファイル内のみ
        }
    }
}
