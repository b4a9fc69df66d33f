/*
 * Checks one file or folder against the search conditions and turns its hits into ResultViewModel
 * rows. It first drops .git paths and extensions not in the list. It then matches the path
 * relative to the search root. For a file, it reads the contents with an IFilter, then as plain
 * text, then as Shift_JIS, and stops at the first attempt that finds anything. SearchInFile
 * collects every match through StringSearchResult.Create. Read failures become an
 * ApplicationException, and the message is shown as the row's error text instead of ending the
 * search.
 */
using IFilterTextReader;
using System.Text;
using Namespace1.Domain;
using static Namespace1.Domain.Constant;

namespace Namespace1.Infrastructure;

public class SearchService
{
    /// <summary>
    /// The contents of files with these extensions are not read; their paths are still searched.
    /// </summary>
    public static readonly List<string> FileNaiZyogaiKakutyousiList = [".zip"];
    /// <summary>
    /// Shift_JIS is not built into .NET, so the code pages encoding provider must be registered
    /// before this type is first used, or this initializer throws.
    /// </summary>
    private static readonly Encoding _shiftJisEncoding = Encoding.GetEncoding("Shift_JIS");

    /// <summary>
    /// 検索実行
    /// </summary>
    public static List<ResultViewModel> Search(FileSystemInfo fileOrFolder, string searchLocation, string searchWord
        , StringSearchZyouken stringSearchZyouken1, List<string> kakutyousiList, SearchTarget searchTarget1
        , bool isGitSystemFolderNaiZyogai)
    {
        // A regex containing $ makes SearchInFile turn CRLF into LF, because with Multiline the $
        // anchor matches before \n but not before \r, so "abc$" would miss "abc\r\n".
        bool isSearchWordDollar = stringSearchZyouken1.IsSeikiHyougen && searchWord.Contains('$');
        string fullName = fileOrFolder.FullName;
        string errorMessage = "";
        StringSearchResult? pathSearchResult = null;
        List<StringSearchResult> fileSearchResultList = [];
        try
        {
            // This assumes fullName starts with searchLocation. Example: root C:\work\ and
            // C:\work\src\.git\config give src\.git\config, which contains \.git\, while a
            // top-level .git\HEAD has no leading backslash and needs the StartsWith test.
            string soutaiPath = fullName.Substring(searchLocation.Length);
            if (isGitSystemFolderNaiZyogai)
            {
                if (soutaiPath.Contains(@"\.git\") || soutaiPath.StartsWith(@".git\"))
                {
                    return [];
                }
            }
            string extension = fileOrFolder.Extension.ToLower();
            // With an extension list, folders never match and the extension is compared in lower
            // case with its dot, so list entries must look like ".txt".
            if (kakutyousiList.Count > 0)
            {
                if (fileOrFolder is DirectoryInfo || !kakutyousiList.Contains(extension))
                {
                    return [];
                }
            }
            // An empty word lists every remaining entry: a plain IndexOf of "" returns the start
            // index, so the path result is a zero-length hit at 0.
            if (searchWord == "")
            {
                pathSearchResult = StringSearchResult.Create(stringSearchZyouken1, 0, soutaiPath);
                return [new ResultViewModel(searchLocation, fullName, "", pathSearchResult, 1, null)];
            }
            if (searchTarget1 != SearchTarget.ファイル内のみ)
            {
                // pathSearchResult stays null when the relative path has no match.
                pathSearchResult = StringSearchResult.Create(stringSearchZyouken1, 0, soutaiPath);
            }
            if (searchTarget1 != SearchTarget.フォルダ名とファイル名のみ)
            {

                var fileInfo = fileOrFolder as FileInfo;
                if (fileInfo != null && searchWord != "" && !FileNaiZyogaiKakutyousiList.Contains(extension))
                {
                    // .txt and .md files skip the IFilter and go straight to plain reading.
                    if (extension != ".txt" && extension != ".md")
                    {
                        fileSearchResultList = SearchInFile(fullName, stringSearchZyouken1
                            , isSearchWordDollar, true, null);

                    }
                    // An IFilter exception other than a missing filter ends up in the catch below,
                    // so plain reading is not tried after it. The 10,000,000-byte limit applies
                    // only to plain reading, which first uses the default encoding and then
                    // Shift_JIS when nothing was found.
                    if (fileSearchResultList.Count == 0)
                    {
                        if (fileInfo.Length > 10000000)     // 大きすぎるファイルはスルー
                        {
                            throw new ApplicationException("ファイル内を確認できませんでした(ファイル容量超過)。");
                        }
                        fileSearchResultList = SearchInFile(fullName, stringSearchZyouken1
                            , isSearchWordDollar, false, null);
                        if (fileSearchResultList.Count == 0)
                        {
                            fileSearchResultList = SearchInFile(fullName, stringSearchZyouken1
                                , isSearchWordDollar, false, _shiftJisEncoding);
                            
                        }
                    }
                }
            }
        }
        catch (ApplicationException ex)
        {
            // Only ApplicationException is turned into row text; any other exception reaches the
            // caller.
            errorMessage = ex.Message;
        }
        // No path hit, no content hit and no error means the entry is not shown.
        if (pathSearchResult == null && fileSearchResultList.Count == 0 && errorMessage == "")
        {
            return [];
        }
        // One row carries the path hit and/or the error without content.
        if (fileSearchResultList.Count == 0)
        {
            List<ResultViewModel> resultViewModelList = [];
            var resultViewModel = new ResultViewModel(searchLocation, fullName, errorMessage, pathSearchResult, 1, null);
            resultViewModelList.Add(resultViewModel);
            return resultViewModelList;
        }
        else
        {
            List<ResultViewModel> resultViewModelList = [];
            // One row per content hit, numbered from 1, each repeating the same path result and
            // error text.
            for (int i = 0; i < fileSearchResultList.Count; i++)
            {
                var resultViewModel = new ResultViewModel(searchLocation, fullName, errorMessage, pathSearchResult, i + 1, fileSearchResultList[i]);
                resultViewModelList.Add(resultViewModel);
            }
            return resultViewModelList;
        }

    }

    /// <summary>
    /// ファイル内の文字列を検索
    /// </summary>
    /// <exception cref="ApplicationException"></exception>
    private static List<StringSearchResult> SearchInFile(string fullPath, StringSearchZyouken zyouken
        , bool isKaigyouCodeOkikae, bool isWithFilter, Encoding? encoding1)
    {
        string fileData;
        if (isWithFilter)
        {
            // Document properties are included in the extracted text, and a filter running longer
            // than 15000 ms throws instead of returning partial text.
            var options = new FilterReaderOptions
            {
                IncludeProperties = true,
                ReaderTimeout = FilterReaderTimeout.TimeoutWithException,
                Timeout = 15000,
                DoCleanUpCharacters = false,
            };
            try
            {
                using var reader = new FilterReader(fullPath, "", options);
                fileData = reader.ReadToEnd();
            }
            catch (IFilterTextReader.Exceptions.IFFilterNotFound)
            {
                // An empty list here lets Search fall back to reading the file as plain text.
                return [];
            }
            catch (IFilterTextReader.Exceptions.IFFilterTimeout)
            {
                throw new ApplicationException("ファイル内を確認できませんでした(時間切れ)。");
            }
            catch (IFilterTextReader.Exceptions.IFUnknownFormat)
            {
                throw new ApplicationException("ファイル内を確認できませんでした(Office系の暗号化ファイルなど)。");
            }
            catch (IOException)
            {
                throw new ApplicationException("ファイル内を確認できませんでした。");
            }
        }
        else
        {
            try
            {
                // Without an encoding, ReadAllText goes by a byte order mark and otherwise decodes
                // as UTF-8.
                if (encoding1 == null) fileData = File.ReadAllText(fullPath);
                else fileData = File.ReadAllText(fullPath, encoding1);
            }
            catch (IOException)
            {
                throw new ApplicationException("ファイル内を確認できませんでした。");
            }
        }
        if (isKaigyouCodeOkikae)
        {
            fileData = fileData.Replace("\r\n", "\n");
        }
        int searchStartIndex = 0;
        var resultList = new List<StringSearchResult>();
        while (true)
        {
            var resultItem = StringSearchResult.Create(zyouken, searchStartIndex, fileData);
            if (resultItem == null) break;
            resultList.Add(resultItem);
            // The next search starts after the match; Math.Max moves a zero-length match forward
            // by one so the loop cannot stall. A hit at 5 of length 3 gives 8, and a zero-length
            // hit at 5 gives 6.
            searchStartIndex = resultItem.GaitouPos + Math.Max(resultItem.GaitouString.Length, 1);
            // A start equal to the length is still searched, since a regex can match at the very
            // end.
            if (searchStartIndex > fileData.Length) break;
        }
        return resultList;

    }

}
