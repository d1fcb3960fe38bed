/*
 * Turns the returned items of an order into one return slip per item type and sends each slip to
 * the printer set up for that type and the order's area. GoodTypeReturnPrint first calls
 * BillModelByReturnBackModel, which filters the prestore items, groups them by item type number
 * and builds one BillsReceiptModel per group with totals, staff names and shop details. It then
 * finds the area from the order's room or, when there is no room, its hand record, and looks up
 * each type's print setting for that area. BackItemPrintPreview lays out one page sized for the 58
 * or 80 receipt type and queues the copies on the UI dispatcher, where PrintDocumentByName sends
 * them to the named print queue. The site number read once in the static constructor is the key
 * for every parameter lookup.
 */
using System.Linq;
using System.Collections.Generic;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.Common;
using VallaNia.Common;
using VallaNia.Models.Model;
using QuaviNex.Common;
using QuaviNex.Log;
using System;

namespace VallaNia.Modules.BackItemPrintManager.GoodTypeReturnPrint
{
    /// <summary>
    /// 退菜出单管理器
    /// </summary>
    public partial class GoodTypeReturnPrintManager
    {
        /// <summary>
        /// 退菜出单管理器单例
        /// </summary>
        private static GoodTypeReturnPrintManager _GoodTypeReturnPrintManager = null;
        /// <summary>
        /// Site number found from this machine's MAC address; each parameter setting lookup in this
        /// class passes it as the key.
        /// </summary>
        private static string _JccsMacToVlaue = "";//上级 macTo
        private static string _FilePath = "";
        /// <summary>
        /// Overwritten with the order number each time the receipt models are built.
        /// </summary>
        private static string _BillNumber = "";//订单号

        /// <summary>
        /// 打印委托
        /// </summary>
        private delegate void PrintDocumentHandler(PrintDialog pdlg, DocumentPaginator paginator, string curretnPrintName = "");

        /// <summary>
        /// Returns the single instance made by the static constructor, so it is set before any
        /// caller can read it.
        /// </summary>
        public static GoodTypeReturnPrintManager Instance
        {
            get
            {
                return _GoodTypeReturnPrintManager;
            }
        }

        /// <summary>
        /// 静态构造方法
        /// </summary>
        static GoodTypeReturnPrintManager()
        {
            // A static constructor runs once per application domain, before the type is first
            // used, so the instance and the site number are set up a single time and are not
            // refreshed later.
            _GoodTypeReturnPrintManager = new GoodTypeReturnPrintManager();
            _JccsMacToVlaue = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            _FilePath = "";
            _BillNumber = "";
        }
        /// <summary>
        /// 退菜出单
        /// </summary>
        /// <param name="ddno">订单编号</param>
        /// <param name="prestoreList">预结单对象</param>
        public void GoodTypeReturnPrint(string ddno, List<bill_prestore_item> prestoreList)
        {
            //1、根据预结单记录生成小票记录对应的实体model
            List<BillsReceiptModel> currentCodeScanModel = BillModelByReturnBackModel(ddno, prestoreList);

            #region 退菜的退菜出单类型
            // Nothing is printed when no group is left, which includes a missing order or an empty
            // prestore list, because the builder returns null then.
            if (currentCodeScanModel == null || currentCodeScanModel.Count == 0) return;

            // The order is read again here to find its room or hand; a missing order ends the call
            // without printing.
            bill_order_data pOrderModle = BillsManager.Instance.GetBillOrderDataModel(ddno);
            if (pOrderModle == null)
            {
                return;
            }
            // A missing room or hand key leaves that record null for the checks below.
            base_room_Info roomModle = pOrderModle.i_room_pk.HasValue ? RoomInfoManager.Instance.GetRoomInfoModel(pOrderModle.i_room_pk.Value) : null;
            base_hand_info handModle = pOrderModle.i_hand_pk.HasValue ? HandManager.Instance.GetHandModel(pOrderModle.i_hand_pk.Value) : null;
            // At least one of room or hand must exist to find a print area; with neither, the call
            // returns without printing.
            if (roomModle == null && handModle == null)
            {
                return;
            }
            base_room_area roomAreaModle = null;
            // A room wins over a hand: the room's i_czqy_pk is used when the order has a room, and
            // the hand's i_room_area_pk only when it has none. With no area record no print
            // setting can match, so the call returns.
            if (roomModle != null)
            {
                roomAreaModle = RoomInfoManager.Instance.GetRoomAreaModel(roomModle.i_czqy_pk.Value);
                if (roomAreaModle == null)
                {
                    return;
                }
            }
            else
            {
                roomAreaModle = RoomInfoManager.Instance.GetRoomAreaModel(handModle.i_room_area_pk);
                if (roomAreaModle == null)
                {
                    return;
                }
            }

            // Each model carries one item type number in goodTypeNo, so each type is matched to
            // its own print setting and printer.
            foreach (BillsReceiptModel item in currentCodeScanModel)
            {
                base_goods_type goodTypeModel = GoodsManagement.Instance.GetGoodsTypeModel(item.goodTypeNo);
                // A type with no record, or with no print setting for this area, is skipped while
                // the remaining types still print.
                if (goodTypeModel == null) continue;

                //2、根据根据打印区域标识 和 类别标识获取出单
                base_good_type_print goodTypePrint = GoodTypePrintManagement.Instance.GetGoodTypePrint(roomAreaModle.pk, goodTypeModel.pk);
                if (goodTypePrint == null) continue;

                #region 
                //是否允许打印
                int isPrint = goodTypePrint.i_is_print.Value;
                // Printing needs i_is_print equal to 1, a non-empty printer name in v_print_name
                // and a copy count above zero. isPreview is fixed at 1, so that part of the check
                // always passes.
                if (isPrint == 1)
                {
                    //是否触发出单打印小样
                    int isPreview = 1;
                    //出单样式标识名称 (eg：印尼样式-标识为A)
                    string printName = goodTypePrint.v_print_name;
                    if (isPreview == 1 && string.IsNullOrEmpty(printName) == false)
                    {
                        //出单数量
                        int printNum = goodTypePrint.i_print_num.Value;
                        if (printNum > 0)
                        {
                            //打印出单程序打印机类别
                            EnumManager.EPrintType selectEPrintType = EnumManager.EPrintType.Report_58;
                            //出单打印类别 1：80方式 0：58方式
                            int printType = goodTypePrint.i_print_type.Value;
                            // Any value other than 1, including 0, keeps the 58 layout; for
                            // example, i_print_type 1 selects Report_80.
                            if (printType == 1)
                            {
                                //出单打印类别 1：80方式
                                selectEPrintType = EnumManager.EPrintType.Report_80;
                            }

                            //3、出单打印（预览）
                            BackItemPrintPreview(ddno, printName, printNum, selectEPrintType, item);
                        }
                    }
                }
                #endregion
            }
            #endregion
        }
        /// <summary>
        /// 根据预结单项明细生成小票记录的实体信息
        /// </summary>
        /// <param name="ddno">订单号</param>
        /// <param name="prestoreList"></param>
        /// <returns></returns>
        private List<BillsReceiptModel> BillModelByReturnBackModel(string ddno, List<bill_prestore_item> prestoreList)
        {
            List<bill_prestore_item> prestoreBillItemList = null;
            // The order number goes into the shared static field; the models themselves are built
            // fresh on each call.
            _BillNumber = ddno;
            #region 查询订单实体
            bill_order_data orderModel = BillsManager.Instance.GetBillOrderDataModel(ddno);
            prestoreBillItemList = prestoreList;
            // The order is checked before the list, so a missing order returns null first; either
            // null return makes the caller print nothing.
            if (orderModel == null)
            {
                return null;
            }
            #endregion

            #region 参数设置：服务明细记录中 营业员 是否显示点钟和计时状态
            int jsdStatus = 0;
            string salesmanDiantEmpStatusValue = PublicInfoManager.GetParamSettingValue(CodeNumberString._14, _JccsMacToVlaue);//参数设置：服务明细记录中 营业员 是否显示点钟和计时状态
            if (salesmanDiantEmpStatusValue != null)
            {
                int.TryParse(salesmanDiantEmpStatusValue, out jsdStatus);
            }
            #endregion

            #region 预结单列表记录
            if (prestoreBillItemList == null || prestoreBillItemList.Count == 0)
            {
                return null;
            }
            #endregion

            #region 查询预结单的药房打样是否显示所有消费记录数据
            // When this flag is on, the type filter below is skipped and every item goes on to the
            // class step.
            bool dayYaoFangShowAllItem = PublicInfoManager.GetParamSettingDefault(CodeNumberString._212, _JccsMacToVlaue);//查询预结单的药房打样是否显示所有消费记录数据
            #endregion

            #region 显示参数勾选的消费项列表打印数据
            string dayYaoFangShowItemTypeNos = PublicInfoManager.GetParamSettingValue(CodeNumberString._730, _JccsMacToVlaue);//显示参数勾选的消费项列表打印数据
            // The filter by selected type numbers applies only when the type list is non-empty and
            // the show-all flag is off; otherwise every prestore item goes on.
            if (!string.IsNullOrEmpty(dayYaoFangShowItemTypeNos) && !dayYaoFangShowAllItem)
            {
                // Entries are compared as exact strings after splitting on commas, so spaces
                // around an entry stop it from matching. Example: list A,B keeps items typed A or
                // B. For the entry equal to CodeNumberString._705, items whose list type is KJZF_0
                // or DAYITEM are kept whatever their type number. The outer loop runs once per
                // entry, so an item matched by two entries is added twice, and the result follows
                // entry order, not the original item order.
                string[] dayYaoFangShowItemTypeNoArr = dayYaoFangShowItemTypeNos.Split(',');//以，做为分隔符对数组进行切割
                //查询满足勾选条件的小票记录
                List<bill_prestore_item> lijtaasd = new List<bill_prestore_item>();
                for (int i = 0; i < dayYaoFangShowItemTypeNoArr.Length; i++)
                {
                    foreach (bill_prestore_item curentPOItem in prestoreBillItemList)
                    {
                        if (dayYaoFangShowItemTypeNoArr[i] == CodeNumberString._705 && (IdentificationType.OTHERRECORDS_ITEM_KJZF_0 == curentPOItem.i_item_list_type || IdentificationType.OTHERRECORDS_ITEM_DAYITEM == curentPOItem.i_item_list_type))
                        {
                            lijtaasd.Add(curentPOItem);
                            continue;
                        }
                        if (curentPOItem.v_item_type_no == dayYaoFangShowItemTypeNoArr[i])
                        {
                            lijtaasd.Add(curentPOItem);
                            continue;
                        }
                    }
                }
                // The filtered list replaces the original; when nothing matched it is empty, and
                // the method returns null after the next step.
                prestoreBillItemList = lijtaasd;
            }
            #endregion

            #region 取出验证状态
            // Only items with i_item_classify equal to 1 go on, so every item from here on is of
            // that class.
            prestoreBillItemList = prestoreBillItemList.Where(o => (((o.i_item_classify) == (1)))).ToList();
            #endregion

            #region 处理idic类型的数据
            if (prestoreBillItemList == null || prestoreBillItemList.Count == 0)
            {
                return null;
            }

            // Groups items by v_item_type_no and drops items whose type number is null or empty.
            // Example: types A, B, A give two groups, A with two items and B with one; each group
            // becomes one receipt.
            Dictionary<string, List<bill_prestore_item>> prestoreItemsDict = new Dictionary<string, List<bill_prestore_item>>();
            foreach (bill_prestore_item itemEntity in prestoreBillItemList)
            {
                if (string.IsNullOrEmpty(itemEntity.v_item_type_no))
                {
                    continue;
                }
                if (prestoreItemsDict.ContainsKey(itemEntity.v_item_type_no) == false)
                {
                    List<bill_prestore_item> items = new List<bill_prestore_item>();
                    items.Add(itemEntity);
                    prestoreItemsDict.Add(itemEntity.v_item_type_no, items);
                    continue;
                }
                List<bill_prestore_item> curentItemsList = prestoreItemsDict[itemEntity.v_item_type_no] as List<bill_prestore_item>;
                curentItemsList.Add(itemEntity);
                prestoreItemsDict[itemEntity.v_item_type_no] = curentItemsList;
            }
            #endregion

            #region 转换成综合bill_prestore_item项目列表 并初始化BillsReceiptModel对象，生成小票打印的综合数据项
            // Read once per build: when it equals CodeNumberString._1, salesman details are
            // written into each item line below.
            string salesmanValue = AttendanceShiftManager.Instance.GetJccsValueByKey(CodeNumberString._460, _JccsMacToVlaue);
            //查询是否记录点菜员的开关
            List<BillsReceiptModel> slipCodeModelList = new List<BillsReceiptModel>();
            // Dictionary order decides the order of the receipts; no sort is applied. A group
            // still yields a model when none of its items has status 1, with empty lists and zero
            // totals.
            foreach (KeyValuePair<string, List<bill_prestore_item>> item in prestoreItemsDict)
            {
                if (item.Value != null && item.Value.Count > 0)
                {
                    #region  根据小票的列表项 生成小票记录对应的实体model
                    BillsReceiptModel slipCodeModel = new BillsReceiptModel();

                    List<BillsReceiptItemModel> goodsOrderItems = new List<BillsReceiptItemModel>();
                    List<BillsReceiptItemModel> serverOrderItems = new List<BillsReceiptItemModel>();
                    List<BillsReceiptItemModel> packageOrderItems = new List<BillsReceiptItemModel>();

                    var goodsTotalMoney = new { totalMoney = 0m, };
                    var serverTotalMoney = new { totalMoney = 0m, };
                    var goodsTotalAmount = new { totalAmount = 0m, };
                    var serverTotalAmount = new { totalAmount = 0m, };

                    // Ends as the order time of the last kept item in the group, or stays the
                    // current time when the group keeps none.
                    DateTime itemTime = DateTime.Now;
                    //遍历出所有的BillsReceiptModel对象赋值，并且生成记录
                    #region 遍历预结单项，生成综合各类型记录

                    foreach (var singleItem in item.Value)
                    {
                        // Only items with i_status 1 are kept, and their names get the [-] prefix;
                        // all others are skipped. The prefix is written on the caller's own items,
                        // and the Contains check stops a later build from adding it a second time.
                        if (singleItem.i_status == 1 && !singleItem.v_item_name.Contains("[-]"))
                        {
                            singleItem.v_item_name = "[-]" + singleItem.v_item_name;//消费项目如果是退菜的则加入[-]来明显的区分
                        }
                        else if (singleItem.i_status != 1)
                        {
                            continue;
                        }

                        BillsReceiptItemModel slipCodeItemModel = new BillsReceiptItemModel();
                        slipCodeItemModel.PrestoreItem = singleItem;
                        slipCodeItemModel.GuestNames = "";

                        slipCodeItemModel.EmpServiceStatusList = new List<EmpServiceStatus>();
                        EmpServiceStatus empStatus = null;

                        itemTime = singleItem.t_place_order_time.Value;
                        #region 是否显示点钟和计时的状态

                        // Number and name lists are split on commas and paired by position, so the
                        // name list needs at least as many entries as the number list. Empty
                        // numbers are skipped: numbers 3,,5 with names a,,b give two entries. The
                        // same steps repeat below for five more staff fields, each tagged with its
                        // own ServeState.
                        if (singleItem.v_no_specify_guest_no != null && singleItem.v_no_specify_guest_name != null)
                        {
                            string[] noSpecifyNos = singleItem.v_no_specify_guest_no.Split(',');
                            string[] noSpecifyNames = singleItem.v_no_specify_guest_name.Split(',');
                            for (int i = 0; i < noSpecifyNos.Length; i++)
                            {
                                if (string.IsNullOrEmpty(noSpecifyNos[i]))
                                {
                                    continue;
                                }
                                empStatus = new EmpServiceStatus();
                                empStatus.EmpNo = noSpecifyNos[i];
                                empStatus.EmpName = noSpecifyNames[i];
                                empStatus.EmpStatus = ServeState._IsNoSpecify;
                                slipCodeItemModel.EmpServiceStatusList.Add(empStatus);
                            }
                        }

                        if (singleItem.v_specify_guest_no != null && singleItem.v_specify_guest_name != null)
                        {
                            string[] specifyNos = singleItem.v_specify_guest_no.Split(',');
                            string[] specifyNames = singleItem.v_specify_guest_name.Split(',');
                            for (int i = 0; i < specifyNos.Length; i++)
                            {
                                if (string.IsNullOrEmpty(specifyNos[i]))
                                {
                                    continue;
                                }
                                empStatus = new EmpServiceStatus();
                                empStatus.EmpNo = specifyNos[i];
                                empStatus.EmpName = specifyNames[i];
                                empStatus.EmpStatus = ServeState._IsSpecify;
                                slipCodeItemModel.EmpServiceStatusList.Add(empStatus);
                            }
                        }

                        if (singleItem.v_overtime_no != null && singleItem.v_overtime_name != null)
                        {
                            string[] overTimeNos = singleItem.v_overtime_no.Split(',');
                            string[] overTimeNames = singleItem.v_overtime_name.Split(',');
                            for (int i = 0; i < overTimeNos.Length; i++)
                            {
                                if (string.IsNullOrEmpty(overTimeNos[i]))
                                {
                                    continue;
                                }
                                empStatus = new EmpServiceStatus();
                                empStatus.EmpNo = overTimeNos[i];
                                empStatus.EmpName = overTimeNames[i];
                                empStatus.EmpStatus = ServeState._OverTime;
                                slipCodeItemModel.EmpServiceStatusList.Add(empStatus);
                            }
                        }

                        if (singleItem.v_call_clock_no != null && singleItem.v_call_clock_name != null)
                        {
                            string[] callClockNos = singleItem.v_call_clock_no.Split(',');
                            string[] callClockNames = singleItem.v_call_clock_name.Split(',');
                            for (int i = 0; i < callClockNos.Length; i++)
                            {
                                if (string.IsNullOrEmpty(callClockNos[i]))
                                {
                                    continue;
                                }
                                empStatus = new EmpServiceStatus();
                                empStatus.EmpNo = callClockNos[i];
                                empStatus.EmpName = callClockNames[i];
                                empStatus.EmpStatus = ServeState._指定;
                                slipCodeItemModel.EmpServiceStatusList.Add(empStatus);
                            }
                        }

                        if (singleItem.v_select_clock_no != null && singleItem.v_select_clock_name != null)
                        {
                            string[] callClockNos = singleItem.v_select_clock_no.Split(',');
                            string[] callClockNames = singleItem.v_select_clock_name.Split(',');
                            for (int i = 0; i < callClockNos.Length; i++)
                            {
                                if (string.IsNullOrEmpty(callClockNos[i]))
                                {
                                    continue;
                                }
                                empStatus = new EmpServiceStatus();
                                empStatus.EmpNo = callClockNos[i];
                                empStatus.EmpName = callClockNames[i];
                                empStatus.EmpStatus = ServeState._FanDi;
                                slipCodeItemModel.EmpServiceStatusList.Add(empStatus);
                            }
                        }

                        if (singleItem.v_addbell_clock_no != null && singleItem.v_addbell_clock_name != null)
                        {
                            string[] callClockNos = singleItem.v_addbell_clock_no.Split(',');
                            string[] callClockNames = singleItem.v_addbell_clock_name.Split(',');
                            for (int i = 0; i < callClockNos.Length; i++)
                            {
                                if (string.IsNullOrEmpty(callClockNos[i]))
                                {
                                    continue;
                                }
                                empStatus = new EmpServiceStatus();
                                empStatus.EmpNo = callClockNos[i];
                                empStatus.EmpName = callClockNames[i];
                                empStatus.EmpStatus = ServeState._超钟;
                                slipCodeItemModel.EmpServiceStatusList.Add(empStatus);
                            }
                        }

                        // GuestNames joins the name fields in a fixed order, each followed by its
                        // own marker. Example: no-specify name a and specify name b give a/b^.
                        // This first check has no length test, so an empty no-specify name still
                        // adds /; the text becomes 无 only when every part is missing.
                        if (singleItem.v_no_specify_guest_name != null)
                        {
                            slipCodeItemModel.GuestNames = slipCodeItemModel.GuestNames + singleItem.v_no_specify_guest_name + "/";
                        }
                        if (singleItem.v_specify_guest_name != null && singleItem.v_specify_guest_name.Length > 0)
                        {
                            slipCodeItemModel.GuestNames = slipCodeItemModel.GuestNames + singleItem.v_specify_guest_name + "^";
                        }

                        if (singleItem.v_overtime_name != null && singleItem.v_overtime_name.Length > 0)
                        {
                            slipCodeItemModel.GuestNames = slipCodeItemModel.GuestNames + singleItem.v_overtime_name + "▲";
                        }

                        if (singleItem.v_call_clock_name != null && singleItem.v_call_clock_name.Length > 0)
                        {
                            slipCodeItemModel.GuestNames = slipCodeItemModel.GuestNames + singleItem.v_call_clock_name + "【";
                        }

                        if (singleItem.v_select_clock_name != null && singleItem.v_select_clock_name.Length > 0)
                        {
                            slipCodeItemModel.GuestNames = slipCodeItemModel.GuestNames + singleItem.v_select_clock_name + "【";
                        }

                        if (singleItem.v_addbell_clock_name != null && singleItem.v_addbell_clock_name.Length > 0)
                        {
                            slipCodeItemModel.GuestNames = slipCodeItemModel.GuestNames + singleItem.v_addbell_clock_name + "★";
                        }

                        if (string.IsNullOrEmpty(slipCodeItemModel.GuestNames))
                        {
                            slipCodeItemModel.GuestNames = "无";
                        }
                        #endregion

                        #region 营业员
                        slipCodeItemModel.EmpServerSalesmanInfo = "";
                        // Example: name X with number 07 gives [营业员]X(07); number 07 alone gives
                        // [营业员]07; with neither, the text stays empty.
                        if (salesmanValue == CodeNumberString._1)
                        {
                            if (string.IsNullOrEmpty(singleItem.v_salesman_name) == false)
                            {
                                slipCodeItemModel.EmpServerSalesmanInfo = "[营业员]" + singleItem.v_salesman_name;
                                if (string.IsNullOrEmpty(singleItem.v_salesman_no) == false)
                                {
                                    slipCodeItemModel.EmpServerSalesmanInfo = slipCodeItemModel.EmpServerSalesmanInfo + "(" + singleItem.v_salesman_no + ")";
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(singleItem.v_salesman_no) == false)
                                {
                                    slipCodeItemModel.EmpServerSalesmanInfo = "[营业员]" + singleItem.v_salesman_no;
                                }
                            }
                        }
                        #endregion

                        #region 显示使用组
                        // Every item here has class 1, so it goes to the goods list unless its
                        // list type is DAYITEM, which sends it to the package list. Package items
                        // are not part of the totals below.
                        if (singleItem.i_item_classify == 0 && singleItem.i_item_list_type != IdentificationType.OTHERRECORDS_ITEM_DAYITEM)
                        {
                            serverOrderItems.Add(slipCodeItemModel);
                        }
                        else if (singleItem.i_item_classify == 1 && singleItem.i_item_list_type != IdentificationType.OTHERRECORDS_ITEM_DAYITEM)
                        {
                            goodsOrderItems.Add(slipCodeItemModel);
                        }
                        else if (singleItem.i_item_classify == 2 || singleItem.i_item_list_type == IdentificationType.OTHERRECORDS_ITEM_DAYITEM)//套餐
                        {
                            packageOrderItems.Add(slipCodeItemModel);
                        }
                        #endregion
                    }
                    #endregion

                    slipCodeModel.BillGoodsOrderItems = goodsOrderItems;
                    slipCodeModel.BillServerOrderItems = serverOrderItems;
                    slipCodeModel.BillPackageOrderItems = packageOrderItems;
                    slipCodeModel.OrderItemTime = itemTime;

                    #region 计算需要打印的数据内容
                    goodsTotalMoney = new { totalMoney = 0m, };
                    // The sums keep only items whose i_status is 1, the returned items kept by the
                    // loop above.
                    // Anonymous types are immutable, so each step builds a new instance to carry
                    // the running total.
                    goodsOrderItems.Where(o => (((o.PrestoreItem.i_status) == (1)))).ToList().ForEach(o => goodsTotalMoney = new { totalMoney = goodsTotalMoney.totalMoney + o.PrestoreItem.f_total_money.Value, });
                    slipCodeModel.GoodsMoney = goodsTotalMoney.totalMoney;
                    goodsTotalMoney = new { totalMoney = 0m, };

                    serverTotalMoney = new { totalMoney = 0m, };
                    serverOrderItems.Where(o => (((o.PrestoreItem.i_status) == (1)))).ToList().ForEach(o => serverTotalMoney = new { totalMoney = serverTotalMoney.totalMoney + o.PrestoreItem.f_total_money.Value, });
                    slipCodeModel.ServerMoney = serverTotalMoney.totalMoney;
                    serverTotalMoney = new { totalMoney = 0m, };

                    goodsTotalAmount = new { totalAmount = 0m, };
                    // Amounts are summed from f_amount in the same way; for example, goods amounts
                    // 2 and 1 give GoodsNumber 3.
                    goodsOrderItems.Where(o => (((o.PrestoreItem.i_status) == (1)))).ToList().ForEach(o => goodsTotalAmount = new { totalAmount = goodsTotalAmount.totalAmount + o.PrestoreItem.f_amount.Value, });
                    slipCodeModel.GoodsNumber = goodsTotalAmount.totalAmount;
                    goodsTotalAmount = new { totalAmount = 0m, };

                    serverTotalAmount = new { totalAmount = 0m, };
                    serverOrderItems.Where(o => (((o.PrestoreItem.i_status) == (1)))).ToList().ForEach(o => serverTotalAmount = new { totalAmount = serverTotalAmount.totalAmount + o.PrestoreItem.f_amount.Value, });
                    slipCodeModel.ServerNumber = serverTotalAmount.totalAmount;
                    serverTotalAmount = new { totalAmount = 0m, };


                    // The first company record is used; then any shop record overwrites its name,
                    // phone and address, and a new record is created when there was none.
                    List<sys_comp_info> comNfoModel = CompanyManager.Instance.getGsxxLBList();

                    if (comNfoModel != null)
                    {
                        sys_comp_info complanyManager_sys_comp_info = comNfoModel.FirstOrDefault();
                        slipCodeModel.ComplanyInfo = complanyManager_sys_comp_info;
                    }

                    sys_shop_reg_info shopInfoModel = SoftShopManagement.Instance.GetShopInfoModel();

                    if (shopInfoModel != null)
                    {
                        if (slipCodeModel.ComplanyInfo == null)
                        {
                            slipCodeModel.ComplanyInfo = new sys_comp_info();
                        }
                        slipCodeModel.ComplanyInfo.v_company = shopInfoModel.v_shop_name;
                        slipCodeModel.ComplanyInfo.v_company_tel = shopInfoModel.v_shop_telphone;
                        slipCodeModel.ComplanyInfo.v_company_address = shopInfoModel.v_shop_address;
                    }
                    slipCodeModel.BillOrder = orderModel;
                    #endregion

                    #region 参数设置
                    //打印的区域二维码
                    if (PublicInfoManager.CurrentBillsORCodeImage == null)
                    {
                        // The QR image is loaded once and cached on PublicInfoManager; later
                        // builds reuse it while it is not null, and an empty parameter leaves it
                        // null, so the next build reads the parameter again.
                        string orderImage = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(CodeNumberString._738, _JccsMacToVlaue);
                        if (!string.IsNullOrEmpty(orderImage))
                        {
                            PublicInfoManager.CurrentBillsORCodeImage = ImageSourceHelper.BitmapToBitmapImage(orderImage);
                        }
                    }
                    #endregion

                    #region 酒店协议
                    // Looked up by order number, so every group of the same order gets the same
                    // record.
                    slipCodeModel.ProtocolModel = ProtocolAccountManager.Instance.GetGuaZhangBill(ddno);
                    #endregion

                    #region 处理剩余项
                    // When a member record is attached, lists that member's time items and leaves
                    // out those whose total time is zero.
                    if (slipCodeModel.MemConsumption != null)
                    {
                        slipCodeModel.MemRemainingModelList = new List<RechargeTimeItemModel>();
                        List<mem_items_time_data> memItems = MemberProfileManager.Instance.GetMemModelListItemsTimeData(slipCodeModel.MemConsumption.v_hy_no).Where(o => o.i_total_time != int.Parse("0")).ToList();
                        foreach (mem_items_time_data item1 in memItems)
                        {
                            RechargeTimeItemModel rechargeMoneyModel = new RechargeTimeItemModel();
                            rechargeMoneyModel.ItemName = item1.v_good_name;
                            rechargeMoneyModel.ItemTotalTime = item1.i_total_time.Value;
                            slipCodeModel.MemRemainingModelList.Add(rechargeMoneyModel);
                        }
                    }
                    #endregion

                    #region 小票打印的类别标识
                    // The key ties the receipt to its type, so the caller can find that type's
                    // print setting.
                    slipCodeModel.goodTypeNo = item.Key;
                    slipCodeModelList.Add(slipCodeModel);
                    #endregion
                    #endregion
                }
            }
            #endregion

            return slipCodeModelList;
        }

        /// <summary>
        /// 退菜打印预览
        /// </summary>
        /// <param name="ddno"></param>
        /// <param name="printName"></param>
        /// <param name="printNum"></param>
        /// <param name="printType"></param>
        /// <param name="m1"></param>
        private void BackItemPrintPreview(string ddno, string printName, int printNum, EnumManager.EPrintType printType, BillsReceiptModel m1)
        {
            // A null model prints nothing.
            if (m1 == null)
            {
                return;
            }
            FixedDocument fd = new FixedDocument();
            DocumentViewer docViewer = new DocumentViewer();
            PrintDialog pDialog = new PrintDialog();
            bool isReportType58 = false;//是否是58的小票
            // Any print type other than Report_58 takes the wider 80 layout.
            if (printType == EnumManager.EPrintType.Report_58)
            {
                isReportType58 = true;
            }

            if (isReportType58)
            {
                // The page, the viewer and the print ticket get the same width for the 58 type and
                // a fixed height of 5000 units, so the layout and the printed media agree.
                fd.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                docViewer.Width = 219.21259842519686;
                docViewer.Height = 5000;
                pDialog.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                // Same three settings with the wider width used for the 80 type.
                fd.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                docViewer.Width = 302.3622047244095;
                docViewer.Height = 5000;
                pDialog.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }

            // CalcPage80 receives fd by reference along with the print type and the receipt;
            // whatever it leaves in fd is what the viewer holds and what gets printed.
            CalcPage80(ref fd, printType, m1, 1);
            docViewer.Document = fd;

            // Each copy is queued as a separate call on the UI dispatcher and this method returns
            // at once, so printing happens after it ends. All copies share one dialog and one
            // paginator; a printNum of 0 or less queues nothing.
            for (int nPrintCnt = 0; nPrintCnt < printNum; nPrintCnt++)
            {
                // In this BeginInvoke overload pDialog is the first argument, and the array
                // supplies the paginator and then the printer name, matching the delegate's
                // parameters.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new PrintDocumentHandler(PrintDocumentByName), pDialog, new object[] { docViewer.Document.DocumentPaginator, printName });
            }
        }

        /// <summary>
        /// 按打印机名称直接打印
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        /// <param name="curretnPrintName"></param>
        private void PrintDocumentByName(PrintDialog pdlg, DocumentPaginator paginator, string curretnPrintName)
        {
            // An unknown printer name yields no queue, and that copy is dropped without a log
            // entry.
            PrintQueue printQueue = PublicInfoManager.GetPrintQueue(curretnPrintName);
            if (printQueue == null)
            {
                return;
            }
            // The queue is set on the shared dialog just before each print, so each copy goes to
            // the queue named for it.
            pdlg.PrintQueue = printQueue;
            // PrintDocument runs in a further dispatcher call. Its errors are logged with their
            // message and not rethrown, so the other queued copies still run.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // The printer name also serves as the job description shown in the print
                    // queue.
                    pdlg.PrintDocument(paginator, curretnPrintName);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfoLog(typeof(GoodTypeReturnPrintManager), "直接打印失败：" + ex.Message);
                }
            }), new object[0]);
        }
    }
}
