/*
 * Extension helpers that locate row and cell containers in a WPF DataGrid, including containers
 * not yet generated because of UI virtualization. GetCell by index resolves the row through
 * GetRow, then searches that row's visual tree with GetVisualChild for the cells presenter. When a
 * container is missing, the helpers scroll it into view and force a layout pass so the generator
 * creates it, then ask again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace VeltaVia.Modules.Common
{
    /// <summary>
    /// DataGrid助手
    /// </summary>
    public static class DataGridHelper
    {
        /// <summary>
        /// 获取子控件泛型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // Depth-first search: each child is tested before its own subtree, and the first match
            // ends the loop. A parent with no matching descendant, or with no children at all,
            // gives default(T), which is null.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// 根据控件和列号获取DataGrid中的单元格对象
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public static DataGridCell GetCell(this DataGrid grid, DataGridRow row, int column)
        {
            
            if (row != null)
            {
                DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);
                // try to get the cell but it may possibly be virtualized
                if (presenter == null)
                {
                    // now try to bring into view and retrieve the cell
                    grid.ScrollIntoView(row, grid.Columns[column]);
                    // UpdateLayout makes the scroll take effect at once, so the second search can
                    // find a freshly generated presenter; if it is still missing the method
                    // returns null.
                    grid.UpdateLayout();
                    presenter = GetVisualChild<DataGridCellsPresenter>(row);
                    if (presenter == null)
                    {
                        return null;
                    }
                }
                // The column number goes straight to the presenter's ItemContainerGenerator, which
                // returns null when no container exists at that index.
                DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
                return cell;
            }
            
            return null;
        }

        /// <summary>
        /// 根据行和列号获取DataGrid中的单元格对象
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public static DataGridCell GetCell(this DataGrid grid, int row, int column)
        {
            DataGridRow rowContainer = grid.GetRow(row);
            return grid.GetCell(rowContainer, column);
        }

        /// <summary>
        /// 根据行号获取DataGrid中的行对象
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static DataGridRow GetRow(this DataGrid grid, int index)
        {
            // ContainerFromIndex returns null for rows virtualized out of view, and the fallback
            // lays out the grid, scrolls the item into view and asks again. The result can still
            // be null, and an index outside Items makes grid.Items[index] throw.
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                grid.UpdateLayout();
                grid.ScrollIntoView(grid.Items[index]);
                row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }

        /// <summary>
        /// 根据数据项获取DataGrid中的行对象；表格中没有该项（如已被筛选掉）时为null
        /// </summary>
        public static DataGridRow GetRow(this DataGrid grid, object item)
        {
            int index = grid.Items.IndexOf(item);
            return index < 0 ? null : grid.GetRow(index);
        }

        /// <summary>
        /// 获取当前的选中行
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        public static DataGridRow GetSelectedRow(this DataGrid grid)
        {
            // Looks up the container by the selected item and does not scroll, so a selected row
            // with no generated container yields null.
            return (DataGridRow)grid.ItemContainerGenerator.ContainerFromItem(grid.SelectedItem);
        }

        /// <summary>
        /// 查找控件
        /// </summary>
        /// <param name="myDataGrid"></param>
        /// <param name="columnIndex"></param>
        /// <param name="rowIndex"></param>
        /// <param name="controlName"></param>
        /// <returns></returns>
        public static object FindElementName(DataGrid myDataGrid, int columnIndex, int rowIndex, string controlName)
        {
            try
            {
                // Any failure, such as an index outside Columns or Items, lands in the catch and
                // returns null. Only template columns are searched, by name, inside the template
                // applied to that cell's content.
                FrameworkElement fe = myDataGrid.Columns[columnIndex].GetCellContent(myDataGrid.Items[rowIndex]);
                if (myDataGrid.Columns[columnIndex] is DataGridTemplateColumn dgt)
                {
                    return dgt.CellTemplate.FindName(controlName, fe);
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
    }
}
