/*
 * One result row for the grid. The path column is built from three properties that split the part
 * of FullPath after the search location around the match in _soutaiPathSearchResult. The content
 * column comes from three properties that show the match in _contentSearchResult, with the text on
 * either side passed through StringCommon.CleanString. A missing search result yields empty
 * strings, so a row can show just a path, just content, or an ErrorMessage in its own column.
 */
using System.Windows.Media;
using Namespace1.Domain;

namespace Namespace1;
public class ResultViewModel
{
    public string FullPath { get; private set; } = "";

    public string ErrorMessage { get; private set; } = "";

    private readonly StringSearchResult? _soutaiPathSearchResult;

    private readonly int _contentSearchNo;

    private readonly StringSearchResult? _contentSearchResult;

    private readonly string _searchLocation = "";

    public ResultViewModel(string searchLocation, string fullPath, string errorMessage, StringSearchResult? soutaiPathSearchResult, int contentSearchNo, StringSearchResult? contentSearchResult)
    {
        _searchLocation = searchLocation;
        FullPath = fullPath;
        ErrorMessage = errorMessage;

        _soutaiPathSearchResult = soutaiPathSearchResult;
        _contentSearchNo = contentSearchNo;
        _contentSearchResult = contentSearchResult;
    }

    public Brush PathForeground
    {
        get
        {
            // Any _contentSearchNo above 1 draws the path in light gray; 0 and 1 keep it black.
            if (_contentSearchNo > 1)
            {
                return Brushes.LightGray;
            }

            return Brushes.Black;
        }
    }

    public string RelativePathGaitouBefore
    {
        get
        {
            // Without a path match, the whole relative path goes into the unhighlighted run.
            if (_soutaiPathSearchResult == null)
            {
                return FullPath.Substring(_searchLocation.Length);
            }

            // These substrings rely on FullPath starting with the search location. For example,
            // location "C:\a\" (length 5), FullPath "C:\a\foo.txt", GaitouPos 0 and GaitouString
            // "foo" give the runs "", "foo" and ".txt".
            return FullPath.Substring(_searchLocation.Length, _soutaiPathSearchResult.GaitouPos);
        }
    }

    public string RelativePathGaitou
    {
        get
        {
            if (_soutaiPathSearchResult == null)
            {
                return "";
            }

            return _soutaiPathSearchResult.GaitouString;
        }
    }

    public string RelativePathGaitouAfter
    {
        get
        {
            if (_soutaiPathSearchResult == null)
            {
                return "";
            }

            return FullPath.Substring(_searchLocation.Length + _soutaiPathSearchResult.GaitouPos + _soutaiPathSearchResult.GaitouString.Length);
        }
    }

    public string ContentGaitouBefore
    {
        get
        {
            if (_contentSearchResult == null)
            {
                return "";
            }

            return StringCommon.CleanString(_contentSearchResult.BeforeString);
        }
    }

    public string ContentGaitou
    {
        get
        {
            if (_contentSearchResult == null)
            {
                return "";
            }

            return _contentSearchResult.GaitouString;
        }
    }

    public string ContentGaitouAfter
    {
        get
        {
            if (_contentSearchResult == null)
            {
                return "";
            }

            return StringCommon.CleanString(_contentSearchResult.AfterString);
        }
    }
}
