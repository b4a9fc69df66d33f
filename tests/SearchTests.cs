/*
 * Drives the search as SearchButton_Click joins it: a StringSearchZyouken, the entries from
 * FileCommon.GetFileOrFolders and SearchService.Search for each, on small folders that each test
 * makes. Each row is read back through ResultViewModel's text as "path|content|error", with the
 * hit in brackets. Paths here use '/', so the .git rule is tested with backslash-shaped names.
 */
using System.IO.Compression;
using System.Text;
using Namespace1;
using Namespace1.Domain;
using Namespace1.Infrastructure;
using static Namespace1.Domain.Constant;

namespace Namespace1.Tests;

/// <summary>
/// Each test gets its own instance of this class and so its own temporary folder, which Dispose
/// deletes with everything in it. The tests write small trees of files, call Search with one or two
/// options changed from its defaults, and compare the whole list of rows by value and in order.
/// That way the assertions fix the order of the rows as well as their content.
/// </summary>
public class SearchTests : IDisposable
{
    /// <summary>
    /// A static constructor runs once, before the first test; without the code-page provider,
    /// Encoding.GetEncoding("Shift_JIS") in the Shift_JIS test would throw on .NET.
    /// </summary>
    static SearchTests()
    {
        // As Window_Loaded does, before SearchService is first touched.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    /// <summary>
    /// The trailing '/' lets every path be built by plain concatenation, both in MakeFile and in
    /// the tests that make folders.
    /// </summary>
    private readonly string _searchLocation = Directory.CreateTempSubdirectory().FullName + "/";

    public void Dispose()
    {
        Directory.Delete(_searchLocation, true);
    }

    /// <summary>
    /// Parent folders are made first, so nested paths such as "findme/x.txt" can be written in one
    /// call.
    /// </summary>
    private void MakeFile(string relativePath, string text, Encoding? encoding = null)
    {
        string fullPath = _searchLocation + relativePath;
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath)!);
        // The default encoding is UTF-8 with no byte order mark, so the bytes on disk are the text
        // alone.
        File.WriteAllText(fullPath, text, encoding ?? new UTF8Encoding(false));
    }

    /// <summary>
    /// The defaults are: case ignored, no regex, target すべて, no extension filter and .git folders
    /// excluded. A part with no hit shows empty brackets.
    /// </summary>
    private List<string> Search(string searchWord, bool isOomoziKomoziKubetu = false, bool isSeikiHyougen = false
        , SearchTarget searchTarget = SearchTarget.すべて, List<string>? kakutyousiList = null, bool isGitSystemFolderNaiZyogai = true)
    {
        var zyouken = new StringSearchZyouken(isOomoziKomoziKubetu, isSeikiHyougen, searchWord);
        return FileCommon.GetFileOrFolders(_searchLocation)
            .SelectMany(x => SearchService.Search(x, _searchLocation, searchWord, zyouken, kakutyousiList ?? [], searchTarget, isGitSystemFolderNaiZyogai))
            .Select(x => $"{x.RelativePathGaitouBefore}[{x.RelativePathGaitou}]{x.RelativePathGaitouAfter}|{x.ContentGaitouBefore}[{x.ContentGaitou}]{x.ContentGaitouAfter}|{x.ErrorMessage}")
            .ToList();
    }

    [Fact]
    public void PlainWord_HitsNameAndEachContentHitWithContext()
    {
        // "KeyWord" also hits because case is ignored. Each content hit gives its own row, and the
        // name hit is repeated on both. The line break shows as spaces in the context.
        MakeFile("report-KEYWORD.cs", "line one\nthe keyword is here, and more KeyWord");

        Assert.Equal([
            "report-[KEYWORD].cs|e one  the [keyword] is here, |",
            "report-[KEYWORD].cs| and more [KeyWord]|",
        ], Search("keyword"));
    }

    [Fact]
    public void CaseSensitive_HitsOnlyTheSameCase()
    {
        MakeFile("a.txt", "Key key KEY");

        // With isOomoziKomoziKubetu set, only the lower-case "key" matches, so there is a single
        // row.
        Assert.Equal(["a.txt[]|Key [key] KEY|"], Search("key", isOomoziKomoziKubetu: true));
    }

    [Fact]
    public void Regex_DollarMatchesAtCrlfLineEnds_InvalidPatternIsRejected()
    {
        MakeFile("crlf.txt", "abc\r\nxabc\r\nabcd");

        // '$' matches just before "\r\n", so "abc" at the end of the first two lines hits and
        // "abcd" does not. "A.C" finds "abc" because case is ignored by default.
        Assert.Equal(["crlf.txt[]|[abc]  xabc  abcd|", "crlf.txt[]|abc  x[abc]  abcd|"], Search("A.C$", isSeikiHyougen: true));
        // An invalid pattern is rejected when the condition is built, not during the search.
        Assert.Throws<ApplicationException>(() => new StringSearchZyouken(false, true, "("));
    }

    [Theory]
    [InlineData(SearchTarget.すべて, "[findme]|[]|,[findme]/x.txt|[]|,y.txt[]|[findme] here|")]
    [InlineData(SearchTarget.フォルダ名とファイル名のみ, "[findme]|[]|,[findme]/x.txt|[]|")]
    [InlineData(SearchTarget.ファイル内のみ, "y.txt[]|[findme] here|")]
    public void SearchTarget_ChoosesNamesContentsOrBoth(SearchTarget searchTarget, string expected)
    {
        // The folder and the file under it both hit by name. The content "no" gives no row, and
        // y.txt hits by content only.
        MakeFile("findme/x.txt", "no");
        MakeFile("y.txt", "findme here");

        Assert.Equal(expected, string.Join(",", Search("findme", searchTarget: searchTarget)));
    }

    [Fact]
    public void ExtensionList_KeepsListedFilesOnly_FoldersDropOut()
    {
        Directory.CreateDirectory(_searchLocation + "hit");
        MakeFile("Hit.TXT", "");
        MakeFile("hit.cs", "");

        // The folder "hit" matches by name but is dropped once an extension list is given. ".TXT"
        // passes ".txt" regardless of case.
        Assert.Equal(["[Hit].TXT|[]|"], Search("hit", kakutyousiList: [".txt"]));
    }

    [Theory]
    [InlineData(true, @"src\.github.txt")]
    [InlineData(false, @".git\config,src\.git\HEAD,src\.github.txt")]
    public void GitSystemFolder_IsExcludedWhenChosen(bool isGitSystemFolderNaiZyogai, string expected)
    {
        // Only a whole ".git" segment is excluded, so ".github.txt" stays.
        MakeFile(@".git\config", "");
        MakeFile(@"src\.git\HEAD", "");
        MakeFile(@"src\.github.txt", "");

        var rows = Search("git", searchTarget: SearchTarget.フォルダ名とファイル名のみ, isGitSystemFolderNaiZyogai: isGitSystemFolderNaiZyogai);

        // Brackets are stripped and the rows sorted, so only the set of names is compared.
        Assert.Equal(expected, string.Join(",", rows.Select(x => x.Split('|')[0].Replace("[", "").Replace("]", "")).Order()));
    }

    [Fact]
    public void EmptyWord_ListsEveryEntry_FoldersFirstThenNamesIgnoringCase()
    {
        MakeFile("B.txt", "");
        MakeFile("a.txt", "");
        MakeFile("Z/y.txt", "");
        Directory.CreateDirectory(_searchLocation + "m");

        // Folders come first (m, Z), then Z's own entry, then the files ordered ignoring case, so
        // a comes before B.
        Assert.Equal(["[]m|[]|", "[]Z|[]|", "[]Z/y.txt|[]|", "[]a.txt|[]|", "[]B.txt|[]|"], Search(""));
    }

    [Fact]
    public void ShiftJisFile_IsReadWhenUtf8FindsNothing()
    {
        // The bytes are not valid UTF-8 text for the word, so the hit must come from reading the
        // file as Shift_JIS.
        MakeFile("sjis.cs", "日本語の検索テスト", Encoding.GetEncoding("Shift_JIS"));

        Assert.Equal(["sjis.cs[]|日本語の[検索]テスト|"], Search("検索"));
    }

    [Fact]
    public void ZipContents_AreSkipped_ButANameHitIsListed()
    {
        MakeFile("a.zip", "word");
        MakeFile("b.dat", "word");
        MakeFile("word.zip", "word");

        // a.zip gives no row because zip contents are not read. word.zip appears for its name
        // only.
        Assert.Equal(["b.dat[]|[word]|", "[word].zip|[]|"], Search("word"));
    }

    [Fact]
    public void OversizeFile_GivesErrorRow()
    {
        using (var stream = File.Create(_searchLocation + "big.txt"))
        {
            // The file is 10000001 bytes long, which the test expects to be over the size limit.
            stream.SetLength(10000001);
        }

        Assert.Equal(["big.txt[]|[]|ファイル内を確認できませんでした(ファイル容量超過)。"], Search("x", searchTarget: SearchTarget.ファイル内のみ));
    }

    [Fact]
    public void Docx_IsReadThroughTheFilter_NonZipDocxGivesErrorRow()
    {
        // This makes a minimal .docx with one XML part. The closing w:p adds a line break, which
        // shows as the trailing spaces in the expected row.
        using (var package = ZipFile.Open(_searchLocation + "doc.docx", ZipArchiveMode.Create))
        using (var writer = new StreamWriter(package.CreateEntry("word/document.xml").Open()))
        {
            writer.Write("<w:document xmlns:w=\"urn:w\"><w:body><w:p><w:r><w:t>前の文 ひみつの言葉</w:t></w:r></w:p></w:body></w:document>");
        }
        // This file is plain text and not a zip package, so the filter cannot open it and the test
        // expects an error row.
        MakeFile("locked.docx", "ひみつ");

        Assert.Equal([
            "doc.docx[]|前の文 [ひみつ]の言葉  |",
            "locked.docx[]|[]|ファイル内を確認できませんでした(Office系の暗号化ファイルなど)。",
        ], Search("ひみつ", searchTarget: SearchTarget.ファイル内のみ));
    }

    [Fact]
    public void NormalizeFolderPath_BlankIsEmpty_OtherwiseRootedWithTrailingBackslash()
    {
        // A blank path gives "". Any other path is trimmed, made absolute and ends with a
        // backslash.
        Assert.Equal("", StringCommon.NormalizeFolderPath("  "));
        Assert.Equal(Path.GetFullPath(@"work\"), StringCommon.NormalizeFolderPath(@" work "));
    }

    [Fact]
    public void ProductVersion_DropsBuildMetadataAfterPlus()
    {
        // The "+..." metadata is expected to be cut from the informational version.
        Assert.Equal("1.0.0", DomainCommon.GetProductVersion(typeof(ResultViewModel).Assembly));
    }
}
