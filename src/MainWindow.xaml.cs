/*
 * Main window that restores its inputs from user settings on load, saves them on close and runs
 * each search on a background task. The search button checks the location and the pattern, turns
 * the extension box into a list and gets the entries to scan from FileCommon.GetFileOrFolders. It
 * passes each entry to SearchService.Search and adds the results straight to a collection bound to
 * the grid. Three flags are shared between the UI thread and that task: _isSyorityuu blocks a
 * second search and decides which controls are enabled, while the loop polls _isAbortButtonClicked
 * and _isWindowClosingStarted to stop early. Grid rows can be opened with the shell or have their
 * paths copied.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;
using Namespace1.Domain;
using static Namespace1.Domain.Constant;
using Namespace1.Infrastructure;
using Namespace1.Properties;

namespace Namespace1;
public partial class MainWindow : Window
{
    /// <summary>
    /// Set by the abort button and cleared when a search starts; the background loop reads it only
    /// at its 200 ms checkpoints.
    /// </summary>
    private bool _isAbortButtonClicked = false;

    /// <summary>
    /// Set once the window begins closing and never cleared, so the loop stops and the code after
    /// the await skips status updates.
    /// </summary>
    private bool _isWindowClosingStarted = false;

    /// <summary>
    /// True for the whole span of a search, from the click to the finally block; SetEnableDisable
    /// reads it.
    /// </summary>
    private bool _isSyorityuu = false;

    public MainWindow()
    {
        InitializeComponent();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // Registers the code-page encodings that .NET does not include by default, so text in
            // legacy encodings can be decoded.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            var thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            Title += DomainCommon.GetProductVersion(thisAssembly);

            SearchLocationTextBox.Text = Settings.Default.検索場所;
            SearchWordTextBox.Text = Settings.Default.検索語;
            OomoziKomoziKubetuCheckBox.IsChecked = Settings.Default.大文字と小文字を区別する;
            SeikiHyougenCheckBox.IsChecked = Settings.Default.正規表現を使用する;
            KakutyousiTextBox.Text = Settings.Default.拡張子;
            // The setting is stored as an int; a value that matches no SearchTarget member leaves
            // every radio button unchecked, and GetSearchTarget then falls back to ファイル内のみ.
            var searchTarget = (SearchTarget)Settings.Default.検索対象;
            AllRadioButton.IsChecked = searchTarget == SearchTarget.すべて;
            FolderNameFileNameOnlyRadioButton.IsChecked = searchTarget == SearchTarget.フォルダ名とファイル名のみ;
            FileNaiOnlyRadioButton.IsChecked = searchTarget == SearchTarget.ファイル内のみ;
            GitSystemFolderNaiZyogaiCheckBox.IsChecked = Settings.Default.gitシステムフォルダ内を除く;

            // An empty saved location falls back to the user's Documents folder.
            if (SearchLocationTextBox.Text == "")
            {
                SearchLocationTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }

            // An empty message collapses the status bar, which hides the abort button until a
            // search starts.
            DisplaySinkouStatus("");

            SetEnableDisable();
        }
        catch (Exception)
        {
            // Closes the window and then rethrows, so App's handlers report the failure.
            Close();
            throw;
        }
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        _isWindowClosingStarted = true;

        Settings.Default.検索場所 = SearchLocationTextBox.Text;
        Settings.Default.検索語 = SearchWordTextBox.Text;
        Settings.Default.大文字と小文字を区別する = OomoziKomoziKubetuCheckBox.IsChecked ?? false;
        Settings.Default.正規表現を使用する = SeikiHyougenCheckBox.IsChecked ?? false;
        Settings.Default.拡張子 = KakutyousiTextBox.Text;
        // The enum is saved as an int, which the cast in Window_Loaded reads back.
        Settings.Default.検索対象 = (int)GetSearchTarget();
        Settings.Default.gitシステムフォルダ内を除く = GitSystemFolderNaiZyogaiCheckBox.IsChecked ?? false;
        Settings.Default.Save();
    }

    private void SearchLocationTextBox_PreviewDragOver(object sender, DragEventArgs e)
    {
        // Only file drops are accepted; Handled is set so the TextBox's built-in drag handling
        // does not replace this choice.
        if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
        {
            e.Effects = DragDropEffects.Copy;
        }
        else
        {
            e.Effects = DragDropEffects.None;
        }
        e.Handled = true;
    }

    private void SearchLocationTextBox_Drop(object sender, DragEventArgs e)
    {
        // When several items are dropped, only the first path is used.
        string[]? list1 = e.Data.GetData(DataFormats.FileDrop) as string[];
        if (list1 != null)
        {
            ((TextBox)sender).Text = list1[0];
        }
    }

    private void SansyouButton_Click(object sender, RoutedEventArgs e)
    {
        OpenFolderDialog openFolderDialog1 = new();
        openFolderDialog1.Multiselect = false;
        openFolderDialog1.InitialDirectory = SearchLocationTextBox.Text;
        try
        {
            if (!openFolderDialog1.ShowDialog().GetValueOrDefault())
            {
                return;
            }
        }
        catch (ArgumentException)
        {
            // If showing the dialog with the typed text as its starting folder throws
            // ArgumentException, the dialog is shown again with no starting folder.
            openFolderDialog1.InitialDirectory = "";

            if (!openFolderDialog1.ShowDialog().GetValueOrDefault())
            {
                return;
            }
        }

        SearchLocationTextBox.Text = openFolderDialog1.FolderName;
    }

    private void SearchTargetRadioButton_Click(object sender, RoutedEventArgs e)
    {
        SetEnableDisable();
    }

    private async void SearchButton_Click(object sender, RoutedEventArgs e)
    {
        // Guards against re-entry: a click while a search is running is ignored.
        if (_isSyorityuu)
        {
            return;
        }

        _isSyorityuu = true;

        _isAbortButtonClicked = false;

        DisplaySinkouStatus("検索中...");

        SetEnableDisable();

        // Every early return below still runs the finally block, which clears _isSyorityuu and
        // re-enables the inputs.
        try
        {
            string searchLocation = StringCommon.NormalizeFolderPath(SearchLocationTextBox.Text);
            if (searchLocation == "")
            {
                DisplaySinkouStatus("");

                MessageBox.Show(this, "検索場所を指定してください。");
                return;
            }

            if (!Directory.Exists(searchLocation))
            {
                DisplaySinkouStatus("");

                MessageBox.Show(this, "指定された検索場所は、存在しません。");
                return;
            }

            string searchWord = SearchWordTextBox.Text;

            StringSearchZyouken stringSearchZyouken1;
            try
            {
                // An ApplicationException from the constructor is shown as a message box and ends
                // this search.
                stringSearchZyouken1 = new StringSearchZyouken(OomoziKomoziKubetuCheckBox.IsChecked ?? false, SeikiHyougenCheckBox.IsChecked ?? false, searchWord);
            }
            catch (ApplicationException ex)
            {
                DisplaySinkouStatus("");

                MessageBox.Show(this, ex.Message);
                return;
            }

            // Full-width spaces, commas and dots all become separators and the text is
            // lower-cased. For example, "txt, .CS" becomes "txt   cs", which splits into txt, two
            // empty strings and cs, and gives the list .txt and .cs; empty text gives an empty
            // list.
            string kakutyousiText = KakutyousiTextBox.Text;
            kakutyousiText = kakutyousiText.Replace("\u3000", " ");
            kakutyousiText = kakutyousiText.Replace(",", " ");
            kakutyousiText = kakutyousiText.Replace(".", " ");
            kakutyousiText = kakutyousiText.ToLower();
            List<string> kakutyousiList = kakutyousiText.Split(" ").Where(x => x != "").Select(x => "." + x).ToList();

            var searchTarget1 = GetSearchTarget();
            var isGitSystemFolderNaiZyogai = GitSystemFolderNaiZyogaiCheckBox.IsChecked ?? false;

            // The entry list is built on the UI thread before the task starts, so its Count stays
            // fixed for the progress display.
            List<FileSystemInfo> fileOrFolders = FileCommon.GetFileOrFolders(searchLocation);

            ObservableCollection<ResultViewModel> viewModels = [];

            // 以下の行を書かないと、以下のエラーが発生する模
            //System.NotSupportedException: このコレクションはスレッド対応ではありません
            // 現在のスレッド以外のタスクからも更新できるようにする
            // 追加する側も同じロックを取る
            object viewModelsLock = new object();
            BindingOperations.EnableCollectionSynchronization(viewModels, viewModelsLock);

            // Binding a new collection clears the previous results from the grid.
            ResultDataGrid.ItemsSource = viewModels;

            await Task.Run(() =>
            {
                int syoriKensuu = 0;
                var stopwatch1 = Stopwatch.StartNew();

                foreach (var fileOrFolder in fileOrFolders)
                {
                    syoriKensuu++;
                    foreach (var viewModel in SearchService.Search(fileOrFolder, searchLocation, searchWord, stringSearchZyouken1, kakutyousiList, searchTarget1, isGitSystemFolderNaiZyogai))
                    {
                        lock (viewModelsLock)
                        {
                            viewModels.Add(viewModel);
                        }
                    }

                    // The close, abort and progress checks run at most every 200 ms and only
                    // between entries, so one slow entry delays them all.
                    if (stopwatch1.ElapsedMilliseconds >= 200)
                    {
                        stopwatch1.Restart();

                        if (_isWindowClosingStarted)
                        {
                            // Both break and return end the task; the code after the await tells
                            // the two cases apart by the flags.
                            break;
                        }

                        if (_isAbortButtonClicked)
                        {
                            return;
                        }

                        // The status box belongs to the UI thread, so the update is marshalled
                        // there; it shows entries started so far over the total, such as 120/3000.
                        Dispatcher.Invoke(() => { DisplaySinkouStatus("検索中..." + syoriKensuu.ToString() + "/" + fileOrFolders.Count); });
                    }
                }
            });

            if (_isWindowClosingStarted)
            {
                // The window is closing, so no status is written.
                return;
            }

            if (_isAbortButtonClicked)
            {
                DisplaySinkouStatus("中止しました。");
            }
            else
            {
                DisplaySinkouStatus("");
            }
        }
        finally
        {
            _isSyorityuu = false;

            SetEnableDisable();
        }
    }

    private void AbortButton_Click(object sender, RoutedEventArgs e)
    {
        _isAbortButtonClicked = true;
    }

    private void ResultDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            // Handled stops the DataGrid's own Enter handling, which would move the current row.
            e.Handled = true;

            // Both arguments are null; OpenMenuItem_Click reads neither.
            OpenMenuItem_Click(null, null);
        }
    }

    private void ResultDataGrid_GotFocus(object sender, RoutedEventArgs e)
    {
        // If the current item is not among the selected rows, the selection is reset to it, so the
        // focused row and the rows that Open and Copy act on agree.
        bool isCurrentItemSelected = false;
        foreach (object? item in ResultDataGrid.SelectedItems)
        {
            if (item == ResultDataGrid.CurrentItem)
            {
                isCurrentItemSelected = true;
            }
        }

        if (!isCurrentItemSelected)
        {
            ResultDataGrid.SelectedItem = ResultDataGrid.CurrentItem;
        }
    }

    private void ResultDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Only double-clicks that land on the current cell open anything.
        if (!DataGridCommon.IsDoubleClickedOnCell(ResultDataGrid, e))
        {
            return;
        }

        OpenMenuItem_Click(null, null);
    }

    private void OpenMenuItem_Click(object? sender, RoutedEventArgs? e)
    {
        // Each selected row is opened on its own; a Win32Exception for one row is skipped, so the
        // remaining rows still open.
        foreach (ResultViewModel resultViewModel in ResultDataGrid.SelectedItems)
        {
            try
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo(resultViewModel.FullPath);
                // Shell execution opens a document or folder path with its associated program.
                processStartInfo.UseShellExecute = true;

                using Process process1 = new Process();
                process1.StartInfo = processStartInfo;
                process1.Start();
            }
            catch (System.ComponentModel.Win32Exception)
            {
                //エラーを無視
            }
        }
    }

    private void PathCopyMenuItem_Click(object sender, RoutedEventArgs e)
    {
        var list1 = new List<string>();
        foreach (ResultViewModel resultViewModel in ResultDataGrid.SelectedItems)
        {
            list1.Add(resultViewModel.FullPath);
        }

        // Paths are copied one per line.
        var pathText = string.Join(Environment.NewLine, list1);

        try
        {
            Clipboard.Clear();
            Clipboard.SetText(pathText);
        }
        catch (System.Runtime.InteropServices.COMException)
        {
            //エラーを無視
        }
    }

    /// <summary>
    /// Inputs are frozen while a search runs; the Search and Abort buttons are always in opposite
    /// states.
    /// </summary>
    private void SetEnableDisable()
    {
        SearchLocationTextBox.IsReadOnly = _isSyorityuu;
        SearchWordTextBox.IsReadOnly = _isSyorityuu;
        OomoziKomoziKubetuCheckBox.IsEnabled = !_isSyorityuu;
        SeikiHyougenCheckBox.IsEnabled = !_isSyorityuu;
        KakutyousiTextBox.IsReadOnly = _isSyorityuu;
        AllRadioButton.IsEnabled = !_isSyorityuu;
        FolderNameFileNameOnlyRadioButton.IsEnabled = !_isSyorityuu;
        FileNaiOnlyRadioButton.IsEnabled = !_isSyorityuu;
        GitSystemFolderNaiZyogaiCheckBox.IsEnabled = !_isSyorityuu;

        SearchButton.IsEnabled = !_isSyorityuu;
        AbortButton.IsEnabled = _isSyorityuu;
    }

    private void DisplaySinkouStatus(string message)
    {
        SinkouStatusTextBox.Text = message;
        SinkouStatusBarDockPanel.Visibility = message == "" ? Visibility.Collapsed : Visibility.Visible;
    }

    /// <summary>
    /// When no radio button is checked, this returns ファイル内のみ.
    /// </summary>
    private SearchTarget GetSearchTarget()
    {
        if (AllRadioButton.IsChecked ?? false)
        {
            return SearchTarget.すべて;
        }

        if (FolderNameFileNameOnlyRadioButton.IsChecked ?? false)
        {
            return SearchTarget.フォルダ名とファイル名のみ;
        }

        return SearchTarget.ファイル内のみ;
    }
}
