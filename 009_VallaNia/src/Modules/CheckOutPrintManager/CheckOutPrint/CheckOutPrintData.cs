/*
 * Builds the data model that a checkout receipt is printed from, in two layouts.
 * GetBillHandCheckPrintModel groups an order's items under each hand tag. The static
 * GetCheckPrintInfoModel lists the whole order flat by goods, service and package, and adds coupon
 * balances and timed-staff rows. Both resolve the client site from the local MAC address and read
 * site and bill settings. Both load items and payments through BillsManager, sort each item, build
 * staff text from commission data, and turn items carrying the return mark into zero-money payment
 * lines. They then fill member, room, equipment, shop and layout fields, and both share one
 * receipt code image cached in PublicInfoManager.CurrentBillsORCodeImage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VallaNia.Models.Model;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using VallaNia.Common;
using System.Windows;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.SystemManagement;
using QuaviNex.Common;

namespace VallaNia.Modules.CheckOutPrintManager.CheckOutPrint
{
    /// <summary>
    /// 结账账单打印数据
    /// </summary>
    public class CheckOutPrintData
    {
        /// <summary>
        /// 获取手牌账单打印信息
        /// </summary>
        public BillCheckPrintModel GetBillHandCheckPrintModel(List<SellProductInfoModel> sellProductInfoList,
            bill_order_data order_data,
            bill_checkout_info checkInfo,
            List<string> m_handNoList, List<base_hand_info> m_handInfoList,
            EnumManager.CheckoutPrintType checkoutType,
            EnumManager.CheckOutPrintSource checkOutPrintSource,
            int batch = 0)
        {
            // Threshold compared with f_amount for items whose i_status is 1. Such an item above 1
            // keeps its name, one below 0 gets the ShowWeiguiMark prefix, and one from 0 to 1
            // inclusive also keeps its name.
            decimal lingshou_num = 1;

            // Both the order and the checkout info are read on almost every later step, so either
            // being null ends the build with null. Callers must handle a null model rather than a
            // partly filled one.
            if (order_data == null)
            {
                return null;
            }

            if (checkInfo == null)
            {
                return null;
            }


            // The site number comes from this machine's MAC address. It scopes three parameter
            // reads later on: the pre-settlement switch, the member card masking switch and the
            // receipt code image path.
            string siteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());


            // On the pre-settlement path the site parameter must equal "是". Any other value,
            // including null or an empty string, returns null before any bill data is loaded.
            if (checkoutType == EnumManager.CheckoutPrintType.CheckoutTypeNowPayment)//预结需要判断
            {
                string str = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey("@ForceReturnAllOrderToProformaCheckInToBeTemporarilySettled", siteNo);
                if (str != "是")
                {
                    return null;
                }
            }

            List<bill_order_item> billOrderItemList = null;//账单的订单项目集合
            List<bill_payment> billPayments = null;
            // Payments are always reloaded by order number here, since this method takes no
            // payment list. The reloaded list is later extended with the return-deduction rows and
            // handed to the model.
            billPayments = BillsManager.Instance.GetBillPaymentModelList(order_data.v_no);

            // LastOrDefault yields null on an empty list, which the check below allows for. Only
            // the final row is inspected: it is dropped when both money fields are zero and its
            // i_type is not 6. For example, a trailing row with realized 0 and should-income 0 and
            // i_type 3 is removed, so it never reaches BillPayMentInfoList, while an earlier zero
            // row is kept.
            bill_payment paytemp = billPayments.LastOrDefault();

            if (paytemp != null && paytemp.f_realized_income_money == 0 && paytemp.f_should_income_money == 0 && paytemp.i_type != 6)
            {
                billPayments.Remove(paytemp);
            }


            //获取账单的订单项目集合


            bool isDetailedListBillPrint = PublicInfoManager.GetParamSettingDefault(SystemParameter.SetName_CunDanFenXiangXiWeiZhi, SystemParameter.PlaceType_CBill);
            // With this setting on, every stored item is loaded, including those with i_status 1.
            // With it off, status-1 items are filtered out and never printed. Either way, status-1
            // items are left out of the per-hand money and quantity sums computed further down.
            if (isDetailedListBillPrint)
            {
                //获取所有订单项目
                billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no);

            }
            else
            {
                //失败项不显示
                billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no).Where(o => o.i_status != 1).ToList();
            }

            // The caller's product list is only searched by Guid for each item. It must not be
            // null, because Where is called on it once per item.
            List<SellProductInfoModel> sellProductInfos = sellProductInfoList;

            //处理空指针
            if (billOrderItemList == null)
            {
                // An empty list lets every later step run with zero items, so each hand still gets
                // a model with all sections collapsed.
                billOrderItemList = new List<bill_order_item>();
            }
            //合并添加退菜单
            billOrderItemList = ItemsComManager.mergeAddTuiDishes(billOrderItemList);

            // handItemList receives one model per entry of m_handInfoList, in that order.
            // allServeList gathers service items from every hand, so the bill-level service list
            // covers all hands together.
            List<BillHandItemInfoModel> handItemList = new List<BillHandItemInfoModel>();//手牌列表
            List<BillItemInfoModel> allServeList = new List<BillItemInfoModel>();//服务列表

            // These two lists span all hands. Items whose name carries the return mark collect in
            // the first, and after the loop they become zero-money payment rows in the second.
            List<bill_order_item> billOrderItems_tui = new List<bill_order_item>();
            List<bill_payment> yn_tui_pays = new List<bill_payment>();

            // m_handInfoList must not be null. Every hand gets a model even when none of the
            // order's items match it, and an item whose v_sp_no matches no hand does not appear in
            // any hand section.
            foreach (base_hand_info handInfo in m_handInfoList)
            {
                BillHandItemInfoModel billHandInfoModel = new BillHandItemInfoModel();
                List<BillItemInfoModel> goodsList = new List<BillItemInfoModel>();//物品列表
                List<BillItemInfoModel> serveList = new List<BillItemInfoModel>();//服务列表
                List<BillItemInfoModel> packageList = new List<BillItemInfoModel>();//套餐列表

                // The label joins the hand's name and number. For example, name "A" and number
                // "12" give "A-12号".
                billHandInfoModel.handNo = handInfo.v_name + "-" + handInfo.v_no + "号";

                //获取该手牌的订单项目
                List<bill_order_item> handOrderItemList = billOrderItemList.Where(o => o.v_sp_no == handInfo.v_no).ToList();
                if (handOrderItemList == null)
                {
                    handOrderItemList = new List<bill_order_item>();
                }

                // These four settings are read inside the hand loop, so each is fetched once per
                // hand rather than once per call. merge comes from GetParamSetting, while the two
                // display flags use GetParamSettingDefault.
                bool merge = PublicInfoManager.GetParamSetting(SystemParameter.SetName_KaiShiJieZhangHeBing, SystemParameter.PlaceType_CBill);
                // isMoreModelBill is compared with "是" throughout. Any other value, including
                // null, counts as the multi-model option being off.
                string isMoreModelBill = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_DuoZhongBillModel,
            SystemParameter.PlaceType_CBill);
                bool isShowItemRemarkInBill = PublicInfoManager.GetParamSettingDefault(SystemParameter.SetName_XianShiBenSTuiCaiJinE, SystemParameter.PlaceType_CBill);
                bool isShowStopWeigui = PublicInfoManager.GetParamSettingDefault(SystemParameter.SetName_XianShiTingYongWeiSh, SystemParameter.PlaceType_CBill);

                foreach (bill_order_item bill in handOrderItemList)
                {
                    // Matches by Guid, giving null when the item is absent from the caller's list.
                    // On the normal path a null match only affects whether staff text is built.
                    SellProductInfoModel productInfoModel = sellProductInfos.Where(o => o.Guid == bill.v_guid).FirstOrDefault();

                    //预结打印只打暂结菜品
                    if (checkoutType == EnumManager.CheckoutPrintType.CheckoutTypeNowPayment && productInfoModel == null)
                    {
                        // On the pre-settlement path only items present in the caller's product
                        // list are printed. Everything else on the hand is skipped before it can
                        // reach any list or total.
                        continue;
                    }

                    //判断是否是辅助项目
                    if (!isShowStopWeigui && bill.i_item_list_type == 2)
                    {
                        // Items with i_item_list_type 2 are dropped unless isShowStopWeigui is on.
                        // When they are kept, the classification below sends them to the package
                        // list whatever their goods type.
                        continue;
                    }

                    BillItemInfoModel billItemInfoModel = new BillItemInfoModel();

                    //添加退菜
                    if (bill.i_status == 2)
                    {
                        // The name is changed on the stored item object itself, and that prefixed
                        // name is what later routes the item into the return list. The Contains
                        // check stops the prefix from stacking when the stored name already
                        // carries it.
                        if (!bill.v_goods_name.Contains(SystemParameter.ShowTuiCaiMark))
                        {
                            bill.v_goods_name = SystemParameter.ShowTuiCaiMark + bill.v_goods_name;
                        }
                    }

                    // Both comparisons on the nullable amount are false when f_amount is null, so
                    // such an item keeps its name. For example, status 1 with amount -2 gets the
                    // ShowWeiguiMark prefix, while amount 0.5 or 3 keeps the name.
                    if (bill.i_status == 1 && bill.f_amount > lingshou_num)
                    {
                        bill.v_goods_name = bill.v_goods_name;
                    }
                    else if (bill.i_status == 1 && bill.f_amount < 0)
                    {
                        if (!bill.v_goods_name.Contains(SystemParameter.ShowWeiguiMark))
                        {
                            bill.v_goods_name = SystemParameter.ShowWeiguiMark + bill.v_goods_name;
                        }
                    }

                    billItemInfoModel.ItemName = bill.v_goods_name;
                    // Value throws when the amount, modified price or total money is null. All
                    // three must be set for every item that gets this far.
                    billItemInfoModel.ItemNumber = bill.f_amount.Value;
                    billItemInfoModel.ItemPrice = bill.f_modify_price.Value;
                    billItemInfoModel.ItemTotalMoney = bill.f_total_money.Value;

                    // The stored item is kept on the row because the totals below filter on its
                    // i_status and read its raw amount and total money.
                    billItemInfoModel.BillItemInfo = bill;
                    billItemInfoModel.EmpServerSalesmanInfo = "";
                    billItemInfoModel.ItemRemark = "";
                    if (isShowItemRemarkInBill)
                    {
                        // The remark is filled only when isShowItemRemarkInBill is on. Otherwise
                        // it stays as the empty string set just above.
                        billItemInfoModel.ItemRemark = "[" + bill.v_mark;
                    }
                    //添加佣金人员信息
                    if ((merge && productInfoModel != null) || isMoreModelBill == "是")
                    {
                        // Staff text is built when merge is on and the item matched a product, or
                        // whenever the multi-model setting is "是". In the second case an unmatched
                        // item gives a null list, so the block below is skipped.
                        List<StaffCommissionModel> staffCommissions = productInfoModel == null ? null : productInfoModel.CommissionStaffList;
                        // The block also needs a non-empty v_commission_staff_name on the item,
                        // even though the text itself is built from CommissionStaffList and not
                        // from that field.
                        if (staffCommissions != null && !string.IsNullOrEmpty(bill.v_commission_staff_name))
                        {
                            //轮流模式下，打印账单和报表会显示
                            billItemInfoModel.GuestNames = "";

                            string str_ServerStaffNo = "";
                            string str_ServerStaffName = "";
                            string str_ServerStaffAll = "";

                            // Each commission adds to three strings: numbers, names, and name with
                            // number. For goods (i_goods_type 1) no tag is added; other items get
                            // a tag chosen by CommissionState 0 to 5, and any other state adds
                            // nothing. For example, name "N", number "08" and state 1 on a
                            // non-goods item add "08（钟）,", "N（钟）," and "N(08)（钟）,", plus "08（钟）;"
                            // in GuestNames.
                            foreach (StaffCommissionModel staffCommission in staffCommissions)
                            {
                                if (bill.i_goods_type == 1)
                                {
                                    str_ServerStaffNo += staffCommission.SelectStaffInfo.v_no + ",";
                                    str_ServerStaffName += staffCommission.SelectStaffInfo.v_name + ",";
                                    str_ServerStaffAll += staffCommission.SelectStaffInfo.v_name + "(" + staffCommission.SelectStaffInfo.v_no + "),";

                                    billItemInfoModel.GuestNames += staffCommission.SelectStaffInfo.v_no + ";";
                                }
                                else if (staffCommission.CommissionState == 0)
                                {
                                    string flag = "（点钟）";
                                    str_ServerStaffNo += staffCommission.SelectStaffInfo.v_no + flag + ",";
                                    str_ServerStaffName += staffCommission.SelectStaffInfo.v_name + flag + ",";
                                    str_ServerStaffAll += staffCommission.SelectStaffInfo.v_name + "(" + staffCommission.SelectStaffInfo.v_no + ")" + flag + ",";

                                    billItemInfoModel.GuestNames += staffCommission.SelectStaffInfo.v_no + flag + ";";
                                }
                                else if (staffCommission.CommissionState == 1)
                                {
                                    string flag = "（钟）";
                                    str_ServerStaffNo += staffCommission.SelectStaffInfo.v_no + flag + ",";
                                    str_ServerStaffName += staffCommission.SelectStaffInfo.v_name + flag + ",";
                                    str_ServerStaffAll += staffCommission.SelectStaffInfo.v_name + "(" + staffCommission.SelectStaffInfo.v_no + ")" + flag + ",";

                                    billItemInfoModel.GuestNames += staffCommission.SelectStaffInfo.v_no + flag + ";";
                                }
                                else if (staffCommission.CommissionState == 2)
                                {
                                    str_ServerStaffNo += staffCommission.SelectStaffInfo.v_no + "（翻）,";
                                    str_ServerStaffName += staffCommission.SelectStaffInfo.v_name + "（翻）,";
                                    // From state 2 on, the tag sits inside the parentheses after
                                    // the number, so the combined form reads like "N(08（翻））,".
                                    // States 0 and 1 put the tag after the closing parenthesis.
                                    str_ServerStaffAll += staffCommission.SelectStaffInfo.v_name + "(" + staffCommission.SelectStaffInfo.v_no + "（翻））,";
                                    billItemInfoModel.GuestNames += staffCommission.SelectStaffInfo.v_no + "（翻）;";
                                }
                                else if (staffCommission.CommissionState == 3)
                                {
                                    str_ServerStaffNo += staffCommission.SelectStaffInfo.v_no + "（包）,";
                                    str_ServerStaffName += staffCommission.SelectStaffInfo.v_name + "（包）,";
                                    str_ServerStaffAll += staffCommission.SelectStaffInfo.v_name + "(" + staffCommission.SelectStaffInfo.v_no + "（包）),";
                                    billItemInfoModel.GuestNames += staffCommission.SelectStaffInfo.v_no + "（包）;";
                                }
                                else if (staffCommission.CommissionState == 4)
                                {
                                    str_ServerStaffNo += staffCommission.SelectStaffInfo.v_no + "（轮）,";
                                    str_ServerStaffName += staffCommission.SelectStaffInfo.v_name + "（轮）,";
                                    str_ServerStaffAll += staffCommission.SelectStaffInfo.v_name + "(" + staffCommission.SelectStaffInfo.v_no + "（轮）),";

                                    billItemInfoModel.GuestNames += staffCommission.SelectStaffInfo.v_no + "（轮）;";
                                }
                                else if (staffCommission.CommissionState == 5)
                                {
                                    str_ServerStaffNo += staffCommission.SelectStaffInfo.v_no + "（送）,";
                                    str_ServerStaffName += staffCommission.SelectStaffInfo.v_name + "（送）,";
                                    str_ServerStaffAll += staffCommission.SelectStaffInfo.v_name + "(" + staffCommission.SelectStaffInfo.v_no + "（送）),";

                                    billItemInfoModel.GuestNames += staffCommission.SelectStaffInfo.v_no + "（送）;";
                                }
                            }

                            // TrimEnd removes only the trailing separators. GuestNames falls back
                            // to "无服务员" when no commission produced text, which happens with an
                            // empty list or only unknown states.
                            str_ServerStaffNo = str_ServerStaffNo.TrimEnd(',');
                            str_ServerStaffName = str_ServerStaffName.TrimEnd(',');
                            str_ServerStaffAll = str_ServerStaffAll.TrimEnd(',');
                            billItemInfoModel.GuestNames = billItemInfoModel.GuestNames.TrimEnd(';');
                            if (string.IsNullOrEmpty(billItemInfoModel.GuestNames))
                            {
                                billItemInfoModel.GuestNames = "无服务员";
                            }

                            //添加排钟(营业额)人员信息
                            emp_commission_record emp_commission_record = EmployeeManager.Instance.GetEmpRecordModel(bill.v_bill_no, bill.v_guid, (int)bill.i_goods_pk);
                            // When commission text exists, the label depends on the goods type:
                            // "服务人员：" for goods and "制作人员：" otherwise. The content also depends on
                            // the settings: both on gives name(number), merge alone gives numbers
                            // and multi-model alone gives names. For example, merge on,
                            // multi-model off, goods with staff "08" and record staff "09" gives
                            // "服务人员：08#09".
                            if (!string.IsNullOrEmpty(str_ServerStaffNo))
                            {
                                if (emp_commission_record != null)
                                {
                                    str_ServerStaffName += "#" + emp_commission_record.v_staff_name;
                                    str_ServerStaffNo += "#" + emp_commission_record.v_staff_no;
                                    str_ServerStaffAll += "#" + emp_commission_record.v_staff_name + "(" + emp_commission_record.v_staff_no + ")";
                                }
                                // Goods carry no clock tag, so their list shows plain numbers or
                                // names.
                                if (bill.i_goods_type == 1)
                                {
                                    //显示简要人员信息或详细人员信息
                                    if (merge && isMoreModelBill == "是")
                                    {
                                        billItemInfoModel.EmpServerSalesmanInfo = "服务人员：" + str_ServerStaffAll;
                                    }
                                    else
                                    {
                                        if (merge)
                                        {
                                            billItemInfoModel.EmpServerSalesmanInfo = "服务人员：" + str_ServerStaffNo;
                                        }
                                        else if (isMoreModelBill == "是")
                                        {
                                            billItemInfoModel.EmpServerSalesmanInfo = "服务人员：" + str_ServerStaffName;
                                        }
                                    }
                                }
                                else
                                {
                                    //显示简要人员信息或详细人员信息
                                    if (merge && isMoreModelBill == "是")
                                    {
                                        billItemInfoModel.EmpServerSalesmanInfo = "制作人员：" + str_ServerStaffAll;
                                    }
                                    else
                                    {
                                        if (merge)
                                        {
                                            billItemInfoModel.EmpServerSalesmanInfo = "制作人员：" + str_ServerStaffNo;
                                        }
                                        else if (isMoreModelBill == "是")
                                        {
                                            billItemInfoModel.EmpServerSalesmanInfo = "制作人员：" + str_ServerStaffName;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no commission text, the field is filled only if the extra
                                // record exists. It then starts with "#" and has no label, for
                                // example "#09" under merge alone.
                                if (emp_commission_record != null)
                                {
                                    str_ServerStaffName += "#" + emp_commission_record.v_staff_name;
                                    str_ServerStaffNo += "#" + emp_commission_record.v_staff_no;
                                    str_ServerStaffAll += "#" + emp_commission_record.v_staff_name + "(" + emp_commission_record.v_staff_no + ")";
                                    if (merge && isMoreModelBill == "是")
                                    {
                                        billItemInfoModel.EmpServerSalesmanInfo = "#" + str_ServerStaffAll;
                                    }
                                    else
                                    {
                                        if (merge)
                                        {
                                            billItemInfoModel.EmpServerSalesmanInfo = "#" + str_ServerStaffNo;
                                        }
                                        else if (isMoreModelBill == "是")
                                        {
                                            billItemInfoModel.EmpServerSalesmanInfo = "#" + str_ServerStaffName;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //服务
                    if (bill.i_goods_type == 0 && bill.i_item_list_type != 2)
                    {
                        // Service items (type 0) go both to this hand and to the bill-wide service
                        // list. Goods (type 1) go to the hand only, and type 2 or list type 2 go
                        // to packages. Any other type appears in no section but is still checked
                        // for the return mark below.
                        allServeList.Add(billItemInfoModel);
                        serveList.Add(billItemInfoModel);
                    }
                    else if (bill.i_goods_type == 1 && bill.i_item_list_type != 2)
                    {
                        //物品
                        goodsList.Add(billItemInfoModel);
                    }
                    else if (bill.i_goods_type == 2 || bill.i_item_list_type == 2)
                    {
                        packageList.Add(billItemInfoModel);
                    }

                    //退菜项目
                    if (bill.v_goods_name.Contains(SystemParameter.ShowTuiCaiMark))
                    {
                        // Detection is by name, so it relies on the prefix added for status 2
                        // above. A stored name that already held the mark also counts.
                        billOrderItems_tui.Add(bill);
                    }
                }

                // Each section gets Visible when it holds at least one row and Collapsed when
                // empty, so an empty section takes no space on the printout.
                billHandInfoModel.BillHandItemGoodInfoList = goodsList;
                if (goodsList != null && goodsList.Count > 0)
                {
                    billHandInfoModel.GoodVisible = Visibility.Visible;
                }
                else
                {
                    billHandInfoModel.GoodVisible = Visibility.Collapsed;
                }
                billHandInfoModel.BillHandItemServeInfoList = serveList;
                if (serveList != null && serveList.Count > 0)
                {
                    billHandInfoModel.ServeVisble = Visibility.Visible;
                }
                else
                {
                    billHandInfoModel.ServeVisble = Visibility.Collapsed;
                }
                billHandInfoModel.BillHandItemPackageInfoList = packageList;
                if (packageList != null && packageList.Count > 0)
                {
                    billHandInfoModel.PackageVisble = Visibility.Visible;
                }
                else
                {
                    billHandInfoModel.PackageVisble = Visibility.Collapsed;
                }

                //失败项不计入金额和数量
                billHandInfoModel.GoodsMoney = goodsList.Where(o => o.BillItemInfo.i_status != 1).Sum(o => o.BillItemInfo.f_total_money.Value);
                // The sums skip status-1 rows even when the detailed setting lets them be listed.
                // For example, goods rows of total 20 and total 5, where the second has status 1,
                // give GoodsMoney 20.
                billHandInfoModel.ServerMoney = serveList.Where(o => o.BillItemInfo.i_status != 1).Sum(o => o.BillItemInfo.f_total_money.Value);
                billHandInfoModel.PackageMoeny = packageList.Where(o => o.BillItemInfo.i_status != 1).Sum(o => o.BillItemInfo.f_total_money.Value);
                billHandInfoModel.GoodsNumber = goodsList.Where(o => o.BillItemInfo.i_status != 1).Sum(o => o.BillItemInfo.f_amount.Value);
                billHandInfoModel.ServerNumber = serveList.Where(o => o.BillItemInfo.i_status != 1).Sum(o => o.BillItemInfo.f_amount.Value);
                billHandInfoModel.PackageNumber = packageList.Where(o => o.BillItemInfo.i_status != 1).Sum(o => o.BillItemInfo.f_amount.Value);
                // The hand total is only the sum of its three section amounts. Room, equipment and
                // service-fee charges are set separately on the bill model.
                billHandInfoModel.TotalMoney = billHandInfoModel.GoodsMoney + billHandInfoModel.ServerMoney + billHandInfoModel.PackageMoeny;
                // TotalMoneyVisble is changed only when all three sections are empty. Otherwise it
                // keeps whatever value the model starts with.
                if (billHandInfoModel.GoodVisible == Visibility.Collapsed && billHandInfoModel.ServeVisble == Visibility.Collapsed && billHandInfoModel.PackageVisble == Visibility.Collapsed)
                {
                    billHandInfoModel.TotalMoneyVisble = Visibility.Collapsed;
                }
                handItemList.Add(billHandInfoModel);
            }

            //添加退菜支付方式
            if (billOrderItems_tui != null && billOrderItems_tui.Count > 0)
            {
                // Returned items are grouped by goods key, and the first item of each group
                // supplies the name. This gives one deduction row per goods key across all hands.
                List<bill_order_item> ounity_ids = billOrderItems_tui.GroupBy(o => o.i_goods_pk).Select(o => o.FirstOrDefault()).ToList();
                if (ounity_ids != null && ounity_ids.Count > 0)
                {
                    foreach (var t in ounity_ids)
                    {
                        List<bill_order_item> bb = billOrderItems_tui.Where(o => o.i_goods_pk == t.i_goods_pk).ToList();

                        if (t.v_goods_name.Contains(SystemParameter.ShowTuiCaiMark))
                        {
                            // The printed count is the negation of the summed amounts of the
                            // group. For example, amounts -2 and -1 give 3, while a single amount
                            // of 2 gives -2.
                            decimal num = decimal.Zero - bb.Sum(o => o.f_amount.Value);

                            // The mark is stripped so the payment label shows the plain goods
                            // name.
                            string str_name = t.v_goods_name.Replace(SystemParameter.ShowTuiCaiMark, "");

                            // Realized income is zero, so the row appears in the payment list
                            // without changing any money figure. Math.Round uses banker's rounding
                            // by default, so 2.5 prints as 2.
                            bill_payment item_pay = new bill_payment()
                            {
                                v_cashierway_name = "退菜减扣-" + str_name + "×" + Math.Round(num, 0).ToString(),
                                f_realized_income_money = 0.00m,
                            };

                            yn_tui_pays.Add(item_pay);
                        }
                    }
                }
            }

            //整合整条模型
            BillCheckPrintModel billCheckPrintModel = new BillCheckPrintModel();

            //设置账单打印模型的实体
            billCheckPrintModel.BillCheckOutInfo = checkInfo;

            //设置账单打印模型的手牌队列
            billCheckPrintModel.BillHandItemInfoList = handItemList;
            //设置账单打印模型的服务队列
            billCheckPrintModel.BillServesInfoList = allServeList;

            //设置账单上的计时

            TimeSpan timeSpan = new TimeSpan(00, 00, (int)order_data.i_jfsc);

            // i_jfsc is a duration in seconds, and TimeSpan gives its minute and second parts in
            // the range 0 to 59. For example, 3725 gives "1小时02分钟05", 125 gives "分钟02分钟05" and 45
            // gives "秒45".
            string billingTime = "";

            var timeHour = (int)order_data.i_jfsc / 3600;

            if (timeHour > 0)
            {
                billingTime = String.Format("{0}", timeHour) + "小时" + String.Format("{0:D2}", timeSpan.Minutes) + "分钟"
                    + String.Format("{0:D2}", timeSpan.Seconds);
            }
            else if (timeHour == 0 && timeSpan.Minutes > 0)
            {
                billingTime = "分钟" + String.Format("{0:D2}", timeSpan.Minutes) + "分钟"
                  + String.Format("{0:D2}", timeSpan.Seconds);
            }
            else if (timeHour == 0 && timeSpan.Minutes == 0)
            {
                billingTime = "秒" + String.Format("{0:D2}", timeSpan.Seconds);
            }

            billCheckPrintModel.BillingTime = billingTime;


            // Member data prints only when the checkout has a member number and a consumption
            // record exists for this order and member. Otherwise BillMemInfo stays null.
            billCheckPrintModel.BillMemInfo = null;
            if (!String.IsNullOrEmpty(checkInfo.v_member_no))
            {
                //获取会员结账之前的参数
                mem_consumption consume_back = MemberProfileManager.Instance.GetConsumptionModel(order_data.v_no, checkInfo.v_member_no);

                if (consume_back != null)
                {
                    BillMemInfoModel billMemInfoModel = new BillMemInfoModel();
                    // The card number starts from the consumption record, not from the order.
                    string memCardNo = consume_back.v_card_no;

                    //是否有加密处理
                    string isJiami = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(MemSystemParameter.ParameterName_CardNoIsStart, siteNo);
                    // When the site's masking parameter is "是", the card number is cut down to its
                    // first and last characters around "*-*". For example, "12345" becomes "1*-*5"
                    // and a single "7" becomes "7*-*7".
                    if (isJiami == "是")
                    {
                        if (!string.IsNullOrEmpty(memCardNo))
                        {
                            memCardNo = memCardNo.FirstOrDefault().ToString() + "*-*" + memCardNo.LastOrDefault().ToString();
                        }
                    }

                    // For example, member name "M" and card "1*-*5" give "M-1*-*5号".
                    billMemInfoModel.MemName = consume_back.v_hy_name + "-" + memCardNo + "号";
                    // Null points print as "0". Otherwise the decimal's default string form is
                    // used.
                    billMemInfoModel.MemPoint = consume_back.f_jifen == null ? "0" : consume_back.f_jifen.ToString();
                    billMemInfoModel.MemTotalPoint = consume_back.f_sum_jifen == null ? "0" : consume_back.f_sum_jifen.ToString();
                    // The current total cast needs a value present. The previous total falls back
                    // to zero when null, as on the total-money line below.
                    billMemInfoModel.MemLastMoney = (consume_back.f_last_total_money == null ? decimal.Zero : (decimal)consume_back.f_last_total_money) + (decimal)consume_back.f_total_money;
                    // A discount is shown only for member types whose i_youhui_type is 2. The int
                    // cast drops any fractional part, so a fixed discount of 8.8 prints as "8".
                    // Unknown types and all other kinds print "无".
                    mem_type type = MemberProfileManager.Instance.getLxModel(consume_back.v_hy_lx_no);
                    if (type != null && type.i_youhui_type == 2)
                    {
                        int num = (int)type.i_guding_zhekou;
                        string zk_str = num.ToString();
                        billMemInfoModel.MemDiscount = zk_str + "";
                    }
                    else
                    {
                        billMemInfoModel.MemDiscount = "无";
                    }

                    // Only the previous total is shown here, with 0 when it is null.
                    billMemInfoModel.MemTotalMoney = consume_back.f_last_total_money == null ? decimal.Zero : (decimal)consume_back.f_last_total_money;

                    billMemInfoModel.MemTypeName = consume_back.v_hy_lx_name;

                    billCheckPrintModel.BillMemInfo = billMemInfoModel;
                }

            }

            //设置账单打印模型的订单信息
            billCheckPrintModel.BillOrder = order_data;

            if (checkoutType == EnumManager.CheckoutPrintType.CheckoutTypeNowPayment && billPayments.Count > 0)//预结增加预结时间等参数
            {
                // The pre-settlement path reads the first payment's bill number and batch; it is
                // skipped when the trim above left no payment row.
                bill_order_data_jfzd data_jfzd = BillsManager.Instance.getOrderDataItemModel(billPayments[0].v_bill_no, (int)billPayments[0].i_fkpc);
                // BillOrderDataInfo and the pre-settlement flag are set only in this block. The
                // money section further down reads BillOrderDataInfo whenever the flag is set.
                billCheckPrintModel.BillOrderDataInfo = data_jfzd;
                billCheckPrintModel.CheckoutTypeNowPayment = true;
            }

            //设置账单结账模型的支付集合
            if (yn_tui_pays != null && yn_tui_pays.Count > 0)
            {
                // The return deduction rows go after the real payments, so they print last. They
                // are added to the same list that becomes BillPayments.
                billPayments.AddRange(yn_tui_pays);
            }
            billCheckPrintModel.BillPayments = billPayments;

            //设置账单结账模型的支付方式
            billCheckPrintModel.BillPayMentInfoList = new List<BillPayMentInfoModel>();
            // Each payment row, including the return deductions, becomes one printed line.
            // f_realized_income_money must have a value on every real payment.
            foreach (bill_payment billPayment in billPayments)
            {
                BillPayMentInfoModel billPayMentInfoModel = new BillPayMentInfoModel();
                billPayMentInfoModel.PayMentName = billPayment.v_cashierway_name;
                billPayMentInfoModel.PayMentMoney = billPayment.f_realized_income_money.Value;

                billCheckPrintModel.BillPayMentInfoList.Add(billPayMentInfoModel);
            }

            billCheckPrintModel.BillRemainTimesInfoList = null;
            if (!string.IsNullOrEmpty(checkInfo.v_member_no))
            {
                billCheckPrintModel.BillRemainTimesInfoList = new List<BillRemainTimesInfoModel>();
                // Members always get a list, which may be empty. Rows whose i_total_time is 0 are
                // left out, and each remaining row's time is cast to int.
                List<mem_items_time_data> memModelListItemsTimeDatas = MemberProfileManager.Instance.GetMemModelListItemsTimeData(checkInfo.v_member_no).Where(o => o.i_total_time != 0).ToList();
                foreach (mem_items_time_data memModelListItemsTimeData in memModelListItemsTimeDatas)
                {
                    BillRemainTimesInfoModel billRemainTimesInfoModel = new BillRemainTimesInfoModel();
                    billRemainTimesInfoModel.ItemName = memModelListItemsTimeData.v_good_name;
                    billRemainTimesInfoModel.ItemTotalTime = (int)memModelListItemsTimeData.i_total_time;
                    billCheckPrintModel.BillRemainTimesInfoList.Add(billRemainTimesInfoModel);
                }
            }

            //协议账
            billCheckPrintModel.BuyerBuyingCreditInfo = null;

            // A protocol bill found by order number adds the buyer name and credit amount.
            // Otherwise the section stays null.
            mem_protocol_bill item_pro_bill = ProtocolAccountManager.Instance.GetGuaZhangBill(order_data.v_no);
            if (item_pro_bill != null)
            {
                billCheckPrintModel.BuyerBuyingCreditInfo = new BuyerBuyingCreditInfoModel();
                billCheckPrintModel.BuyerBuyingCreditInfo.BuyerBuyingCreditName = item_pro_bill.v_gzuname;
                billCheckPrintModel.BuyerBuyingCreditInfo.BuyerBuyingCreditMoney = (decimal)item_pro_bill.f_xy_money;

            }

            //设置账单打印模型的结账人
            billCheckPrintModel.CashierName = order_data.v_checkout_name;

            //设置账单打印模型的订单号
            billCheckPrintModel.ddno = order_data.v_no;

            //设置账单打印模型的大小额消费额总额
            billCheckPrintModel.DxcTotalMoeny = checkInfo.f_dxc_money.Value + checkInfo.f_sprring_yh_money.Value;

            billCheckPrintModel.GroupNo = "";
            // m_handNoList must not be null. Its entries are joined with commas, for example
            // ["A","B"] gives "A,B", and an empty list leaves "".
            if (m_handNoList.Count > 0)
            {
                string handNos = "";
                foreach (string handNo in m_handNoList)
                {
                    handNos += handNo + ",";
                }

                billCheckPrintModel.GroupNo = handNos.TrimEnd(',');
            }


            //设置账单打印模型的开台时间
            billCheckPrintModel.OpenTime = order_data.t_open_room_time.ToString(SystemPrameter.DateFormatFull);

            //设置账单打印模型的录入人员
            billCheckPrintModel.OperatorName = order_data.v_operator_name;

            //设置账单打印模型的排钟额总额
            billCheckPrintModel.PLTotalMoney = decimal.Zero;
            // This overwrites the zero set just before. f_sprring_yh_money is added here and also
            // into DxcTotalMoeny above, so it counts toward both totals.
            billCheckPrintModel.PLTotalMoney = checkInfo.f_sprring_money.Value + checkInfo.f_sprring_yh_money.Value;

            //设置账单打印模型的打印时间
            billCheckPrintModel.PrintTime = DateTime.Now.ToString(SystemPrameter.DateFormatFull);

            //设置账单打印模型的备注
            string orderMartk = order_data.v_mark;
            // Everything from the first ShowMemberTrainMark onward is cut from the remark. For
            // example, "abc" followed by the mark and "xyz" leaves "abc", and a mark at the very
            // start leaves "".
            if (!string.IsNullOrEmpty(orderMartk) && orderMartk.Contains(SystemParameter.ShowMemberTrainMark))
            {
                orderMartk = orderMartk.Substring(0, orderMartk.IndexOf(SystemParameter.ShowMemberTrainMark));
            }
            billCheckPrintModel.Remark = orderMartk;

            //设置账单打印模型的房间名称
            billCheckPrintModel.RoomName = order_data.v_room_name;

            //设置账单打印模型的房间总额
            billCheckPrintModel.RoomTotalMoney = order_data.f_room_money.Value;
            // The room total is the order's room money plus the room record's two extra amounts,
            // when that record exists. For example, 50 + 20 + 10 gives 80. The int cast needs
            // i_room_pk to have a value.
            base_room_Info room_info = RoomInfoManager.Instance.GetRoomInfoModel((int)order_data.i_room_pk);
            if (room_info != null)
            {
                billCheckPrintModel.RoomTotalMoney += (room_info.f_kt_room_money.Value + room_info.f_guest_room_money.Value);
            }

            //设置账单打印模型的器材租金总额
            billCheckPrintModel.QCTotalMoeny = decimal.Zero;
            // The rental total is the sum of f_price over the order's equipment records. It stays
            // zero when there are none.
            List<base_equipment_record> records = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(order_data.v_no);
            if (records != null && records.Count > 0)
            {
                //添加到账单的租金总费用中
                billCheckPrintModel.QCTotalMoeny = records.Sum(o => (decimal)o.f_price);
            }

            //设置账单打印模型的服务费总额
            billCheckPrintModel.ServerTotalMoney = order_data.f_fwf_money.Value;

            //设置账单打印模型的消费总额
            billCheckPrintModel.XiaoFeiTotalMoney = order_data.f_items_money.Value;

            //设置账单打印模型的实收总额
            if (billCheckPrintModel.BillOrder != null && billCheckPrintModel.BillOrder.i_status == 2 && !billCheckPrintModel.CheckoutTypeNowPayment)
            {
                // This branch runs only when the order status is 2 and the print is not a
                // pre-settlement one. All five totals then come from the checkout info, and only
                // change falls back to zero when null.
                billCheckPrintModel.ShiShouTotalMoney = checkInfo.f_actual_income_money.Value;
                //设置账单打印模型的应收总额
                billCheckPrintModel.YinShouTotalMoney = checkInfo.f_receivable_money.Value;
                //设置账单打印模型的优惠总额
                billCheckPrintModel.YouHuiTotalMoney = checkInfo.f_concessions_money.Value;
                //设置账单打印模型的抹零总额
                billCheckPrintModel.MoLinTotalMoney = checkInfo.f_moling_money.Value;
                //设置账单打印模型的找零总额
                billCheckPrintModel.ZhaoLinTotalMoney = checkInfo.f_change_money == null ? decimal.Zero : checkInfo.f_change_money.Value;
            }
            else
            {

                // Otherwise the figures come from BillOrderDataInfo, either on the pre-settlement
                // path or for a leave order (i_leave_order 1) with a positive batch and loaded
                // data. In every other case the five money fields keep the model's initial values.
                if ((billCheckPrintModel.BillOrder.i_leave_order == 1 && batch > 0 && billCheckPrintModel.BillOrderDataInfo != null) ||
                    billCheckPrintModel.CheckoutTypeNowPayment)
                {
                    billCheckPrintModel.ShiShouTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_actual_income_money.Value;

                    //设置账单打印模型的应收总额
                    billCheckPrintModel.YinShouTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_receivable_money.Value;
                    //设置账单打印模型的优惠总额
                    billCheckPrintModel.YouHuiTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_concessions_money.Value;
                    //设置账单打印模型的抹零总额
                    billCheckPrintModel.MoLinTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_moling_money.Value;
                    //设置账单打印模型的找零总额
                    billCheckPrintModel.ZhaoLinTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_change_money == null ?
                        decimal.Zero : billCheckPrintModel.BillOrderDataInfo.f_change_money.Value;
                }
            }

            //设置账单打印模型的商铺地址
            billCheckPrintModel.ShopAddress = null;
            //设置账单打印模型的商铺电话
            billCheckPrintModel.ShopTelphone = null;
            //设置账单打印模型的商铺名称
            billCheckPrintModel.ShopName = null;
            // Shop name, phone and address are reset to null first, so a missing shop record
            // prints them empty.
            sys_shop_reg_info shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
            if (shopInfo != null)
            {
                billCheckPrintModel.ShopName = shopInfo.v_shop_name;
                billCheckPrintModel.ShopTelphone = shopInfo.v_shop_telphone;
                billCheckPrintModel.ShopAddress = shopInfo.v_shop_address;
            }


            // The image is loaded only while the shared static is null, and both methods use the
            // same field. Whichever source prints first decides the image, so a later print from
            // the other source reuses it. The app source reads its own path key, and an empty path
            // leaves the cache null so the next call tries again.
            if (PublicInfoManager.CurrentBillsORCodeImage == null)
            {
                string ORCodeImagePath = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(ZenrarenBazhongxintongParameterString.systemParamBillCodeImgPath, siteNo);
                if (checkOutPrintSource == EnumManager.CheckOutPrintSource.CheckOutSource_APP)
                {
                    ORCodeImagePath = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(ZenrarenBazhongxintongParameterString.systemParamBillCodeAppImgPath, siteNo);
                }

                if (!string.IsNullOrEmpty(ORCodeImagePath))
                {
                    PublicInfoManager.CurrentBillsORCodeImage = ImageSourceHelper.BitmapToBitmapImage(ORCodeImagePath);
                }
            }

            //设置账单打印模型的欢迎语
            billCheckPrintModel.ShopWelcome = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_HuanYingYu, SystemParameter.PlaceType_CBill);
            //设置账单打印模型的自定义信息大小
            billCheckPrintModel.defaultInfoSize = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_DayinZidingyixinxidaxiao, SystemParameter.PlaceType_CBill);
            //设置账单打印模型的基础信息大小
            billCheckPrintModel.printBaseSize = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_JiChuXinXiDaXiao, SystemParameter.PlaceType_CBill);
            //设置账单打印模型的订单信息大小
            billCheckPrintModel.printOrderInfoSize = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_DingDanLilTongHuaDaXiao, SystemParameter.PlaceType_CBill);
            //设置账单打印模型的会员详细信息内容
            billCheckPrintModel.printMemInfoSize = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_HuiYuanXinXiXianShi, SystemParameter.PlaceType_CBill);
            //设置账单打印模型的标题大小
            billCheckPrintModel.printTitleSize = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_BiaoTiDaXiao, SystemParameter.PlaceType_CBill);
            // Every field not set above keeps the value BillCheckPrintModel starts with.
            return billCheckPrintModel;
        }


        /// <summary>
        /// 获取结账过程单打印信息
        /// </summary>
        public static BillCheckPrintModel GetCheckPrintInfoModel(bill_order_data order_data,
            List<bill_order_item> billOrderItemList,
            List<bill_payment> billPayments,
            bill_checkout_info checkInfo,
            EnumManager.CheckoutPrintType checkoutType,
            EnumManager.CheckOutPrintSource checkOutPrintSource,
            int batch = 0)
        {
            // Here the pre-settlement switch is checked before the null checks, so a disabled
            // switch returns null even when all inputs are valid.
            string siteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());


            if (checkoutType == EnumManager.CheckoutPrintType.CheckoutTypeNowPayment)//预结需要判断
            {
                string str = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey("@ForceReturnAllOrderToProformaCheckInToBeTemporarilySettled", siteNo);
                if (str != "是")
                {
                    return null;
                }
            }
            // Same status-1 threshold as in the hand method: names of such items get
            // ShowWeiguiMark only when the amount is below zero.
            decimal lingshou_num = 1;

            if (order_data == null)
            {
                return null;
            }

            if (checkInfo == null)
            {
                return null;
            }
            // A null list ends the build, although on the normal path the list is then reloaded.
            // Only on the pre-settlement path is the caller's own list kept, and the return
            // deduction rows are later appended to it.
            if (billPayments == null)
            {
                return null;
            }


            if (checkoutType != EnumManager.CheckoutPrintType.CheckoutTypeNowPayment)//预结不需要判断
            {
                // Outside pre-settlement, payments are reloaded by order number and a trailing
                // all-zero row whose i_type is not 6 is dropped. Earlier rows are not inspected.
                billPayments = BillsManager.Instance.GetBillPaymentModelList(order_data.v_no);

                bill_payment paytemp = billPayments.LastOrDefault();

                if (paytemp != null && paytemp.f_realized_income_money == 0 && paytemp.f_should_income_money == 0 && paytemp.i_type != 6)
                {
                    billPayments.Remove(paytemp);
                }
            }

            //获取账单的订单项目集合


            bool isDetailedListBillPrint = PublicInfoManager.GetParamSettingDefault(SystemParameter.SetName_CunDanFenXiangXiWeiZhi, SystemParameter.PlaceType_CBill);

            // Both branches below load items and commission records in the same way, so whatever
            // item list the caller passed is always replaced. In the detailed mode, returned items
            // are merged by mergeAddTuiDishes. In the filtered mode, status-1 items are removed
            // and no merge is done.
            List<emp_commission_record> emp_commission_records = null;

            if (checkoutType != EnumManager.CheckoutPrintType.CheckoutTypeNowPayment)//预结不需要判断
            {
                if (isDetailedListBillPrint)
                {
                    //获取所有订单项目
                    billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no);
                    //合并取消的菜品数目
                    billOrderItemList = ItemsComManager.mergeAddTuiDishes(billOrderItemList);
                }
                else
                {
                    //失败项不显示
                    billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no).Where(o => o.i_status != 1).ToList();

                }

                //获取成功调用了业绩计算的服务员集合，在结账后才可用
                emp_commission_records = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(order_data.v_no);
            }
            else
            {
                if (isDetailedListBillPrint)
                {
                    //获取所有订单项目
                    billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no);
                    //合并取消的菜品数目
                    billOrderItemList = ItemsComManager.mergeAddTuiDishes(billOrderItemList);
                }
                else
                {
                    //失败项不显示
                    billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no).Where(o => o.i_status != 1).ToList();

                }

                // These records feed the staff text for every item, so the list must not be null
                // when merge or the multi-model option is on.
                emp_commission_records = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(order_data.v_no);
            }

            // One flat set of section lists covers the whole order, with no split by hand.
            List<BillItemInfoModel> goodsList = new List<BillItemInfoModel>();//物品列表
            List<BillItemInfoModel> serveList = new List<BillItemInfoModel>();//服务列表
            List<BillItemInfoModel> packageList = new List<BillItemInfoModel>();//套餐列表


            List<bill_order_item> billOrderItems_tui = new List<bill_order_item>();
            List<bill_payment> yn_tui_pays = new List<bill_payment>();

            // Items are listed only for order status 2 or 3, or status 1 on a pre-settlement
            // print. Otherwise all three lists stay empty and every item total below is zero.
            if (order_data.i_status == 2 || order_data.i_status == 3 || (order_data.i_status == 1 && checkoutType == EnumManager.CheckoutPrintType.CheckoutTypeNowPayment))
            {
                List<bill_order_item> billOrderItemList1 = billOrderItemList;
                //处理空指针
                if (billOrderItemList1 == null)
                {
                    billOrderItemList1 = new List<bill_order_item>();
                }

                // Read once per call here, unlike the per-hand reads in the hand method.
                bool merge = PublicInfoManager.GetParamSetting(SystemParameter.SetName_KaiShiJieZhangHeBing, SystemParameter.PlaceType_CBill);
                string isMoreModelBill = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_DuoZhongBillModel,
            SystemParameter.PlaceType_CBill);
                bool isShowItemRemarkInBill = PublicInfoManager.GetParamSettingDefault(SystemParameter.SetName_XianShiBenSTuiCaiJinE, SystemParameter.PlaceType_CBill);
                bool isShowStopWeigui = PublicInfoManager.GetParamSettingDefault(SystemParameter.SetName_XianShiTingYongWeiSh, SystemParameter.PlaceType_CBill);

                // There is no product-list match in this method, so pre-settlement prints every
                // loaded item rather than only selected ones.
                foreach (bill_order_item bill in billOrderItemList1)
                {
                    //判断是否是辅助项目
                    if (!isShowStopWeigui && bill.i_item_list_type == 2)
                    {
                        continue;
                    }


                    // Naming, marking, price and remark rules match the hand method, and the
                    // prefixes are written onto the stored item objects in the same way.
                    BillItemInfoModel billHandItemInfoModel = new BillItemInfoModel();



                    //添加退菜
                    if (bill.i_status == 2)
                    {
                        if (!bill.v_goods_name.Contains(SystemParameter.ShowTuiCaiMark))
                        {
                            bill.v_goods_name = SystemParameter.ShowTuiCaiMark + bill.v_goods_name;
                        }
                    }

                    if (bill.i_status == 1 && bill.f_amount > lingshou_num)
                    {
                        bill.v_goods_name = bill.v_goods_name;
                    }
                    else if (bill.i_status == 1 && bill.f_amount < 0)
                    {
                        if (!bill.v_goods_name.Contains(SystemParameter.ShowWeiguiMark))
                        {
                            bill.v_goods_name = SystemParameter.ShowWeiguiMark + bill.v_goods_name;
                        }
                    }

                    billHandItemInfoModel.ItemName = bill.v_goods_name;
                    billHandItemInfoModel.ItemNumber = bill.f_amount.Value;
                    billHandItemInfoModel.ItemPrice = bill.f_modify_price.Value;
                    billHandItemInfoModel.ItemTotalMoney = bill.f_total_money.Value;

                    billHandItemInfoModel.BillItemInfo = bill;
                    billHandItemInfoModel.EmpServerSalesmanInfo = "";
                    billHandItemInfoModel.ItemRemark = "";
                    if (isShowItemRemarkInBill)
                    {
                        billHandItemInfoModel.ItemRemark = "[" + bill.v_mark;

                    }
                    //添加佣金人员信息
                    //服务员数据读取emp_commission_record表的数据
                    if (merge || isMoreModelBill == "是")
                    {
                        // Staff come from the loaded commission records whose order number and
                        // Guid match this item and whose i_operation_type is 2. ToList never
                        // returns null, so the block runs whenever v_commission_staff_name is
                        // non-empty.
                        List<emp_commission_record> staffCommissions = emp_commission_records.Where(o => o.v_dd_no == bill.v_bill_no && o.v_guid == bill.v_guid && o.i_operation_type == 2).ToList();
                        if (staffCommissions != null && !string.IsNullOrEmpty(bill.v_commission_staff_name))
                        {
                            List<BillItemStaffInfoModel> staffList = new List<BillItemStaffInfoModel>();
                            //轮流模式下，打印账单和报表会显示
                            billHandItemInfoModel.GuestNames = "";

                            string str_ServerStaffNo = "";
                            string str_ServerStaffName = "";
                            string str_ServerStaffAll = "";

                            // Each record also becomes a staff row holding number, name and clock
                            // type. i_commission_type must have a value on every matched record.
                            foreach (emp_commission_record staffCommission in staffCommissions)
                            {

                                BillItemStaffInfoModel billItemStaffInfoModel = new BillItemStaffInfoModel();
                                billItemStaffInfoModel.StaffNo = staffCommission.v_staff_no;
                                billItemStaffInfoModel.StaffName = staffCommission.v_staff_name;
                                billItemStaffInfoModel.ClockType = staffCommission.i_commission_type.Value;

                                staffList.Add(billItemStaffInfoModel);

                                if (bill.i_goods_type == 1)
                                {
                                    str_ServerStaffNo += staffCommission.v_staff_no + ",";
                                    str_ServerStaffName += staffCommission.v_staff_name + ",";
                                    str_ServerStaffAll += staffCommission.v_staff_name + "(" + staffCommission.v_staff_no + ")";

                                    billHandItemInfoModel.GuestNames += staffCommission.v_staff_no + ";";
                                }
                                else if (staffCommission.i_commission_type.Value == 0)
                                {
                                    string flag = "（点钟）";
                                    str_ServerStaffName += staffCommission.v_staff_name + flag + ",";
                                    str_ServerStaffNo += staffCommission.v_staff_no + flag + ",";
                                    str_ServerStaffAll += staffCommission.v_staff_name + "(" + staffCommission.v_staff_no + ")" + flag + ",";

                                    billHandItemInfoModel.GuestNames += staffCommission.v_staff_no + flag + ";";
                                }
                                else if (staffCommission.i_commission_type.Value == 1)
                                {
                                    string flag = "（钟）";
                                    str_ServerStaffName += staffCommission.v_staff_name + flag + ",";
                                    str_ServerStaffNo += staffCommission.v_staff_no + flag + ",";
                                    str_ServerStaffAll += staffCommission.v_staff_name + "(" + staffCommission.v_staff_no + ")" + flag + ",";

                                    billHandItemInfoModel.GuestNames += staffCommission.v_staff_no + flag + ";";
                                }
                                else if (staffCommission.i_commission_type.Value == 2)
                                {
                                    str_ServerStaffName += staffCommission.v_staff_name + "（翻）,";
                                    str_ServerStaffNo += staffCommission.v_staff_no + "（翻）,";
                                    str_ServerStaffAll += staffCommission.v_staff_name + "(" + staffCommission.v_staff_no + "（翻））,";
                                    billHandItemInfoModel.GuestNames += staffCommission.v_staff_no + "（翻）;";
                                }
                                else if (staffCommission.i_commission_type.Value == 3)
                                {
                                    str_ServerStaffName += staffCommission.v_staff_name + "（包）,";
                                    str_ServerStaffNo += staffCommission.v_staff_no + "（包）,";
                                    str_ServerStaffAll += staffCommission.v_staff_name + "(" + staffCommission.v_staff_no + "（包）),";
                                    billHandItemInfoModel.GuestNames += staffCommission.v_staff_no + "（包）;";
                                }
                                else if (staffCommission.i_commission_type.Value == 4)
                                {
                                    str_ServerStaffName += staffCommission.v_staff_name + "（轮）,";
                                    str_ServerStaffNo += staffCommission.v_staff_no + "（轮）,";
                                    str_ServerStaffAll += staffCommission.v_staff_name + "(" + staffCommission.v_staff_no + "（轮）),";

                                    billHandItemInfoModel.GuestNames += staffCommission.v_staff_no + "（轮）;";
                                }
                                else if (staffCommission.i_commission_type.Value == 5)
                                {
                                    str_ServerStaffName += staffCommission.v_staff_name + "（送）,";
                                    str_ServerStaffNo += staffCommission.v_staff_no + "（送）,";
                                    str_ServerStaffAll += staffCommission.v_staff_name + "(" + staffCommission.v_staff_no + "（送）),";

                                    billHandItemInfoModel.GuestNames += staffCommission.v_staff_no + "（送）;";
                                }
                            }

                            billHandItemInfoModel.ItemStaffInfoList = staffList;
                            // GuestNames falls back to "无服务员" when no record produced text, for
                            // example when the match list is empty or holds only unknown clock
                            // types.
                            billHandItemInfoModel.GuestNames = billHandItemInfoModel.GuestNames.TrimEnd(';');
                            if (string.IsNullOrEmpty(billHandItemInfoModel.GuestNames))
                            {
                                billHandItemInfoModel.GuestNames = "无服务员";
                            }
                            str_ServerStaffName = str_ServerStaffName.TrimEnd(',');
                            str_ServerStaffNo = str_ServerStaffNo.TrimEnd(',');
                            str_ServerStaffAll = str_ServerStaffAll.TrimEnd(',');

                            //添加排钟(营业额)人员信息
                            emp_commission_record emp_commission_record = EmployeeManager.Instance.GetEmpRecordModel(bill.v_bill_no, bill.v_guid, (int)bill.i_goods_pk);
                            // Every branch appends to both the name and number strings, so testing
                            // the name string here has the same result as testing the number
                            // string in the hand method.
                            if (!string.IsNullOrEmpty(str_ServerStaffName))
                            {
                                if (emp_commission_record != null)
                                {
                                    str_ServerStaffName += "#" + emp_commission_record.v_staff_name;
                                    str_ServerStaffNo += "#" + emp_commission_record.v_staff_no;
                                    str_ServerStaffAll += "#" + emp_commission_record.v_staff_name + "(" + emp_commission_record.v_staff_no + ")";
                                }
                                if (bill.i_goods_type == 1)
                                {
                                    //显示简要人员信息或详细人员信息
                                    if (merge && isMoreModelBill == "是")
                                    {
                                        billHandItemInfoModel.EmpServerSalesmanInfo = "服务人员：" + str_ServerStaffAll;
                                    }
                                    else
                                    {
                                        if (merge)
                                        {
                                            billHandItemInfoModel.EmpServerSalesmanInfo = "服务人员：" + str_ServerStaffNo;
                                        }
                                        else if (isMoreModelBill == "是")
                                        {
                                            billHandItemInfoModel.EmpServerSalesmanInfo = "服务人员：" + str_ServerStaffName;
                                        }
                                    }
                                }
                                else
                                {
                                    //显示简要人员信息或详细人员信息
                                    if (merge && isMoreModelBill == "是")
                                    {
                                        billHandItemInfoModel.EmpServerSalesmanInfo = "制作人员：" + str_ServerStaffAll;
                                    }
                                    else
                                    {
                                        if (merge)
                                        {
                                            billHandItemInfoModel.EmpServerSalesmanInfo = "制作人员：" + str_ServerStaffNo;
                                        }
                                        else if (isMoreModelBill == "是")
                                        {
                                            billHandItemInfoModel.EmpServerSalesmanInfo = "制作人员：" + str_ServerStaffName;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (emp_commission_record != null)
                                {
                                    str_ServerStaffName += "#" + emp_commission_record.v_staff_name;
                                    str_ServerStaffNo += "#" + emp_commission_record.v_staff_no;
                                    str_ServerStaffAll += "#" + emp_commission_record.v_staff_name + "(" + emp_commission_record.v_staff_no + ")";
                                    if (merge && isMoreModelBill == "是")
                                    {
                                        billHandItemInfoModel.EmpServerSalesmanInfo = "#" + str_ServerStaffAll;
                                    }
                                    else
                                    {
                                        if (merge)
                                        {
                                            billHandItemInfoModel.EmpServerSalesmanInfo = "#" + str_ServerStaffNo;
                                        }
                                        else if (isMoreModelBill == "是")
                                        {
                                            billHandItemInfoModel.EmpServerSalesmanInfo = "#" + str_ServerStaffName;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //服务
                    if (bill.i_goods_type == 0 && bill.i_item_list_type != 2)
                    {
                        // There is no bill-wide list to fill here: service, goods and package rows
                        // go straight to the model's three lists.
                        serveList.Add(billHandItemInfoModel);
                    }
                    else if (bill.i_goods_type == 1 && bill.i_item_list_type != 2)
                    {
                        //物品
                        goodsList.Add(billHandItemInfoModel);
                    }
                    else if (bill.i_goods_type == 2 || bill.i_item_list_type == 2)
                    {
                        packageList.Add(billHandItemInfoModel);
                    }


                    //退菜项目
                    if (bill.v_goods_name.Contains(SystemParameter.ShowTuiCaiMark))
                    {
                        // The prefixed name from above is what sends an item to the return list,
                        // which is built only when items are listed at all.
                        billOrderItems_tui.Add(bill);
                    }
                }

                //添加退菜支付方式
                if (billOrderItems_tui != null && billOrderItems_tui.Count > 0)
                {
                    // One zero-money deduction row per goods key, labelled and counted as in the
                    // hand method. For example, returned amounts -1 and -1 give "×2".
                    List<bill_order_item> ounity_ids = billOrderItems_tui.GroupBy(o => o.i_goods_pk).Select(o => o.FirstOrDefault()).ToList();
                    if (ounity_ids != null && ounity_ids.Count > 0)
                    {
                        foreach (var t in ounity_ids)
                        {
                            List<bill_order_item> bb = billOrderItems_tui.Where(o => o.i_goods_pk == t.i_goods_pk).ToList();

                            if (t.v_goods_name.Contains(SystemParameter.ShowTuiCaiMark))
                            {
                                decimal num = decimal.Zero - bb.Sum(o => o.f_amount.Value);

                                string str_name = t.v_goods_name.Replace(SystemParameter.ShowTuiCaiMark, "");

                                bill_payment item_pay = new bill_payment()
                                {
                                    v_cashierway_name = "退菜减扣-" + str_name + "×" + Math.Round(num, 0).ToString(),
                                    f_realized_income_money = 0.00m,

                                };

                                yn_tui_pays.Add(item_pay);


                            }


                        }
                    }
                }
            }

            //整合整条模型
            BillCheckPrintModel billCheckPrintModel = new BillCheckPrintModel();

            //设置账单打印模型的订单号
            billCheckPrintModel.ddno = order_data.v_no;

            //设置账单打印模型的物品队列
            billCheckPrintModel.BillGoodsInfoList = goodsList;
            //设置账单打印模型的套餐队列
            billCheckPrintModel.BillPackageInfoList = packageList;
            //设置账单打印模型的服务队列
            billCheckPrintModel.BillServesInfoList = serveList;

            //设置账单打印模型的实体
            billCheckPrintModel.BillCheckOutInfo = checkInfo;

            //设置账单打印模型的订单信息
            billCheckPrintModel.BillOrder = order_data;

            //设置账单打印模型的手牌
            billCheckPrintModel.HandNo = order_data.v_hand_no;
            // The hand number and name come straight from the order here, not from a hand list.
            billCheckPrintModel.HandName = order_data.v_hand_name;

            //设置账单上的计时

            TimeSpan timeSpan = new TimeSpan(00, 00, (int)order_data.i_jfsc);

            string billingTime = "";

            // For example, 3725 seconds gives "1小时02分钟05". Under an hour, any whole minute, such
            // as 60 seconds, gives "分钟01分钟00", and 59 gives "秒59".
            var timeHour = (int)order_data.i_jfsc / 3600;

            if (timeHour > 0)
            {
                billingTime = String.Format("{0}", timeHour) + "小时" + String.Format("{0:D2}", timeSpan.Minutes) + "分钟"
                    + String.Format("{0:D2}", timeSpan.Seconds);
            }
            else
            {
                var time = (int)order_data.i_jfsc / 60;
                if (time > 0)
                {
                    billingTime = "分钟" + String.Format("{0:D2}", timeSpan.Minutes) + "分钟"
                      + String.Format("{0:D2}", timeSpan.Seconds);
                }
                else
                {
                    billingTime = "秒" + String.Format("{0:D2}", timeSpan.Seconds);
                }

            }

            billCheckPrintModel.BillingTime = billingTime;


            billCheckPrintModel.BillMemInfo = null;
            // The member block follows the same rules as in the hand method, including the
            // first-and-last-character masking and the discount shown only for type 2.
            if (!String.IsNullOrEmpty(checkInfo.v_member_no))
            {
                //获取会员结账之前的参数
                mem_consumption consume_back = MemberProfileManager.Instance.GetConsumptionModel(order_data.v_no, checkInfo.v_member_no);

                if (consume_back != null)
                {
                    BillMemInfoModel billMemInfoModel = new BillMemInfoModel();
                    string memCardNo = consume_back.v_card_no;

                    //是否有加密处理
                    string isJiami = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(MemSystemParameter.ParameterName_CardNoIsStart, siteNo);
                    if (isJiami == "是")
                    {
                        if (!string.IsNullOrEmpty(memCardNo))
                        {
                            memCardNo = memCardNo.FirstOrDefault().ToString() + "*-*" + memCardNo.LastOrDefault().ToString();
                        }
                    }

                    billMemInfoModel.MemName = consume_back.v_hy_name + "-" + memCardNo + "号";
                    billMemInfoModel.MemPoint = consume_back.f_jifen == null ? "0" : consume_back.f_jifen.ToString();
                    billMemInfoModel.MemTotalPoint = consume_back.f_sum_jifen == null ? "0" : consume_back.f_sum_jifen.ToString();
                    billMemInfoModel.MemLastMoney = (consume_back.f_last_total_money == null ? decimal.Zero : (decimal)consume_back.f_last_total_money) + (decimal)consume_back.f_total_money;
                    mem_type type = MemberProfileManager.Instance.getLxModel(consume_back.v_hy_lx_no);
                    if (type != null && type.i_youhui_type == 2)
                    {
                        int num = (int)type.i_guding_zhekou;
                        string zk_str = num.ToString();
                        billMemInfoModel.MemDiscount = zk_str + "";
                    }
                    else
                    {
                        billMemInfoModel.MemDiscount = "无";
                    }

                    billMemInfoModel.MemTotalMoney = consume_back.f_last_total_money == null ? decimal.Zero : (decimal)consume_back.f_last_total_money;

                    billMemInfoModel.MemTypeName = consume_back.v_hy_lx_name;

                    billCheckPrintModel.BillMemInfo = billMemInfoModel;
                }

            }

            if (checkoutType == EnumManager.CheckoutPrintType.CheckoutTypeNowPayment && billPayments.Count > 0)//预结增加预结时间等参数
            {
                // The pre-settlement path reads the first payment's bill number and batch; it is
                // skipped when the trim above left no payment row.
                bill_order_data_jfzd data_jfzd = BillsManager.Instance.getOrderDataItemModel(billPayments[0].v_bill_no, (int)billPayments[0].i_fkpc);
                // This is the only place the pre-settlement flag and BillOrderDataInfo are set.
                // The money section reads them further down.
                billCheckPrintModel.BillOrderDataInfo = data_jfzd;
                billCheckPrintModel.CheckoutTypeNowPayment = true;
            }

            //设置账单结账模型的支付集合
            if (yn_tui_pays != null && yn_tui_pays.Count > 0)
            {
                // On the pre-settlement path billPayments is still the caller's list, so these
                // rows are appended to it as well.
                billPayments.AddRange(yn_tui_pays);
            }
            billCheckPrintModel.BillPayments = billPayments;

            //设置账单结账模型的支付方式
            billCheckPrintModel.BillPayMentInfoList = new List<BillPayMentInfoModel>();
            foreach (bill_payment billPayment in billPayments)
            {
                BillPayMentInfoModel billPayMentInfoModel = new BillPayMentInfoModel();
                billPayMentInfoModel.PayMentName = billPayment.v_cashierway_name;
                billPayMentInfoModel.PayMentMoney = billPayment.f_realized_income_money.Value;

                billCheckPrintModel.BillPayMentInfoList.Add(billPayMentInfoModel);
            }

            //失败项不计入金额和数量
            billCheckPrintModel.GoodsMoney = goodsList.Where(o => o.BillItemInfo.i_status != 1).Sum(o => o.BillItemInfo.f_total_money.Value);
            // Status-1 rows are listed when the detailed setting keeps them, but they are skipped
            // in these sums.
            billCheckPrintModel.ServerMoney = serveList.Where(o => o.BillItemInfo.i_status != 1).Sum(o => o.BillItemInfo.f_total_money.Value);
            billCheckPrintModel.PackageMoney = packageList.Where(o => o.BillItemInfo.i_status != 1).Sum(o => o.BillItemInfo.f_total_money.Value);
            billCheckPrintModel.GoodsNumber = goodsList.Where(o => o.BillItemInfo.i_status != 1).Sum(o => o.BillItemInfo.f_amount.Value);
            billCheckPrintModel.ServerNumber = serveList.Where(o => o.BillItemInfo.i_status != 1).Sum(o => o.BillItemInfo.f_amount.Value);
            billCheckPrintModel.PackageNumber = packageList.Where(o => o.BillItemInfo.i_status != 1).Sum(o => o.BillItemInfo.f_amount.Value);
            // TotalMoney is the sum of the items alone. The money section below uses it as the
            // consumption total.
            billCheckPrintModel.TotalMoney = billCheckPrintModel.GoodsMoney + billCheckPrintModel.ServerMoney + billCheckPrintModel.PackageMoney;

            billCheckPrintModel.BillRemainTimesInfoList = null;
            if (!string.IsNullOrEmpty(checkInfo.v_member_no))
            {
                billCheckPrintModel.BillRemainTimesInfoList = new List<BillRemainTimesInfoModel>();
                // As in the hand method, members get a possibly empty list of non-zero remaining
                // times.
                List<mem_items_time_data> memModelListItemsTimeDatas = MemberProfileManager.Instance.GetMemModelListItemsTimeData(checkInfo.v_member_no).Where(o => o.i_total_time != 0).ToList();
                foreach (mem_items_time_data memModelListItemsTimeData in memModelListItemsTimeDatas)
                {
                    BillRemainTimesInfoModel billRemainTimesInfoModel = new BillRemainTimesInfoModel();
                    billRemainTimesInfoModel.ItemName = memModelListItemsTimeData.v_good_name;
                    billRemainTimesInfoModel.ItemTotalTime = (int)memModelListItemsTimeData.i_total_time;
                    billCheckPrintModel.BillRemainTimesInfoList.Add(billRemainTimesInfoModel);
                }
            }

            //会员优惠券余额
            billCheckPrintModel.BillCoupsonAmountInfoList = null;
            if (!string.IsNullOrEmpty(checkInfo.v_member_no))
            {
                billCheckPrintModel.BillCoupsonAmountInfoList = new List<BillRemainTimesInfoModel>();
                // Coupons are found by the order's member card field, not the checkout's member
                // number, and zero amounts are skipped. Each coupon is shown with the name of the
                // cashier way whose pk equals its i_discount_coupon_pk. The amount is stored in
                // ItemTotalTime, and the int cast drops any fractional part.
                List<mem_discount_coupon> coupons = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(billCheckPrintModel.BillOrder.v_member_card).Where(o => o.f_amount != 0).ToList();
                if (coupons != null && coupons.Count > 0)
                {
                    // Cashier ways are loaded once before the loop, and a coupon with no matching
                    // way is skipped.
                    List<base_cashier_way> cashierWays = CashierWayManager.Instance.GetCashierWayModelList();
                    base_cashier_way cashierWay = null;
                    foreach (mem_discount_coupon coupon in coupons)
                    {
                        cashierWay = cashierWays.FirstOrDefault(o => o.pk == coupon.i_discount_coupon_pk);
                        if (cashierWay == null)
                        {
                            continue;
                        }

                        BillRemainTimesInfoModel couponInfoModel = new BillRemainTimesInfoModel();
                        couponInfoModel.ItemName = cashierWay.v_payment_way;
                        couponInfoModel.ItemTotalTime = (int)coupon.f_amount.Value;
                        billCheckPrintModel.BillCoupsonAmountInfoList.Add(couponInfoModel);
                    }
                }
            }

            //协议账
            billCheckPrintModel.BuyerBuyingCreditInfo = null;

            // Same protocol-bill lookup as in the hand method: a match adds the buyer name and
            // credit amount.
            mem_protocol_bill item_pro_bill = ProtocolAccountManager.Instance.GetGuaZhangBill(order_data.v_no);
            if (item_pro_bill != null)
            {
                billCheckPrintModel.BuyerBuyingCreditInfo = new BuyerBuyingCreditInfoModel();
                billCheckPrintModel.BuyerBuyingCreditInfo.BuyerBuyingCreditName = item_pro_bill.v_gzuname;
                billCheckPrintModel.BuyerBuyingCreditInfo.BuyerBuyingCreditMoney = (decimal)item_pro_bill.f_xy_money;

            }

            //设置账单打印模型的结账人
            billCheckPrintModel.CashierName = order_data.v_checkout_name;

            //设置账单打印模型的大小额消费额总额
            billCheckPrintModel.DxcTotalMoeny = checkInfo.f_dxc_money.Value + checkInfo.f_sprring_yh_money.Value;

            //设置账单打印模型的开台时间
            billCheckPrintModel.OpenTime = order_data.t_open_room_time.ToString(SystemPrameter.DateFormatFull);

            //设置账单打印模型的录入人员
            billCheckPrintModel.OperatorName = order_data.v_operator_name;

            //设置账单打印模型的排钟额总额
            billCheckPrintModel.PLTotalMoney = decimal.Zero;
            // As before, f_sprring_yh_money counts toward both DxcTotalMoeny and this total.
            billCheckPrintModel.PLTotalMoney = checkInfo.f_sprring_money.Value + checkInfo.f_sprring_yh_money.Value;

            //设置账单打印模型的排钟人员明细
            billCheckPrintModel.BillLadderPlayerList = new List<BillLadderPlayer>();
            // The list is always created, so an order with no time rules prints an empty list,
            // never null. Staff are loaded once and matched by i_emp_pk, and rules whose employee
            // is not found are skipped.
            List<bill_order_emp_time_rules> billOrderEmpTimeRules = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(order_data.v_no);
            if (billOrderEmpTimeRules != null && billOrderEmpTimeRules.Count > 0)
            {
                List<emp_staff_info> staffInfos = EmployeeManager.Instance.GetEmployeeInfoModelList();
                if (staffInfos != null && staffInfos.Count > 0)
                {
                    foreach (bill_order_emp_time_rules timeRule in billOrderEmpTimeRules)
                    {
                        BillLadderPlayer ladderPlayer = new BillLadderPlayer();
                        emp_staff_info staffInfo = staffInfos.FirstOrDefault(o => o.pk == timeRule.i_emp_pk);
                        if (staffInfo == null)
                        {
                            continue;
                        }

                        // Integer division drops partial minutes, so 150 seconds becomes 2. The
                        // empty strings add no separators, so name, number and minutes run
                        // together.
                        int minutes = timeRule.i_jfsc.Value / 60;
                        ladderPlayer.ladderPlayerInfo = staffInfo.v_name + "" + staffInfo.v_no + "" + minutes.ToString() + "";
                        // The start time must have a value. The pause time uses ?. in the end-time
                        // field, so a null end prints as an empty string. The timer text uses each
                        // DateTime's default string form.
                        ladderPlayer.ladderPlayerTimer = "" + timeRule.t_kaitai_time.Value.ToString() + "" + timeRule.t_zanting_time.ToString();
                        ladderPlayer.startTime = "" + timeRule.t_kaitai_time.Value.ToString(SystemPrameter.DateFormatFull);
                        ladderPlayer.endTime = "" + timeRule.t_zanting_time?.ToString(SystemPrameter.DateFormatFull);
                        // f_checkout_money must have a value on every rule whose employee is
                        // found.
                        ladderPlayer.ladderPlayerMoney = "" + timeRule.f_checkout_money.Value.ToString();
                        billCheckPrintModel.BillLadderPlayerList.Add(ladderPlayer);
                    }
                }
            }

            //设置账单打印模型的打印时间
            billCheckPrintModel.PrintTime = DateTime.Now.ToString(SystemPrameter.DateFormatFull);

            //设置账单打印模型的备注
            string orderMartk = order_data.v_mark;
            // The remark is cut at the first ShowMemberTrainMark, exactly as in the hand method.
            if (!string.IsNullOrEmpty(orderMartk) && orderMartk.Contains(SystemParameter.ShowMemberTrainMark))
            {
                orderMartk = orderMartk.Substring(0, orderMartk.IndexOf(SystemParameter.ShowMemberTrainMark));
            }
            billCheckPrintModel.Remark = orderMartk;

            //设置账单打印模型的房间名称
            billCheckPrintModel.RoomName = order_data.v_room_name;

            //设置账单打印模型的房间总额
            billCheckPrintModel.RoomTotalMoney = order_data.f_room_money.Value;
            // For example, room money 50 plus the room record's 20 and 10 gives 80. The record
            // amounts are added only when the record is found.
            base_room_Info room_info = RoomInfoManager.Instance.GetRoomInfoModel((int)order_data.i_room_pk);
            if (room_info != null)
            {
                billCheckPrintModel.RoomTotalMoney += (room_info.f_kt_room_money.Value + room_info.f_guest_room_money.Value);
            }

            //设置账单打印模型的器材租金总额
            billCheckPrintModel.QCTotalMoeny = decimal.Zero;
            // The equipment rental total is the sum of f_price. It stays zero when there are no
            // records.
            List<base_equipment_record> records = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(order_data.v_no);
            if (records != null && records.Count > 0)
            {
                //添加到账单的租金总费用中
                billCheckPrintModel.QCTotalMoeny = records.Sum(o => (decimal)o.f_price);
            }

            //设置账单打印模型的服务费总额
            billCheckPrintModel.ServerTotalMoney = order_data.f_fwf_money.Value;

            //设置账单打印模型的实收总额
            if (billCheckPrintModel.BillOrder != null && billCheckPrintModel.BillOrder.i_status == 2 && !billCheckPrintModel.CheckoutTypeNowPayment)
            {
                // Unlike the hand method, the consumption total is the item sum computed above
                // rather than the order's f_items_money. It is set only in these two branches.
                billCheckPrintModel.ShiShouTotalMoney = checkInfo.f_actual_income_money.Value;
                //设置账单打印模型的抹零总额
                billCheckPrintModel.MoLinTotalMoney = checkInfo.f_moling_money.Value;
                //设置账单打印模型的消费总额
                billCheckPrintModel.XiaoFeiTotalMoney = billCheckPrintModel.TotalMoney;
                //设置账单打印模型的应收总额
                billCheckPrintModel.YinShouTotalMoney = checkInfo.f_receivable_money.Value;
                //设置账单打印模型的优惠总额
                billCheckPrintModel.YouHuiTotalMoney = checkInfo.f_concessions_money.Value;
                //设置账单打印模型的找零总额
                billCheckPrintModel.ZhaoLinTotalMoney = checkInfo.f_change_money == null ? decimal.Zero : checkInfo.f_change_money.Value;
            }
            else
            {

                // The same choice of source as in the hand method. Outside these two cases the
                // consumption, received, receivable, discount, rounding and change fields keep
                // their initial values.
                if ((billCheckPrintModel.BillOrder.i_leave_order == 1 && batch > 0 && billCheckPrintModel.BillOrderDataInfo != null) ||
                    billCheckPrintModel.CheckoutTypeNowPayment)
                {
                    billCheckPrintModel.ShiShouTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_actual_income_money.Value;
                    //设置账单打印模型的消费总额
                    billCheckPrintModel.XiaoFeiTotalMoney = billCheckPrintModel.TotalMoney;

                    //设置账单打印模型的抹零总额
                    billCheckPrintModel.MoLinTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_moling_money.Value;
                    //设置账单打印模型的应收总额
                    billCheckPrintModel.YinShouTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_receivable_money.Value;
                    //设置账单打印模型的优惠总额
                    billCheckPrintModel.YouHuiTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_concessions_money.Value;
                    //设置账单打印模型的找零总额
                    billCheckPrintModel.ZhaoLinTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_change_money == null ?
                        decimal.Zero : billCheckPrintModel.BillOrderDataInfo.f_change_money.Value;
                }
            }

            //设置账单打印模型的商铺地址
            billCheckPrintModel.ShopAddress = null;
            //设置账单打印模型的商铺电话
            billCheckPrintModel.ShopTelphone = null;
            //设置账单打印模型的商铺名称
            billCheckPrintModel.ShopName = null;
            // Shop fields stay null when no shop record exists.
            sys_shop_reg_info shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
            if (shopInfo != null)
            {
                billCheckPrintModel.ShopName = shopInfo.v_shop_name;
                billCheckPrintModel.ShopTelphone = shopInfo.v_shop_telphone;
                billCheckPrintModel.ShopAddress = shopInfo.v_shop_address;
            }


            // This is the same shared cache as in the hand method: once either method has loaded
            // an image, neither reads a path again.
            if (PublicInfoManager.CurrentBillsORCodeImage == null)
            {
                string ORCodeImagePath = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(ZenrarenBazhongxintongParameterString.systemParamBillCodeImgPath, siteNo);
                if (checkOutPrintSource == EnumManager.CheckOutPrintSource.CheckOutSource_APP)
                {
                    ORCodeImagePath = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(ZenrarenBazhongxintongParameterString.systemParamBillCodeAppImgPath, siteNo);
                }

                if (!string.IsNullOrEmpty(ORCodeImagePath))
                {
                    PublicInfoManager.CurrentBillsORCodeImage = ImageSourceHelper.BitmapToBitmapImage(ORCodeImagePath);
                }
            }

            //设置账单打印模型的欢迎语
            billCheckPrintModel.ShopWelcome = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_HuanYingYu, SystemParameter.PlaceType_CBill);
            //设置账单打印模型的自定义信息大小
            billCheckPrintModel.defaultInfoSize = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_DayinZidingyixinxidaxiao, SystemParameter.PlaceType_CBill);
            //设置账单打印模型的基础信息大小
            billCheckPrintModel.printBaseSize = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_JiChuXinXiDaXiao, SystemParameter.PlaceType_CBill);
            //设置账单打印模型的订单信息大小
            billCheckPrintModel.printOrderInfoSize = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_DingDanLilTongHuaDaXiao, SystemParameter.PlaceType_CBill);
            //设置账单打印模型的会员详细信息内容
            billCheckPrintModel.printMemInfoSize = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_HuiYuanXinXiXianShi, SystemParameter.PlaceType_CBill);
            //设置账单打印模型的标题大小
            billCheckPrintModel.printTitleSize = PublicInfoManager.GetParamSettingValue(SystemParameter.SetName_BiaoTiDaXiao, SystemParameter.PlaceType_CBill);
            // Fields not set on this path, such as the hand list and group number, keep the
            // model's initial values.
            return billCheckPrintModel;
        }
    }
}
