/*
 * Stand-in for the IFilterTextReader package and the Windows filters (IFilter) behind it, which no
 * registry here serves. Its only filters are the Office Open XML ones (.docx, .xlsx, .pptx): the
 * file is opened as a zip package and the text of its XML parts is read out, the document
 * properties (docProps/) only with IncludeProperties. Any other extension throws IFFilterNotFound,
 * as on a Windows machine with no filter registered for it.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Text;
using System.Xml;
using IFilterTextReader.Exceptions;

namespace IFilterTextReader;

/// <summary>
/// The default (0) reads with no time limit.
/// </summary>
public enum FilterReaderTimeout
{
    TimeoutWithException = 1
}

public class FilterReaderOptions
{
    public bool IncludeProperties { get; set; }
    public FilterReaderTimeout ReaderTimeout { get; set; }
    /// <summary>
    /// Milliseconds.
    /// </summary>
    public int Timeout { get; set; }
    /// <summary>
    /// Set by the caller only; the stand-in reads it nowhere.
    /// </summary>
    public bool DoCleanUpCharacters { get; set; }
}

public class FilterReader : StringReader
{
    private static readonly string[] _filterKakutyousiList = [".docx", ".xlsx", ".pptx"];

    /// <summary>
    /// An empty extension means the file's own.
    /// </summary>
    public FilterReader(string fileName, string extension, FilterReaderOptions options)
        : base(ReadText(fileName, extension == "" ? Path.GetExtension(fileName) : extension, options))
    {
    }

    private static string ReadText(string fileName, string extension, FilterReaderOptions options)
    {
        if (!_filterKakutyousiList.Contains(extension.ToLowerInvariant()))
        {
            throw new IFFilterNotFound("拡張子 " + extension + " のフィルタがありません。");
        }
        var stopwatch1 = Stopwatch.StartNew();
        var text = new StringBuilder();
        try
        {
            using var package = ZipFile.OpenRead(fileName);
            foreach (var part in package.Entries)
            {
                if (!part.FullName.EndsWith(".xml") || (!options.IncludeProperties && part.FullName.StartsWith("docProps/")))
                {
                    continue;
                }
                using var reader = XmlReader.Create(part.Open());
                while (reader.Read())
                {
                    if (options.ReaderTimeout == FilterReaderTimeout.TimeoutWithException && stopwatch1.ElapsedMilliseconds > options.Timeout)
                    {
                        throw new IFFilterTimeout("フィルタの読み取りが時間切れになりました。");
                    }
                    if (reader.NodeType is XmlNodeType.Text or XmlNodeType.CDATA)
                    {
                        text.Append(reader.Value);
                    }
                    // Paragraphs (w:p, a:p) and shared strings (si) each end a line.
                    else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName is "p" or "si")
                    {
                        text.AppendLine();
                    }
                }
            }
        }
        catch (Exception ex) when (ex is InvalidDataException or XmlException)
        {
            // Not a zip package of XML parts, as an encrypted Office file is not.
            throw new IFUnknownFormat("ファイルの形式が不明です。", ex);
        }
        return text.ToString();
    }
}
