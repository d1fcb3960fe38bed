/*
 * Imports service items from a legacy .xls workbook through NPOI HSSF. Btn_backModel_Click writes
 * a template with one header row of eight columns. Btn_select_Click reads the first sheet of a
 * chosen file into _exportList, numbering rows after the highest stored service number.
 * Btn_save_Click then stores each row, creating any missing unit or category first, and collects
 * the rows it did not store in _exSerivcesList. Btn_save_Click refuses to run until
 * Btn_select_Click has filled _exportList, and the two handlers share that list and the grid bound
 * to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;
using GarviTro.VersionManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo
{
    /// <summary>
    /// ExportServicesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExportServicesWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Rows Btn_save_Click did not store, either because a service with the same number already
        /// exists or because adding the unit, category or service failed. Cleared at the start of
        /// each save and bound to the grid afterwards.
        /// </summary>
        private System.Collections.Generic.List<GarviTro.base_server_item_info> _exSerivcesList;
        /// <summary>
        /// Rows parsed by Btn_select_Click. Btn_save_Click changes these same objects in place,
        /// setting unit and category keys, operator and defaults.
        /// </summary>
        private System.Collections.Generic.List<GarviTro.base_server_item_info> _exportList;
        public ExportServicesWindow()
        {
            // Both lists are only cleared and appended to, never reassigned, so the grid always
            // binds to these instances.
            _exSerivcesList = new List<base_server_item_info>();
            _exportList = new List<base_server_item_info>();
            InitializeComponent();
        }

        /// <summary>
        /// Writes a blank template: one sheet whose row 0 holds eight header cells, one for each
        /// column index 0 to 7 that Btn_select_Click reads (name, category, unit, retail price,
        /// three member prices, duration).
        /// </summary>
        private void Btn_backModel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "";
            // ShowDialog returns bool?, so only an explicit false (cancel) returns here.
            if (saveDialog.ShowDialog() == false)
            {
                return;
            }
            // HSSFWorkbook writes the binary .xls format, the same format Btn_select_Click opens,
            // so a saved template can be read back.
            IWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("");
            string[] headers = new string[] { "", "", "", "", "", "", "", "" };
            IRow headerRow = sheet.CreateRow(0);
            for (int i = 0; i < headers.Length; i++)
            {
                ICell cell = headerRow.CreateCell(i);
                cell.SetCellValue(headers[i]);
            }
            try
            {
                // File.Create overwrites an existing file at the path. An I/O error goes to the
                // catch, which only logs it and shows no message.
                FileStream stream = File.Create(saveDialog.FileName);
                workbook.Write(stream);
                stream.Close();
                MessageBoxHelper.Show("", "");
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one.
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(ExportServicesWindow), "" + message, ex);
            }
        }

        /// <summary>
        /// Loads the stored services, the categories returned by GetTypeModelList(0) and the units
        /// once. For each row it checks for a duplicate number, resolves the unit and then the
        /// category by name (creating either if missing), fills defaults and adds the service. Each
        /// successful add is appended to these local lists, so later rows in the same import reuse
        /// new units and categories and get increasing new numbers.
        /// </summary>
        private void Btn_save_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _exSerivcesList.Clear();
            List<base_server_item_info> serviceList = GoodsManagement.Instance.GetServiceItemModelList();
            List<base_goods_type> typeList = GoodsManagement.Instance.GetTypeModelList(0);
            List<base_goods_unit> unitList = GoodsManagement.Instance.GetGoodsUnitModelList();
            // The empty check runs only after the three lists have been loaded.
            if (_exportList.Count <= 0)
            {
                MessageBoxHelper.Show("", "");
                return;
            }
            foreach (base_server_item_info item in _exportList)
            {
                // Matched by number against stored services, including ones added earlier in this
                // loop. A matching row is reported, not updated.
                if (serviceList.Exists(x => x.v_no == item.v_no))
                {
                    _exSerivcesList.Add(item);
                    continue;
                }

                // Units are matched by exact name with ordinal, case-sensitive ==.
                if (unitList.Exists(x => x.v_name == item.v_unit_name))
                {
                    item.i_unit_pk = unitList.Where(x => x.v_name == item.v_unit_name).FirstOrDefault().pk;
                }
                else
                {
                    base_goods_unit newUnit = new base_goods_unit();
                    // Computed from the local list, which includes units created earlier in this
                    // loop. With a highest number of "12", two new units get "13" and then "14".
                    newUnit.v_no = GetUnitNewNo(unitList);
                    newUnit.v_name = item.v_unit_name;
                    // On failure the row is reported and skipped before any category is created
                    // for it.
                    if (!GoodsManagement.Instance.AddGoodsUnit(newUnit))
                    {
                        _exSerivcesList.Add(item);
                        continue;
                    }
                    // The web service is called only after the local add succeeds.
                    WebServiceManager.Instance.AddUnit(newUnit.v_no);
                    unitList.Add(newUnit);
                    // The name was absent before newUnit was added, so the first match is newUnit
                    // itself and its pk is read as it stands after AddGoodsUnit returns.
                    item.i_unit_pk = unitList.Where(x => x.v_name == item.v_unit_name).FirstOrDefault().pk;
                }

                // Both the category number and its key are copied from the first category with
                // that name.
                if (typeList.Exists(x => x.v_name == item.v_type_name))
                {
                    item.v_type_no = typeList.Where(x => x.v_name == item.v_type_name).FirstOrDefault().v_no;
                    item.i_type_pk = typeList.Where(x => x.v_name == item.v_type_name).FirstOrDefault().pk;
                }
                else
                {
                    base_goods_type newType = new base_goods_type();
                    newType.v_no = GetClassNewNo(typeList);
                    newType.v_name = item.v_type_name;
                    newType.i_support_mem_card = 1;
                    newType.v_operater = "";
                    newType.v_remark = "";
                    // The sort number is one above the highest. For sort numbers 3 and 7 the new
                    // one is 8. Null sorts below any value here, so 1 is used only when there are
                    // no categories or none has a sort number.
                    base_goods_type lastType = typeList.OrderByDescending(x => x.i_sort_num).FirstOrDefault();
                    if (lastType == null || !lastType.i_sort_num.HasValue)
                    {
                        newType.i_sort_num = 1;
                    }
                    else
                    {
                        newType.i_sort_num = lastType.i_sort_num + 1;
                    }
                    newType.i_type = 0;
                    newType.t_create_time = DateTime.Now;
                    newType.v_parent_no = "";
                    // A unit created for this row stays stored even when the category add fails
                    // and the row is reported.
                    if (!GoodsManagement.Instance.AddGoodsType(newType))
                    {
                        _exSerivcesList.Add(item);
                        continue;
                    }
                    WebServiceManager.Instance.AddServiceType(newType.v_no);
                    typeList.Add(newType);
                    // As with units, the first match by name is newType itself.
                    item.v_type_no = typeList.Where(x => x.v_name == item.v_type_name).FirstOrDefault().v_no;
                    item.i_type_pk = typeList.Where(x => x.v_name == item.v_type_name).FirstOrDefault().pk;
                }

                // Every stored row gets the current user as operator, the current time, a spell
                // code derived from its name by PinYinLogogramToString, and i_mem_zsmoney of 1.
                item.v_barcode = "";
                item.i_operater_pk = PublicVariables.CurrentUser.pk;
                item.v_operater = PublicVariables.CurrentUser.v_name;
                item.t_createtime = DateTime.Now;
                item.v_short_code = PinYinLogogramToString.GetSpellCode(item.v_name);
                item.i_mem_zsmoney = 1;
                // Barber editions get 9, beauty salon and massage editions get 1, and any other
                // edition leaves i_employee_amount as the row object holds it.
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.BarberShop:
                    case SoftVersionType.BarberShopChain:
                        item.i_employee_amount = 9;
                        break;
                    case SoftVersionType.SoftVersionTypeBeautySalons:
                    case SoftVersionType.BeautySalonChain:
                    case SoftVersionType.Massage:
                        item.i_employee_amount = 1;
                        break;
                }
                // On success the row joins serviceList, so a later row with the same number is
                // reported as a duplicate.
                if (!GoodsManagement.Instance.AddServiceItem(item))
                {
                    _exSerivcesList.Add(item);
                }
                else
                {
                    WebServiceManager.Instance.AddServiceInfo(item.v_no);
                    serviceList.Add(item);
                }
            }

            // The window closes either way. The second message is formatted with the count of rows
            // not stored.
            if (_exSerivcesList.Count <= 0)
            {
                DataGridServiceInfo.ItemsSource = null;
                MessageBoxHelper.Show("", "");
                Close();
            }
            else
            {
                DataGridServiceInfo.ItemsSource = _exSerivcesList;
                string message = string.Format("", _exSerivcesList.Count);
                MessageBoxHelper.Show(message, "");
                Close();
            }
        }

        private void Btn_cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Computes the last stored number before the dialog opens, and empties _exportList even if
        /// the user then cancels.
        /// </summary>
        private void Btn_select_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _exportList.Clear();
            string lastNo = GetProjectNewNo();
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = "";
            if (openDialog.ShowDialog() == false)
            {
                return;
            }
            // Shows the chosen path in tzxTextBoxCardNo.
            tzxTextBoxCardNo.Text = openDialog.FileName;
            try
            {
                // The whole workbook is loaded into memory, so the stream is closed before the
                // sheet is read.
                FileStream stream = File.OpenRead(openDialog.FileName);
                IWorkbook workbook = new HSSFWorkbook(stream);
                stream.Close();
                ISheet sheet = workbook.GetSheetAt(0);
                // The column count comes from the header row's LastCellNum, which is one past its
                // last cell index. Eight header cells give indices 0 to 7, and indices above 7
                // match no case.
                IRow row = sheet.GetRow(0);
                int cellCount = row.LastCellNum;
                // Data starts at row index 1. LastRowNum is the zero-based index of the last row,
                // hence <=. Missing rows are skipped and use up no number.
                for (int rowIndex = 1; rowIndex <= sheet.LastRowNum; rowIndex++)
                {
                    base_server_item_info info = new base_server_item_info();
                    row = sheet.GetRow(rowIndex);
                    if (row == null)
                    {
                        continue;
                    }
                    for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
                    {
                        ICell cell = row.GetCell(cellIndex);
                        // A cell counts as blank when it is null or its text is empty.
                        if (cell != null && cell.ToString() != "")
                        {
                            switch (cellIndex)
                            {
                                case 0:
                                    info.v_name = cell.ToString();
                                    break;
                                case 1:
                                    info.v_type_name = cell.ToString();
                                    break;
                                case 2:
                                    info.v_unit_name = cell.ToString();
                                    break;
                                case 3:
                                    // Convert.ToDecimal parses with the current culture. Text that
                                    // does not parse throws into the catch, which ends the read:
                                    // rows already added stay in _exportList, but the grid
                                    // assignment at the end is skipped.
                                    info.f_retail_price = Convert.ToDecimal(cell.ToString());
                                    break;
                                case 4:
                                    info.f_mem_price1 = Convert.ToDecimal(cell.ToString());
                                    break;
                                case 5:
                                    info.f_mem_price2 = Convert.ToDecimal(cell.ToString());
                                    break;
                                case 6:
                                    info.f_mem_price3 = Convert.ToDecimal(cell.ToString());
                                    break;
                                case 7:
                                    info.i_duration = int.Parse(cell.ToString());
                                    break;
                            }
                        }
                        else
                        {
                            // A blank name, category or unit stops the whole read with a message,
                            // leaving earlier rows in _exportList and the grid unchanged. Blank
                            // prices and a blank duration become 0.
                            switch (cellIndex)
                            {
                                case 0:
                                    MessageBoxHelper.Show(string.Format("", info.v_no), "");
                                    return;
                                case 1:
                                    MessageBoxHelper.Show(string.Format("", info.v_no), "");
                                    return;
                                case 2:
                                    MessageBoxHelper.Show(string.Format("", info.v_no), "");
                                    return;
                                case 3:
                                    info.f_retail_price = 0m;
                                    break;
                                case 4:
                                    info.f_mem_price1 = 0m;
                                    break;
                                case 5:
                                    info.f_mem_price2 = 0m;
                                    break;
                                case 6:
                                    info.f_mem_price3 = 0m;
                                    break;
                                case 7:
                                    info.i_duration = 0;
                                    break;
                            }
                        }
                    }
                    // Numbers follow one another from the last stored one. If the highest stored
                    // number is "120", the rows get "121", "122", and so on, and lastNo carries
                    // the count forward.
                    info.v_no = (DataExtensions.ConvertStringToInt(lastNo) + 1).ToString();
                    lastNo = info.v_no;
                    // The message is formatted with the sheet's one-based row number (rowIndex +
                    // 1) and the clashing number.
                    if (_exportList.Count > 0)
                    {
                        if (_exportList.Exists(x => x.v_no == info.v_no))
                        {
                            string message = string.Format("", rowIndex + 1, info.v_no);
                            MessageBoxHelper.Show(message, "");
                            return;
                        }
                        _exportList.Add(info);
                    }
                    else
                    {
                        _exportList.Add(info);
                    }
                }
                // Bound only after every row has parsed.
                DataGridServiceInfo.ItemsSource = _exportList;
            }
            catch (Exception ex)
            {
                MessageBoxHelper.Show("", "");
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(ExportServicesWindow), "" + message, ex);
            }
        }

        /// <summary>
        /// Picks the unit with the highest ConvertStringToInt value, breaking ties by descending
        /// string. An empty list returns the initial value unchanged.
        /// </summary>
        private string GetUnitNewNo(System.Collections.Generic.List<GarviTro.base_goods_unit> list)
        {
            string newNo = "";
            // Ordering is by numeric value, so "10" ranks above "9"; a numeric last number gives last +
            // 1, any other has the digit "1" appended. Example: "U7" gives "U71".
            base_goods_unit lastUnit = list.OrderByDescending(x => DataExtensions.ConvertStringToInt(x.v_no))
                .ThenByDescending(x => x.v_no).FirstOrDefault();
            if (lastUnit == null)
            {
                newNo = "";
            }
            else
            {
                int number;
                if (int.TryParse(lastUnit.v_no, out number))
                {
                    newNo = (number + 1).ToString();
                }
                else
                {
                    newNo = lastUnit.v_no + 1.ToString();
                }
            }
            return newNo;
        }

        /// <summary>
        /// Same rule as GetUnitNewNo, applied to categories. A highest number of "05" parses to 5
        /// and gives "6", so leading zeros are dropped, and a non-numeric "A3" gives "A31".
        /// </summary>
        private string GetClassNewNo(System.Collections.Generic.List<GarviTro.base_goods_type> list)
        {
            string newNo = "";
            base_goods_type lastType = list.OrderByDescending(x => DataExtensions.ConvertStringToInt(x.v_no))
                .ThenByDescending(x => x.v_no).FirstOrDefault();
            if (lastType == null)
            {
                newNo = "";
            }
            else
            {
                int number;
                if (int.TryParse(lastType.v_no, out number))
                {
                    newNo = (number + 1).ToString();
                }
                else
                {
                    newNo = lastType.v_no + 1.ToString();
                }
            }
            return newNo;
        }

        /// <summary>
        /// Returns the highest stored service number itself, not incremented, and Btn_select_Click
        /// adds 1 per row. There is no tie-break, so among equal values the first in list order
        /// wins, since OrderByDescending is stable.
        /// </summary>
        private string GetProjectNewNo()
        {
            string lastNo = "";
            // Ordered by numeric value, like unit and category numbers, so "10" ranks above "9".
            base_server_item_info lastItem = GoodsManagement.Instance.GetServiceItemModelList()
                .OrderByDescending(x => DataExtensions.ConvertStringToInt(x.v_no))
                .FirstOrDefault();
            // With no stored services the initial value is returned.
            if (lastItem == null)
            {
                lastNo = "";
            }
            else
            {
                lastNo = lastItem.v_no;
            }
            return lastNo;
        }
    }
}
