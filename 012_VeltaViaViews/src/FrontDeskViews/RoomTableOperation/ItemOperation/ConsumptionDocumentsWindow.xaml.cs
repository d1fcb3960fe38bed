/*
 * Lists the not-yet-printed items of one order and sends the items the user ticks to printing. On
 * load, the order number comes from the hand-order record when isHand is set, otherwise from the
 * room info, otherwise from the quick-order ledger model. Each pending item becomes an unticked
 * BillItemModel with a joined staff label and a formatted order time, and goes into
 * BillItemModelList. Ticking a row copies its state to linked package and goods rows through the
 * relevance and dish keys, and the save button packs the order number and ticked records into JSON
 * for PrintManager.BeAlonePrint. A second path, PrintQueryCheckoutData → StartPrint →
 * Query_BillsReceiptData and AddBillReceiptDataToPageContent → AsynPrintDoc, fills a XAML receipt
 * template into a FixedDocument and queues it on the dispatcher, sharing the printer address
 * through a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Printing;
using FenteTia.Template;
using VeltaVia.Modules.ResourceManager;
using ElmeVia.Models.Model;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.SystemManagement;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Controls.Labels;
using FenteTia;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// 已下单未打印消费信息 的逻辑
    /// </summary>
    public partial class ConsumptionDocumentsWindow : WindowBase
    {
        #region "定义变量"
        //房间或者快单台账的公用下单实体类
        public ElmeVia.Models.Model.ListBoxsModel selectModel = null;
        /// <summary>
        /// Room-table source of the order number. Window_Loaded checks it before selectModel, so
        /// when it and its RoomInfoModel are set, selectModel is not used for loading.
        /// </summary>
        public RoomInforClass selectRoomInfor = null;
        //消费信息列表
        public ObservableCollection<BillItemModel> BillItemModelList { get; set; }
        //选中的消费信息实体
        public BillItemModel SelectItemModel { get; set; }
        //是否在手工单界面调用
        public bool isHand = false;
        /// <summary>
        /// Hand-order record, read only when isHand is true, both in Window_Loaded and in the save
        /// handler. The caller must assign it and isHand before the window loads.
        /// </summary>
        public GarviTro.base_hand_info handInfoModel = null;
        //选中待打印的消费信息
        private List<GarviTro.bill_prestore_item> OpGetAllPrestoreItem = null;
        //打印机地址
        private static string shengPrintIpAddress = "";

        /// <summary>
        /// The collections are created here rather than in Window_Loaded, so the save handler and
        /// the tick logic see non-null lists even when loading returns early for missing input.
        /// </summary>
        public ConsumptionDocumentsWindow()
        {
            InitializeComponent();
            // An ObservableCollection raises a change notification for each Add, so rows added in
            // Window_Loaded need no separate refresh.
            BillItemModelList = new ObservableCollection<BillItemModel>();
            // Non-null default, so selectAll_Click passes its null guard before any row has been
            // chosen.
            SelectItemModel = new BillItemModel();
            OpGetAllPrestoreItem = new List<GarviTro.bill_prestore_item>();
        }

        #endregion
        /// <summary>
        /// 界面加载后查询消费信息
        /// 并显示最近一次下单的消费信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //手工单打印界面只能打印手工单
            if (isHand)
            {
                // Without the hand-order record there is no order number to query, so the list
                // stays empty.
                if (handInfoModel == null)
                {
                    return;
                }
                //加载未打印的消费信息
                List<GarviTro.bill_prestore_item> tblItems = BillsManager.Instance.GetPrestoreItemsDDModel(handInfoModel.v_dd_no, false);
                //消费信息实体
                BillItemModel Billitem = null;
                // Each pending item becomes an unticked row. Its staff label joins every filled
                // role field with that role's word and a ';' separator. Example: a specify name
                // "A" and a call-clock name "B" give "A" + the specify word + ";B点服务;".
                foreach (GarviTro.bill_prestore_item modelItem in tblItems)
                {
                    Billitem = new BillItemModel();
                    Billitem.ItemModel = modelItem;
                    Billitem.IsChecked = false;
                    //得到包厢预消费消息
                    string sSpecifyGuest = "";
                    // Unlike the later role fields, this one is appended whenever it is non-null,
                    // even if empty, so an empty value still adds the guest word.
                    if (modelItem.v_no_specify_guest_name != null)
                    {
                        sSpecifyGuest = sSpecifyGuest + modelItem.v_no_specify_guest_name + LanauageManager.GetStringByKey("宾客", "Guest") + ";";
                    }
                    if (modelItem.v_specify_guest_name != null && modelItem.v_specify_guest_name.Length > 0)
                    {
                        sSpecifyGuest = sSpecifyGuest + modelItem.v_specify_guest_name + LanauageManager.GetStringByKey("指定", "Specify") + ";";
                    }
                    if (modelItem.v_overtime_name != null && modelItem.v_overtime_name.Length > 0)
                    {
                        sSpecifyGuest = sSpecifyGuest + modelItem.v_overtime_name + "加抬服务;";
                    }
                    if (modelItem.v_call_clock_name != null && modelItem.v_call_clock_name.Length > 0)
                    {
                        sSpecifyGuest = sSpecifyGuest + modelItem.v_call_clock_name + "点服务;";
                    }
                    if (modelItem.v_select_clock_name != null && modelItem.v_select_clock_name.Length > 0)
                    {
                        sSpecifyGuest = sSpecifyGuest + modelItem.v_select_clock_name + "钟工;";
                    }
                    if (modelItem.v_addbell_clock_name != null && modelItem.v_addbell_clock_name.Length > 0)
                    {
                        sSpecifyGuest = sSpecifyGuest + modelItem.v_addbell_clock_name + "钟工;";
                    }
                    Billitem.GuestNames = sSpecifyGuest.Trim('；');
                    // The order time uses the 24-hour "yyyy-MM-dd HH:mm:ss" format. An item with
                    // no order time shows an empty string.
                    Billitem.PlaceTime = modelItem.t_place_order_time != null ? modelItem.t_place_order_time.Value.ToString("yyyy-MM-dd HH:mm:ss") : "";
                    //添加到实体
                    BillItemModelList.Add(Billitem);
                }
            }
            else
            {
                // Room path. Both the room wrapper and its inner model are needed, because the
                // order number sits on RoomInfoModel.
                if (selectRoomInfor != null && selectRoomInfor.RoomInfoModel != null)
                {
                    //加载未打印的消费信息
                    List<GarviTro.bill_prestore_item> tblItems = BillsManager.Instance.GetPrestoreItemsDDModel(selectRoomInfor.RoomInfoModel.v_dd_no, false);
                    //消费信息实体
                    BillItemModel Billitem = null;
                    // Builds rows exactly as the hand-order path does, but for the room's order.
                    foreach (GarviTro.bill_prestore_item modelItem in tblItems)
                    {
                        Billitem = new BillItemModel();
                        Billitem.ItemModel = modelItem;
                        Billitem.IsChecked = false;
                        //得到包厢预消费消息
                        string sSpecifyGuest = "";
                        // As in the hand-order path, the guest field is appended when merely
                        // non-null, and the other roles only when non-empty.
                        if (modelItem.v_no_specify_guest_name != null)
                        {
                            sSpecifyGuest = sSpecifyGuest + modelItem.v_no_specify_guest_name + LanauageManager.GetStringByKey("宾客", "Guest") + ";";
                        }
                        if (modelItem.v_specify_guest_name != null && modelItem.v_specify_guest_name.Length > 0)
                        {
                            sSpecifyGuest = sSpecifyGuest + modelItem.v_specify_guest_name + LanauageManager.GetStringByKey("指定", "Specify") + ";";
                        }
                        if (modelItem.v_overtime_name != null && modelItem.v_overtime_name.Length > 0)
                        {
                            sSpecifyGuest = sSpecifyGuest + modelItem.v_overtime_name + "加抬服务;";
                        }
                        if (modelItem.v_call_clock_name != null && modelItem.v_call_clock_name.Length > 0)
                        {
                            sSpecifyGuest = sSpecifyGuest + modelItem.v_call_clock_name + "点服务;";
                        }
                        if (modelItem.v_select_clock_name != null && modelItem.v_select_clock_name.Length > 0)
                        {
                            sSpecifyGuest = sSpecifyGuest + modelItem.v_select_clock_name + "钟工;";
                        }
                        if (modelItem.v_addbell_clock_name != null && modelItem.v_addbell_clock_name.Length > 0)
                        {
                            sSpecifyGuest = sSpecifyGuest + modelItem.v_addbell_clock_name + "钟工;";
                        }
                        Billitem.GuestNames = sSpecifyGuest.Trim('；');
                        // Same time format as above, with an empty string when no order time is
                        // stored.
                        Billitem.PlaceTime = modelItem.t_place_order_time != null ? modelItem.t_place_order_time.Value.ToString("yyyy-MM-dd HH:mm:ss") : "";
                        //添加到实体
                        BillItemModelList.Add(Billitem);
                    }
                }
                else
                {
                    //快单台账明细传入
                    if (selectModel == null || selectModel.Data == null)
                    {
                        // Neither room nor ledger input is present, so nothing is loaded and the
                        // list stays empty.
                        return;
                    }
                    //加载未打印的消费信息
                    List<GarviTro.bill_prestore_item> tblItems = BillsManager.Instance.GetPrestoreItemsDDModel(selectModel.Data.v_dd_no, false);
                    //消费信息实体
                    BillItemModel Billitem = null;
                    // Builds rows as in the other two paths, but for the ledger entry's order.
                    foreach (GarviTro.bill_prestore_item modelItem in tblItems)
                    {
                        Billitem = new BillItemModel();
                        Billitem.ItemModel = modelItem;
                        Billitem.IsChecked = false;
                        //得到包厢预消费消息
                        string sSpecifyGuest = "";
                        if (modelItem.v_no_specify_guest_name != null)
                        {
                            sSpecifyGuest = sSpecifyGuest + modelItem.v_no_specify_guest_name + LanauageManager.GetStringByKey("宾客", "Guest") + ";";
                        }
                        if (modelItem.v_specify_guest_name != null && modelItem.v_specify_guest_name.Length > 0)
                        {
                            sSpecifyGuest = sSpecifyGuest + modelItem.v_specify_guest_name + LanauageManager.GetStringByKey("指定", "Specify") + ";";
                        }
                        if (modelItem.v_overtime_name != null && modelItem.v_overtime_name.Length > 0)
                        {
                            sSpecifyGuest = sSpecifyGuest + modelItem.v_overtime_name + "加抬服务;";
                        }
                        if (modelItem.v_call_clock_name != null && modelItem.v_call_clock_name.Length > 0)
                        {
                            sSpecifyGuest = sSpecifyGuest + modelItem.v_call_clock_name + "点服务;";
                        }
                        if (modelItem.v_select_clock_name != null && modelItem.v_select_clock_name.Length > 0)
                        {
                            sSpecifyGuest = sSpecifyGuest + modelItem.v_select_clock_name + "钟工;";
                        }
                        if (modelItem.v_addbell_clock_name != null && modelItem.v_addbell_clock_name.Length > 0)
                        {
                            sSpecifyGuest = sSpecifyGuest + modelItem.v_addbell_clock_name + "钟工;";
                        }
                        Billitem.GuestNames = sSpecifyGuest.Trim('；');
                        // Same time format as above, with an empty string when no order time is
                        // stored.
                        Billitem.PlaceTime = modelItem.t_place_order_time != null ? modelItem.t_place_order_time.Value.ToString("yyyy-MM-dd HH:mm:ss") : "";
                        //添加到实体
                        BillItemModelList.Add(Billitem);
                    }
                }
            }
        }
        /// <summary>
        /// 全选
        /// 打印单项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectAll_Click(object sender, RoutedEventArgs e)
        {
            // The constructor gives SelectItemModel a non-null default, so this guard only stops
            // the method if something later sets it to null.
            if (SelectItemModel == null)
            {
                return;
            }
            else
            {
                // Goods row: every row whose relevance key equals this row's dish key takes this
                // row's tick state. Example: ticking a row with dish key K1 ticks all rows whose
                // relevance key is K1. The list type is compared as the string form of the
                // ConsumeType integer.
                if (SelectItemModel.ItemModel.i_item_list_type == ((int)ConsumeType.物品消费).ToString())
                {
                    //处理套餐与物品情况之间的关系
                    foreach (BillItemModel modelItem in BillItemModelList)
                    {
                        if (modelItem.ItemModel.v_relevance_key == SelectItemModel.ItemModel.v_dishes_key)
                        {
                            // Only the tick state is copied. Rows that are not linked keep their
                            // own state.
                            modelItem.IsChecked = SelectItemModel.IsChecked;
                        }
                    }
                }
                else if (SelectItemModel.ItemModel.i_item_list_type == ((int)ConsumeType.套餐消费).ToString())
                {
                    // Package row: the row whose dish key matches this row's relevance key, and
                    // every row sharing the same relevance key (this one included), take the same
                    // tick state. Example: unticking a row with relevance key K1 unticks the row
                    // with dish key K1 and every row with relevance key K1. Rows of any other list
                    // type change only themselves.
                    foreach (BillItemModel modelItem in BillItemModelList)
                    {
                        //处理物品与物品情况之间的关系
                        if (modelItem.ItemModel.v_dishes_key == SelectItemModel.ItemModel.v_relevance_key)
                        {
                            // Parent link: the dish key of the matched row equals the clicked
                            // row's relevance key.
                            modelItem.IsChecked = SelectItemModel.IsChecked;
                        }
                        //处理套餐与套餐的关系
                        else if (modelItem.ItemModel.v_relevance_key == SelectItemModel.ItemModel.v_relevance_key)
                        {
                            // Sibling link: the rows share one relevance key. Because of the
                            // else-if, a row already matched as the parent is not tested again.
                            modelItem.IsChecked = SelectItemModel.IsChecked;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 打印预览
        /// 在安装打印后再操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCanle_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 选中行变化时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgSelect_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        /// <summary>
        /// Clearing OpGetAllPrestoreItem first keeps repeated clicks from resending an earlier
        /// selection.
        /// </summary>
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            //清除所有过滤的集合
            OpGetAllPrestoreItem.Clear();

            // A count of 0 here means the order had no pending items at all. This differs from the
            // later check, which catches rows that exist but are all unticked.
            if (BillItemModelList.Count == 0)
            {
                MessageBoxHelper.ShowMessboxError("请先选择消费信息！", "操作提示");
            }
            else
            {
                //查询出选中的消费
                List<BillItemModel> listBillItemModel = BillItemModelList.Where(value => value.IsChecked).ToList();
                // Copies the prestore records of the ticked rows, in list order, into the field
                // that is sent to print.
                foreach (BillItemModel Model in listBillItemModel)
                {
                    //筛选中的菜加到指定容器当中
                    OpGetAllPrestoreItem.Add(Model.ItemModel);
                }
                // Rows exist but none is ticked, so an error is shown and nothing is printed.
                if (OpGetAllPrestoreItem.Count == 0)
                {
                    MessageBoxHelper.ShowMessboxError("您没有选择任何消费信息，无法进行打印", "操作提示");
                }
                else
                {
                    //手工单打印界面
                    if (isHand)
                    {
                        // The print request is a dictionary serialized to JSON: the order number
                        // under "UUidStr", the ticked records under "Source", and "IsPrestoreItem"
                        // set to true. PrintManager.BeAlonePrint receives only this JSON string.
                        Dictionary<string, object> list = new Dictionary<string, object>();
                        list.Add("UUidStr", handInfoModel.v_dd_no);
                        list.Add("Source", OpGetAllPrestoreItem);
                        list.Add("IsPrestoreItem", true);
                        PrintManager.BeAlonePrint(JsonHelper.ToJson(list));
                    }
                    else
                    {
                        // The non-hand path takes the order number from selectModel.Data, so
                        // selectModel must be set even when the list was loaded through
                        // selectRoomInfor.
                        Dictionary<string, object> list = new Dictionary<string, object>();
                        list.Add("UUidStr", selectModel.Data.v_dd_no);
                        list.Add("Source", OpGetAllPrestoreItem);
                        list.Add("IsPrestoreItem", true);
                        PrintManager.BeAlonePrint(JsonHelper.ToJson(list));
                    }
                }
            }
        }



        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="strUUid"></param>
        /// <param name="list"></param>
        private void PrintQueryCheckoutData(string strUUid, List<GarviTro.bill_prestore_item> list)
        {

            //i_bills_print_count - 账单打印份数设置项
            //step1判断账单打印份数
            int shopPrintCountSetting = 1;
            //step2 判断打印机是否制定并且账单打印份数大于0
            string shopPrintIpAdress = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.strPrintName);
            // With the count setting fixed at 1, printing goes ahead whenever the general
            // printer-name setting is non-empty. That value is later passed to PrintHelper as the
            // printer address.
            if (shopPrintCountSetting == 1 && !string.IsNullOrEmpty(shopPrintIpAdress))
            {
                // printCount starts at 0. A missing or non-numeric i_bills_print_count setting
                // leaves it at 0, and the check below then skips printing.
                int printCount = 0;
                string bills_print_count_string = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_bills_print_count);
                if (bills_print_count_string != null)
                {
                    // TryParse writes 0 on failure, so a bad value behaves like a missing one.
                    int.TryParse(bills_print_count_string, out printCount);
                }
                //打印机的尺寸设置
                EPrintType setPrintType = EPrintType.Report_58;
                // A format setting of 1 selects the 80 mm layout. A missing, unparsable or any
                // other value keeps 58 mm. Example: "1" gives Report_80, while "0" or "abc" gives
                // Report_58.
                string strPrintFormat = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_Printformat);
                if (strPrintFormat != null)
                {
                    int iPrintFormat = 0;
                    int.TryParse(strPrintFormat, out iPrintFormat);
                    if (iPrintFormat == 1)
                    {
                        setPrintType = EPrintType.Report_80;
                    }
                }
                // Example: a count of "2" and a format of "1" make StartPrint queue two 80 mm
                // copies.
                if (printCount > 0)
                {
                    StartPrint(strUUid, list, shopPrintIpAdress, printCount, setPrintType);
                }
            }
        }
        #region "结账时打印逻辑开始"
        /// <summary>
        /// 打印枚举
        /// </summary>
        public enum EPrintType
        {
            /// <summary>
            /// Makes StartPrint use a 58 mm page width and AddBillReceiptDataToPageContent use the
            /// first receipt template. This is the default when the format setting is not 1.
            /// </summary>
            Report_58,
            /// <summary>
            /// Makes StartPrint use an 80 mm page width and selects the alternate receipt template.
            /// </summary>
            Report_80
        }
        //委托

        private delegate void MyDelegate(PrintDialog pdlg, DocumentPaginator paginator);

        /// <summary>
        /// 开始打印账单
        /// </summary>
        /// <param name="strUUid"></param>
        /// <param name="list"></param>
        /// <param name="strPrintIP"></param>
        /// <param name="nPrintCount"></param>
        /// <param name="setPrintType"></param>
        private void StartPrint(string strUUid, List<GarviTro.bill_prestore_item> list, string strPrintIP, int nPrintCount, EPrintType setPrintType)
        {
            // Stored in a static field because AsynPrintDoc and AddBillReceiptDataToPageContent
            // read the address later. The field is shared by every instance, so the latest
            // StartPrint call decides the address for any queued copy that has not run yet.
            shengPrintIpAddress = strPrintIP;

            //步骤1、查询客单数据
            ElmeVia.Models.Model.BillsReceiptModel dataModel_BillsReceipt = Query_BillsReceiptData(strUUid, list);
            // A null model means the order record was not found. Nothing is printed and no message
            // is shown.
            if (dataModel_BillsReceipt == null)
            {
                //查询账单失败
                return;
            }

            //创建文档
            FixedDocument docuemnet = new FixedDocument();

            //创建显示控件
            //往控件放入模板文件
            DocumentViewer viewerDocument = new DocumentViewer();

            //创建打印对话框
            PrintDialog pdlg = new PrintDialog();
            // Widths convert millimetres to WPF device-independent units at 96 per inch and 25.4
            // mm per inch: 58 × 96 / 25.4 ≈ 219.2 and 80 × 96 / 25.4 ≈ 315.0. The height of 5000
            // units gives one tall page for roll paper. The paginator size, the viewer size and
            // the print ticket media size are kept equal.
            if (setPrintType == EPrintType.Report_58)
            {
                docuemnet.DocumentPaginator.PageSize = new Size(58 * 96 / 25.4, 5000);
                viewerDocument.Width = 58 * 96 / 25.4;
                viewerDocument.Height = 5000;
                // The print ticket media size must match the paginator page size, so the driver
                // receives the same narrow, tall page.
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(58 * 96 / 25.4, 5000);
            }
            else
            {
                docuemnet.DocumentPaginator.PageSize = new Size(80 * 96 / 25.4, 5000);
                viewerDocument.Width = 80 * 96 / 25.4;
                viewerDocument.Height = 5000;
                // Same three settings as the 58 mm branch, with the 80 mm width.
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(80 * 96 / 25.4, 5000);
            }


            // Fills the template and appends it as the document's only page. This must happen
            // before the document is handed to the viewer and queued for printing.
            AddBillReceiptDataToPageContent(ref docuemnet, setPrintType, dataModel_BillsReceipt);


            // The viewer is local and never added to a window. It only carries the document, whose
            // paginator is passed to the print jobs.
            viewerDocument.Document = docuemnet;
            //开始打印
            for (int i = 0; i < nPrintCount; i++)
            {
                // One Background-priority dispatcher item is queued per copy, and every copy gets
                // the same dialog and paginator. The copies run after StartPrint returns, once
                // higher-priority dispatcher work is done, one after another on the UI thread.
                MyDelegate myDelegate = new MyDelegate(AsynPrintDoc);
                App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, myDelegate, pdlg, viewerDocument.Document.DocumentPaginator);
            }

        }

        /// <summary>
        /// 输出对象
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        private void AsynPrintDoc(PrintDialog pdlg, DocumentPaginator paginator)
        {
            // The print queue is resolved when the copy runs, using the static address. A null
            // queue drops this copy without logging.
            System.Printing.PrintQueue lpt1queue = PrintHelper.GetPrintQueue(shengPrintIpAddress);
            if (lpt1queue != null)
            {
                // Assigning the queue to the shared dialog points every later copy at the same
                // queue.
                pdlg.PrintQueue = lpt1queue;
                // The PrintDocument call is queued once more, at the default Normal priority, so
                // it runs as its own dispatcher item. Every exception is written to the info log
                // and swallowed, so one failed copy neither stops the others nor reaches the user.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {

                    try
                    {
                        //打印
                        pdlg.PrintDocument(paginator, "VeltaVia账单打印");
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        LogHelper.WriteInfoLog(this.GetType(), "打印异常：" + ex.Message);
                    }
                    catch (AccessViolationException ex)
                    {
                        LogHelper.WriteInfoLog(this.GetType(), "打印异常：" + ex.Message);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteInfoLog(this.GetType(), "打印异常：" + ex.Message);
                    }
                }));
            }
        }

        /// <summary>
        /// 加载账单模板
        /// </summary>
        /// <param name="docuemnet"></param>
        /// <param name="setPrintType"></param>
        private void AddBillReceiptDataToPageContent(ref FixedDocument docuemnet, EPrintType setPrintType, BillsReceiptModel dataModel_BillsReceipt)
        {
            //获取模板，给模板进行赋值
            Uri resourceLocater = null;

            // The template is a FixedPage XAML resource loaded by relative URI. Report_80 switches
            // to the second template, and any other value keeps the first.
            resourceLocater = new Uri("Views/Report/Bills/890Bills_H", UriKind.Relative);
            if (setPrintType == EPrintType.Report_80)
            {
                resourceLocater = new Uri("Views/Report/Bills/890Bills_H_nomal", UriKind.Relative);
            }

            // The 'as' cast yields null if the resource is not a FixedPage. The method then does
            // nothing and the document gets no page.
            FixedPage contentPage = Application.LoadComponent(resourceLocater) as FixedPage;

            //对设置对象进行赋值
            if (contentPage != null)
            {
                // Page margins come per printer from PrintHelper, using the same static address as
                // the print queue.
                contentPage.Margin = PrintHelper.GetPrintThickNess(shengPrintIpAddress);
                //账单名称
                TextBlock tblBillsName = contentPage.FindName("tblBillsName") as TextBlock;
                // Each named element is looked up with FindName and written only if found, so a
                // template may leave elements out. The title is the company name plus the list
                // suffix, or the suffix alone when no name is available.
                if (tblBillsName != null)
                {
                    // Query_BillsReceiptData overwrites v_company with the registered shop name
                    // whenever shop registration info exists, so that name takes precedence here.
                    if (dataModel_BillsReceipt.ComplanyInfo != null && !string.IsNullOrEmpty(dataModel_BillsReceipt.ComplanyInfo.v_company))
                    {
                        tblBillsName.Text = dataModel_BillsReceipt.ComplanyInfo.v_company + "消费清单";
                    }
                    else
                    {
                        tblBillsName.Text = "消费清单";
                    }
                }
                //账单信息
                if (!string.IsNullOrEmpty(dataModel_BillsReceipt.BillOrder.v_room_name))
                {
                    //包厢打印可设置
                    bool bRoomVisibility = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_roomname, "");
                    // The room row keeps the template's visibility unless the order has a room
                    // name and the i_bills_print_roomname setting is on. In that case it is made
                    // visible and filled.
                    if (bRoomVisibility)
                    {
                        WrapPanel wrapPanelRoomGroup = contentPage.FindName("wrapPanelRoomGroup") as WrapPanel;
                        if (wrapPanelRoomGroup != null)
                        {
                            wrapPanelRoomGroup.Visibility = Visibility.Visible;
                            TextBlock tblRoomGroupName = contentPage.FindName("tblRoomGroupName") as TextBlock;
                            if (tblRoomGroupName != null)
                            {
                                tblRoomGroupName.Text = dataModel_BillsReceipt.BillOrder.v_room_name;
                            }
                        }
                    }

                }
                //手单打打印可设置
                if (!string.IsNullOrEmpty(dataModel_BillsReceipt.BillOrder.v_hand_no))
                {
                    bool bHandNoVisibility = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_handno, "");
                    // Same rule for the hand-order number, controlled by the i_bills_print_handno
                    // setting.
                    if (bHandNoVisibility)
                    {
                        WrapPanel wrapPanelHandNoGroup = contentPage.FindName("wrapPanelHandNoGroup") as WrapPanel;
                        if (wrapPanelHandNoGroup != null)
                        {
                            wrapPanelHandNoGroup.Visibility = Visibility.Visible;
                            TextBlock tblHandNoGroupName = contentPage.FindName("tblHandNoGroupName") as TextBlock;
                            if (tblHandNoGroupName != null)
                            {
                                tblHandNoGroupName.Text = dataModel_BillsReceipt.BillOrder.v_hand_no;
                            }
                        }
                    }
                }

                //-------账单头部信息
                TextBlock tblAccountNumber = contentPage.FindName("tblAccountNumber") as TextBlock;
                // The account number shown is the order's v_no, not the id used to query the
                // order.
                if (tblAccountNumber != null)
                    tblAccountNumber.Text = dataModel_BillsReceipt.BillOrder.v_no;
                //操作人
                TextBlock tblOperator = contentPage.FindName("tblOperator") as TextBlock;
                if (tblOperator != null)
                {
                    //获取当前操作人
                    if (PublicVariables.CurrentUser != null)
                    {
                        // The logged-in user takes precedence. The operator stored on the order is
                        // printed only when no current user is set.
                        tblOperator.Text = PublicVariables.CurrentUser.v_name;
                    }
                    else
                    {
                        tblOperator.Text = dataModel_BillsReceipt.BillOrder.v_operator_name;
                    }
                }
                TextBlock tblOperatorTime = contentPage.FindName("tblOperatorTime") as TextBlock;
                // The printed time is when the page is built, not when the order was placed.
                if (tblOperatorTime != null)
                    tblOperatorTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                //备注
                TextBlock tblMark = contentPage.FindName("tblMark") as TextBlock;
                if (tblMark != null)
                    tblMark.Text = dataModel_BillsReceipt.BillOrder.v_mark;
                //会员信息 - 修改为账单打印里面没有会员信息
                StackPanel spPrintMenberInfor = contentPage.FindName("spPrintMenberInfor") as StackPanel;
                // The member block inside spPrintMenberInfor is collapsed on every receipt. Member
                // details appear only through gridMemberInfor further down.
                spPrintMenberInfor.Visibility = Visibility.Collapsed;
                //支付方式
                ListBox lbAccouncList = contentPage.FindName("lbAccouncList") as ListBox;
                // Binds the model's payment list to the ListBox without filtering it.
                if (lbAccouncList != null)
                    lbAccouncList.ItemsSource = dataModel_BillsReceipt.BillPayments;

                //增加包厢账单信息-套餐
                Grid BillsReceiptInfoPackage = contentPage.FindName("BillsReceiptInfoPackage") as Grid;
                ListBox lbPackageList = contentPage.FindName("lbPackageList") as ListBox;
                // The package, goods and service sections all follow one rule. A null or empty
                // list collapses the section's grid. Otherwise the list is bound to its ListBox
                // and the grid keeps the template's visibility.
                if (dataModel_BillsReceipt.BillPackageOrderItems == null || dataModel_BillsReceipt.BillPackageOrderItems.Count == 0)
                {
                    if (BillsReceiptInfoPackage != null)
                    {
                        //只有存在物品的情况下，才显示商品
                        BillsReceiptInfoPackage.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (lbPackageList != null)
                        lbPackageList.ItemsSource = dataModel_BillsReceipt.BillPackageOrderItems;
                }
                //增加包厢账单信息-
                bool bPrintGoods = false;
                Grid BillsReceiptInfoGoods = contentPage.FindName("BillsReceiptInfoGoods") as Grid;
                ListBox lbGoodsList = contentPage.FindName("lbGoodsList") as ListBox;
                // Goods section: BillGoodsOrderItems holds the ChargepettyItemType rows that are
                // not packages.
                if (dataModel_BillsReceipt.BillGoodsOrderItems == null || dataModel_BillsReceipt.BillGoodsOrderItems.Count == 0)
                {
                    if (BillsReceiptInfoGoods != null)
                    {
                        //只有存在物品的情况下，才显示商品
                        BillsReceiptInfoGoods.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (lbGoodsList != null)
                        lbGoodsList.ItemsSource = dataModel_BillsReceipt.BillGoodsOrderItems;
                }

                //增加包厢账单信息-售价服务
                Grid BillsReceiptInfoService = contentPage.FindName("BillsReceiptInfoService") as Grid;
                ListBox lbServceList = contentPage.FindName("lbServceList") as ListBox;
                // Service section: BillServerOrderItems holds the SaleItemType rows that are not
                // packages.
                if (dataModel_BillsReceipt.BillServerOrderItems == null || dataModel_BillsReceipt.BillServerOrderItems.Count == 0)
                {
                    if (BillsReceiptInfoService != null)
                    {
                        //只有存在物品的情况下，才显示商品
                        BillsReceiptInfoService.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (lbServceList != null)
                        lbServceList.ItemsSource = dataModel_BillsReceipt.BillServerOrderItems;
                }

                TextBlock tblGoodsNumber = contentPage.FindName("tblGoodsNumber") as TextBlock;
                if (tblGoodsNumber != null)
                {
                    // Count and money totals come from Query_BillsReceiptData, which leaves out
                    // status-1 rows. Decimals print with ToString. Example: amounts 2 and 1.5
                    // print as "共计3.5".
                    tblGoodsNumber.Text = "共计" + dataModel_BillsReceipt.GoodsNumber.ToString();
                }
                TextBlock tblGoodsMoney = contentPage.FindName("tblGoodsMoney") as TextBlock;
                if (tblGoodsMoney != null)
                {
                    tblGoodsMoney.Text = "合计" + dataModel_BillsReceipt.GoodsMoney.ToString();
                }

                TextBlock tblServiceNumber = contentPage.FindName("tblServiceNumber") as TextBlock;
                if (tblServiceNumber != null)
                {
                    // The service totals use the same exclusions and formatting as the goods
                    // totals.
                    tblServiceNumber.Text = "共计" + dataModel_BillsReceipt.ServerNumber.ToString();
                }
                TextBlock tblServiceMoney = contentPage.FindName("tblServiceMoney") as TextBlock;
                if (tblServiceMoney != null)
                {
                    tblServiceMoney.Text = "合计" + dataModel_BillsReceipt.ServerMoney.ToString();
                }

                #region 会员信息打印
                //打印会员信息
                if (dataModel_BillsReceipt.MemConsumption == null)
                {
                    // Without member consumption data the member grid is hidden, and none of the
                    // member print settings below are read.
                    Grid gridMemberInfor = contentPage.FindName("gridMemberInfor") as Grid;
                    if (gridMemberInfor != null)
                    {
                        gridMemberInfor.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    TextBlock tblMemberNameInfo = contentPage.FindName("tblMemberNameInfo") as TextBlock;
                    if (tblMemberNameInfo != null)
                    {
                        string MemberNumber = dataModel_BillsReceipt.MemConsumption.v_hy_no;
                        string isOpen_MemberNumberHide = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_hide_member_number);
                        // Masking is on when the member setting equals the integer of
                        // HandleResult.信息正确处理 written as a string. Only the first and last
                        // characters are then kept. Example: "A12345" becomes "A****5", and a
                        // one-character number "7" becomes "7****7".
                        if (isOpen_MemberNumberHide == ((int)HandleResult.信息正确处理).ToString())
                        {
                            if (!string.IsNullOrEmpty(MemberNumber))
                            {
                                MemberNumber = MemberNumber.FirstOrDefault().ToString() + "****" + MemberNumber.LastOrDefault();
                            }
                        }
                        // Printed as the member name followed by the number, masked or not, in
                        // parentheses.
                        tblMemberNameInfo.Text = dataModel_BillsReceipt.MemConsumption.v_hy_name + "(" + MemberNumber + ")";
                    }
                    //打印积分
                    bool isShowMemberScore = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_jifen, "");
                    // Current points, lifetime points, previous balance and this-time money all
                    // follow one pattern: a setting that is off collapses the wrapper panel, and a
                    // setting that is on fills the text block. These four use GetParamSetting,
                    // while the room, hand-number and remaining-time rows use
                    // GetParamSettingDefault.
                    if (!isShowMemberScore)
                    {
                        //wrapPanelMemberScore
                        WrapPanel wrapPanelMemberScore = contentPage.FindName("wrapPanelMemberScore") as WrapPanel;
                        if (wrapPanelMemberScore != null)
                        {
                            wrapPanelMemberScore.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        TextBlock tblMemberScore = contentPage.FindName("tblMemberScore") as TextBlock;
                        if (tblMemberScore != null)
                        {
                            //当前积分
                            string nowscores = dataModel_BillsReceipt.MemConsumption.f_jifen != null ? dataModel_BillsReceipt.MemConsumption.f_jifen.ToString() : "";
                            tblMemberScore.Text = nowscores == null ? "" : nowscores;
                        }
                    }
                    // Lifetime points follow the same pattern as current points, with the
                    // i_bills_print_totajifen setting.
                    bool isShowMemberGetScore = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_totajifen, "");
                    if (!isShowMemberGetScore)
                    {
                        // wrapPanelMemberGetScore
                        WrapPanel wrapPanelMemberGetScore = contentPage.FindName("wrapPanelMemberGetScore") as WrapPanel;
                        if (wrapPanelMemberGetScore != null)
                        {
                            wrapPanelMemberGetScore.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        TextBlock tblMemberGetScore = contentPage.FindName("tblMemberGetScore") as TextBlock;
                        if (tblMemberGetScore != null)
                        {
                            //累计积分
                            string memberScore = dataModel_BillsReceipt.MemConsumption.f_sum_jifen != null ? dataModel_BillsReceipt.MemConsumption.f_sum_jifen.ToString() : "";

                            tblMemberGetScore.Text = memberScore == null ? "" : memberScore;
                        }
                    }

                    //上次余额 、本次消费金额、余额
                    bool isShowLastTotalMoney = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_lastmoney, "");
                    if (!isShowLastTotalMoney)
                    {
                        WrapPanel wrapPanelLastTotalMoney = contentPage.FindName("wrapPanelLastTotalMoney") as WrapPanel;
                        if (wrapPanelLastTotalMoney != null)
                        {
                            wrapPanelLastTotalMoney.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        TextBlock tblMemberLastScore = contentPage.FindName("tblMemberLastScore") as TextBlock;
                        if (tblMemberLastScore != null)
                        {
                            // Nullable addition: if either value is null the sum is null, and 0 is
                            // printed. Example: 100 + 30 prints "130", while 100 + null prints
                            // "0".
                            decimal lastTotalMoney = (dataModel_BillsReceipt.MemConsumption.f_last_total_money + dataModel_BillsReceipt.MemConsumption.f_total_money) ?? decimal.Zero;
                            tblMemberLastScore.Text = lastTotalMoney.ToString();
                        }
                    }


                    //本次消费金额
                    bool isShowTotalMoney = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_totalmoney, "");
                    // Controlled by the i_bills_print_totalmoney setting, independent of the
                    // previous-balance row above.
                    if (!isShowTotalMoney)
                    {
                        WrapPanel wrapPanelTotalMoney = contentPage.FindName("wrapPanelTotalMoney") as WrapPanel;
                        if (wrapPanelTotalMoney != null)
                        {
                            wrapPanelTotalMoney.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        TextBlock tblMemberTotalMoney = contentPage.FindName("tblMemberTotalMoney") as TextBlock;
                        if (tblMemberTotalMoney != null)
                        {
                            // Prints f_last_total_money, or 0 when it is null.
                            decimal TotalMoney = dataModel_BillsReceipt.MemConsumption.f_last_total_money ?? decimal.Zero;
                            tblMemberTotalMoney.Text = TotalMoney.ToString();
                        }
                    }

                }



                //打印剩余时长信息
                bool IsPrintOSDD = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bills_print_remaining_server, "");
                //会员时长销售
                if (IsPrintOSDD && dataModel_BillsReceipt.MemRemainingModelList != null && dataModel_BillsReceipt.MemRemainingModelList.Count > 0 || bPrintGoods)
                {
                    Grid gridRemainTimeOfServer = contentPage.FindName("gridRemainTimeOfServer") as Grid;
                    if (gridRemainTimeOfServer != null)
                    {
                        // Made visible only here. Otherwise the grid keeps the visibility the
                        // template gives it.
                        gridRemainTimeOfServer.Visibility = Visibility.Visible;

                        ListBox lbRemainTimeOfServerList = contentPage.FindName("lbRemainTimeOfServerList") as ListBox;
                        lbRemainTimeOfServerList.ItemsSource = dataModel_BillsReceipt.MemRemainingModelList;
                    }
                }
                #endregion

                //固定店铺信息
                WrapPanel wrapPanelShopName = contentPage.FindName("wrapPanelShopName") as WrapPanel;
                WrapPanel wrapPanelShopAddress = contentPage.FindName("wrapPanelShopAddress") as WrapPanel;
                //店铺名称唔在获取静态变量的时候为空获取
                if (dataModel_BillsReceipt.ComplanyInfo == null)
                {
                    // With no company data, both the shop-name and the address panels collapse.
                    // ComplanyInfo is non-null whenever the company list had a row or shop
                    // registration info exists.
                    if (wrapPanelShopName != null)
                    {
                        wrapPanelShopName.Visibility = Visibility.Collapsed;
                    }
                    if (wrapPanelShopAddress != null)
                    {
                        wrapPanelShopAddress.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    //打印账单地址
                    bool IsPrintAddress = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_shopaddr, "");
                    // The address prints only when it is present and the i_bills_print_shopaddr
                    // setting is on.
                    if (string.IsNullOrEmpty(dataModel_BillsReceipt.ComplanyInfo.v_company_address) || !IsPrintAddress)
                    {
                        wrapPanelShopAddress.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        //账单店铺地址
                        TextBlock textShopAddress = contentPage.FindName("tblShopAddress") as TextBlock;
                        if (textShopAddress != null)
                        {
                            textShopAddress.Text = dataModel_BillsReceipt.ComplanyInfo.v_company_address;
                        }
                    }
                    //打印账单电话
                    bool IsPrintTel = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_shoptel, "");
                    // The phone number sits in the panel named wrapPanelShopName. A missing phone,
                    // or the i_bills_print_shoptel setting turned off, collapses that panel.
                    if (string.IsNullOrEmpty(dataModel_BillsReceipt.ComplanyInfo.v_company_tel) || !IsPrintTel)
                    {
                        wrapPanelShopName.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        //账单店铺电话
                        TextBlock textShopPhoneNumber = contentPage.FindName("tblShopPhoneNumber") as TextBlock;
                        if (textShopPhoneNumber != null)
                        {
                            textShopPhoneNumber.Text = dataModel_BillsReceipt.ComplanyInfo.v_company_tel;
                        }
                    }
                }

                // The image is a static cached value that Query_BillsReceiptData loads from a
                // device setting path. When it is null, the template's image keeps its own
                // visibility.
                if (FrontOfficeParameterSetting.CurrentBillsORCodeImage != null)
                {
                    Image imgShopPhoto = contentPage.FindName("imgShopPhoto") as Image;
                    if (imgShopPhoto != null)
                    {
                        imgShopPhoto.Visibility = Visibility.Visible;
                        imgShopPhoto.Source = FrontOfficeParameterSetting.CurrentBillsORCodeImage;
                    }
                }
                //设置页面高度
                contentPage.Height = 5000;
                #region 挂账打印 - 2017年10月24日 
                // The charge-to-account block appears only when the order has a ProtocolModel. The
                // credited party's name and the f_xy_money value are written into it.
                if (dataModel_BillsReceipt.ProtocolModel != null)
                {
                    Grid gridProtocolPrint = contentPage.FindName("gridProtocolPrint") as Grid;
                    if (gridProtocolPrint != null)
                    {
                        gridProtocolPrint.Visibility = Visibility.Visible;
                    }

                    TextBlock tblPrintHadMoneyOfCompany = contentPage.FindName("tblPrintHadMoneyOfCompany") as TextBlock;
                    if (tblPrintHadMoneyOfCompany != null)
                    {
                        tblPrintHadMoneyOfCompany.Text = dataModel_BillsReceipt.ProtocolModel.v_gzuname;
                    }

                    TextBlock tblPrintHadMoneyOfValue = contentPage.FindName("tblPrintHadMoneyOfValue") as TextBlock;
                    if (tblPrintHadMoneyOfValue != null)
                    {
                        tblPrintHadMoneyOfValue.Text = dataModel_BillsReceipt.ProtocolModel.f_xy_money.Value.ToString();
                    }
                }
                #endregion

                //放到页面上 先加载成页面提
                PageContent pageContent = new PageContent();
                ((IAddChild)pageContent).AddChild(contentPage);
                // The FixedPage is wrapped in a PageContent through IAddChild, the usual way to
                // add a FixedPage to a PageContent in code. That single page is then appended to
                // the document passed in.
                docuemnet.Pages.Add(pageContent);
            }
        }

        /// <summary>
        /// 查询打印账单数据
        /// </summary>
        /// <param name="strUUid"></param>
        private BillsReceiptModel Query_BillsReceiptData(string strUUid, List<GarviTro.bill_prestore_item> list)
        {
            //查询整张账单消费信息 - 先只查询商品类型
            //查询出所有的消费信息，进行处理
            GarviTro.bill_order_data billOrder = BillsManager.Instance.GetBillOrderDataModel(strUUid);
            // Returns null when the order record is missing, and StartPrint treats that as "do not
            // print".
            if (billOrder == null)
            {
                return null;
            }

            List<BillsReceiptItemModel> BillGoodsOrderItems = new List<BillsReceiptItemModel>();
            List<BillsReceiptItemModel> BillServerOrderItems = new List<BillsReceiptItemModel>();
            List<BillsReceiptItemModel> BillPackageOrderItems = new List<BillsReceiptItemModel>();
            // A null or empty list still produces a model, with empty item lists, so a receipt
            // with only header data can be built.
            if (list != null && list.Count > 0)
            {
                foreach (GarviTro.bill_prestore_item prestoreItem in list)
                {
                    // Each record gets its own receipt row. Staff entries and labels are rebuilt
                    // from the record's paired number and name fields.
                    BillsReceiptItemModel BillsReceiptItem = new BillsReceiptItemModel();
                    // 1表示退菜，2表示部分退菜
                    if (prestoreItem.i_status == 2)
                    {
                        // Status 2 and status 1 prepend the partial-return and return tags to
                        // v_item_name on the passed records themselves, so the change is visible
                        // wherever those records are held. Only the package tag checks for an
                        // existing tag before adding it. Example: a package named "X" with status
                        // 1 becomes "(套)(退菜)X".
                        prestoreItem.v_item_name = "(部分退菜)" + prestoreItem.v_item_name;
                    }
                    if (prestoreItem.i_status == 1)
                    {
                        prestoreItem.v_item_name = "(退菜)" + prestoreItem.v_item_name;
                    }
                    if (prestoreItem.i_item_list_type == ((int)ConsumeType.套餐消费).ToString() && !prestoreItem.v_item_name.Contains("(套)"))
                    {
                        prestoreItem.v_item_name = "(套)" + prestoreItem.v_item_name;
                    }
                    //赋予每一个实体属性
                    BillsReceiptItem.PrestoreItem = prestoreItem;
                    //员工编码
                    BillsReceiptItem.GuestNames = "";
                    // Starts empty, so a record with no staff fields ends with an empty list and
                    // no salesman text unless a salesman is set.
                    BillsReceiptItem.EmpServiceStatusList = new List<EmpServiceStatus>();
                    //员工信息，服务记钟，加点和选钟
                    EmpServiceStatus empStatus = null;
                    string strEmpNo = "";
                    string strEmpNameType = "";
                    //服务宾客
                    if (prestoreItem.v_no_specify_guest_no != null && prestoreItem.v_no_specify_guest_name != null)
                    {
                        // Number and name fields are parallel comma-separated lists: entry i of
                        // the numbers pairs with entry i of the names, and entries with an empty
                        // number are skipped. Example: numbers "07,,12" with names "A,,B" produce
                        // two EmpServiceStatus rows (07/A and 12/B) and add "07(label),12(label),"
                        // to strEmpNo.
                        string[] strEmpNoArray = prestoreItem.v_no_specify_guest_no.Split(',');
                        string[] strEmpNameArray = prestoreItem.v_no_specify_guest_name.Split(',');
                        for (int i = 0; i < strEmpNoArray.Length; i++)
                        {
                            if (string.IsNullOrEmpty(strEmpNoArray[i]))
                            {
                                continue;
                            }
                            //服务宾客
                            strEmpNameType = "(" + LanauageManager.GetStringByKey("宾客", "Guest") + ")";
                            // strEmpNo gathers every role in a fixed order (guest, specify,
                            // overtime, call, select, add-bell), each entry followed by a comma
                            // that is trimmed later.
                            strEmpNo = strEmpNo + strEmpNoArray[i] + strEmpNameType + ",";
                            empStatus = new EmpServiceStatus();
                            empStatus.EmpNo = strEmpNoArray[i];
                            empStatus.EmpName = strEmpNameArray[i];
                            empStatus.EmpStatus = LanauageManager.GetStringByKey("宾客", "Guest");
                            BillsReceiptItem.EmpServiceStatusList.Add(empStatus);
                        }
                    }

                    //指定服务员编号
                    if (prestoreItem.v_specify_guest_no != null && prestoreItem.v_specify_guest_name != null)
                    {
                        string[] strEmpNoArray = prestoreItem.v_specify_guest_no.Split(',');
                        string[] strEmpNameArray = prestoreItem.v_specify_guest_name.Split(',');
                        for (int i = 0; i < strEmpNoArray.Length; i++)
                        {
                            if (string.IsNullOrEmpty(strEmpNoArray[i]))
                            {
                                continue;
                            }
                            strEmpNameType = "(" + LanauageManager.GetStringByKey("指定", "Specify") + ")";
                            strEmpNo = strEmpNo + strEmpNoArray[i] + strEmpNameType + ",";
                            empStatus = new EmpServiceStatus();
                            empStatus.EmpNo = strEmpNoArray[i];
                            empStatus.EmpName = strEmpNameArray[i];
                            empStatus.EmpStatus = LanauageManager.GetStringByKey("指定", "Specify");
                            BillsReceiptItem.EmpServiceStatusList.Add(empStatus);
                        }
                    }

                    //服务记钟编号
                    if (prestoreItem.v_overtime_no != null && prestoreItem.v_overtime_name != null)
                    {
                        // Overtime entries use one label in strEmpNo and a different status word
                        // on the EmpServiceStatus row.
                        string[] strEmpNoArray = prestoreItem.v_overtime_no.Split(',');
                        string[] strEmpNameArray = prestoreItem.v_overtime_name.Split(',');
                        for (int i = 0; i < strEmpNoArray.Length; i++)
                        {
                            if (string.IsNullOrEmpty(strEmpNoArray[i]))
                            {
                                continue;
                            }
                            strEmpNameType = "(加抬服务)";
                            strEmpNo = strEmpNo + strEmpNoArray[i] + strEmpNameType + ",";
                            empStatus = new EmpServiceStatus();
                            empStatus.EmpNo = strEmpNoArray[i];
                            empStatus.EmpName = strEmpNameArray[i];
                            empStatus.EmpStatus = "加点服务";
                            BillsReceiptItem.EmpServiceStatusList.Add(empStatus);
                        }
                    }

                    //加点服务员编号
                    if (prestoreItem.v_call_clock_no != null && prestoreItem.v_call_clock_name != null)
                    {
                        // Call-clock entries use the same pairing and skipping rule with their own
                        // label.
                        string[] strEmpNoArray = prestoreItem.v_call_clock_no.Split(',');
                        string[] strEmpNameArray = prestoreItem.v_call_clock_name.Split(',');
                        for (int i = 0; i < strEmpNoArray.Length; i++)
                        {
                            if (string.IsNullOrEmpty(strEmpNoArray[i]))
                            {
                                continue;
                            }
                            strEmpNameType = "(点服务)";
                            strEmpNo = strEmpNo + strEmpNoArray[i] + strEmpNameType + ",";
                            empStatus = new EmpServiceStatus();
                            empStatus.EmpNo = strEmpNoArray[i];
                            empStatus.EmpName = strEmpNameArray[i];
                            empStatus.EmpStatus = "点服务";
                            BillsReceiptItem.EmpServiceStatusList.Add(empStatus);
                        }
                    }
                    //选中的员工编码
                    if (prestoreItem.v_select_clock_no != null && prestoreItem.v_select_clock_name != null)
                    {
                        // Select-clock entries use the same pairing and skipping rule with their
                        // own label.
                        string[] strEmpNoArray = prestoreItem.v_select_clock_no.Split(',');
                        string[] strEmpNameArray = prestoreItem.v_select_clock_name.Split(',');
                        for (int i = 0; i < strEmpNoArray.Length; i++)
                        {
                            if (string.IsNullOrEmpty(strEmpNoArray[i]))
                            {
                                continue;
                            }
                            strEmpNameType = "(钟工服务)";
                            strEmpNo = strEmpNo + strEmpNoArray[i] + strEmpNameType + ",";
                            empStatus = new EmpServiceStatus();
                            empStatus.EmpNo = strEmpNoArray[i];
                            empStatus.EmpName = strEmpNameArray[i];
                            empStatus.EmpStatus = "钟工服务";
                            BillsReceiptItem.EmpServiceStatusList.Add(empStatus);
                        }
                    }
                    //选中的员工编码
                    if (prestoreItem.v_addbell_clock_no != null && prestoreItem.v_addbell_clock_name != null)
                    {
                        // Add-bell entries use the same pairing and skipping rule with their own
                        // label.
                        string[] strEmpNoArray = prestoreItem.v_addbell_clock_no.Split(',');
                        string[] strEmpNameArray = prestoreItem.v_addbell_clock_name.Split(',');
                        for (int i = 0; i < strEmpNoArray.Length; i++)
                        {
                            if (string.IsNullOrEmpty(strEmpNoArray[i]))
                            {
                                continue;
                            }
                            strEmpNameType = "(记钟服务)";
                            strEmpNo = strEmpNo + strEmpNoArray[i] + strEmpNameType + ",";
                            empStatus = new EmpServiceStatus();
                            empStatus.EmpNo = strEmpNoArray[i];
                            empStatus.EmpName = strEmpNameArray[i];
                            empStatus.EmpStatus = "记钟服务";
                            BillsReceiptItem.EmpServiceStatusList.Add(empStatus);
                        }
                    }
                    #region 赋予显示属性
                    ////宾客
                    if (prestoreItem.v_no_specify_guest_name != null)
                    {
                        // GuestNames repeats the row-label logic of Window_Loaded. The guest field
                        // is appended when non-null, and the other roles only when non-empty.
                        BillsReceiptItem.GuestNames = BillsReceiptItem.GuestNames + prestoreItem.v_no_specify_guest_name + LanauageManager.GetStringByKey("宾客", "Guest") + ";";
                    }
                    //指定
                    if (prestoreItem.v_specify_guest_name != null && prestoreItem.v_specify_guest_name.Length > 0)
                    {
                        BillsReceiptItem.GuestNames = BillsReceiptItem.GuestNames + prestoreItem.v_specify_guest_name + LanauageManager.GetStringByKey("指定", "Specify") + ";";
                    }
                    //加点服务
                    if (prestoreItem.v_overtime_name != null && prestoreItem.v_overtime_name.Length > 0)
                    {
                        BillsReceiptItem.GuestNames = BillsReceiptItem.GuestNames + prestoreItem.v_overtime_name + "加抬服务;";
                    }
                    //点服务
                    if (prestoreItem.v_call_clock_name != null && prestoreItem.v_call_clock_name.Length > 0)
                    {
                        BillsReceiptItem.GuestNames = BillsReceiptItem.GuestNames + prestoreItem.v_call_clock_name + "点服务;";
                    }
                    //钟工服务
                    if (prestoreItem.v_select_clock_name != null && prestoreItem.v_select_clock_name.Length > 0)
                    {
                        BillsReceiptItem.GuestNames = BillsReceiptItem.GuestNames + prestoreItem.v_select_clock_name + "钟工;";
                    }
                    //记钟服务
                    if (prestoreItem.v_addbell_clock_name != null && prestoreItem.v_addbell_clock_name.Length > 0)
                    {
                        BillsReceiptItem.GuestNames = BillsReceiptItem.GuestNames + prestoreItem.v_addbell_clock_name + "钟工;";
                    }
                    #endregion


                    //拼接成需要的形式
                    strEmpNo = strEmpNo.TrimEnd(',');
                    // After the trailing comma is cut, a non-empty list gets the salesman code
                    // appended when i_salesman_pk is above 0, then a prefix chosen by
                    // classification: PackageItemType gets the service-staff prefix and every
                    // other classification the sales-staff prefix. Example: "07(label)" with
                    // salesman "S1" on a non-package item gives the sales prefix +
                    // "07(label)售卖人编码:S1".
                    if (!string.IsNullOrEmpty(strEmpNo))
                    {
                        if (prestoreItem.i_salesman_pk > 0)
                        {
                            strEmpNo = strEmpNo + "售卖人编码:" + prestoreItem.v_salesman_no;
                        }
                        //重新整理下这个变量
                        if (prestoreItem.i_item_classify == (int)StockItemType.PackageItemType)
                        {

                            BillsReceiptItem.EmpServerSalesmanInfo = "服务人员：" + strEmpNo;
                        }
                        else
                        {
                            BillsReceiptItem.EmpServerSalesmanInfo =  "销售人员："+strEmpNo;
                        }
                    }
                    else
                    {
                        // On this branch strEmpNo is empty, so a salesman pk above 0 sets
                        // EmpServerSalesmanInfo to the salesman label alone. With a pk of 0 the
                        // field stays unset.
                        if (prestoreItem.i_salesman_pk > 0)
                        {
                            if (!strEmpNo.Contains("售卖人编码:"))
                            {
                                BillsReceiptItem.EmpServerSalesmanInfo = "售卖人编码:" + strEmpNo;
                            }
                            else
                            {
                                BillsReceiptItem.EmpServerSalesmanInfo = strEmpNo;
                            }
                        }
                    }


                    //区分是商品还是服务
                    if (prestoreItem.i_item_classify == (int)StockItemType.ChargepettyItemType && prestoreItem.i_item_list_type != ((int)ConsumeType.套餐消费).ToString())
                    {
                        //售价服务
                        BillGoodsOrderItems.Add(BillsReceiptItem);
                    }
                    else if (prestoreItem.i_item_classify == (int)StockItemType.SaleItemType && prestoreItem.i_item_list_type != ((int)ConsumeType.套餐消费).ToString())
                    {
                        //商品
                        BillServerOrderItems.Add(BillsReceiptItem);
                    }
                    else if (prestoreItem.i_item_classify == (int)StockItemType.CommonItemType || prestoreItem.i_item_list_type == ((int)ConsumeType.套餐消费).ToString())
                    {
                        //套餐
                        BillPackageOrderItems.Add(BillsReceiptItem);
                    }
                }
            }
            //加载单据信息数据
            BillsReceiptModel BillsReceipt = new BillsReceiptModel();
            // Rows are sorted by classification. Non-package ChargepettyItemType rows go to
            // BillGoodsOrderItems, non-package SaleItemType rows to BillServerOrderItems, and
            // CommonItemType rows plus all package rows to BillPackageOrderItems. A row matching
            // none of these appears in no section.
            BillsReceipt.BillGoodsOrderItems = BillGoodsOrderItems;
            BillsReceipt.BillServerOrderItems = BillServerOrderItems;
            BillsReceipt.BillPackageOrderItems = BillPackageOrderItems;
            //金额计算
            decimal temDecimal = 0;
            // Money and count totals leave out status 1 (full return) but include status 2
            // (partial return) at their stored values. Package rows are not summed. Example: goods
            // rows of 10 and 5, where the 5 row has status 1, give GoodsMoney 10.
            BillGoodsOrderItems.Where(value => value.PrestoreItem.i_status != 1).ToList().ForEach(value =>
            {
                temDecimal += (decimal)value.PrestoreItem.f_total_money;
            });
            BillsReceipt.GoodsMoney = temDecimal;
            // The accumulator is reset so the service total starts at 0 rather than adding to the
            // goods total.
            temDecimal = 0;
            BillServerOrderItems.Where(value => value.PrestoreItem.i_status != 1).ToList().ForEach(value =>
            {
                temDecimal += (decimal)value.PrestoreItem.f_total_money;
            });
            BillsReceipt.ServerMoney = temDecimal;
            decimal temDecimal2 = 0;
            // Item counts sum f_amount with the same status-1 exclusion, so counts and money cover
            // the same rows.
            BillGoodsOrderItems.Where(value => value.PrestoreItem.i_status != 1).ToList().ForEach(value =>
            {
                temDecimal2 += (decimal)value.PrestoreItem.f_amount;
            });
            BillsReceipt.GoodsNumber = temDecimal2;
            temDecimal2 = 0;
            BillServerOrderItems.Where(value => value.PrestoreItem.i_status != 1).ToList().ForEach(value =>
            {
                temDecimal2 += (decimal)value.PrestoreItem.f_amount;
            });
            BillsReceipt.ServerNumber = temDecimal2;
            //ComplanyInfo
            List<GarviTro.sys_comp_info> sys_comp_info = CompanyManager.Instance.getGsxxLBList();
            // Only the first company row is used. A null list leaves ComplanyInfo null until the
            // shop info below supplies one.
            if (sys_comp_info != null)
            {
                GarviTro.sys_comp_info info = sys_comp_info.FirstOrDefault();
                BillsReceipt.ComplanyInfo = info;
            }
            //sys_shop_reg_info 店铺名称
            GarviTro.sys_shop_reg_info sys_shop_reg_info = SoftShopManagement.Instance.GetShopInfoModel();
            // Shop registration values overwrite the company name, phone and address, creating an
            // empty company record first when none was found. Shop info therefore takes precedence
            // over the company list.
            if (sys_shop_reg_info != null)
            {
                if (BillsReceipt.ComplanyInfo == null)
                {
                    BillsReceipt.ComplanyInfo = new GarviTro.sys_comp_info();
                }
                //店铺信息
                BillsReceipt.ComplanyInfo.v_company = sys_shop_reg_info.v_shop_name;
                //电话号码
                BillsReceipt.ComplanyInfo.v_company_tel = sys_shop_reg_info.v_shop_telphone;
                //店铺地址
                BillsReceipt.ComplanyInfo.v_company_address = sys_shop_reg_info.v_shop_address;
            }
            //账单头部或者尾部图片
            if (FrontOfficeParameterSetting.CurrentBillsORCodeImage == null)
            {
                // The image is loaded once and cached in the static CurrentBillsORCodeImage, so
                // later receipts reuse it. An empty path leaves it null, and the template image
                // then keeps its own visibility.
                string shopPhotoPath = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_pay_bills_page_or_code_path);
                if (!string.IsNullOrEmpty(shopPhotoPath))
                {
                    FrontOfficeParameterSetting.CurrentBillsORCodeImage = ImageSourceHelper.BitmapToBitmapImage(shopPhotoPath);
                }
            }
            // The order record is non-null here because a missing order returns earlier.
            // AddBillReceiptDataToPageContent reads its fields directly.
            BillsReceipt.BillOrder = billOrder;

            //挂账信息
            BillsReceipt.ProtocolModel = ProtocolAccountManager.Instance.GetGuaZhangBill(strUUid);
            // MemConsumption is not assigned in this method. When the model holds a value, items
            // with a zero total time are dropped and the rest become name and time rows for the
            // remaining-time section.
            if (BillsReceipt.MemConsumption != null)
            {
                BillsReceipt.MemRemainingModelList = new List<RechargeTimeItemModel>();
                List<GarviTro.mem_items_time_data> item_TimeRemainLists = MemberProfileManager.Instance.GetMemModelListItemsTimeData(BillsReceipt.MemConsumption.v_hy_no).Where(value => value.i_total_time != 0).ToList();
                foreach (var item in item_TimeRemainLists)
                {
                    RechargeTimeItemModel model = new RechargeTimeItemModel();
                    model.ItemName = item.v_good_name;
                    // Total time is cast to int for the row model.
                    model.ItemTotalTime = (int)item.i_total_time;
                    BillsReceipt.MemRemainingModelList.Add(model);
                }
            }

            // StartPrint passes this model on to AddBillReceiptDataToPageContent to fill the
            // template.
            return BillsReceipt;
        }

        #endregion


    }



}
