/*
 * Reads what a WPF DataGrid currently displays into a DataTable and fetches row containers by
 * index. The export builds one string column for each visible grid column, named from its header
 * text. It then walks every item, scrolling each into view so a virtualized row is realized before
 * its cells are read. GetRow uses the same scroll-then-retry approach for a single row.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Modules.DataGridHelper
{
    public class DataGridHelper
    {
        /// <summary>
        /// 获取DataGrid中的数据
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <returns></returns>
        public static DataTable GetDataTableFormDataGrid(DataGrid dataGrid)
        {
            DataTable dt = new DataTable();

            #region 添加列表头
            for (int i = 0; i < dataGrid.Columns.Count; i++)
            {
                if (dataGrid.Columns[i].Visibility == Visibility.Visible)
                {
                    // The header text becomes the DataTable column name, so two visible columns
                    // with the same header text make Add throw.
                    dt.Columns.Add((dataGrid.Columns[i].Header.ToString()));
                }
            }
            #endregion

            #region dataGrid中的数据放到dataTable中
            for (int i = 0; i < dataGrid.Items.Count; i++)
            {
                // j counts only visible columns, so it indexes the DataTable column that matches
                // grid column k.
                int j = 0;
                DataRow dr = dt.NewRow();
                if (dataGrid.Items[i] != null)
                {
                    dataGrid.ScrollIntoView(dataGrid.Items[i]);
                    // UpdateLayout forces the scroll to take effect immediately, so the row's
                    // cells exist when GetCellContent runs below.
                    dataGrid.UpdateLayout();
                }
                for (int k = 0; k < dataGrid.Columns.Count; k++)
                {
                    if (dataGrid.Columns[k].Visibility == Visibility.Visible)
                    {
                        // GetCellContent returns null for rows that are not realized when the grid
                        // virtualizes rows, so each row is scrolled into view above before reading.
                        if (dataGrid.Items[i] != null && dataGrid.Columns[k].GetCellContent(dataGrid.Items[i]) is TextBlock)
                        {
                            // Only TextBlock content, such as a text column in display mode, is
                            // copied. Any other cell content, or a null item, stores an empty
                            // string.
                            dr[j] = (dataGrid.Columns[k].GetCellContent(dataGrid.Items[i]) as TextBlock).Text.ToString();
                        }
                        else
                            dr[j] = "";
                        j++;
                    }
                }
                // Every item adds a row, even when all its cells came out empty.
                dt.Rows.Add(dr);
            }
            #endregion

            return dt;
        }

        /// <summary>
        /// 取得第 index 行的行容器；未生成时先滚动到该行再取
        /// </summary>
        public static DataGridRow GetRow(DataGrid dataGrid, int index)
        {
            // ContainerFromIndex returns null for a row that has not been generated, as happens
            // under virtualization.
            DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                dataGrid.UpdateLayout();
                // An index outside the item range makes Items[index] throw here, because the first
                // lookup returned null.
                dataGrid.ScrollIntoView(dataGrid.Items[index]);
                row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }
    }
}
