/*
 * Prints one slip per goods type code for an order, sized for a 58 mm or 80 mm roll. GoodTypePrint
 * drives the flow: GetBillReceiptModelList filters the order's items by settings and groups them
 * by type code into receipt models. For each group whose type has printing enabled in the order's
 * room area, GoodTypePrint calls BillPrint. BillPrint builds the document and queues PrintDocument
 * on the WPF dispatcher once per copy, and PrintDocument queues the actual print on the dispatcher
 * again. The site number, resolved once in the static constructor, keys every parameter lookup,
 * and a static field keeps the order number of the latest call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using VallaNia.Common;
using VallaNia.Models.Model;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace VallaNia.Modules.GoodTypePrintManager.GoodTypePrint
{
    /// <summary>
    /// 类型打印管理类
    /// </summary>
    public partial class GoodTypePrintManage
    {
        /// <summary>
        /// 单例对象
        /// </summary>
        private static GoodTypePrintManage _uniqueInstance;

        /// <summary>
        /// 单例对象
        /// </summary>
        public static GoodTypePrintManage Instance //建立单例  
        {
            get { return _uniqueInstance; }
        }
        private static string chPrintName = "";
        /// <summary>
        /// Set to the order number on each GetBillReceiptModelList call; being static, it is shared
        /// by all callers and holds only the most recent order.
        /// </summary>
        private static string chDdno = "";
        /// <summary>
        /// Site number of this client, resolved from the machine's MAC address in the static
        /// constructor; every parameter lookup below passes it, so settings are read per site.
        /// </summary>
        private  static string siteNo = "";
        /// <summary>
        /// Runs once before the type is first used, so the instance exists before Instance is read
        /// and siteNo is fixed for the life of the process; an exception in the site lookup
        /// surfaces as a TypeInitializationException on every later access to the type.
        /// </summary>
        static GoodTypePrintManage()
        {
            _uniqueInstance = new GoodTypePrintManage();
            chPrintName = string.Empty;
            siteNo =GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
        }

        /// <summary>
        /// Builds one receipt model per type code from the given items, then resolves the order's
        /// room area, because print settings are stored per area and goods type. A missing order,
        /// room and hand, or area ends the call with nothing printed and no error. isXFRZ is only
        /// passed through, where it skips the returned-item filter.
        /// </summary>
        public void GoodTypePrint(string ddno, List<bill_prestore_item> prestoreItemList, bool isXFRZ = false)
        {
            var billsReceiptModelList = GetBillReceiptModelList(ddno, prestoreItemList, isXFRZ);
            if (billsReceiptModelList == null || billsReceiptModelList.Count == 0)
                return;
            var billOrderData = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(ddno);
            if (billOrderData == null)
                return;
            // A missing room or hand key leaves that lookup null, so the other one is used.
            var roomInfo = billOrderData.i_room_pk.HasValue ? RoomInfoManager.Instance.GetRoomInfoModel(billOrderData.i_room_pk.Value) : null;
            var handsInfo = billOrderData.i_hand_pk.HasValue ? HandManager.Instance.GetHandModel(billOrderData.i_hand_pk.Value) : null;
            // The room and hand records are used only to find the area; with neither, no print
            // setting can be matched.
            if (roomInfo == null && handsInfo == null)
                return;
            base_room_area roomArea = null;
            if (roomInfo != null)
            {
                // A room takes precedence over a hand record when both exist; .Value assumes the
                // room row always carries an area key.
                roomArea = RoomInfoManager.Instance.GetRoomAreaModel(roomInfo.i_czqy_pk.Value);
                if (roomArea == null)
                    return;
            }
            else
            {
                roomArea = RoomInfoManager.Instance.GetRoomAreaModel(handsInfo.i_room_area_pk);
                if (roomArea == null)
                    return;
            }
            foreach (var model in billsReceiptModelList)
            {
                // goodTypeNo is the grouping key from GetBillReceiptModelList, that is, the items'
                // v_item_type_no; a code with no goods type is skipped without printing.
                var goodTypeModel =
                    GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModel(model.goodTypeNo);
                if (goodTypeModel == null)
                    continue;
                //判断当前出品类型是否需要打印
                var good_type_print =
                    GarviTro.BLL.GoodsManagement.GoodTypePrintManagement.Instance.GetGoodTypePrint(
                        roomArea.pk, goodTypeModel.pk);
                // No setting row for this area and goods type means the type is not printed in
                // this area.
                if (good_type_print == null)
                    continue;
                // Printing needs i_is_print exactly 1, a non-empty printer name and a copy count
                // above 0; each .Value here assumes the setting row has that field filled.
                if (good_type_print.i_is_print.Value == 1)
                {
                    //判断打印名称
                    int yn = 1;
                    string chnam = good_type_print.v_print_name;

                    if (yn == 1)
                    {
                        if (!string.IsNullOrEmpty(chnam))
                        {
                            int siz = good_type_print.i_print_num.Value;
                            if (siz > 0)
                            {
                                // i_print_type 1 selects the 80 mm layout and any other value the
                                // 58 mm one; for example, type 1 with i_print_num 2 sends two 80
                                // mm copies to the printer named in v_print_name.
                                EnumManager.EPrintType ptname = EnumManager.EPrintType.Report_58;
                                int regvalue = good_type_print.i_print_type.Value;
                                if (regvalue == 1)
                                {
                                    ptname = EnumManager.EPrintType.Report_80;
                                }
                                BillPrint(ddno, chnam, siz, ptname, model);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        /// <param name="curretnPrintName"></param>
        private delegate void PrintDocumentHandler(PrintDialog pdlg, DocumentPaginator paginator, string curretnPrintName = "");
        /// <summary>
        /// Looks up the printer queue by name and, if one is found, assigns it to the dialog before
        /// queuing the print; when no queue is found, the copy is dropped without logging. The
        /// printer name is also used as the print job description.
        /// </summary>
        private void PrintDocument(PrintDialog pdlg, DocumentPaginator paginator, string curretnPrintName)
        {
            PrintQueue printQueue = PublicInfoManager.GetPrintQueue(curretnPrintName);
            if (printQueue == null)
                return;
            pdlg.PrintQueue = printQueue;
            // The print runs in a further dispatcher callback after this handler returns; every
            // exception is caught there and only logged, so a failed copy does not stop the copies
            // queued after it.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    pdlg.PrintDocument(paginator, curretnPrintName);
                }
                catch (System.Reflection.TargetInvocationException ie)
                {
                    // All three handlers log the same message with this class as the log source;
                    // the specific catches are matched before the general one.
                    var tagType=typeof(GoodTypePrintManage);
                    QuaviNex.Log.LogHelper.WriteInfoLog(tagType, "GuzGoodsPrint->" + ie.Message);

                }
                catch (AccessViolationException ex)
                {
                    var tagType = typeof(GoodTypePrintManage);
                    QuaviNex.Log.LogHelper.WriteInfoLog(tagType, "GuzGoodsPrint->" + ex.Message);
                }
                catch (Exception e)
                {
                    var tagType = typeof(GoodTypePrintManage);
                    QuaviNex.Log.LogHelper.WriteInfoLog(tagType, "GuzGoodsPrint->" + e.Message);
                }
            }), new object[0]);
        }
        #region 加载小票并发送打印方法
        /// <summary>
        /// 账单打印方法
        /// </summary>
        /// <param name="ddno"></param>
        /// <param name="printName"></param>
        /// <param name="printNumb"></param>
        /// <param name="ptm"></param>
        /// <param name="model"></param>
        private void BillPrint(string ddno, string printName, int printNumb, EnumManager.EPrintType ptm, BillsReceiptModel model)
        {
            // A null model produces no output.
            if (model == null)
                return;
            // One document, viewer and dialog are built per goods type group, and every copy of
            // that group shares them.
            FixedDocument doc = new FixedDocument();
            DocumentViewer documentViewer = new DocumentViewer();
            // 创建打印对话框对象
            PrintDialog printDialog = new PrintDialog();
            bool isPaper58 = ptm == EnumManager.EPrintType.Report_58;
            if (isPaper58)
            {
                // Sizes are in WPF device-independent units of 1/96 inch: 58 / 25.4 × 96 ≈ 219.21
                // and 80 / 25.4 × 96 ≈ 302.36. The 5000-unit height is about 1.32 m. The
                // paginator, the viewer and the print ticket are given the same size so layout and
                // printer media agree.
                doc.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);//58mm
                documentViewer.Width = 219.21259842519686;
                documentViewer.Height = 5000;
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                doc.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);//80mm
                documentViewer.Width = 302.3622047244095;
                documentViewer.Height = 5000;
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }
            // The pages are built after the page size is set, using the same paper type and this
            // group's receipt model.
            CreateFixedDocument(ref doc, ptm, model, 0);
            // The paginator passed to every copy is taken from the viewer's document, which is the
            // one just built.
            documentViewer.Document = doc;
            // Each copy is a separate dispatcher callback at Normal priority with the same dialog,
            // paginator and printer name; a count of 0 or less queues nothing, which the caller
            // already rules out.
            for (int tsa = 0; tsa < printNumb; tsa++)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new PrintDocumentHandler(PrintDocument), printDialog, documentViewer.Document.DocumentPaginator, printName);
            }
        }

        /// <summary>
        /// 构建类型打印内容
        /// </summary>
        private List<BillsReceiptModel> GetBillReceiptModelList(string ddno, List<bill_prestore_item> prestoreItemList,
            bool isXFRZ = false)
        {
            // Turns the order's items into one BillsReceiptModel per type code. It may drop
            // returned items, may keep only codes listed in setting 17000/17010, keeps only goods
            // (i_item_classify 1), and groups them by v_item_type_no. It then fills each group's
            // items, totals, shop data and order data. It returns null when the order is unknown
            // or no item is left after filtering.
            List<bill_prestore_item> itemList = null;
            chDdno = ddno;
            var billOrderData = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(ddno);
            itemList = prestoreItemList;
            // The order must exist even though only the items are filtered; it is attached to
            // every model built below.
            if (billOrderData ==null)
                return null;
            // For isXFRZ calls, the returned-item filter is skipped, so items with any i_op_status
            // go on.
            if (!isXFRZ)
            {
                // A missing or unparsable PrintBackGoods value leaves 0, which drops items; only a
                // non-zero number keeps them. Example: "1" keeps every i_op_status, while "abc"
                // keeps only items with i_op_status 0.
                int printBackGoods = 0;
                string printBackGoodsValue = VallaNia.Common.PublicInfoManager.GetParamSettingValue("PrintBackGoods", siteNo);//获取参数"PrintBackGoods"的值
                if (printBackGoodsValue != null)
                {
                    int.TryParse(printBackGoodsValue, out printBackGoods);
                }
                if (printBackGoods == 0) //表示不打印退菜
                {
                    itemList = itemList.Where(o => o.i_op_status == 0).ToList();
                }
            }
            if (itemList == null || itemList.Count == 0)
                return null;

            #region//17000 开启时按17010中的类型编码筛选项目
            // Code filtering applies only when setting 17000 is on and 17010 is non-empty;
            // otherwise every item passes this step.
            bool items_All1 = VallaNia.Common.PublicInfoManager.GetParamSettingDefault("17000", siteNo);
            string items_code_Code = VallaNia.Common.PublicInfoManager.GetParamSettingValue("17010", siteNo);//获取参数"17010"的值
            if (!string.IsNullOrEmpty(items_code_Code) && items_All1)
            {
                // Codes are compared exactly, without trimming; "01, 02" yields the codes "01" and
                // " 02", with a leading space.
                string[] items_code_Codes = items_code_Code.Split(new char[] { ',' });
                var items = new List<bill_prestore_item>();
                for (int i = 0; i < items_code_Codes.Length; i++)
                {
                    foreach (var ite in itemList)
                    {
                        // Code "58" is special: it matches items of list type "1" or "4" whatever
                        // their type code, while any other code must equal v_item_type_no. Results
                        // follow code order, and an item matched by several codes, or by a
                        // repeated code, is added once per match.
                        if (items_code_Codes[i] == "58" && (ite.i_item_list_type == "1" || ite.i_item_list_type == "4"))
                        {
                            items.Add(ite);
                        }
                        else
                        {
                            if (ite.v_item_type_no == items_code_Codes[i])
                            {
                                items.Add(ite);
                            }
                        }
                    }
                }
                itemList = items;
            }

            #endregion

            // Only classify 1 items reach grouping, so items of other classifies are dropped here
            // even when their list type is "4".
            itemList = itemList.Where(o => o.i_item_classify == 1).ToList();
            if (itemList == null || itemList.Count == 0)
                return null;
            var dictGood = new Dictionary<string, List<bill_prestore_item>>();//<类型编码,项目>
            foreach (var item in itemList)
            {
                // Items without a type code are left out of every group.
                if (string.IsNullOrEmpty(item.v_item_type_no))
                {
                    continue;
                }
                if (!dictGood.ContainsKey(item.v_item_type_no))
                {
                    var list = new List<bill_prestore_item>();
                    list.Add(item);
                    dictGood.Add(item.v_item_type_no, list);
                }
                else
                {
                    var list = dictGood[item.v_item_type_no];
                    list.Add(item);
                    dictGood[item.v_item_type_no] = list;
                }

            }


            // Read once per call; only the exact value "1" adds salesman text to each item.
            var day = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetJccsValueByKey("changeDateTimeBeginTime", siteNo);
            var billsReceiptModelList = new List<BillsReceiptModel>();
            foreach (var bill in dictGood)
            {
                if (bill.Value == null || bill.Value.Count <= 0) continue;
                var billReceiptModel = new BillsReceiptModel();
                var listGoods = new List<BillsReceiptItemModel>();
                var listService = new List<BillsReceiptItemModel>();
                var listPackage = new List<BillsReceiptItemModel>();
                foreach (var val in bill.Value)
                {
                    var item = new BillsReceiptItemModel();
                    // Tags are prefixed to v_item_name on the item objects themselves, so the
                    // caller's items keep the tags afterwards. Only the 【套】 tag is guarded by
                    // Contains, so a second pass over the same items adds 【赠】 or 【退】 again.
                    // i_status 2 gets 【赠】, 1 gets 【退】, and list type "4" gets 【套】.
                    if (val.i_status.GetValueOrDefault() == 2)
                    {
                        val.v_item_name = "【赠】" + val.v_item_name;
                    }
                    if (val.i_status.GetValueOrDefault() == 1)
                    {
                        val.v_item_name = "【退】" + val.v_item_name;
                    }
                    if (val.i_item_list_type == "4" && !val.v_item_name.Contains("【套】"))
                    {
                        val.v_item_name = "【套】" + val.v_item_name;
                    }
                    item.PrestoreItem = val;
                    //是否为多人套餐,会员号
                    item.GuestNames = "";
                    item.EmpServiceStatusList = new List<EmpServiceStatus>();
                    EmpServiceStatus empServiceStatus = null;
                    //多人套餐是否打印
                    if (val.v_no_specify_guest_no != null && val.v_no_specify_guest_name != null)
                    {
                        // Numbers and names are split in parallel and paired by position, so the
                        // name list needs at least as many entries as the number list or the
                        // indexing throws. Empty numbers are skipped: numbers "E1,,E3" with names
                        // "A,B,C" give E1/A and E3/C.
                        var empSNoGuestNoArr = val.v_no_specify_guest_no.Split(',');
                        var empSGuestNameArr = val.v_no_specify_guest_name.Split(',');
                        for (int i = 0; i < empSNoGuestNoArr.Length; i++)
                        {
                            if (string.IsNullOrEmpty(empSNoGuestNoArr[i]))
                            {
                                continue;
                            }
                            empServiceStatus = new EmpServiceStatus();
                            empServiceStatus.EmpNo = empSNoGuestNoArr[i];
                            empServiceStatus.EmpName = empSGuestNameArr[i];
                            empServiceStatus.EmpStatus = "";
                            item.EmpServiceStatusList.Add(empServiceStatus);
                        }
                    }
                    // The other four staff kinds are paired the same way, each with its own
                    // EmpStatus label; the unspecified list above gets an empty label.
                    if (val.v_specify_guest_no != null && val.v_specify_guest_name != null)
                    {
                        var spGuestNoArr = val.v_specify_guest_no.Split(',');
                        var spGuestNameArr = val.v_specify_guest_name.Split(',');
                        for (int i = 0; i < spGuestNoArr.Length; i++)
                        {
                            if (string.IsNullOrEmpty(spGuestNoArr[i]))
                            {
                                continue;
                            }
                            empServiceStatus = new EmpServiceStatus();
                            empServiceStatus.EmpNo = spGuestNoArr[i];
                            empServiceStatus.EmpName = spGuestNameArr[i];
                            empServiceStatus.EmpStatus = "点钟";
                            item.EmpServiceStatusList.Add(empServiceStatus);
                        }
                    }
                    //加班
                    if (val.v_overtime_no != null
                        && val.v_overtime_name != null)
                    {
                        var spOvertimeNoArr = val.v_overtime_no.Split(',');
                        var spOvertimeNameArr = val.v_overtime_name.Split(',');
                        for (int i = 0; i < spOvertimeNoArr.Length; i++)
                        {
                            if (string.IsNullOrEmpty(spOvertimeNoArr[i]))
                            {
                                continue;
                            }
                            empServiceStatus = new EmpServiceStatus();
                            empServiceStatus.EmpNo = spOvertimeNoArr[i];
                            empServiceStatus.EmpName = spOvertimeNameArr[i];
                            empServiceStatus.EmpStatus = "加班";
                            item.EmpServiceStatusList.Add(empServiceStatus);
                        }
                    }
                    //助教
                    if (val.v_call_clock_no != null && val.v_call_clock_name != null)
                    {
                        var v_call_clock_noArr = val.v_call_clock_no.Split(',');
                        var v_call_clock_nameArr = val.v_call_clock_name.Split(',');
                        for (int i = 0; i < v_call_clock_noArr.Length; i++)
                        {
                            if (string.IsNullOrEmpty(v_call_clock_noArr[i]))
                            {
                                continue;
                            }
                            empServiceStatus = new EmpServiceStatus();
                            empServiceStatus.EmpNo = v_call_clock_noArr[i];
                            empServiceStatus.EmpName = v_call_clock_nameArr[i];
                            empServiceStatus.EmpStatus = "指派";
                            item.EmpServiceStatusList.Add(empServiceStatus);
                        }
                    }
                    //技师
                    if (val.v_select_clock_no != null && val.v_select_clock_name != null)
                    {
                        var v_select_clock_noArr = val.v_select_clock_no.Split(',');
                        var v_select_clock_nameArr = val.v_select_clock_name.Split(',');
                        for (int i = 0; i < v_select_clock_noArr.Length; i++)
                        {
                            if (string.IsNullOrEmpty(v_select_clock_noArr[i]))
                            {
                                continue;
                            }
                            empServiceStatus = new EmpServiceStatus();
                            empServiceStatus.EmpNo = v_select_clock_noArr[i];
                            empServiceStatus.EmpName = v_select_clock_nameArr[i];
                            empServiceStatus.EmpStatus = "选钟";
                            item.EmpServiceStatusList.Add(empServiceStatus);
                        }
                    }
                    //增钟
                    if (val.v_addbell_clock_no != null && val.v_addbell_clock_name != null)
                    {
                        var v_addbell_clock_noArr = val.v_addbell_clock_no.Split(',');
                        var v_addbell_clock_nameArr = val.v_addbell_clock_name.Split(',');
                        for (int i = 0; i < v_addbell_clock_noArr.Length; i++)
                        {
                            if (string.IsNullOrEmpty(v_addbell_clock_noArr[i]))
                            {
                                continue;
                            }
                            empServiceStatus = new EmpServiceStatus();
                            empServiceStatus.EmpNo = v_addbell_clock_noArr[i];
                            empServiceStatus.EmpName = v_addbell_clock_nameArr[i];
                            empServiceStatus.EmpStatus = "增钟";
                            item.EmpServiceStatusList.Add(empServiceStatus);
                        }
                    }
                    // GuestNames joins the raw name strings. Unspecified names get a trailing
                    // comma, and the others get their status word appended with no separator.
                    // Example: unspecified "A,B" and overtime "C" give "A,B,C加班". Specified-guest
                    // names are not included. A non-null but empty unspecified name still adds
                    // ",", so "无" appears only when nothing was appended.
                    if (val.v_no_specify_guest_name != null)
                    {
                        item.GuestNames = item.GuestNames + val.v_no_specify_guest_name + ",";
                    }
                    if (val.v_overtime_name != null && val.v_overtime_name.Length > 0)
                    {
                        item.GuestNames = item.GuestNames + val.v_overtime_name + "加班";
                    }
                    if (val.v_call_clock_name != null && val.v_call_clock_name.Length > 0)
                    {
                        item.GuestNames = item.GuestNames + val.v_call_clock_name + "指派";
                    }
                    if (val.v_select_clock_name != null && val.v_select_clock_name.Length > 0)
                    {
                        item.GuestNames = item.GuestNames + val.v_select_clock_name + "选钟";
                    }
                    if (val.v_addbell_clock_name != null && val.v_addbell_clock_name.Length > 0)
                    {
                        item.GuestNames = item.GuestNames + val.v_addbell_clock_name + "增钟";
                    }
                    if (String.IsNullOrEmpty(item.GuestNames))
                    {
                        item.GuestNames = "无";
                    }
                    //销售员信息
                    item.EmpServerSalesmanInfo = "";
                    // With the setting on, a name and number give "销售员:name(no)", a name alone
                    // gives "销售员:name", and a number alone gives "销售员:no"; with neither, the text
                    // stays empty.
                    if (day=="1")
                    {
                        if (!string.IsNullOrEmpty(val.v_salesman_name))
                        {
                            item.EmpServerSalesmanInfo = "销售员:" + val.v_salesman_name;
                            if (!string.IsNullOrEmpty(val.v_salesman_no))
                            {
                                item.EmpServerSalesmanInfo = item.EmpServerSalesmanInfo + "(" + val.v_salesman_no + ")";
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(val.v_salesman_no))
                            {
                                item.EmpServerSalesmanInfo = "销售员:" + val.v_salesman_no;
                            }
                        }
                    }
                    // List type "4" always goes to packages whatever its classify; otherwise
                    // classify 0 is a service and 1 a good. An item matching none of these lands
                    // in no list and adds to no total.
                    if (val.i_item_classify == 0 && val.i_item_list_type != "4")
                    {
                        listService.Add(item);
                    }
                    else if (val.i_item_classify == 1 && val.i_item_list_type != "4")
                    {
                        listGoods.Add(item);
                    }
                    else if (val.i_item_classify == 2 || val.i_item_list_type == "4")
                    {
                        listPackage.Add(item);
                    }
                }

                billReceiptModel.BillGoodsOrderItems = listGoods; //菜品
                billReceiptModel.BillServerOrderItems = listService; //项目
                billReceiptModel.BillPackageOrderItems = listPackage;//套餐

                // 菜品 服务
                var sumModelCP = new { Money = 0M };
                // Totals leave out returned items (i_status 1) and need f_total_money set on the
                // others; each step replaces the anonymous object with the running sum. Example:
                // goods at 10 and 20 plus a returned 5 give GoodsMoney 30.
                listGoods.Where(o => o.PrestoreItem.i_status != 1).ToList()
                    .ForEach(item => sumModelCP = new
                    {
                        Money = sumModelCP.Money + item.PrestoreItem.f_total_money.Value,
                    });
                billReceiptModel.GoodsMoney = sumModelCP.Money;

                // 服务项目
                var sumModelProject = new { Money = 0M };
                listService.Where(o => o.PrestoreItem.i_status != 1).ToList()
                    .ForEach(service => sumModelProject = new
                    {
                        Money = sumModelProject.Money + service.PrestoreItem.f_total_money.Value,
                    });
                billReceiptModel.ServerMoney = sumModelProject.Money;

                // 菜品
                var sunNumFoodModel = new { Number = 0M };
                // Quantities use the same exclusion and need f_amount set; amounts 2 and 1 plus a
                // returned 3 give GoodsNumber 3.
                listGoods.Where(o => o.PrestoreItem.i_status != 1).ToList()
                    .ForEach(item => sunNumFoodModel = new
                    {
                        Number = sunNumFoodModel.Number + item.PrestoreItem.f_amount.Value,
                    });
                billReceiptModel.GoodsNumber = sunNumFoodModel.Number;

                // 服务项目
                var sunNumModelProject = new { Number = 0M };
                listService.Where(o => o.PrestoreItem.i_status != 1).ToList()
                    .ForEach(service => sunNumModelProject = new
                    {
                        Number = sunNumModelProject.Number + service.PrestoreItem.f_amount.Value,
                    });
                billReceiptModel.ServerNumber = sunNumModelProject.Number;
                //门店信息
                var complanyInfoResult = GarviTro.BLL.SystemManagement.CompanyManager.Instance.getGsxxLBList();
                if (complanyInfoResult != null)
                {
                    var complanyInfo = complanyInfoResult.FirstOrDefault();
                    billReceiptModel.ComplanyInfo = complanyInfo;
                }
                var homemodel = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.GetShopInfoModel();
                if (homemodel != null)
                {
                    if (billReceiptModel.ComplanyInfo == null)
                        billReceiptModel.ComplanyInfo = new sys_comp_info();
                    billReceiptModel.ComplanyInfo.v_company = homemodel.v_shop_name;
                    billReceiptModel.ComplanyInfo.v_company_tel = homemodel.v_shop_telphone;
                    billReceiptModel.ComplanyInfo.v_company_address = homemodel.v_shop_address;
                }
                //账单
                billReceiptModel.BillOrder = billOrderData;
                //订单微信二维码
                if (PublicInfoManager.CurrentBillsORCodeImage == null)
                {
                    //微信二维码
                    string orcodeImg = GarviTro.BLL.FrontSettingManagement.FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey("WeChatOutCodeImg", siteNo);
                    // The QR image is loaded from the WeChatOutCodeImg parameter only while the
                    // shared cached image is null; once set, it is reused for all later groups and
                    // orders, and an empty parameter leaves it null so the check runs again next
                    // time.
                    if (!string.IsNullOrEmpty(orcodeImg))
                    {
                        PublicInfoManager.CurrentBillsORCodeImage = ImageSourceHelper.BitmapToBitmapImage(orcodeImg);
                    }
                }
                //账单挂账信息
                billReceiptModel.ProtocolModel = GarviTro.BLL.BusinessManager.ProtocolAccountManager.Instance.GetGuaZhangBill(ddno);
                // Runs only when MemConsumption is set on the model; it lists the member's
                // stored-time items whose total time is not 0, with name and total time.
                if (billReceiptModel.MemConsumption != null)
                {
                    //会员剩余储值数据
                    billReceiptModel.MemRemainingModelList = new List<RechargeTimeItemModel>();
                    var memItems = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemModelListItemsTimeData(billReceiptModel.MemConsumption.v_hy_no).Where(o => o.i_total_time != 0).ToList();
                    foreach (var itemT in memItems)
                    {
                        var rechargeTimeItem = new RechargeTimeItemModel();
                        rechargeTimeItem.ItemName = itemT.v_good_name;
                        rechargeTimeItem.ItemTotalTime = itemT.i_total_time.Value;
                        billReceiptModel.MemRemainingModelList.Add(rechargeTimeItem);
                    }
                }
                // The group key becomes goodTypeNo, which GoodTypePrint uses to find the goods
                // type and its print setting for the area.
                billReceiptModel.goodTypeNo = bill.Key;
                billsReceiptModelList.Add(billReceiptModel);
            }

            return billsReceiptModelList;
        }
        #endregion
    }
}
