/*
 * Opens a room for business: it builds a new bill from the request, stamps the room with that bill
 * and resets its running counters, and then records the staff timing rules tied to the bill. The
 * opening time is read once and shared by the bill, the room and the timing rules. After the room
 * is saved, the code notifies the room devices, records any prepaid deposit, and adds at most one
 * opening item (a service, a goods item, or a package with its detail rows), which can trigger two
 * kinds of print. Last, it reports the opening to the web service when uploads are allowed. The
 * bill is added before the deposit and items because both are keyed by the bill number stored on
 * the room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using System.Data.SqlClient;
using GarviTro.Common;
using System.Data.Entity;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.DeviceManager;
using System.Windows;
using ElmeVia.Modules.StaticVariables;
using VallaNia;
using System.Drawing.Printing;
using ElmeVia.Models.Model;
using System.Runtime.CompilerServices;
using ElmeVia.Models.Model.MethodParameterClass;
using GarviTro.BLL.MarketingProgramManagement;
using Newtonsoft.Json;
using QuaviNex.Log;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.WebManager;
namespace ElmeVia.Modules.RoomManager
{
    /// <summary>
    /// 跟单个房间的相关操作（跟桌台信息模块相关的操作）
    /// </summary>
    public partial class TableInfoManager
    {
        /// <summary>
        /// 开台
        /// </summary>
        /// <param name="startOpenTableClass"></param>
        /// <param name="dataInfoTypeSource"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartOpenTable(StartOpenTableClass startOpenTableClass, DataInfoTypeSource dataInfoTypeSource = DataInfoTypeSource.NativeInfo)
        {
            // A missing request or room ends the call silently, before any bill, room or device
            // change, so the caller gets no sign that nothing happened.
            if (startOpenTableClass == null || startOpenTableClass.roomInfo == null)
            {
                return;
            }
            // This is the caller's own room object, not a copy, so every change below, including
            // the billing-rule fields, is visible to the caller.
            base_room_Info roomInfo = startOpenTableClass.roomInfo;
            string info;
            bool isSendItems = false;

            #region 账单赋值
            bill_order_data orderModel = new bill_order_data();
            // DateTime.Now is read once, and the open, pay, return and start times all copy it, so
            // they match exactly; the room and timing rules reuse the same value later.
            orderModel.t_open_room_time = DateTime.Now;
            orderModel.t_pay_time = orderModel.t_open_room_time;
            orderModel.t_return_back_time = orderModel.t_open_room_time;
            orderModel.t_start_time = orderModel.t_open_room_time;
            orderModel.v_no = startOpenTableClass.strBillNo;
            // A new bill is its own related bill, so the related number starts equal to the bill
            // number.
            orderModel.v_relevance_no = orderModel.v_no;
            orderModel.i_status = 0;
            orderModel.v_room_name = roomInfo.v_name;
            orderModel.v_room_no = roomInfo.v_no;
            orderModel.i_room_pk = roomInfo.pk;
            orderModel.i_people = roomInfo.i_people;
            orderModel.v_mark = startOpenTableClass.strMark;
            // The salesman and staff commission are recorded only for a real employee key above 0;
            // a model with pk 0 is ignored.
            if (startOpenTableClass.yxEmpModel != null && startOpenTableClass.yxEmpModel.pk > 0)
            {
                orderModel.i_yx_pk = startOpenTableClass.yxEmpModel.pk;
                orderModel.v_yx_name = startOpenTableClass.yxEmpModel.v_name;
                orderModel.f_oper_money = startOpenTableClass.staffMoney;
            }
            // The logged-in user is recorded as the opener with type 0. If an opening employee is
            // supplied, the block at 135 overwrites this, so these two blocks must keep their
            // order.
            if (PublicVariables.CurrentUser != null)
            {
                orderModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                orderModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                orderModel.i_kt_type = 0;  //开台会员类型
                orderModel.v_kt_no = PublicVariables.CurrentUser.v_no;
                orderModel.v_kt_name = PublicVariables.CurrentUser.v_name;
            }
            if (PublicVariables.CurrentShiftModel != null)
            {
                orderModel.i_shift_pk = PublicVariables.CurrentShiftModel.pk;//排班ID
                orderModel.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }
            // An opening always starts the bill with zero deposit, zero money and zero billed
            // time. The deposit is replaced only by the check that follows.
            orderModel.i_wm_type = 0; // 0是正确账单，1为错误账单
            orderModel.i_type = 1;
            orderModel.f_deposit_money = 0;
            orderModel.f_money = 0;
            orderModel.f_payed_money = 0;
            orderModel.i_jfsc = 0;

            //手牌
            if (startOpenTableClass.handLists != null && startOpenTableClass.handLists.Count > 0)
            {
                // The hand-card keys and numbers are joined with a trailing comma after each, and
                // the null starting value is treated as empty by string.Concat. For example, cards
                // with pk 5 and 9 give "5,9,".
                foreach (base_hand_info hand in startOpenTableClass.handLists)
                {
                    orderModel.v_hand_pk = string.Concat(orderModel.v_hand_pk, hand.pk.ToString(), ",");
                    orderModel.v_hand_no = string.Concat(orderModel.v_hand_no, hand.v_no, ",");
                }
            }

            if (startOpenTableClass.member != null)
            {
                orderModel.i_member_pk = startOpenTableClass.member.pk;
                orderModel.v_member_card = startOpenTableClass.member.v_card_no;
                orderModel.v_member_name = startOpenTableClass.member.v_name;
                orderModel.v_member_no = startOpenTableClass.member.v_no;
            }

            //计费规则
            if (startOpenTableClass.timeRulesModel != null)
            {
                // i_czlx_pk.Value throws if the room has no room type, so a rule can only be
                // applied to a typed room.
                base_room_type roomTypeModel = RoomInfoManager.Instance.GetRoomTypeModel(roomInfo.i_czlx_pk.Value);
                // When the room type's add-way is 1, the chosen rule is parked in i_jfgz_pk_wait
                // and the active rule is set to -2 with an empty name. In that case the bill gets
                // no rule key or name. Otherwise the rule takes effect at once on both the room
                // and the bill.
                if (roomTypeModel != null && roomTypeModel.i_mr_jfgz_add_way == 1)
                {
                    roomInfo.i_jfgz_pk_wait = startOpenTableClass.timeRulesModel.pk;
                    roomInfo.i_jfgz_pk = -2;
                    roomInfo.v_jfgz_name = "";
                }
                else
                {
                    roomInfo.i_jfgz_pk = startOpenTableClass.timeRulesModel.pk;
                    roomInfo.v_jfgz_name = startOpenTableClass.timeRulesModel.v_name;
                    orderModel.i_accounting_rules_pk = startOpenTableClass.timeRulesModel.pk;   //计费规则ID
                    orderModel.v_accounting_rules_name = startOpenTableClass.timeRulesModel.v_name;
                }
            }

            // A deposit is put on the bill only when the amount is nonzero and a payment method is
            // given. SaveDepositPayment applies the same test before writing its own record.
            if (startOpenTableClass.depositMoney != 0 && startOpenTableClass.paymentMethod != null)
            {
                orderModel.f_deposit_money = startOpenTableClass.depositMoney;  //开台预付款金额
                orderModel.i_deposit_payment_type = startOpenTableClass.paymentMethod != null ? startOpenTableClass.paymentMethod.i_payment_type : 0;  //开台预付款方式  receiptcommon 中存储的支付方式
            }
            //第二代转过来的账单号
            orderModel.v_reserve_no = startOpenTableClass.strYdBillNo;
            // An explicit opening employee replaces the logged-in user as opener and switches the
            // opener type to 1.
            if (startOpenTableClass.ktEmpModel != null)
            {
                orderModel.i_kt_type = 1;
                orderModel.v_kt_no = startOpenTableClass.ktEmpModel.v_no;
                orderModel.v_kt_name = startOpenTableClass.ktEmpModel.v_name;
            }
            // The bill is added before the room is updated, because the room and every record
            // created below refer to it through orderModel.v_no.
            BillsManager.Instance.AddBillOrderData(orderModel);
            #endregion

            #region 给房间赋值
            // The room is marked as in use (status 1) and linked to the bill. Its time and money
            // counters are cleared so nothing is carried over from the previous bill.
            roomInfo.f_dd_money = 0;
            roomInfo.v_dd_no = orderModel.v_no;
            roomInfo.i_status = 1;
            roomInfo.t_kaitai_time = orderModel.t_open_room_time;
            roomInfo.t_zanting_time = orderModel.t_open_room_time;
            roomInfo.i_ztjf = 0;
            roomInfo.i_jfsc = 0;
            roomInfo.i_ztsc = 0;
            roomInfo.f_zdxf_money = 0;
            roomInfo.f_sp_money = 0;
            roomInfo.i_fwf_ztsc = 0;
            roomInfo.f_room_money = 0;
            roomInfo.i_auto_gbdk = 0;
            roomInfo.f_fwf_money = 0;
            roomInfo.f_guest_room_money = 0;
            // The three room settings taken from the request are copied as given; they are not
            // checked against the room type.
            roomInfo.i_tzjfsc = startOpenTableClass.i_tzjfsc;
            roomInfo.i_tzjf = startOpenTableClass.ztjf;
            roomInfo.i_gbdk = startOpenTableClass.gbdk;
            // The room's opening charge comes from its default opening charge. f_dd_money, which
            // was zeroed above, then takes this same value, so a default of 50 leaves both fields
            // at 50.
            roomInfo.f_kt_room_money = roomInfo.f_mr_kt_room_money;
            roomInfo.f_dd_money = roomInfo.f_kt_room_money;
            roomInfo.t_bkt_kdtime = DateTime.Now;
            roomInfo.i_bkt_kdlx = 0;
            roomInfo.i_bkt_kdsc = 0;
            // The room is saved only once, after all of its fields are set, so the billing-rule
            // choice made earlier is saved with it.
            RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
            #endregion

            //员工计时规则
            if (startOpenTableClass.empTimeRuleList != null && startOpenTableClass.empTimeRuleList.Count > 0)
            {
                foreach (bill_order_emp_time_rules empTimeRule in startOpenTableClass.empTimeRuleList)
                {
                    // Each timing rule is stamped with this bill, room and opening time, and gets
                    // a fresh GUID, so rules for the same employee remain separate rows.
                    empTimeRule.t_create_time = DateTime.Now;
                    empTimeRule.t_kaitai_time = orderModel.t_open_room_time;
                    empTimeRule.v_dd_no = orderModel.v_no;
                    empTimeRule.i_room_pk = roomInfo.pk;
                    empTimeRule.v_guid = Guid.NewGuid().ToString();
                    BillOrderEmpTimeRuleManager.Instance.AddBillOrderEmpTimeRule(empTimeRule);

                    // i_emp_pk.Value throws if a rule has no employee. An employee who is not
                    // found is skipped, but that employee's rule has already been added.
                    emp_staff_info staffInfo = EmployeeManager.Instance.GetEmployeeInfoModel(empTimeRule.i_emp_pk.Value);
                    if (staffInfo == null)
                    {
                        continue;
                    }
                    // The staff member is tied to this bill with type 1.
                    staffInfo.i_type = 1;
                    // The employee is linked to this bill number, so the employee record points
                    // back to the room's bill.
                    staffInfo.v_no_dd_no = orderModel.v_no;
                    EmployeeManager.Instance.UpdateEmployeeInfo(staffInfo);
                }
            }

            // The log entry holds the operator name and number, the bill number, the reservation
            // number and the joined hand-card numbers, with nulls shown as empty by string.Format.
            info = string.Format("【StartOpenTable】\n操作人：{0}\n操作人编号：{1}\n账单号：{2}\n预定账单号：{3}\n手牌号：{4}",
                PublicVariables.CurrentUser.v_name,
                PublicVariables.CurrentUser.v_no,
                orderModel.v_no,
                orderModel.v_reserve_no,
                orderModel.v_hand_no);
            LogHelper.WriteLog("【开台】", info, 0);

            //发送开台命令
            BellMessageManager.Instance.SendMainScreenInfo(roomInfo.pk);
            // Device notices are sent after the room is saved: the main screen, the room light
            // (turned on), the hardware open-table command, and the LED display.
            IsRoomLightControlDevice(roomInfo, true, false);
            FourHardwareClass.Instance.IsToFourHardware(roomInfo, FourHardwareOperateEnum.OpenTable, 1, 1, 0);
            // i_jfgz_pk.Value throws if the room has no rule key. When the rule was parked above,
            // the key passed here is -2.
            base_time_rules timeRulesModel = TimeRulesManager.Instance.GetTimeRulesModel(roomInfo.i_jfgz_pk.Value);
            FourHardwareClass.Instance.KtLEDFourHardware(roomInfo, timeRulesModel, 0);
            try
            {
                // The deposit is written only after v_dd_no was set on the room, because
                // SaveDepositPayment reads the bill number from there. Any exception is discarded,
                // so a failed deposit still lets the opening finish.
                SaveDepositPayment(roomInfo, startOpenTableClass.depositMoney, startOpenTableClass.paymentMethod);
            }
            catch (Exception)
            {
            }

            #region 初始化服务数据流
            // Only one opening item is added. A service item takes priority over a goods item, and
            // a goods item over a package.
            if (startOpenTableClass.serverItemModel != null)
            {
                //初始化ServerItem
                base_server_item_info serverItemModel = startOpenTableClass.serverItemModel;
                List<bill_prestore_item> serverItemList = new List<bill_prestore_item>();
                bill_prestore_item serverItem = new bill_prestore_item();
                // i_item_classify marks the row kind: 0 for a service, 1 for goods and 2 for a
                // package, as set in the three branches.
                serverItem.i_item_classify = 0;
                serverItem.f_amount = 1;
                serverItem.i_item_pk = serverItemModel.pk;
                // i_duration.Value throws if the service has no duration; the value is converted
                // to whole minutes as an int.
                serverItem.i_service_duration = Convert.ToInt32(serverItemModel.i_duration.Value);
                serverItem.i_kq_dstx = serverItemModel.i_kq_dstx;
                serverItem.i_kq_yybb = serverItemModel.i_kq_yybb;
                serverItem.i_dstx_time = serverItemModel.i_dstx_time;
                serverItem.v_item_no = serverItemModel.v_no;
                serverItem.v_item_name = serverItemModel.v_name;
                serverItem.v_item_type_no = serverItemModel.v_type_no;
                serverItem.v_item_type_name = serverItemModel.v_type_name;
                serverItem.f_price = serverItemModel.f_retail_price;
                serverItem.f_modify_price = serverItemModel.f_retail_price;
                serverItem.f_total_money = serverItemModel.f_retail_price;
                serverItem.i_operator_pk = PublicVariables.CurrentUser.pk;
                serverItem.v_operator_name = PublicVariables.CurrentUser.v_name;
                serverItem.i_op_status = 1;
                serverItem.i_pay_status = 0;
                serverItem.i_status = 0;
                serverItem.t_create_time = DateTime.Now;
                serverItem.t_dc_time = DateTime.Now;
                serverItem.v_danwei_name = serverItemModel.v_unit_name;
                serverItem.v_specs = serverItemModel.v_specis;
                // Each added row gets its own GUID key, so adding the same item twice yields
                // distinct rows.
                serverItem.v_dishes_key = Guid.NewGuid().ToString();
                serverItem.i_ydc = 1;
                serverItem.v_room_name = roomInfo.v_name;
                serverItem.v_room_no = roomInfo.v_no;
                serverItem.v_hand_no = orderModel.v_hand_no;
                serverItem.v_mark = "";
                // The total is recomputed as amount times modified price. With amount 1 and a
                // retail price of 30, it stays 30.
                serverItem.f_total_money = serverItem.f_amount * serverItem.f_modify_price;
                serverItem.i_salesman_pk = 0;
                serverItem.v_salesman_name = null;
                serverItem.v_salesman_no = null;
                serverItem.f_salesman_money = 0;
                serverItem.f_item_integral = 0;
                serverItem.i_discount = 100;
                serverItem.t_place_order_time = DateTime.Now;
                serverItemList.Add(serverItem);
                BillsManager.Instance.AddPrestoreItem(serverItem);
                isSendItems = true;

                // The per-kind print runs only when the stand-alone ticket setting equals "否". Any
                // other value, including null, skips it.
                string printerLocalName = GetAlonePrintTicketSetting();
                if (printerLocalName == "否")
                {
                    Dictionary<string, object> printDic = new Dictionary<string, object>();
                    printDic.Add("strRoomName", serverItem.v_room_name);
                    // The item list is serialized to JSON with the room name and an open-table
                    // flag, and that string is what the print call receives.
                    printDic.Add("lstItem", serverItemList.ToList());
                    printDic.Add("isOpenTable", true);
                    PrintManager.GoodTypePrint(JsonConvert.SerializeObject(printDic));
                }
            }
            else if (startOpenTableClass.goodsItemModel != null)
            {
                //初始化GoodsItem
                base_goods_info goodsItemModel = startOpenTableClass.goodsItemModel;
                List<bill_prestore_item> goodsItemList = new List<bill_prestore_item>();
                bill_prestore_item goodsItem = new bill_prestore_item();
                goodsItem.i_item_classify = 1;
                goodsItem.f_amount = 1;
                goodsItem.i_item_pk = goodsItemModel.pk;
                goodsItem.v_item_no = goodsItemModel.v_no;
                goodsItem.v_item_name = goodsItemModel.v_name;
                // The type number comes from a goods-type lookup and is left unset if the lookup
                // fails. The type name is copied straight from the goods model.
                base_goods_type goodsTypeModel = GoodsManagement.Instance.GetGoodsTypeModel(goodsItemModel.i_type_pk);
                if (goodsTypeModel != null)
                {
                    goodsItem.v_item_type_no = goodsTypeModel.v_no;
                }
                goodsItem.v_item_type_name = goodsItemModel.v_type_name;
                goodsItem.f_price = goodsItemModel.f_retail_price;
                goodsItem.f_modify_price = goodsItemModel.f_retail_price;
                goodsItem.f_total_money = goodsItemModel.f_retail_price;
                goodsItem.i_operator_pk = PublicVariables.CurrentUser.pk;
                goodsItem.v_operator_name = PublicVariables.CurrentUser.v_name;
                goodsItem.i_op_status = 1;
                goodsItem.i_pay_status = 0;
                goodsItem.i_status = 0;
                goodsItem.t_create_time = DateTime.Now;
                goodsItem.t_dc_time = DateTime.Now;
                goodsItem.v_danwei_name = goodsItemModel.v_unit_name;
                goodsItem.v_specs = goodsItemModel.v_specis;
                goodsItem.v_dishes_key = Guid.NewGuid().ToString();
                goodsItem.i_ydc = 1;
                goodsItem.v_room_name = roomInfo.v_name;
                goodsItem.v_room_no = roomInfo.v_no;
                goodsItem.v_hand_no = orderModel.v_hand_no;
                goodsItem.v_mark = "";
                goodsItem.f_total_money = goodsItem.f_amount * goodsItem.f_modify_price;
                goodsItem.i_salesman_pk = 0;
                goodsItem.v_salesman_name = null;
                goodsItem.v_salesman_no = null;
                goodsItem.f_salesman_money = 0;
                goodsItem.f_item_integral = 0;
                goodsItem.i_discount = 100;
                goodsItem.t_place_order_time = DateTime.Now;
                goodsItemList.Add(goodsItem);
                BillsManager.Instance.AddPrestoreItem(goodsItem);
                isSendItems = true;

                string printerLocalName = GetAlonePrintTicketSetting();
                if (printerLocalName == "否")
                {
                    Dictionary<string, object> printDic = new Dictionary<string, object>();
                    printDic.Add("strRoomName", goodsItem.v_room_name);
                    printDic.Add("lstItem", goodsItemList.ToList());
                    printDic.Add("isOpenTable", true);
                    PrintManager.GoodTypePrint(JsonConvert.SerializeObject(printDic));
                }
            }
            else if (startOpenTableClass.packageItemModel != null)
            {
                //初始化套餐
                sale_package_data packageModel = startOpenTableClass.packageItemModel;
                List<bill_prestore_item> packageItemList = new List<bill_prestore_item>();
                bill_prestore_item packageItem = new bill_prestore_item();
                packageItem.i_item_classify = 2;
                packageItem.f_amount = 1;
                packageItem.i_item_pk = packageModel.pk;
                packageItem.v_item_no = packageModel.v_no;
                packageItem.v_item_name = packageModel.v_name;
                // The package price is converted to decimal so it fits the row's price fields.
                packageItem.f_price = Convert.ToDecimal(packageModel.f_price);
                packageItem.f_modify_price = Convert.ToDecimal(packageModel.f_price);
                packageItem.f_total_money = Convert.ToDecimal(packageModel.f_price);
                packageItem.i_operator_pk = PublicVariables.CurrentUser.pk;
                packageItem.v_operator_name = PublicVariables.CurrentUser.v_name;
                packageItem.i_op_status = 1;
                packageItem.i_pay_status = 0;
                packageItem.i_status = 0;
                packageItem.t_create_time = DateTime.Now;
                packageItem.t_dc_time = DateTime.Now;
                packageItem.v_dishes_key = Guid.NewGuid().ToString();
                packageItem.i_ydc = 1;
                packageItem.v_room_name = roomInfo.v_name;
                packageItem.v_room_no = roomInfo.v_no;
                packageItem.v_hand_no = orderModel.v_hand_no;
                packageItem.v_mark = "";
                packageItem.f_total_money = packageItem.f_amount * packageItem.f_modify_price;
                packageItem.i_salesman_pk = 0;
                packageItem.v_salesman_name = null;
                packageItem.v_salesman_no = null;
                packageItem.f_salesman_money = 0;
                packageItem.f_item_integral = 0;
                packageItem.i_discount = 100;
                packageItem.t_place_order_time = DateTime.Now;
                packageItemList.Add(packageItem);

                // Detail rows are found by the package number, which was copied into v_item_no
                // above.
                List<sale_package_detail> packageDetailList = MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(packageItem.v_item_no);
                //自动组合套餐只取设定的数量
                if (packageModel.i_enabled_item_auto_combination_combo_flag == 1
                    && packageModel.i_enabled_item_auto_combination_combo_amount > 0
                    && packageModel.i_checkout_combination_type == 1
                    && packageDetailList.Count > packageModel.i_enabled_item_auto_combination_combo_amount)
                {
                    packageDetailList = packageDetailList.Take(packageModel.i_enabled_item_auto_combination_combo_amount.Value).ToList();
                }

                foreach (sale_package_detail packageDetail in packageDetailList)
                {
                    bill_prestore_item detailItem = new bill_prestore_item();
                    detailItem.v_room_name = packageItem.v_room_name;
                    detailItem.i_item_classify = packageItem.i_item_classify;
                    detailItem.i_item_pk = packageDetail.i_good_pk;
                    detailItem.v_item_no = packageDetail.v_good_no;
                    // A leading "  -" sets each detail row's name apart from the package row when
                    // the rows are listed.
                    detailItem.v_item_name = "  -" + packageDetail.v_good_name;
                    // Type 0 details are services and type 1 are goods. The type fields, service
                    // duration or goods prices are filled only when both the item and its goods
                    // type are found; otherwise those fields stay unset.
                    if (packageDetail.i_type == 0)
                    {
                        base_server_item_info serverInfo = GoodsManagement.Instance.GetServiceItemModel(packageDetail.i_good_pk.Value);
                        if (serverInfo != null)
                        {
                            base_goods_type goodsTypeModel = GoodsManagement.Instance.GetGoodsTypeModel(packageDetail.i_good_type_pk.Value);
                            if (goodsTypeModel != null)
                            {
                                detailItem.v_item_type_no = goodsTypeModel.v_no;
                                detailItem.v_item_type_name = goodsTypeModel.v_name;
                                detailItem.i_service_duration = Convert.ToInt32(serverInfo.i_duration.Value);
                                detailItem.i_kq_yybb = serverInfo.i_kq_yybb;
                            }
                        }
                    }
                    else if (packageDetail.i_type == 1)
                    {
                        base_goods_info goodsInfo = GoodsManagement.Instance.GetGoodsModel(packageDetail.i_good_pk.Value);
                        if (goodsInfo != null)
                        {
                            base_goods_type goodsTypeModel = GoodsManagement.Instance.GetGoodsTypeModel(packageDetail.i_good_type_pk.Value);
                            if (goodsTypeModel != null)
                            {
                                detailItem.v_item_type_no = goodsTypeModel.v_no;
                                detailItem.v_item_type_name = goodsTypeModel.v_name;
                                detailItem.v_pinyin_code = goodsInfo.v_short_code;
                                // For goods details, the modified price and member price come from
                                // the goods record, while f_price below comes from the package
                                // detail.
                                detailItem.f_modify_price = goodsInfo.f_retail_price;
                                detailItem.f_member_price = goodsInfo.f_mem_price1;
                            }
                        }
                    }
                    detailItem.i_status = 0;
                    // Each detail row keeps its package price for display, but its total is 0, so
                    // only the package row carries money.
                    detailItem.f_price = packageDetail.f_price;
                    detailItem.f_amount = 1;
                    detailItem.i_discount = 100;
                    detailItem.t_create_time = DateTime.Now;
                    detailItem.i_delete = 0;
                    detailItem.i_operator_pk = PublicVariables.CurrentUser.pk;
                    detailItem.v_operator_name = PublicVariables.CurrentUser.v_name;
                    detailItem.f_total_money = 0;
                    // The remaining fields are copied from the package row, so every detail row
                    // carries the package row's room, status, unit, hand cards and remark,
                    // including any fields the package row left at their default.
                    detailItem.i_op_status = packageItem.i_op_status;
                    detailItem.i_cpzs_type = packageItem.i_cpzs_type;
                    detailItem.v_dishes_key = Guid.NewGuid().ToString();
                    detailItem.i_chuda_type = packageItem.i_chuda_type;
                    detailItem.v_room_no = packageItem.v_room_no;
                    detailItem.i_pay_status = packageItem.i_pay_status;
                    detailItem.t_dc_time = DateTime.Now;
                    detailItem.t_tc_time = packageItem.t_tc_time;
                    detailItem.v_tcry_name = packageItem.v_tcry_name;
                    detailItem.i_tcry_pk = packageItem.i_tcry_pk;
                    detailItem.v_danwei_name = packageItem.v_danwei_name;
                    detailItem.i_jfjz = packageItem.i_jfjz;
                    detailItem.i_fkpc = packageItem.i_fkpc;
                    detailItem.i_ldpc = packageItem.i_ldpc;
                    detailItem.v_specs = packageItem.v_specs;
                    detailItem.i_cuicai = packageItem.i_cuicai;
                    detailItem.i_ydc = packageItem.i_ydc;
                    detailItem.t_place_order_time = packageItem.t_place_order_time;
                    detailItem.v_hand_no = packageItem.v_hand_no;
                    detailItem.v_mark = packageItem.v_mark;
                    packageItemList.Add(detailItem);
                }

                // The package row is added first and its detail rows follow in list order, so the
                // stored order matches the printed order.
                for (int i = 0; i < packageItemList.Count; i++)
                {
                    BillsManager.Instance.AddPrestoreItem(packageItemList[i]);
                }
                isSendItems = true;

                string printerLocalName = GetAlonePrintTicketSetting();
                if (printerLocalName == "否")
                {
                    Dictionary<string, object> printDic = new Dictionary<string, object>();
                    printDic.Add("strRoomName", packageItem.v_room_name);
                    printDic.Add("lstItem", packageItemList.ToList());
                    printDic.Add("isOpenTable", true);
                    PrintManager.GoodTypePrint(JsonConvert.SerializeObject(printDic));
                }
            }
            #endregion

            // The opening items are printed for the room only when an opening item was added.
            if (isSendItems)
            {
                // This stand-alone print gets the bill number and the bill's full prestore item
                // list, fetched again from BillsManager rather than taken from the local list.
                PrintManager.BeAlonePrint(JsonConvert.SerializeObject(new Dictionary<string, object> { { "v_order_no", orderModel.v_no }, { "prestore_item_list", BillsManager.Instance.GetPrestoreItemsDDModel(orderModel.v_no, false) } }));
            }

            try
            {
                // isAllowUpload is queried once to log its value and again to decide whether to
                // send; the two calls are separate.
                LogHelper.WriteLog(typeof(TableInfoManager), "【StartOpenTable】仓储版：" + WebServiceManager.Instance.isAllowUpload().ToString());
                //不允许上传的不用记录
                if (WebServiceManager.Instance.isAllowUpload())
                {
                    info = "【StartOpenTable】数据上传记录";
                    web_sjscjl dbWebSjscjl = new web_sjscjl();
                    dbWebSjscjl.i_operator_pk = PublicVariables.CurrentUser.pk;
                    dbWebSjscjl.v_operator_name = PublicVariables.CurrentUser.v_name;
                    dbWebSjscjl.i_status = 0;
                    // The payload sent is a JSON object with the machine name, the operation and
                    // the room name. Only v_info is passed to BossOpenTableInfo.
                    Dictionary<string, object> paramsDic = new Dictionary<string, object>();
                    paramsDic.Add("strMachineName", Environment.MachineName);
                    paramsDic.Add("strOperate", "开台");
                    paramsDic.Add("strRoomName", roomInfo.v_name);
                    dbWebSjscjl.v_info = JsonConvert.SerializeObject(paramsDic);
                    // The record type is set to 116, and the record is stamped with the current
                    // time.
                    dbWebSjscjl.i_type = 116;
                    dbWebSjscjl.t_create_time = DateTime.Now;
                    WebServiceManager.Instance.BossOpenTableInfo(dbWebSjscjl.v_info);
                    info = info + "完成";
                    LogHelper.WriteLog(typeof(TableInfoManager), "【StartOpenTable】" + info);
                }
            }
            catch (Exception ex)
            {
                //异常登录
                LogHelper.WriteLog(typeof(TableInfoManager), "【StartOpenTable】异常\n" + ex.ToString());
            }
        }

        /// <summary>
        /// 单独打印票据的设置
        /// </summary>
        private static string GetAlonePrintTicketSetting()
        {
            // The setting is read by the stand-alone ticket key from the device settings, and the
            // result is returned as a string.
            return FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_alone_print_ticket);
        }

        /// <summary>
        /// 开台预付款：记入账单的押金记录
        /// </summary>
        private static void SaveDepositPayment(base_room_Info roomInfo, decimal depositMoney, base_cashier_way paymentMethod)
        {
            // A zero amount or a missing payment method creates no deposit record, which matches
            // the check the caller uses for the bill's deposit fields.
            if (depositMoney == 0 || paymentMethod == null)
            {
                return;
            }
            bill_deposit_data model = new bill_deposit_data();
            model.i_type = 0;
            model.f_deposit_money = depositMoney;
            // The bill number is read from the room, so this must run after the room has been
            // linked to its new bill.
            model.v_dd_no = roomInfo.v_dd_no;
            model.i_deposit_payment_type = paymentMethod.i_payment_type;
            // The payment method's type, number and name are copied so the deposit record shows
            // how it was paid.
            model.v_cashier_way_no = paymentMethod.v_no;
            model.v_cashier_way_name = paymentMethod.v_payment_way;
            model.i_operater_pk = PublicVariables.CurrentUser.pk;
            model.v_operater = PublicVariables.CurrentUser.v_name;
            model.t_create_time = DateTime.Now;
            // The shift is recorded only when one is active; otherwise the deposit has no shift
            // fields.
            if (PublicVariables.CurrentShiftModel != null)
            {
                model.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                model.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }
            BillsManager.Instance.AddBillDeposit(model);
        }
    }
}
