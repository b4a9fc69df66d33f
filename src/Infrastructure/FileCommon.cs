/*
 * Lists every file and folder under a folder, depth-first, so that each folder is followed
 * directly by everything inside it. GetFileOrFolders reads one level and sorts it with
 * FileOrFolderComparer, which puts folders before files and compares names without regard to case.
 * It then recurses into each folder. A folder that refuses access gives an empty list, so the walk
 * goes on without its contents.
 */
using System.IO;

namespace Namespace1.Infrastructure
{
    public static class FileCommon
    {
        /// <summary>
        /// ファイルリストを安く取得できたいので独自記述
        /// </summary>
        public static List<FileSystemInfo> GetFileOrFolders(string folderPath)
        {
            var directoryInfo = new DirectoryInfo(folderPath);
            FileSystemInfo[] ls;
            try
            {
                ls = directoryInfo.GetFileSystemInfos("*", SearchOption.TopDirectoryOnly);
            }
            catch (UnauthorizedAccessException)
            {   // Windows11以降で「ドキュメント」とか開けないのでしょうがない。
                return [];
            }
            var lsList = ls.ToList();
            lsList.Sort(new FileOrFolderComparer());
            var resultList = new List<FileSystemInfo>();
            foreach (var fileOrFolder in lsList)
            {
                resultList.Add(fileOrFolder);
                if (fileOrFolder is DirectoryInfo)
                {
                    // The subtree is appended right after its folder entry, which gives the
                    // pre-order listing.
                    resultList.AddRange(GetFileOrFolders(fileOrFolder.FullName));
                }
            }
            return resultList;
        }
    }

    public class FileOrFolderComparer : IComparer<FileSystemInfo>
    {
        public int Compare(FileSystemInfo? a, FileSystemInfo? b)
        {
            // The comparer strips the path segments the two entries share, then compares only the
            // first segment where they differ; a segment ending in a backslash is a folder and
            // sorts first.
            if (a == null || b == null) throw new ArgumentNullException("a", "nullを指定しないでください。");
            string ax = a.FullName;
            string bx = b.FullName;
            // Folders get a trailing backslash so their last segment looks like a folder segment
            // below.
            if (a is not FileInfo) ax += @"\";
            if (b is not FileInfo) bx += @"\";


            // 同一フォルダにファイルあるかフォルダあるか判定（同一フォルダ判定させるため）
            while (true)
            {
                int firstAIndex = ax.IndexOf('\\');
                int firstBIndex = bx.IndexOf('\\');
                // Example: folder C:\a\b\ against file C:\a\c.txt strips "C:\" and "a\", leaving
                // "b\" and "c.txt", so the folder sorts first and -1 is returned.
                if (firstAIndex == -1 || firstBIndex == -1
                    || ax.Substring(0, firstAIndex + 1) != bx.Substring(0, firstBIndex + 1))
                {
                    break;
                }
                ax = ax.Substring(firstAIndex + 1);
                bx = bx.Substring(firstBIndex + 1);

            }
            int slashAIndex = ax.IndexOf('\\');
            int slashBIndex = bx.IndexOf('\\');
            if (slashAIndex != -1) ax = ax.Substring(0, slashAIndex + 1);
            if (slashBIndex != -1) bx = bx.Substring(0, slashBIndex + 1);

            bool endWithSlashA = ax.EndsWith('\\');
            bool endWithSlashB = bx.EndsWith('\\');
            if (endWithSlashA && !endWithSlashB)
            {
                return -1;
            }
            else if (!endWithSlashA && endWithSlashB)
            {
                return 1;
            }

            // Two folders or two files at the same level compare by that segment alone.
            return string.Compare(ax, bx, StringComparison.OrdinalIgnoreCase);

        }
    }
}
