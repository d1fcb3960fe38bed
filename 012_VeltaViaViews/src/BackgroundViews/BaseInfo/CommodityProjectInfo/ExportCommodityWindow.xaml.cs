/*
 * Imports goods from the first sheet of an .xls workbook into a grid, writes an empty nine-column
 * template, and saves the imported rows to the goods store. Opening a file fills importGoodsList
 * and numbers each row upward from the highest stored goods number. Saving then walks that list:
 * it rejects numbers already stored, looks up or creates the unit and category by name, adds the
 * goods, and notifies the web service after each successful insert of a unit, category or goods.
 * Rows that fail at any step go to failedGoodsList, which the grid shows before the window closes.
 * The template's column order must match the column indexes the importer switches on.
 */
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.ListBoxs;
using FenteTia.Controls.TextBoxs;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo
{
    /// <summary>
    /// 导入单窗口 /// </summary>
    public partial class ExportCommodityWindow : WindowBase
    {
        /// <summary>
        /// Rows read by the last import; each import click clears it and the save button reads it,
        /// so save only has work after an import.
        /// </summary>
        private List<base_goods_info> importGoodsList = new List<base_goods_info>();
        /// <summary>
        /// Imported rows that the save step rejected or could not store; it is cleared at the start
        /// of every save and shown in the grid afterwards.
        /// </summary>
        private List<base_goods_info> failedGoodsList = new List<base_goods_info>();

        public ExportCommodityWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载模板
        /// </summary>
        private void ImportTemplate_Click(object sender, RoutedEventArgs e)
        {
            //清空操作
            importGoodsList.Clear();
            // Taken before the dialog opens; each parsed row gets the next integer after this
            // value, e.g. a stored maximum of "25" yields "26" and "27" for the first two rows.
            string currentNo = GetAvailableGoodsNo();
            //创建打开模板的文件对话框
            OpenFileDialog openFileDialog = new OpenFileDialog();
            //设置文件的类型
            openFileDialog.Filter = "Excel 97-2003 文件(.xls)|*.xls";
            //弹出打开文件对话框
            IWorkbook workbook;
            if (!(bool)openFileDialog.ShowDialog())
            {
                //没有选择文件
                return;
            }
            else
            {
                //将打开的模板文件名放在textbox框中
                tzxTextBoxCardNo.Text = openFileDialog.FileName;
                // Any failure below, such as a missing header row or a price cell that
                // Convert.ToDecimal cannot parse, lands in the catch, which shows the
                // template-format message and logs the error.
                try
                {
                    FileStream targetFileStream = File.OpenRead(openFileDialog.FileName); //EXCEL URL
                    // HSSFWorkbook reads the file while the stream is open, so the stream can be
                    // closed right after.
                    workbook = new HSSFWorkbook(targetFileStream);
                    targetFileStream.Close();
                    ISheet sheet = workbook.GetSheetAt(0);  //获取第一个表

                    IRow row = sheet.GetRow(0);        //读取第一行
                    // NPOI's LastCellNum is the last cell index plus one, so the header's width
                    // sets how many columns are read per row; columns past index 8 fall through
                    // the switch, and with fewer header cells the later fields keep their
                    // defaults.
                    int cellCount = row.LastCellNum;       //获取最后一列的序号
                    // Row 0 is the header, so data starts at index 1, and LastRowNum is inclusive.
                    for (int rowIndex = 1; rowIndex <= sheet.LastRowNum; rowIndex++)
                    {
                        base_goods_info goods = new base_goods_info();

                        row = sheet.GetRow(rowIndex);   //读取当前行
                        // Missing rows are skipped and do not use up a goods number.
                        if (row == null) { continue; }
                        //所有的单元格都要不为空
                        for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
                        {
                            //如果单元格是不为空的情况下对应列赋值
                            if (row.GetCell(cellIndex) != null && row.GetCell(cellIndex).ToString() != "")
                            {
                                // A cell counts as filled when it exists and its text is not
                                // empty; whitespace-only text counts as filled, so a price made of
                                // spaces fails Convert.ToDecimal and ends in the catch.
                                switch (cellIndex)
                                {
                                    case 0:  //商品名称
                                        goods.v_name = row.GetCell(cellIndex).ToString();
                                        break;
                                    case 1:  //商品类别
                                        goods.v_type_name = row.GetCell(cellIndex).ToString();
                                        break;
                                    case 2:  //条形码
                                        goods.v_barcode = row.GetCell(cellIndex).ToString();
                                        break;
                                    case 3:  //单位
                                        goods.v_unit_name = row.GetCell(cellIndex).ToString();
                                        break;
                                    case 4:  //成本价
                                        goods.f_purchase_price = Convert.ToDecimal(row.GetCell(cellIndex).ToString());
                                        break;
                                    case 5:  //零售价
                                        goods.f_retail_price = Convert.ToDecimal(row.GetCell(cellIndex).ToString());
                                        break;
                                    case 6:  //会员价A
                                        goods.f_mem_price1 = Convert.ToDecimal(row.GetCell(cellIndex).ToString());
                                        break;
                                    case 7:  //会员价B
                                        goods.f_mem_price2 = Convert.ToDecimal(row.GetCell(cellIndex).ToString());
                                        break;
                                    case 8:  //会员价C
                                        goods.f_mem_price3 = Convert.ToDecimal(row.GetCell(cellIndex).ToString());
                                        break;
                                }
                            }
                            else
                            {
                                // An empty name, category or unit stops the whole import with a
                                // message; an empty barcode becomes "" and empty prices become 0.
                                switch (cellIndex)
                                {
                                    case 0:  //商品名称
                                        // rowIndex + 1 matches the row number Excel shows, so the
                                        // first data row (index 1) is reported as 2.
                                        string nameMessage = string.Format("第{0}件商品的商品名称不能为空", rowIndex + 1);
                                        MessageBoxHelper.Instance.Show(nameMessage, "高级权限", 0);
                                        return;
                                    case 1:  //商品类别
                                        string typeMessage = string.Format("第{0}件商品的商品类别不能为空", rowIndex + 1);
                                        MessageBoxHelper.Instance.Show(typeMessage, "高级权限", 0);
                                        return;
                                    case 2:  //条形码
                                        goods.v_barcode = "";
                                        break;
                                    case 3:  //单位
                                        string unitMessage = string.Format("第{0}件商品的商品单位不能为空", rowIndex + 1);
                                        MessageBoxHelper.Instance.Show(unitMessage, "高级权限", 0);
                                        return;
                                    case 4:  //成本价
                                        goods.f_purchase_price = Convert.ToDecimal(0);
                                        break;
                                    case 5:  //零售价
                                        goods.f_retail_price = Convert.ToDecimal(0);
                                        break;
                                    case 6:  //会员价A
                                        goods.f_mem_price1 = Convert.ToDecimal(0);
                                        break;
                                    case 7:  //会员价B
                                        goods.f_mem_price2 = Convert.ToDecimal(0);
                                        break;
                                    case 8:  //会员价C
                                        goods.f_mem_price3 = Convert.ToDecimal(0);
                                        break;
                                }
                            }
                        }
                        // Numbers run on from currentNo, so each kept row gets the previous row's
                        // number plus one.
                        goods.v_no = (currentNo.ConvertStringToInt() + 1).ToString();
                        currentNo = goods.v_no;
                        if (importGoodsList.Count > 0)
                        {
                            // Rejects a number already given to an earlier row of this import,
                            // naming the row and number in the message.
                            if (importGoodsList.Exists(o => o.v_no == goods.v_no))
                            {
                                string duplicateMessage = string.Format("第{0}件商品的编号与其他商品相同,请修正Excel中的编号为{1}的数据!", rowIndex + 1, goods.v_no);
                                MessageBoxHelper.Instance.Show(duplicateMessage,"高级权限",0);
                                return;
                            }
                            else
                            {
                                importGoodsList.Add(goods);
                            }
                        }
                        else
                        {
                            importGoodsList.Add(goods);
                        } 
                    }
                    // The grid is bound to the list itself, so it shows the rows the save button
                    // will process.
                    DataGridComInfo.ItemsSource = importGoodsList;
                }
                catch (Exception ex)
                {
                    // The same format message is shown for any exception, whatever its cause.
                    MessageBoxHelper.Instance.Show("导入的Excel格式与导出格式有差异.请重新导出模板查看格式", "高级权限", 0);
                    var msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    // The inner exception's message is logged when there is one, otherwise the
                    // outer one.
                    LogHelper.WriteErrorLog(GetType(), "【标准商品模板导入】异常 " + msg, ex);
                }
            }
        }
        /// <summary>
        /// 导出模板
        /// </summary>
        private void ExportTemplate_Click(object sender, RoutedEventArgs e)
        {  
            //创建文件窗口
            var saveFileDialog = new SaveFileDialog();
            //设置文件的类型
            saveFileDialog.Filter = "Excel 97-2003 文件(.xls)|*.xls";
            IWorkbook workbook;
            //弹出保存文件窗口
            if (!(bool)saveFileDialog.ShowDialog())
            {
                return;
            }
            else
            {
                // The workbook is built in memory and only after the dialog returned a path.
                workbook = new HSSFWorkbook();//创建Excel对象
                ISheet sheet = workbook.CreateSheet("Sheet1");//创建Excel的Sheet
                //表头 9 个列
                string[] headers = { "商品名称", "类别", "条码", "单位", "成本价", "零售价", "会员价A", "会员价B", "会员价C" };
                //创建表头
                IRow headerRow = sheet.CreateRow(0);//表格的标题行
                // Header texts go in columns 0 to 8 in the same order as the importer's switch
                // cases, so a filled template reads back without shifting fields.
                for (int columnIndex = 0; columnIndex < headers.Length; columnIndex++)
                {
                    //写入标题行各单元格的标题
                    var cell = headerRow.CreateCell(columnIndex);
                    cell.SetCellValue(headers[columnIndex]);
                }
                //目录创建完成后写入Excel文件
                try
                {
                    // Create truncates an existing file, and the stream is closed even if Write
                    // throws.
                    using (FileStream fileStream = File.Create(saveFileDialog.FileName))
                    {
                        workbook.Write(fileStream);
                    }
                    // Shown only when Write completed; failures are logged with no message to the
                    // user.
                    MessageBoxHelper.Instance.Show("商品信息模板导出成功", "高级权限", 0);
                }
                catch (Exception ex)
                {
                    var msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(GetType(), "【商品信息模板导出】异常 " + msg, ex);
                }
            }
        }

        /// <summary>
        /// 保存导入的商品
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first so failures from an earlier save are not counted again.
            failedGoodsList.Clear();
            // With nothing imported, only a prompt is shown and the window stays open.
            if (!(importGoodsList.Count > 0))
            {
                MessageBoxHelper.Instance.Show("请先导入标准商品信息！", "高级权限", 0);
            }
            else
            {
                //1数据源
                var originGoods = GoodsManagement.Instance.GetGoodsModelList();
                // Existing goods, categories and units are loaded once; new units, categories and
                // goods are appended to these lists as they are created, so later rows in the same
                // batch see them.
                var originGoodsType = GoodsManagement.Instance.GetTypeModelList(1);
                var originGoodsUnit = GoodsManagement.Instance.GetGoodsUnitModelList();
                // Each item runs through the number check, unit, category, then goods insert; a
                // failure at any step puts the item in failedGoodsList and moves on, and a unit or
                // category already created for it stays stored.
                foreach (var item in importGoodsList)
                {
                    //2判断是否存在编号
                    if (originGoods.Exists(o => o.v_no == item.v_no))
                    {
                        // A number already stored, including one stored earlier in this loop,
                        // rejects the row before anything is created.
                        failedGoodsList.Add(item);
                        continue;
                    }

                    //3单位
                    if (originGoodsUnit.Exists(o => o.v_name == item.v_unit_name))
                    {
                        // The Exists check above guarantees FirstOrDefault finds a match here.
                        item.i_unit_pk = originGoodsUnit.Where(o => o.v_name == item.v_unit_name).FirstOrDefault().pk;
                    }
                    else
                    {
                        base_goods_unit newUnit = new base_goods_unit();
                        // The unit number is derived from the highest existing v_no, which is
                        // compared by its numeric value.
                        newUnit.v_no = CreateUnitNo(originGoodsUnit);
                        newUnit.v_name = item.v_unit_name;
                        // The unit is stored first, and the server is told about it only when the
                        // store reports success.
                        var tag = GoodsManagement.Instance.AddGoodsUnit(newUnit);
                        if (!tag)
                        {
                            failedGoodsList.Add(item);
                            continue;
                        }
                        WebServiceManager.Instance.AddUnit(newUnit.v_no);
                        // Adding to the local list lets later rows with the same unit name reuse
                        // it instead of creating another, and it feeds the next CreateUnitNo call.
                        originGoodsUnit.Add(newUnit);
                        // The match is the newUnit object just added, so the pk is whatever value
                        // newUnit.pk holds after AddGoodsUnit.
                        item.i_unit_pk = originGoodsUnit.Where(o => o.v_name == item.v_unit_name).FirstOrDefault().pk;
                    }

                    //4类别
                    if (originGoodsType.Exists(o => o.v_name == item.v_type_name))
                    {
                        item.i_type_pk = originGoodsType.Where(o => o.v_name == item.v_type_name).FirstOrDefault().pk;
                    }
                    else
                    {
                        base_goods_type newType = new base_goods_type();
                        // Computed from the list, which includes categories added earlier in this
                        // loop.
                        newType.v_no = CreateTypeNo(originGoodsType);
                        newType.v_name = item.v_type_name;
                        newType.i_support_mem_card = 1;//是否参与会员卡折扣,允许优惠
                        newType.v_operater = "";//操作员名称
                        newType.v_remark = "";//备注
                        // Count == 0 guards the FirstOrDefault dereference; LINQ ranks null below
                        // any value, so descending order puts nulls last and a null on top means
                        // every sort number is null. E.g. sort numbers 3, null and 7 give 8; all
                        // null gives 1.
                        if (originGoodsType.Count == 0 || originGoodsType.OrderByDescending(o => o.i_sort_num).FirstOrDefault().i_sort_num == null)
                        {
                            newType.i_sort_num = 1;//排序号;
                        }
                        else
                        {
                            newType.i_sort_num = originGoodsType.OrderByDescending(o => o.i_sort_num).FirstOrDefault().i_sort_num + 1;//排序号
                        }
                        newType.i_type = 1;
                        newType.t_create_time = DateTime.Now;
                        newType.v_parent_no = "0";
                        var tag = GoodsManagement.Instance.AddGoodsType(newType);
                        if (!tag)
                        {
                            failedGoodsList.Add(item);
                            continue;
                        }
                        WebServiceManager.Instance.AddGoodType(newType.v_no);
                        // As with units, later rows with the same category name reuse this entry.
                        originGoodsType.Add(newType);
                        item.i_type_pk = originGoodsType.Where(o => o.v_name == item.v_type_name).FirstOrDefault().pk;
                    }

                    //新加字段
                    item.v_short_code = PinYinLogogramToString.GetSpellCode(item.v_name);//简拼码
                    // Operator and creation time are stamped just before the insert, so each
                    // stored row carries the user logged in at save time.
                    item.v_operater = PublicVariables.CurrentUser.v_name;
                    item.i_operater_pk = PublicVariables.CurrentUser.pk;
                    item.t_createtime = DateTime.Now;
                    item.i_mem_zsmoney = 1;

                    //5 新增商品并更新缓存
                    var addGoodsTag = GoodsManagement.Instance.AddGoods(item);
                    // Only after the goods insert succeeds is the server told and the item added
                    // to originGoods.
                    if (!addGoodsTag)
                    {
                        failedGoodsList.Add(item);
                        continue;
                    }
                    //添加后通知服务端同步
                    WebServiceManager.Instance.AddGoodInfo(item.v_no);
                    // Keeping the stored item in originGoods makes the number check reject a later
                    // row with the same number.
                    originGoods.Add(item);
                }

                // Both outcomes close the window; on failure the grid is first pointed at the
                // failed rows and their count is shown.
                if (!(failedGoodsList.Count > 0))
                {
                    DataGridComInfo.ItemsSource = null;
                    MessageBoxHelper.Instance.Show("批量导入成功！", "高级权限", 0);
                    Close();
                }
                else
                {
                    DataGridComInfo.ItemsSource = failedGoodsList;
                    string failedMessage = string.Format("有{0}件商品信息导入失败，请检查单签商品信息", failedGoodsList.Count);
                    MessageBoxHelper.Instance.Show(failedMessage, "高级权限", 0);
                    Close();
                }
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 生成计量单位编号
        /// </summary>
        /// <returns></returns>
        private string CreateUnitNo(List<base_goods_unit> originGoodsUnit)
        {
            string unitNo = "";
            // Numbers are ordered by their numeric value first, then by text. For example, "10"
            // ranks above "9", so "10" is taken as the highest.
            var entity = originGoodsUnit.OrderByDescending(c => ParseNo(c.v_no)).ThenByDescending(c => c.v_no).FirstOrDefault();
            // An empty list gives "0", so the first unit created here is numbered "0".
            if (entity == null)
            {
                unitNo = "0";
            }
            else
            {
                int count;
                bool tag = int.TryParse(entity.v_no, out count);
                if (tag)
                {
                    // E.g. a top number of "12" gives "13".
                    unitNo = (count + 1).ToString();
                }
                else
                {
                    // A non-numeric number is picked only when no entry parses above int.MinValue,
                    // the highest by text winning; the "1" is appended as text, e.g. "A3" becomes
                    // "A31".
                    unitNo = entity.v_no + 1.ToString();
                }
            }
            return unitNo;
        }

        /// <summary>
        /// 生成商品类别编号
        /// </summary>
        /// <returns></returns>
        private string CreateTypeNo(List<base_goods_type> originGoodsType)
        {
            string typeNo = "";
            // Category numbers follow the same rules as unit numbers: numeric ordering, "0" when the
            // list is empty, and +1 or an appended "1" otherwise.
            var entity = originGoodsType.OrderByDescending(c => ParseNo(c.v_no)).ThenByDescending(c => c.v_no).FirstOrDefault();
            // An empty category list likewise starts at "0".
            if (entity == null)
            {
                typeNo = "0";
            }
            else
            {
                int count;
                bool tag = int.TryParse(entity.v_no, out count);
                if (tag)
                {
                    typeNo = (count + 1).ToString();
                }
                else
                {
                    // e.g. a top number of "T" becomes "T1".
                    typeNo = entity.v_no + 1.ToString();
                }
            }
            return typeNo;
        }

        /// <summary>
        /// Sort key for both number generators: the parsed int, or int.MinValue for null or
        /// non-numeric text, so those rank below every parsed number except int.MinValue itself.
        /// </summary>
        private static int ParseNo(string no)
        {
            int value;
            return int.TryParse(no, out value) ? value : int.MinValue;
        }

        /// <summary>
        /// 获取可用的商品编码
        /// </summary>
        private string GetAvailableGoodsNo()
        {
            // Starting number for an import: the stored maximum as an int, reduced by one when
            // above 1000, e.g. 1500 gives "1499" and 25 stays "25"; the caller adds one before
            // giving it to a row.
            int maxNo = GoodsManagement.Instance.GetGoodsMaxNo().ConvertStringToInt();
            if (maxNo > 1000)
            {
                maxNo = maxNo - 1;
            }
            return maxNo.ToString();
        }
    }
}
