/*
 * Builds the data behind an advance (pre-checkout) bill printout as a BillCheckPrintModel, either
 * grouped per hand number for several hands or flat for one bill number. Both public methods load
 * bill order data and prestore items through the BLL managers and, when checking out, take the
 * caller's selected rows. Each item's name gets marker symbols, the item is sorted into goods,
 * serve or package lists, and the section money and counts are summed. The receivable total is
 * then built from room pricing, time rules, equipment and consumption, and the discount applies
 * only at checkout. Shared static state is the singleton, the pk value set once in the static
 * constructor (used for the merge setting and QR image lookups), and
 * PublicInfoManager.CurrentBillsORCodeImage, which caches the QR image across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;
using VallaNia.Common;
using VallaNia.Models.Model;
using GarviTro;
using VallaNia.Modules.CheckOutPrintManager.CheckOutPrint;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.BLL.BusinessManager;
using QuaviNex.Common;

namespace VallaNia.Modules.PrintBillAdvancePrintManager.PrintBillAdvancePrint
{
    /// <summary>
    /// 打印管理
    /// </summary>
    public class PrintBillAdvancePrintGetData
    {
        /// <summary>
        /// Singleton created by the static constructor before any member is reached, so Instance
        /// returns this object rather than null once the type has initialized.
        /// </summary>
        private static PrintBillAdvancePrintGetData _instance = null;

        /// <summary>
        /// Result of ClientSiteManager.getSiteNoByMac for this machine's MAC address, fetched once
        /// per process. It is passed as the second argument of the merge setting and QR image
        /// lookups, so every call on this machine uses the same key.
        /// </summary>
        private static string pk = string.Empty;

        public static PrintBillAdvancePrintGetData Instance
        {
            get { return PrintBillAdvancePrintGetData._instance; }
        }

        /// <summary>
        /// Runs once before the first use of the type: the instance is created first, then pk is
        /// looked up. If the MAC or site lookup throws, the runtime wraps it in a
        /// TypeInitializationException and the type cannot be used for the rest of the process.
        /// </summary>
        static PrintBillAdvancePrintGetData()
        {
            PrintBillAdvancePrintGetData._instance = new PrintBillAdvancePrintGetData();
            PrintBillAdvancePrintGetData.pk = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
        }

        /// <summary>
        /// Combines several hand numbers into one printout with a section per hand. The first pass
        /// fetches each hand's bill, sums billing time, room and service money, and collects
        /// display rows. The second pass turns those rows into marked, classified and totalled
        /// sections. The header, extra charges and receivable total then come from the first bill
        /// that was found. groupList is joined into GroupNo, and DiscountsTotal counts only when
        /// IsCheckOut is true.
        /// </summary>
        public BillCheckPrintModel getAdvanceBillReceiptModel(string ddno, List<string> groupList, List<string> handList, decimal DiscountsTotal, bool IsCheckOut, mem_data memModel, List<SellProductInfoModel> sellProductInfoList)
        {
            int number = 1;             //数量
            List<bill_prestore_item> items = new List<bill_prestore_item>();//存储消费项目
            decimal roomTotalMoney = 0m, serverTotalMoney = 0m, xiaofeiTotalMoney = 0m;  //房间费用、服务费用、消费费用总计
            // First non-null bill among the hands. Its v_no keys the header fields and the time
            // rule, equipment, czzl and hand lookups after the loop, so the later hands add only
            // to sums and sections.
            bill_order_data Model = null;//单据信息
            // Sum of i_jfsc over all found hands. It is printed as a raw integer string, unlike
            // the single-bill method, which formats it as hh:mm:ss.
            int billingTime = 0;
            // One entry per hand that has a bill, holding that hand's label fields and display
            // rows. The second loop turns each entry into one printed section, in hand order.
            List<BillItemClass> BILLTIME = new List<BillItemClass>();
            // Rooms of all found hands. Two hands in the same room add the same room twice here,
            // so the list is de-duplicated by pk after the loop.
            List<base_room_Info> roomList = new List<base_room_Info>();
            foreach (var handNo in handList)
            {
                //获取单据信息
                bill_order_data BillOrderDataModel = BillsManager.Instance.GetBillOrderDataModel(handNo);
                // A hand with no bill order is skipped completely: it adds no time, no money and
                // no section.
                if (BillOrderDataModel == null)
                    continue;

                // The explicit cast of the nullable i_jfsc throws InvalidOperationException when
                // it has no value, so every found bill must carry a billing time.
                billingTime = billingTime + (int)BillOrderDataModel.i_jfsc;   //计费时长
                #region 添加房间信息
                // Only the first found bill is kept for header data; later bills change only the
                // running totals.
                if (Model == null)
                {
                    Model = BillOrderDataModel;
                }
                // Each bill adds its room, kt room and guest room money. Each .Value requires the
                // field to be set, or the call throws.
                roomTotalMoney = roomTotalMoney + BillOrderDataModel.f_room_money.Value + BillOrderDataModel.f_kt_room_money.Value + BillOrderDataModel.f_guest_room_money.Value;

                // The room is looked up by the bill's i_room_pk. A room that is not found is
                // simply left out of the distinct-room sum below.
                base_room_Info roomModel = RoomInfoManager.Instance.GetRoomInfoModel((int)BillOrderDataModel.i_room_pk);
                if (roomModel != null)
                {
                    roomList.Add(roomModel);
                }
                #endregion

                //合并服务费
                serverTotalMoney = serverTotalMoney + BillOrderDataModel.f_fwf_money.Value;

                //预存消费信息
                List<bill_prestore_item> prestoreItems = BillsManager.Instance.GetPrestoreItemsDDModel(handNo, false);

                //判断是否结账
                if (sellProductInfoList != null && sellProductInfoList.Count > 0 && IsCheckOut)
                {
                    
                    // At checkout, only the caller's rows with a nonzero ccsumstatic whose
                    // prestore item belongs to this hand's bill are appended before merging. The
                    // stored items and the newly selected ones are therefore merged together.
                    List<SellProductInfoModel> list = sellProductInfoList.Where(s => s.ccsumstatic != 0 && s.PrestoreItem.v_bills_no == handNo).ToList();
                    if (list != null && list.Count > 0)
                    {
                        foreach (SellProductInfoModel productInfo in list)
                        {
                            prestoreItems.Add(productInfo.PrestoreItem);
                        }
                    }
                }

                // Merging here runs add/refund merging first and mergeAdvanceItems second, the
                // reverse of the single-bill method. The result is also collected into items.
                prestoreItems = ItemsComManager.mergeAdvanceAddTuiDishes(prestoreItems);
                items.AddRange(prestoreItems);

                #region 获取账单消费信息
                // With the merge setting off, itemList is the very same list object as
                // prestoreItems.
                List<bill_prestore_item> itemList = mergeAdvanceItems(prestoreItems);

                // Builds display rows from the merged items. At checkout this result is replaced
                // on the next step, so the printed rows then come from the caller's list, not from
                // the merged items.
                List<SellProductInfoModel> AllDatas = CheckOutUtilsManager.loadCheckOutItem(itemList, memModel, IsCheckOut);

                if (IsCheckOut)
                {
                    // Unlike the append step above, there is no ccsumstatic filter here: every
                    // caller row whose prestore item has this hand's v_bills_no is printed,
                    // including rows whose ccsumstatic is 0.
                    AllDatas = sellProductInfoList.Where(s => s.PrestoreItem.v_bills_no == handNo).ToList();
                }
                #endregion
                // Carries the hand's number, name and rows into the section-building loop.
                BillItemClass dMODEL = new BillItemClass();
                dMODEL.handNo = BillOrderDataModel.v_hand_no;
                dMODEL.handName = BillOrderDataModel.v_hand_name;
                dMODEL.SellProductInfoModelList = AllDatas;
                BILLTIME.Add(dMODEL);

            }
            if (BILLTIME == null || BILLTIME.Count == 0)
            {
                BILLTIME = new List<BillItemClass>();
            }
            if (roomList.Count > 0)
            {
                // Keeps the first room of each pk, so hands in rooms 5, 5 and 7 leave two rooms.
                roomList = roomList.GroupBy(o => o.pk).Select(o => o.First()).ToList();
                if (roomList != null && roomList.Count > 0)
                {
                    // Adds each distinct room's f_kt_room_money once. roomTotalMoney therefore
                    // holds both the per-bill kt room money summed in the loop and this per-room
                    // amount. For example, two hands sharing one room with a room f_kt_room_money
                    // of 50 add 50 here once.
                    roomTotalMoney = roomTotalMoney + roomList.Sum(o => o.f_kt_room_money.Value);
                }
            }
            if (Model == null)
            {
                // When no hand had a bill, a newly constructed bill_order_data gives the header
                // reads and lookups below an object to read from.
                Model = new bill_order_data();
            }
            // handItemList receives one section per BILLTIME entry and becomes
            // BillHandItemInfoList on the result.
            List<BillHandItemInfoModel> handItemList = new List<BillHandItemInfoModel>();
            List<BillItemInfoModel> goodInfoList = new List<BillItemInfoModel>();
            List<bill_prestore_item> ewmList = new List<bill_prestore_item>();
            #region 需求改动设置信息
            // Three print settings are read once per call. salesmanIsEmp and temp == "1" pick the
            // staff format: numbers only, names only, or name(number) when both are on. IsActivate
            // adds each item's remark.
            bool salesmanIsEmp = PublicInfoManager.GetParamSetting("MaidGradeIsShow", "0");//是否启用员工提成登分数
            string temp = PublicInfoManager.GetParamSettingValue("IsMKGDJFEmployee", "0");//提成登分是否显示员工工号
            bool IsActivate = PublicInfoManager.GetParamSettingDefault("IsActivatePwManage", "0");//是否启用服务项目备注管理
            #endregion
            foreach (BillItemClass itemData in BILLTIME)
            {
                BillHandItemInfoModel handItem = new BillHandItemInfoModel();
                List<BillItemInfoModel> goodsItems = new List<BillItemInfoModel>();
                List<BillItemInfoModel> serveItems = new List<BillItemInfoModel>();
                List<BillItemInfoModel> packageItems = new List<BillItemInfoModel>();
                // The section label is the hand name followed by the hand number in brackets, e.g.
                // name "A" and number "012" give "A(012)".
                handItem.handNo = itemData.handName + "(" + itemData.handNo + ")"; ////手牌号
                foreach (SellProductInfoModel data in itemData.SellProductInfoModelList)
                {
                    BillItemInfoModel item = new BillItemInfoModel();
                    //餐饮酒果添加标记
                    if (data.PrestoreItem.i_item_list_type == "1")//酒果
                    {
                        if (!data.PrestoreItem.v_item_name.Contains("◆"))
                        {
                            data.PrestoreItem.v_item_name = "◆" + data.PrestoreItem.v_item_name;
                        }
                    }
                    // Status 2 rows are marked with ★, and the money sums below leave them out.
                    if (data.PrestoreItem.i_status == 2)//退单
                    {
                        if (!data.PrestoreItem.v_item_name.Contains("★"))
                        {
                            data.PrestoreItem.v_item_name = "★" + data.PrestoreItem.v_item_name;
                        }
                    }
                    // The ▲ marker is reached only for status 1 rows with a negative amount. A
                    // status 1 row with an amount above number takes the first branch and keeps
                    // its name.
                    if (data.PrestoreItem.i_status == 1 && data.PrestoreItem.f_amount > number)
                    {
                        data.PrestoreItem.v_item_name = data.PrestoreItem.v_item_name;
                    }
                    else if (data.PrestoreItem.i_status == 1 && data.PrestoreItem.f_amount < 0)
                    {
                        if (!data.PrestoreItem.v_item_name.Contains("▲"))
                        {
                            data.PrestoreItem.v_item_name = "▲" + data.PrestoreItem.v_item_name;
                        }
                    }
                    if (data.PrestoreItem.i_item_list_type == "99") //其它
                    {
                        if (!data.PrestoreItem.v_item_name.Contains("△"))
                        {
                            data.PrestoreItem.v_item_name = "△" + data.PrestoreItem.v_item_name;
                        }
                    }

                    // The converted order item is attached only when the conversion returns
                    // something; otherwise BillItemInfo is left as the model created it.
                    bill_order_item BodyItem = (bill_order_item)ItemsComManager.getPrestoreItemTransitionOrderItem(data.PrestoreItem);
                    if (BodyItem != null)
                    {
                        item.BillItemInfo = BodyItem;
                    }

                    item.ItemName = data.PrestoreItem.v_item_name; //明细名称
                    // These casts from nullable fields throw when amount, modified price or total
                    // money has no value.
                    item.ItemNumber = (decimal)data.PrestoreItem.f_amount;   //数量
                    item.ItemPrice = (decimal)data.PrestoreItem.f_modify_price; //单价
                    // ItemTotalMoney shows the stored f_total_money, while the section money
                    // further down is recomputed from f_price times f_amount, so the two can
                    // differ.
                    item.ItemTotalMoney = (decimal)data.PrestoreItem.f_total_money;   //金额
                    item.BillPrestoreItem = data.PrestoreItem;  //信息
                    item.EmpServerSalesmanInfo = ""; //提成
                    item.ItemRemark = "";  //备注
                    if (IsActivate)
                    {
                        // With remarks enabled, the label is printed even when v_mark is empty or
                        // null, giving just "备注:".
                        item.ItemRemark = "备注:" + data.PrestoreItem.v_mark;
                    }

                    #region 配置信息
                    // The staff block runs only when at least one of the two staff settings is on
                    // and the row has a CommissionStaffList. Otherwise EmpServerSalesmanInfo stays
                    // "" and GuestNames is not set here.
                    if (salesmanIsEmp || temp == "1") //设置是否启用员工提成登分数
                    {
                        if (data.CommissionStaffList != null)
                        {
                            // Three parallel remark strings are built for each staff: cfRemark
                            // from numbers, cfRemark2 from names, and cfRemark3 as name(number).
                            // The settings pick one of them after the loop.
                            List<BillItemStaffInfoModel> ItemStaffInfoList = new List<BillItemStaffInfoModel>();
                            BillItemStaffInfoModel staffInfoModel;
                            item.GuestNames = "";
                            string cfRemark = "";
                            string cfRemark2 = "";
                            string cfRemark3 = "";
                            foreach (StaffCommissionModel Staffdata in data.CommissionStaffList)
                            {
                                staffInfoModel = new BillItemStaffInfoModel();
                                staffInfoModel.StaffNo = Staffdata.SelectStaffInfo.v_no;
                                staffInfoModel.StaffName = Staffdata.SelectStaffInfo.v_name;
                                staffInfoModel.ClockType = Staffdata.CommissionState;
                                // Every staff member is added to ItemStaffInfoList with its
                                // CommissionState, even one whose state matches none of the remark
                                // branches below.
                                ItemStaffInfoList.Add(staffInfoModel);
                                // Goods rows (classify 1) list staff without a clock tag. Other
                                // rows are tagged by CommissionState 0 to 5, and a state outside
                                // 0..5 adds nothing to the remarks or GuestNames.
                                if (data.PrestoreItem.i_item_classify == 1)
                                {
                                    #region 酒果备注存储
                                    cfRemark = cfRemark + Staffdata.SelectStaffInfo.v_no + ",";
                                    cfRemark2 = cfRemark2 + Staffdata.SelectStaffInfo.v_name + ",";
                                    cfRemark3 = cfRemark3 + Staffdata.SelectStaffInfo.v_name + "(" + Staffdata.SelectStaffInfo.v_no + ")" + ";"; //指定客人
                                    item.GuestNames = item.GuestNames + Staffdata.SelectStaffInfo.v_no + ";"; //指定客人
                                    #endregion
                                }
                                else
                                {
                                    #region 餐饮服务备注存储
                                    // Example: staff number 07 with state 0 adds "07(普提)," to
                                    // cfRemark and "07(普提);" to GuestNames.
                                    if (Staffdata.CommissionState == 0)
                                    {
                                        string remark = "(普提)";
                                        cfRemark = cfRemark + Staffdata.SelectStaffInfo.v_no + remark + ",";
                                        cfRemark2 = cfRemark2 + Staffdata.SelectStaffInfo.v_name + remark + ",";
                                        cfRemark3 = cfRemark3 + Staffdata.SelectStaffInfo.v_name + "(" + Staffdata.SelectStaffInfo.v_no + ")" + "(普提)" + ",";
                                        item.GuestNames = item.GuestNames + Staffdata.SelectStaffInfo.v_no + remark + ";";
                                    }
                                    else if (Staffdata.CommissionState == 1)
                                    {

                                        string remark = "(高提)";
                                        cfRemark = cfRemark + Staffdata.SelectStaffInfo.v_no + remark + ",";
                                        cfRemark2 = cfRemark2 + Staffdata.SelectStaffInfo.v_name + remark + ",";
                                        cfRemark3 = cfRemark3 + Staffdata.SelectStaffInfo.v_name + "(" + Staffdata.SelectStaffInfo.v_no + ")" + "(高提)" + ",";
                                        item.GuestNames = item.GuestNames + Staffdata.SelectStaffInfo.v_no + remark + ";";
                                    }
                                    else if (Staffdata.CommissionState == 2)
                                    {
                                        // For the clock states 2 to 5, the remark strings carry
                                        // the full tag such as "(开钟)", while GuestNames uses the
                                        // short form such as "(开)".
                                        cfRemark = cfRemark + Staffdata.SelectStaffInfo.v_no + "(开钟)" + ",";
                                        cfRemark2 = cfRemark2 + Staffdata.SelectStaffInfo.v_name + "(开钟)" + ",";
                                        cfRemark3 = cfRemark3 + Staffdata.SelectStaffInfo.v_name + "(" + Staffdata.SelectStaffInfo.v_no + ")" + "(开钟)" + ";";
                                        item.GuestNames = item.GuestNames + Staffdata.SelectStaffInfo.v_no + "(开)" + ";";
                                    }
                                    else if (Staffdata.CommissionState == 3)
                                    {
                                        cfRemark = cfRemark + Staffdata.SelectStaffInfo.v_no + "(加钟)" + ",";
                                        cfRemark2 = cfRemark2 + Staffdata.SelectStaffInfo.v_name + "(加钟)" + ",";
                                        cfRemark3 = cfRemark3 + Staffdata.SelectStaffInfo.v_name + "(" + Staffdata.SelectStaffInfo.v_no + ")" + "(加钟)" + ";";
                                        item.GuestNames = item.GuestNames + Staffdata.SelectStaffInfo.v_no + "(加)" + ";";
                                    }
                                    else if (Staffdata.CommissionState == 4)
                                    {
                                        cfRemark = cfRemark + Staffdata.SelectStaffInfo.v_no + "(点钟)" + ",";
                                        cfRemark2 = cfRemark2 + Staffdata.SelectStaffInfo.v_name + "(点钟)" + ",";
                                        cfRemark3 = cfRemark3 + Staffdata.SelectStaffInfo.v_name + "(" + Staffdata.SelectStaffInfo.v_no + ")" + "(点钟)" + ";";
                                        item.GuestNames = item.GuestNames + Staffdata.SelectStaffInfo.v_no + "(点)" + ";";
                                    }
                                    else if (Staffdata.CommissionState == 5)
                                    {
                                        cfRemark = cfRemark + Staffdata.SelectStaffInfo.v_no + "(召钟)" + ",";
                                        cfRemark2 = cfRemark2 + Staffdata.SelectStaffInfo.v_name + "(召钟)" + ",";
                                        cfRemark3 = cfRemark3 + Staffdata.SelectStaffInfo.v_name + "(" + Staffdata.SelectStaffInfo.v_no + ")" + "(召钟)" + ";";
                                        item.GuestNames = item.GuestNames + Staffdata.SelectStaffInfo.v_no + "(召)" + ";";
                                    }
                                    #endregion
                                }
                            }
                            // Only the trailing separator is removed: "07(普提),12(高提)," becomes
                            // "07(普提),12(高提)".
                            cfRemark = cfRemark.TrimEnd(',');
                            cfRemark2 = cfRemark2.TrimEnd(',');
                            cfRemark3 = cfRemark3.TrimEnd(',');
                            item.GuestNames = item.GuestNames.TrimEnd(';');
                            // "无" is printed when no staff text reached GuestNames, for example
                            // with an empty list or only unmatched states.
                            if (string.IsNullOrEmpty(item.GuestNames))
                            {
                                item.GuestNames = "无";
                            }

                            item.ItemStaffInfoList = ItemStaffInfoList;

                            // When staff text exists, the salesman is appended after a "/" to all
                            // three variants. The prefix is "提成:" for goods and "技师:" for other
                            // rows.
                            if (!string.IsNullOrEmpty(cfRemark))
                            {
                                if (data.PrestoreItem.v_salesman_name != null && !string.IsNullOrEmpty(data.PrestoreItem.v_salesman_name))
                                {
                                    cfRemark = cfRemark + "/" + data.PrestoreItem.v_salesman_name + "";
                                    cfRemark2 = cfRemark2 + "/" + data.PrestoreItem.v_salesman_no;
                                    cfRemark3 = cfRemark3 + "/" + data.PrestoreItem.v_salesman_name + "(" + data.PrestoreItem.v_salesman_no + ")";
                                }
                                //设置是否启用员工提成登分数
                                if (data.PrestoreItem.i_item_classify == 1)
                                {
                                    // Both settings on selects the name(number) variant,
                                    // salesmanIsEmp alone selects the number variant, and temp ==
                                    // "1" alone selects the name variant. Since this block is
                                    // entered only with one of them on, one branch always applies.
                                    if (salesmanIsEmp && temp == "1")
                                    {
                                        item.EmpServerSalesmanInfo = "提成:" + cfRemark3;
                                    }
                                    else
                                    {
                                        if (salesmanIsEmp)
                                        {
                                            item.EmpServerSalesmanInfo = "提成:" + cfRemark;
                                        }
                                        else if (temp == "1")
                                        {
                                            item.EmpServerSalesmanInfo = "提成:" + cfRemark2;
                                        }
                                    }
                                }
                                else
                                {
                                    if (salesmanIsEmp && temp == "1")
                                    {
                                        item.EmpServerSalesmanInfo = "技师:" + cfRemark3;
                                    }
                                    else
                                    {
                                        if (salesmanIsEmp)
                                        {
                                            item.EmpServerSalesmanInfo = "技师:" + cfRemark;
                                        }
                                        else if (temp == "1")
                                        {
                                            item.EmpServerSalesmanInfo = "技师:" + cfRemark2;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // No staff text but a salesman: the info is just "/" plus the
                                // chosen variant, with no "提成:" or "技师:" prefix. With no salesman
                                // either, it stays "".
                                if (!string.IsNullOrEmpty(data.PrestoreItem.v_salesman_name))
                                {
                                    cfRemark = cfRemark + "/" + data.PrestoreItem.v_salesman_name;
                                    cfRemark2 = cfRemark2 + "/" + data.PrestoreItem.v_salesman_no;
                                    cfRemark3 = cfRemark3 + "/" + data.PrestoreItem.v_salesman_name + "(" + data.PrestoreItem.v_salesman_no + ")";
                                    if (salesmanIsEmp && temp == "1")
                                    {
                                        item.EmpServerSalesmanInfo = "/" + cfRemark3;
                                    }
                                    else
                                    {
                                        if (salesmanIsEmp)
                                        {
                                            item.EmpServerSalesmanInfo = "/" + cfRemark;
                                        }
                                        else if (temp == "1")
                                        {
                                            item.EmpServerSalesmanInfo = "/" + cfRemark2;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    #region 分类
                    // Classify 0 rows go to serve and classify 1 rows go to goods. Classify 2 rows
                    // and any list type "99" row go to package. A row matching none of these is
                    // not shown in any section and adds nothing to the sums.
                    if (data.PrestoreItem.i_item_classify == 0 && data.PrestoreItem.i_item_list_type != "99")
                    {
                        serveItems.Add(item);
                        // Serve rows are also collected into goodInfoList, across all hands.
                        goodInfoList.Add(item);
                    }
                    else if (data.PrestoreItem.i_item_classify == 1 && data.PrestoreItem.i_item_list_type != "99")
                    {
                        goodsItems.Add(item);
                    }
                    else if (data.PrestoreItem.i_item_classify == 2 || data.PrestoreItem.i_item_list_type == "99")
                    {
                        packageItems.Add(item);
                    }
                    // The check runs on the name after the markers were prefixed, and matching
                    // rows are collected into ewmList.
                    if (data.PrestoreItem.v_item_name.Contains("二维码"))
                    {
                        ewmList.Add(data.PrestoreItem);
                    }
                    #endregion
                }

                // Each section is collapsed when its list is empty, so a hand with only serve rows
                // prints only the serve part.
                handItem.BillHandItemGoodInfoList = goodsItems;
                if (goodsItems != null && goodsItems.Count > 0)
                {
                    handItem.GoodVisible = Visibility.Visible;
                }
                else
                {
                    handItem.GoodVisible = Visibility.Collapsed;
                }
                handItem.BillHandItemServeInfoList = serveItems;
                if (serveItems != null && serveItems.Count > 0)
                {
                    handItem.ServeVisble = Visibility.Visible;
                }
                else
                {
                    handItem.ServeVisble = Visibility.Collapsed;
                }
                handItem.BillHandItemPackageInfoList = packageItems;
                if (packageItems != null && packageItems.Count > 0)
                {
                    handItem.PackageVisble = Visibility.Visible;
                }
                else
                {
                    handItem.PackageVisble = Visibility.Collapsed;
                }

                // Goods money is f_price × f_amount over rows whose status is neither 1 nor 2 and
                // whose amount is above 0. Example: a status 0 row with price 20 and amount 3 adds
                // 60, while a refund or a negative-amount row adds 0.
                decimal goodsTotalBnk = 0;
                List<BillItemInfoModel> goodList1 = goodsItems.Where(o => o.BillPrestoreItem.i_status != 1 && o.BillPrestoreItem.f_amount > 0).ToList();
                if (goodList1 != null && goodList1.Count > 0)
                {
                    foreach (BillItemInfoModel data in goodList1)
                    {
                        if (data.BillPrestoreItem.i_status != 2)   //剔除退单
                        {
                            goodsTotalBnk = goodsTotalBnk + data.BillPrestoreItem.f_price.Value * data.BillPrestoreItem.f_amount.Value;
                        }
                    }
                }
                handItem.GoodsMoney = Math.Round(goodsTotalBnk, 2); //餐饮金额
                goodsTotalBnk = 0;
                // Serve money has no amount > 0 filter, unlike goods and package, so a negative
                // status 0 serve row lowers it.
                List<BillItemInfoModel> goodList2 = serveItems.Where(o => o.BillPrestoreItem.i_status != 1).ToList();
                if (goodList2 != null && goodList2.Count > 0)
                {
                    foreach (BillItemInfoModel data in goodList2)
                    {
                        if (data.BillPrestoreItem.i_status != 2)
                        {
                            goodsTotalBnk = goodsTotalBnk + data.BillPrestoreItem.f_price.Value * data.BillPrestoreItem.f_amount.Value;
                        }
                    }
                }
                handItem.ServerMoney = Math.Round(goodsTotalBnk, 2);//服务金额
                goodsTotalBnk = 0;
                List<BillItemInfoModel> goodList3 = packageItems.Where(o => o.BillPrestoreItem.i_status != 1 && o.BillPrestoreItem.f_amount > 0).ToList();
                if (goodList3 != null && goodList3.Count > 0)
                {
                    foreach (BillItemInfoModel data in goodList3)
                    {
                        // List type "99" rows are shown in the package section but left out of
                        // package money.
                        if (data.BillPrestoreItem.i_status != 2 && data.BillPrestoreItem.i_item_list_type != "99")
                        {
                            goodsTotalBnk = goodsTotalBnk + data.BillPrestoreItem.f_price.Value * data.BillPrestoreItem.f_amount.Value;
                        }
                    }
                }
                // Math.Round with two digits uses banker's rounding by default, so 2.345 becomes
                // 2.34 and 2.355 becomes 2.36.
                handItem.PackageMoeny = Math.Round(goodsTotalBnk, 2); //培训金额
                var amount = 0.0m;
                // Counts sum f_amount over all rows except status 1, so refunded status 2 rows are
                // counted here even though the money sums leave them out.
                goodsItems.Where(m => m.BillPrestoreItem.i_status != 1).ToList().ForEach(v => amount = amount + v.BillPrestoreItem.f_amount.Value);
                handItem.GoodsNumber = amount;
                amount = 0.0m;
                serveItems.Where(m => m.BillPrestoreItem.i_status != 1).ToList().ForEach(v => amount = amount + v.BillPrestoreItem.f_amount.Value);
                handItem.ServerNumber = amount;
                amount = 0.0m;
                packageItems.Where(m => m.BillPrestoreItem.i_status != 1).ToList().ForEach(v => amount = amount + v.BillPrestoreItem.f_amount.Value);
                handItem.PackageNumber = amount;
                // The hand total is the sum of the three rounded section amounts, and the running
                // consumption total adds up the hands.
                handItem.TotalMoney = handItem.GoodsMoney + handItem.ServerMoney + handItem.PackageMoeny;
                xiaofeiTotalMoney = xiaofeiTotalMoney + handItem.TotalMoney;

                // TotalMoneyVisble is only ever set to Collapsed here; a hand with any visible
                // section keeps the model's initial value.
                if (handItem.GoodVisible == Visibility.Collapsed && handItem.ServeVisble == Visibility.Collapsed && handItem.PackageVisble == Visibility.Collapsed)
                {
                    handItem.TotalMoneyVisble = Visibility.Collapsed;
                }
                handItemList.Add(handItem);
            }

            BillCheckPrintModel resultModel = new BillCheckPrintModel();
            resultModel.XiaoFeiTotalMoney = xiaofeiTotalMoney;
            resultModel.ServerTotalMoney = serverTotalMoney;
            resultModel.RoomTotalMoney = roomTotalMoney;
            resultModel.BillHandItemInfoList = handItemList;//所有手牌数据
            resultModel.BillingTime = billingTime.ToString(); //计费时长
            resultModel.BillOrder = Model; //单据信息
            // The bill number printed is the first found bill's, whatever ddno the caller passed.
            resultModel.ddno = Model.v_no;
            resultModel.BuyerBuyingCreditInfo = null;// 挂账信息
            resultModel.GroupNo = "";

            string gNo = "";
            // The group numbers are joined with commas, e.g. "G1","G2" gives "G1,G2". A null
            // groupList makes the foreach throw NullReferenceException.
            foreach (string str in groupList)
            {
                gNo = gNo + str + ",";
            }
            resultModel.GroupNo = gNo.TrimEnd(',');

            resultModel.OpenTime = Model.t_open_room_time.ToString("yyyy/MM/dd HH:mm:ss"); //时间
            resultModel.OperatorName = Model.v_operator_name;
            resultModel.PrintTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

            // PLTotalMoney sums f_checkout_money of the first bill's time rules. The same list is
            // fetched again below and added to the receivable total.
            List<bill_order_emp_time_rules> bill_order_emp_time_rules = GarviTro.BLL.BillsManagement.BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(Model.v_no);
            if (bill_order_emp_time_rules != null && bill_order_emp_time_rules.Count > 0)
            {
                resultModel.PLTotalMoney = bill_order_emp_time_rules.Sum(o => o.f_checkout_money.Value);
            }
            // Equipment rental prices are summed, with a null price counted as 0.
            List<base_equipment_record> equipmentModels = GarviTro.BLL.BaseDataManagement.EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(Model.v_no);
            if (equipmentModels != null && equipmentModels.Count > 0)
            {
                resultModel.QCTotalMoeny = equipmentModels.Sum(o => o.f_price.GetValueOrDefault());
            }
            string billRemark = Model.v_mark;
            // Everything from the edit marker text onward is dropped, e.g. "A对上次备注进行了修改为:B" prints
            // "A".
            if (!string.IsNullOrEmpty(billRemark) && billRemark.Contains("对上次备注进行了修改为:"))
            {
                billRemark = billRemark.Substring(0, billRemark.IndexOf("对上次备注进行了修改为:"));
            }
            resultModel.Remark = billRemark;   //备注
            resultModel.RoomName = Model.v_room_name;

            sys_shop_reg_info shopModel = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.GetShopInfoModel();
            if (shopModel != null)  //店铺信息
            {
                resultModel.ShopName = shopModel.v_shop_name;
                resultModel.ShopTelphone = shopModel.v_shop_telphone;
                resultModel.ShopAddress = shopModel.v_shop_address;
            }

            // The QR image is loaded at most once per process into the shared static. An empty
            // setting leaves it null, and it is looked up again on the next call.
            if (PublicInfoManager.CurrentBillsORCodeImage == null)
            {
                string imageStr = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey("software.print.account.code.image", pk);
                if (!string.IsNullOrEmpty(imageStr))
                {
                    PublicInfoManager.CurrentBillsORCodeImage = ImageSourceHelper.BitmapToBitmapImage(imageStr);
                }
            }
            // The welcome text is read with "0" as the default setting value.
            resultModel.ShopWelcome = PublicInfoManager.GetParamSettingValue("shop.welcome.value", "0");  //储存设置的欢迎信息
            resultModel.TotalMoney = 0.00m;
            resultModel.DxcTotalMoeny = 0.00m;

            //------合计计算更改
            base_room_Info czzlModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLbModelByDDNo(Model.v_no); //获取具体房间价格
            // The hand record is used only when no czzl room model exists for the bill.
            base_hand_info handInfoModel = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetBillNoHandModel(Model.v_no);

            
            // The receivable base comes from the first bill's number: the four czzl money fields
            // when that model exists, otherwise the hand's room and service money added to the
            // property's initial value. The per-hand RoomTotalMoney and ServerTotalMoney are not
            // part of it.
            if (czzlModel != null)
            {
                resultModel.YinShouTotalMoney = 0.00m + czzlModel.f_room_money.Value + czzlModel.f_fwf_money.Value + czzlModel.f_guest_room_money.Value + czzlModel.f_kt_room_money.Value;
            }
            else if (handInfoModel != null)
            {
                resultModel.YinShouTotalMoney = resultModel.YinShouTotalMoney + handInfoModel.f_room_money.Value + handInfoModel.f_fwf_money.Value;
            }

            List<bill_order_emp_time_rules> bill_order_emp_time_rulesList = GarviTro.BLL.BillsManagement.BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(Model.v_no);
            if (bill_order_emp_time_rulesList != null && bill_order_emp_time_rulesList.Count > 0)
            {
                resultModel.YinShouTotalMoney = resultModel.YinShouTotalMoney + bill_order_emp_time_rulesList.Sum(o => o.f_checkout_money.Value);
            }

            // Adds equipment and consumption. Example: czzl fields summing to 200, rules of 50,
            // equipment of 30 and consumption of 120 give 400.
            resultModel.YinShouTotalMoney = 0.00m + resultModel.YinShouTotalMoney + resultModel.QCTotalMoeny + xiaofeiTotalMoney;
            // Outside checkout the discount is forced to 0, so the receivable and bill totals are
            // equal.
            if (!IsCheckOut)
            {
                DiscountsTotal = 0.00m;
            }
            // Continuing the example, a discount of 40 leaves a receivable of 360, and the bill
            // total adds the discount back to 400.
            resultModel.YinShouTotalMoney = resultModel.YinShouTotalMoney - DiscountsTotal;

            //计算总费用
            resultModel.BillTotalMoney = resultModel.YinShouTotalMoney + DiscountsTotal;
            resultModel.YouHuiTotalMoney = DiscountsTotal;  //优惠金额

            //三个合计为0.00
            resultModel.ShiShouTotalMoney = 0.00m;
            // The paid, change and rounding totals are printed as 0.00 by this method.
            resultModel.ZhaoLinTotalMoney = 0.00m;
            resultModel.MoLinTotalMoney = 0.00m;

            return resultModel;
        }

        /// <summary>
        /// Builds a flat printout for one bill number, with goods, serve and package lists set
        /// directly on the result. Staff come from comma-separated number and name fields on each
        /// prestore item through appendStaffRemark, not from CommissionStaffList. Room, service,
        /// billing time and receivable totals come from this bill alone. Discount handling matches
        /// the multi-hand method: it counts only at checkout.
        /// </summary>
        public BillCheckPrintModel getAdvanceBillReceiptModels(string ddno, decimal DiscountsTotal, bool IsCheckOut, mem_data memModel, List<SellProductInfoModel> sellProductInfoList)
        {
            //预存消费信息
            List<bill_prestore_item> prestoreItems = BillsManager.Instance.GetPrestoreItemsDDModel(ddno, false);
            // A null or empty result is replaced by a new list, so the checkout rows can be
            // appended below.
            if (prestoreItems == null || prestoreItems.Count == 0)
            {
                prestoreItems = new List<bill_prestore_item>();
            }
            //单据信息
            bill_order_data Model = BillsManager.Instance.GetBillOrderDataModel(ddno);
            if (Model == null)
            {
                // A missing bill leaves a newly constructed bill_order_data, whose fields are read
                // for the header and lookups below.
                Model = new bill_order_data();
            }

            //判断是否结账
            if (IsCheckOut)
            {
                if (sellProductInfoList != null && sellProductInfoList.Count > 0)
                {
                    // Unlike the multi-hand method, there is no bill number filter: every caller
                    // row with a nonzero ccsumstatic is appended.
                    List<SellProductInfoModel> list = sellProductInfoList.Where(s => s.ccsumstatic != 0).ToList();
                    if (list != null && list.Count > 0)
                    {
                        foreach (SellProductInfoModel productInfo in list)
                        {
                            prestoreItems.Add(productInfo.PrestoreItem);
                        }
                    }
                }
            }
            // With merging on, the first row of each status group is rewritten in place and the
            // merged list replaces prestoreItems, so only the summed row is passed on.
            prestoreItems = mergeAdvanceItems(prestoreItems);
            prestoreItems = ItemsComManager.mergeAdvanceAddTuiDishes(prestoreItems);
            // Display rows are built from the merged items. At checkout they are replaced by the
            // caller's whole list, unfiltered, on the next step.
            List<SellProductInfoModel> AllDatas = CheckOutUtilsManager.loadCheckOutItem(prestoreItems, memModel, IsCheckOut);
            if (IsCheckOut)
            {
                AllDatas = sellProductInfoList;
            }

            #region 需求改动设置信息
            bool salesmanIsEmp = PublicInfoManager.GetParamSetting("MaidGradeIsShow", "0");//是否启用员工提成登分数
            string temp = PublicInfoManager.GetParamSettingValue("IsMKGDJFEmployee", "0");//提成登分是否显示员工工号
            bool IsActivate = PublicInfoManager.GetParamSettingDefault("IsActivatePwManage", "0");//是否启用服务项目备注管理
            #endregion

            List<BillItemInfoModel> goodsItems = new List<BillItemInfoModel>();
            List<BillItemInfoModel> serveItems = new List<BillItemInfoModel>();
            List<BillItemInfoModel> packageItems = new List<BillItemInfoModel>();
            if (AllDatas != null && AllDatas.Count > 0)
            {
                foreach (SellProductInfoModel data in AllDatas)
                {
                    BillItemInfoModel item = new BillItemInfoModel();
                    if (data.PrestoreItem.i_item_list_type == "1")//酒果
                    {
                        if (!data.PrestoreItem.v_item_name.Contains("◆"))
                        {
                            data.PrestoreItem.v_item_name = "◆" + data.PrestoreItem.v_item_name;
                        }
                    }
                    if (data.PrestoreItem.i_status == 2)//退单
                    {
                        if (!data.PrestoreItem.v_item_name.Contains("★"))
                        {
                            data.PrestoreItem.v_item_name = "★" + data.PrestoreItem.v_item_name;
                        }
                    }
                    // Only status 1 rows with a negative amount get the ▲ marker here; the other
                    // markers follow the same rules as the multi-hand method.
                    if (data.PrestoreItem.i_status == 1 && data.PrestoreItem.f_amount < 0)
                    {
                        if (!data.PrestoreItem.v_item_name.Contains("▲"))
                        {
                            data.PrestoreItem.v_item_name = "▲" + data.PrestoreItem.v_item_name;
                        }
                    }
                    if (data.PrestoreItem.i_item_list_type == "99") //其它
                    {
                        if (!data.PrestoreItem.v_item_name.Contains("△"))
                        {
                            data.PrestoreItem.v_item_name = "△" + data.PrestoreItem.v_item_name;
                        }
                    }

                    item.ItemName = data.PrestoreItem.v_item_name; //明细名称
                    // .Value throws when the amount, modified price or total money is null.
                    item.ItemNumber = data.PrestoreItem.f_amount.Value;   //数量
                    item.ItemPrice = data.PrestoreItem.f_modify_price.Value; //单价
                    item.ItemTotalMoney = data.PrestoreItem.f_total_money.Value;   //金额
                    item.BillPrestoreItem = data.PrestoreItem;  //信息
                    item.EmpServerSalesmanInfo = ""; //提成
                    // GuestNames starts empty here and is always filled by the guest block below,
                    // ending as "无" at the least.
                    item.GuestNames = "";  //指定客人
                    item.ItemRemark = "";  //备注
                    if (IsActivate)
                    {
                        item.ItemRemark = "备注:" + data.PrestoreItem.v_mark;
                    }
                    // A fresh list is required before the appendStaffRemark calls, which add to it
                    // directly.
                    item.ItemStaffInfoList = new List<BillItemStaffInfoModel>();

                    #region 员工信息
                    string cfRemark = "";
                    // The six calls fix the staff order in ItemStaffInfoList and in the remark:
                    // 普提, 高提, 开钟, 加钟, 点钟, 召钟. Each call takes its own pair of number and name
                    // fields. The last two flags re-add the staff name for goods (on 加钟, 点钟 and
                    // 召钟) and for serve rows (only on 点钟), and these additions happen even with
                    // both settings off.
                    cfRemark = appendStaffRemark(item, data.PrestoreItem.v_no_specify_guest_no, data.PrestoreItem.v_no_specify_guest_name, "普提", ")(普提),", "(普提),", salesmanIsEmp, temp, cfRemark, false, false);
                    cfRemark = appendStaffRemark(item, data.PrestoreItem.v_specify_guest_no, data.PrestoreItem.v_specify_guest_name, "高提", ")(高提),", "(高提),", salesmanIsEmp, temp, cfRemark, false, false);
                    cfRemark = appendStaffRemark(item, data.PrestoreItem.v_overtime_no, data.PrestoreItem.v_overtime_name, "开钟", ")(开钟),", "(开钟),", salesmanIsEmp, temp, cfRemark, false, false);
                    cfRemark = appendStaffRemark(item, data.PrestoreItem.v_call_clock_no, data.PrestoreItem.v_call_clock_name, "加钟", ")(加钟),", "(加钟),", salesmanIsEmp, temp, cfRemark, true, false);
                    cfRemark = appendStaffRemark(item, data.PrestoreItem.v_select_clock_no, data.PrestoreItem.v_select_clock_name, "点钟", ")(点钟),", "(点钟),", salesmanIsEmp, temp, cfRemark, true, true);
                    cfRemark = appendStaffRemark(item, data.PrestoreItem.v_addbell_clock_no, data.PrestoreItem.v_addbell_clock_name, "召钟", ")(召钟),", "(召钟),", salesmanIsEmp, temp, cfRemark, true, false);
                    #endregion

                    #region 指定客人
                    // The name fields are appended as stored, so a field listing several names
                    // ends up with one tag after the whole list. The no-specify name is checked
                    // only for null, while the other five need non-empty text. The trailing ";" is
                    // not trimmed here, e.g. "A;B;".
                    if (data.PrestoreItem.i_item_classify == 1)
                    {
                        if (data.PrestoreItem.v_no_specify_guest_name != null)
                        {
                            item.GuestNames = item.GuestNames + data.PrestoreItem.v_no_specify_guest_name + ";";
                        }
                        if (!string.IsNullOrEmpty(data.PrestoreItem.v_specify_guest_name))
                        {
                            item.GuestNames = item.GuestNames + data.PrestoreItem.v_specify_guest_name + ";";
                        }
                        if (!string.IsNullOrEmpty(data.PrestoreItem.v_overtime_name))
                        {
                            item.GuestNames = item.GuestNames + data.PrestoreItem.v_overtime_name + ";";
                        }
                        if (!string.IsNullOrEmpty(data.PrestoreItem.v_call_clock_name))
                        {
                            item.GuestNames = item.GuestNames + data.PrestoreItem.v_call_clock_name + ";";
                        }
                        if (!string.IsNullOrEmpty(data.PrestoreItem.v_select_clock_name))
                        {
                            item.GuestNames = item.GuestNames + data.PrestoreItem.v_select_clock_name + ";";
                        }
                        if (!string.IsNullOrEmpty(data.PrestoreItem.v_addbell_clock_name))
                        {
                            item.GuestNames = item.GuestNames + data.PrestoreItem.v_addbell_clock_name + ";";
                        }
                    }
                    else
                    {
                        // Non-goods rows tag each name group: "(普提);" and "(高提);" in full, and
                        // "(开);", "(加);", "(点);", "(召);" for the clock types.
                        if (data.PrestoreItem.v_no_specify_guest_name != null)
                        {
                            item.GuestNames = item.GuestNames + data.PrestoreItem.v_no_specify_guest_name + "(普提);";
                        }
                        if (!string.IsNullOrEmpty(data.PrestoreItem.v_specify_guest_name))
                        {
                            item.GuestNames = item.GuestNames + data.PrestoreItem.v_specify_guest_name + "(高提);";
                        }
                        if (!string.IsNullOrEmpty(data.PrestoreItem.v_overtime_name))
                        {
                            item.GuestNames = item.GuestNames + data.PrestoreItem.v_overtime_name + "(开);";
                        }
                        if (!string.IsNullOrEmpty(data.PrestoreItem.v_call_clock_name))
                        {
                            item.GuestNames = item.GuestNames + data.PrestoreItem.v_call_clock_name + "(加);";
                        }
                        if (!string.IsNullOrEmpty(data.PrestoreItem.v_select_clock_name))
                        {
                            item.GuestNames = item.GuestNames + data.PrestoreItem.v_select_clock_name + "(点);";
                        }
                        if (!string.IsNullOrEmpty(data.PrestoreItem.v_addbell_clock_name))
                        {
                            item.GuestNames = item.GuestNames + data.PrestoreItem.v_addbell_clock_name + "(召);";
                        }
                    }
                    if (string.IsNullOrEmpty(item.GuestNames))
                    {
                        item.GuestNames = "无";
                    }
                    #endregion

                    // With staff text and a salesman, the trailing comma stays before the "/",
                    // e.g. "05(点钟),/S". Without a salesman the comma is trimmed, giving "05(点钟)".
                    // The prefix is "提成:" for goods and "技师:" otherwise.
                    if (!string.IsNullOrEmpty(cfRemark))
                    {
                        if (!string.IsNullOrEmpty(data.PrestoreItem.v_salesman_name))
                        {
                            cfRemark = cfRemark + "/" + data.PrestoreItem.v_salesman_name;
                        }
                        else
                        {
                            cfRemark = cfRemark.TrimEnd(',');
                        }
                        if (data.PrestoreItem.i_item_classify == 1)
                        {
                            item.EmpServerSalesmanInfo = "提成:" + cfRemark;
                        }
                        else
                        {
                            item.EmpServerSalesmanInfo = "技师:" + cfRemark;
                        }
                    }
                    else
                    {
                        // Without staff text, the info is "/" plus the salesman name, or "" when
                        // there is no salesman.
                        if (!string.IsNullOrEmpty(data.PrestoreItem.v_salesman_name))
                        {
                            cfRemark = cfRemark + "/" + data.PrestoreItem.v_salesman_name;
                        }
                        item.EmpServerSalesmanInfo = cfRemark;
                    }

                    #region 分类
                    // Same classification rules as the multi-hand method; rows matching none of
                    // the three cases are dropped from every list and sum.
                    if (data.PrestoreItem.i_item_classify == 0 && data.PrestoreItem.i_item_list_type != "99")
                    {
                        serveItems.Add(item);
                    }
                    else if (data.PrestoreItem.i_item_classify == 1 && data.PrestoreItem.i_item_list_type != "99")
                    {
                        goodsItems.Add(item);
                    }
                    else if (data.PrestoreItem.i_item_classify == 2 || data.PrestoreItem.i_item_list_type == "99")
                    {
                        packageItems.Add(item);
                    }
                    #endregion
                }
            }

            BillCheckPrintModel resultModel = new BillCheckPrintModel();
            // The three lists are exposed directly; this method has no per-hand sections.
            resultModel.BillGoodsInfoList = goodsItems;
            resultModel.BillServesInfoList = serveItems;
            resultModel.BillPackageInfoList = packageItems;

            decimal goodsTotalBnk = 0;
            // Goods money, serve money, package money and the counts use the same status, amount
            // and list type filters as the per-hand sums.
            List<BillItemInfoModel> goodList1 = goodsItems.Where(o => o.BillPrestoreItem.i_status != 1 && o.BillPrestoreItem.f_amount > 0).ToList();
            if (goodList1 != null && goodList1.Count > 0)
            {
                foreach (BillItemInfoModel data in goodList1)
                {
                    if (data.BillPrestoreItem.i_status != 2)   //剔除退单
                    {
                        goodsTotalBnk = goodsTotalBnk + data.BillPrestoreItem.f_price.Value * data.BillPrestoreItem.f_amount.Value;
                    }
                }
            }
            resultModel.GoodsMoney = Math.Round(goodsTotalBnk, 2); //餐饮金额
            goodsTotalBnk = 0;
            List<BillItemInfoModel> goodList2 = serveItems.Where(o => o.BillPrestoreItem.i_status != 1).ToList();
            if (goodList2 != null && goodList2.Count > 0)
            {
                foreach (BillItemInfoModel data in goodList2)
                {
                    if (data.BillPrestoreItem.i_status != 2)
                    {
                        goodsTotalBnk = goodsTotalBnk + data.BillPrestoreItem.f_price.Value * data.BillPrestoreItem.f_amount.Value;
                    }
                }
            }
            resultModel.ServerMoney = Math.Round(goodsTotalBnk, 2);//服务金额
            goodsTotalBnk = 0;
            List<BillItemInfoModel> goodList3 = packageItems.Where(o => o.BillPrestoreItem.i_status != 1 && o.BillPrestoreItem.f_amount > 0).ToList();
            if (goodList3 != null && goodList3.Count > 0)
            {
                foreach (BillItemInfoModel data in goodList3)
                {
                    if (data.BillPrestoreItem.i_status != 2 && data.BillPrestoreItem.i_item_list_type != "99")
                    {
                        goodsTotalBnk = goodsTotalBnk + data.BillPrestoreItem.f_price.Value * data.BillPrestoreItem.f_amount.Value;
                    }
                }
            }
            // Math.Round with two digits uses banker's rounding by default, as in the per-hand
            // sums.
            resultModel.PackageMoney = Math.Round(goodsTotalBnk, 2); //培训金额
            var amount = 0.0m;
            goodsItems.Where(m => m.BillPrestoreItem.i_status != 1).ToList().ForEach(v => amount = amount + v.BillPrestoreItem.f_amount.Value);
            resultModel.GoodsNumber = amount;
            amount = 0.0m;
            serveItems.Where(m => m.BillPrestoreItem.i_status != 1).ToList().ForEach(v => amount = amount + v.BillPrestoreItem.f_amount.Value);
            resultModel.ServerNumber = amount;
            amount = 0.0m;
            packageItems.Where(m => m.BillPrestoreItem.i_status != 1).ToList().ForEach(v => amount = amount + v.BillPrestoreItem.f_amount.Value);
            resultModel.PackageNumber = amount;
            // TotalMoney also becomes XiaoFeiTotalMoney further down and feeds the receivable
            // total.
            resultModel.TotalMoney = resultModel.GoodsMoney + resultModel.ServerMoney + resultModel.PackageMoney;

            #region 计费时长
            // Seconds are turned into hh:mm:ss. Hours come from integer division and are not
            // limited to 24: 93784 seconds gives 26 hours, 3 minutes and 4 seconds, printed
            // "26:03:04", and 125 seconds prints "00:02:05". i_jfsc.Value throws when it is null.
            TimeSpan billingSpan = new TimeSpan(0, 0, Model.i_jfsc.Value);
            string billingTime = "";
            int hours = Model.i_jfsc.Value / 3600;
            if (hours > 0)
            {
                billingTime = string.Format("{0:00}", hours) + ":" + string.Format("{0:00}", billingSpan.Minutes) + ":" + string.Format("{0:00}", billingSpan.Seconds);
            }
            else if (hours == 0 && billingSpan.Minutes > 0)
            {
                billingTime = "00:" + string.Format("{0:00}", billingSpan.Minutes) + ":" + string.Format("{0:00}", billingSpan.Seconds);
            }
            else if (hours == 0 && billingSpan.Minutes == 0)
            {
                billingTime = "00:00:" + string.Format("{0:00}", billingSpan.Seconds);
            }
            resultModel.BillingTime = billingTime;
            #endregion

            // Member info and remaining-times info are explicitly null on this printout.
            resultModel.BillMemInfo = null;
            resultModel.BillOrder = Model; //单据信息
            resultModel.BillRemainTimesInfoList = null;
            resultModel.BuyerBuyingCreditInfo = null;// 挂账信息
            // When the bill has a GuaZhangBill, its name and f_xy_money are printed as the credit
            // info; f_xy_money.Value must be set.
            mem_protocol_bill guaZhangBill = ProtocolAccountManager.Instance.GetGuaZhangBill(Model.v_no);
            if (guaZhangBill != null)
            {
                BuyerBuyingCreditInfoModel creditInfo = new BuyerBuyingCreditInfoModel();
                creditInfo.BuyerBuyingCreditName = guaZhangBill.v_gzuname;
                creditInfo.BuyerBuyingCreditMoney = guaZhangBill.f_xy_money.Value;
                resultModel.BuyerBuyingCreditInfo = creditInfo;
            }
            resultModel.ddno = Model.v_no;
            resultModel.GroupNo = "";
            // HandNo and HandName come from the bill here, while the multi-hand method puts them
            // into each section label instead.
            resultModel.HandNo = Model.v_hand_no;
            resultModel.HandName = Model.v_hand_name;
            resultModel.OpenTime = Model.t_open_room_time.ToString("yyyy/MM/dd HH:mm:ss"); //时间
            resultModel.OperatorName = Model.v_operator_name;
            resultModel.PrintTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            string billRemark = Model.v_mark;
            if (!string.IsNullOrEmpty(billRemark) && billRemark.Contains("对上次备注进行了修改为:"))
            {
                billRemark = billRemark.Substring(0, billRemark.IndexOf("对上次备注进行了修改为:"));
            }
            resultModel.Remark = billRemark;   //备注
            resultModel.RoomName = Model.v_room_name;
            resultModel.QCTotalMoeny = 0.00m;
            List<base_equipment_record> equipmentModels = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(Model.v_no);
            if (equipmentModels != null && equipmentModels.Count > 0)
            {
                resultModel.QCTotalMoeny = equipmentModels.Sum(o => o.f_price.GetValueOrDefault());
            }
            // PLTotalMoney is the sum of the bill's time rules, fetched again further down for the
            // receivable total.
            List<bill_order_emp_time_rules> empTimeRules = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(Model.v_no);
            if (empTimeRules != null && empTimeRules.Count > 0)
            {
                resultModel.PLTotalMoney = empTimeRules.Sum(o => o.f_checkout_money.Value);
            }
            // ServerTotalMoney is the bill's fwf money. RoomTotalMoney is the bill's room money
            // plus the room's kt and guest money when the room is found, e.g. 100 + 20 + 10 = 130.
            resultModel.ServerTotalMoney = Model.f_fwf_money.Value;
            resultModel.RoomTotalMoney = 0.00m;
            resultModel.RoomTotalMoney = Model.f_room_money.Value;
            base_room_Info roomModel = RoomInfoManager.Instance.GetRoomInfoModel(Model.i_room_pk.Value);
            if (roomModel != null)
            {
                resultModel.RoomTotalMoney = resultModel.RoomTotalMoney + (roomModel.f_kt_room_money.Value + roomModel.f_guest_room_money.Value);
            }
            resultModel.DxcTotalMoeny = 0.00m;

            sys_shop_reg_info shopModel = SoftShopManagement.Instance.GetShopInfoModel();
            if (shopModel != null)  //店铺信息
            {
                resultModel.ShopName = shopModel.v_shop_name;
                resultModel.ShopTelphone = shopModel.v_shop_telphone;
                resultModel.ShopAddress = shopModel.v_shop_address;
            }
            if (PublicInfoManager.CurrentBillsORCodeImage == null)
            {
                string imageStr = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey("software.print.account.code.image", pk);
                if (!string.IsNullOrEmpty(imageStr))
                {
                    PublicInfoManager.CurrentBillsORCodeImage = ImageSourceHelper.BitmapToBitmapImage(imageStr);
                }
            }
            resultModel.ShopWelcome = PublicInfoManager.GetParamSettingValue("shop.welcome.value", "0");  //储存设置的欢迎信息

            // The receivable base takes the four czzl money fields when that model exists.
            // Otherwise, if a hand record exists, it takes the room's kt and guest money plus the
            // hand's room and service money. With neither, it starts at 0.
            base_room_Info czzlModel = RoomInfoManager.Instance.getCzzlLbModelByDDNo(Model.v_no); //获取具体房间价格
            base_hand_info handInfoModel = HandManager.Instance.GetBillNoHandModel(Model.v_no);
            decimal yinShouMoney = 0.00m;
            if (czzlModel != null)
            {
                yinShouMoney = yinShouMoney + (czzlModel.f_room_money.Value + czzlModel.f_fwf_money.Value + czzlModel.f_guest_room_money.Value + czzlModel.f_kt_room_money.Value);
            }
            else if (handInfoModel != null)
            {
                base_room_Info handRoomModel = RoomInfoManager.Instance.GetRoomInfoModel(Model.i_room_pk.Value);
                if (handRoomModel != null)
                {
                    yinShouMoney = yinShouMoney + (handRoomModel.f_kt_room_money.Value + handRoomModel.f_guest_room_money.Value);
                }
                yinShouMoney = yinShouMoney + (handInfoModel.f_room_money.Value + handInfoModel.f_fwf_money.Value);
            }
            List<bill_order_emp_time_rules> empTimeRulesList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(Model.v_no);
            if (empTimeRulesList != null && empTimeRulesList.Count > 0)
            {
                yinShouMoney = yinShouMoney + empTimeRulesList.Sum(o => o.f_checkout_money.Value);
            }
            // Outside checkout the discount is 0, so the receivable and bill totals match.
            if (!IsCheckOut)
            {
                DiscountsTotal = 0.00m;
            }
            // Example: a base of 150, no equipment and consumption of 80 give 230. A checkout
            // discount of 30 makes the receivable 200, while BillTotalMoney keeps 230.
            yinShouMoney = yinShouMoney + resultModel.QCTotalMoeny + resultModel.TotalMoney;
            resultModel.XiaoFeiTotalMoney = resultModel.TotalMoney;
            resultModel.YinShouTotalMoney = yinShouMoney - DiscountsTotal;
            resultModel.BillTotalMoney = yinShouMoney;  //计算总费用
            resultModel.YouHuiTotalMoney = DiscountsTotal;  //优惠金额

            //三个合计为0.00
            resultModel.ShiShouTotalMoney = 0.00m;
            resultModel.MoLinTotalMoney = 0.00m;
            // The paid, rounding and change totals are printed as 0.00 by this method.
            resultModel.ZhaoLinTotalMoney = 0.00m;

            return resultModel;
        }

        //拆分员工信息并拼接提成备注
        private static string appendStaffRemark(BillItemInfoModel item, string staffNos, string staffNames, string clockTypeName, string fullSuffix, string shortSuffix, bool salesmanIsEmp, string temp, string cfRemark, bool repeatGoodsName, bool repeatServeName)
        {
            // If either list is null, nothing is added and the remark comes back unchanged.
            if (staffNos == null || staffNames == null)
            {
                return cfRemark;
            }
            // Names are paired with numbers by position, so "03,05" with "A,B" gives 03→A and
            // 05→B.
            string[] noArray = staffNos.Split(',');
            string[] nameArray = staffNames.Split(',');
            for (int i = 0; i < noArray.Length; i++)
            {
                // Empty number entries are skipped while the index still advances, so for "03,,05"
                // the entries 03 and 05 keep the name at the same position.
                if (string.IsNullOrEmpty(noArray[i]))
                {
                    continue;
                }
                BillItemStaffInfoModel staffInfoModel = new BillItemStaffInfoModel();
                staffInfoModel.StaffNo = noArray[i];
                staffInfoModel.StaffName = nameArray[i];
                staffInfoModel.ClockTypeName = clockTypeName;
                item.ItemStaffInfoList.Add(staffInfoModel);
                if (item.BillPrestoreItem.i_item_classify == 1)
                {
                    if (salesmanIsEmp && temp == "1")
                    {
                        // Goods rows ignore the clock suffixes. With both settings on, number 05
                        // and name N give "N(05),".
                        cfRemark = cfRemark + staffInfoModel.StaffName + "(" + staffInfoModel.StaffNo + "),";
                    }
                    else if (salesmanIsEmp)
                    {
                        cfRemark = cfRemark + staffInfoModel.StaffNo + ",";
                    }
                    else if (temp == "1")
                    {
                        cfRemark = cfRemark + staffInfoModel.StaffName + ",";
                    }
                    // The repeat flags append the name again after the format chosen above, or on
                    // its own when both settings are off. For a goods row with 点钟, number 05 and
                    // name N and only salesmanIsEmp on, the result is "05,N,".
                    if (repeatGoodsName)
                    {
                        cfRemark = cfRemark + staffInfoModel.StaffName + ",";
                    }
                }
                else
                {
                    if (salesmanIsEmp && temp == "1")
                    {
                        // With both settings on, name N, number 05 and fullSuffix ")(点钟)," give
                        // "N(05)(点钟),".
                        cfRemark = cfRemark + staffInfoModel.StaffName + "(" + staffInfoModel.StaffNo + fullSuffix;
                    }
                    else if (salesmanIsEmp)
                    {
                        cfRemark = cfRemark + staffInfoModel.StaffNo + shortSuffix;
                    }
                    else if (temp == "1")
                    {
                        cfRemark = cfRemark + staffInfoModel.StaffName + shortSuffix;
                    }
                    // Only the 点钟 call sets this flag, so a serve row with number 05, name N and
                    // only salesmanIsEmp on gets "05(点钟),N(点钟),".
                    if (repeatServeName)
                    {
                        cfRemark = cfRemark + staffInfoModel.StaffName + shortSuffix;
                    }
                }
            }
            return cfRemark;
        }
        
        //合并预存
        private static List<bill_prestore_item> mergeAdvanceItems(List<bill_prestore_item> advanceItems)
        {
            List<bill_prestore_item> resultData = new List<bill_prestore_item>();
            // Any value other than "1", including a missing setting, returns the input list
            // itself, unchanged.
            string advanceGiftValue = PublicInfoManager.GetParamSettingValue("software.escostprint.advance.merge", pk);  //获取配置文件里的相关信息
            if (advanceGiftValue == "1")
            {
                // The filters work on a copy of the list, but the items are shared references, so
                // the first item of each status group is changed in the caller's objects too.
                List<bill_prestore_item> content = advanceItems.ToList();
                List<bill_prestore_item> zpItems1 = content.Where(m => m.i_item_list_type != "预存消费").ToList();
                resultData.AddRange(zpItems1);
                List<bill_prestore_item> zpItems2 = content.Where(m => m.i_item_list_type == "预存消费" && m.i_status == 0).ToList();
                if (zpItems2 != null && zpItems2.Count > 0)
                {
                    bill_prestore_item zp2Item = zpItems2.FirstOrDefault();
                    // LINQ Sum over nullable decimals skips nulls: status 0 rows with amounts 1, 2
                    // and null and totals 10, 20 and null leave the first row with amount 3 and
                    // total 30.
                    zp2Item.f_amount = zpItems2.Sum(m => m.f_amount);
                    zp2Item.f_total_money = zpItems2.Sum(m => m.f_total_money);
                    zp2Item.f_item_integral = zpItems2.Sum(m => m.f_item_integral);
                    resultData.Add(zp2Item);
                }

                List<bill_prestore_item> normalItems = content.Where(m => m.i_item_list_type == "预存消费" && m.i_status == 1).ToList();
                if (normalItems != null && normalItems.Count > 0)
                {
                    bill_prestore_item normalData = normalItems.FirstOrDefault();
                    // Status 1 rows are summed the same way, so positive and negative amounts
                    // cancel out in the one row.
                    normalData.f_amount = normalItems.Sum(m => m.f_amount);
                    normalData.f_total_money = normalItems.Sum(m => m.f_total_money);
                    normalData.f_item_integral = normalItems.Sum(m => m.f_item_integral);

                    resultData.Add(normalData);
                }
                List<bill_prestore_item> tuiItems = content.Where(m => m.i_item_list_type == "预存消费" && m.i_status == 2).ToList();
                if (tuiItems != null && tuiItems.Count > 0)
                {
                    bill_prestore_item tuiData = tuiItems.FirstOrDefault();
                    // Refund rows with status 2 collapse into one row, which keeps the ★ marker
                    // rule and stays out of the money sums.
                    tuiData.f_amount = tuiItems.Sum(m => m.f_amount);
                    tuiData.f_total_money = tuiItems.Sum(m => m.f_total_money);
                    tuiData.f_item_integral = tuiItems.Sum(m => m.f_item_integral);

                    resultData.Add(tuiData);
                }
            }
            else
            {
                resultData = advanceItems;
            }

            return resultData;
        }

    }
}
