/*
 * Tells whether a mouse double-click on a DataGrid landed on its current cell, so that clicks on
 * headers, blank space or scrollbars can be ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Namespace1;
public static class DataGridCommon
{
    public static bool IsDoubleClickedOnCell(DataGrid dataGrid1, MouseButtonEventArgs e)
    {
        var dataGridCell = GetCurrentCell(dataGrid1);

        if (dataGridCell != null)
        {
            var position = e.GetPosition(dataGridCell);
            // A null hit test means the click position lies outside the cell.
            if (dataGridCell.InputHitTest(position) != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Finds the cell from CurrentItem and CurrentColumn and returns null if either is unset or the
    /// cell content has not been generated.
    /// </summary>
    private static DataGridCell? GetCurrentCell(DataGrid dataGrid1)
    {
        var item = dataGrid1.CurrentItem;
        if (item != null)
        {
            var column = dataGrid1.CurrentColumn;
            if (column != null)
            {
                var content = column.GetCellContent(item);
                if (content != null)
                {
                    return (DataGridCell)content.Parent;
                }
            }
        }

        return null;
    }
}
