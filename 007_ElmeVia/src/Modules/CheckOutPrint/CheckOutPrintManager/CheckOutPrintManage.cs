/*
 * Builds the data models that checkout receipts are printed from. Each model combines an order,
 * its checkout record, its item lines, its payments and many front-office print settings.
 * GetBillHandCheckPrintModel splits item lines into one section per entry of a hand list, while
 * GetCheckPrintInfoModel produces one flat receipt. Both reload the stored item lines (and, except
 * for pay-now in the flat variant, the stored payments), label item and payment names in place,
 * and add zero-money payment rows for lines whose name contains "(欠款)". They then take money
 * totals either from the checkout record or from the order data item of the first payment's batch.
 * GetZxingBitMapData renders a QR code image from a string returned by the data-server helper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using GarviTro.VersionManager;
using ElmeVia.Common;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Models.Model;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using VallaNia.Common;

namespace ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager
{
    /// <summary>
    /// Holds only static methods and no fields, so nothing is cached between calls; every call
    /// reads settings and stored data afresh, and callers must be ready for a null result.
    /// </summary>
    public class CheckOutPrintManage
    {
        /// <summary>
        /// 获取散客的打印单信息
        /// </summary>
        /// <returns></returns>
        public static BillCheckPrintModel GetBillHandCheckPrintModel(bill_order_data order_data, bill_checkout_info checkInfo,
            List<string> m_handNoList,List<base_hand_info> m_handInfoList,CheckoutPrintType checkoutType, CheckOutPrintSource checkOutPrintSource,int batch = 0)
        {
            // A pay-now receipt (CheckoutTypeNowPayment) is produced only when the general setting
            // i_KeepHand_Print is exactly "1"; any other value returns null before any data is
            // read, so the caller cannot tell this case apart from a missing order or checkout
            // record.
            if (checkoutType == CheckoutPrintType.CheckoutTypeNowPayment)
            {
                string keepHandPrintStr = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_KeepHand_Print);
                if (keepHandPrintStr != "1")
                {
                    return null;
                }

            }
            // A null order or checkout record also yields null; both are dereferenced throughout
            // the rest of the method without further checks.
            if (order_data == null)
            {
                return null;
            }
            if (checkInfo == null)
            {
                return null;
            }

            //获取结账信息
            var billPayments = BillsManager.Instance.GetBillPaymentModelList(order_data.v_no);

            // 获取最有一个结账交易信息，如果没有实际收金额，目收金额，并且最后付款流水类型不是退款，则移除这个最后的结账交易信息（bug14681）
            var endBillPayments = billPayments.LastOrDefault();
            // Only the last payment row is tested: it is dropped when its realized and
            // should-income amounts are both 0 and its i_type is not 6. Zero rows earlier in the
            // list stay and print as 0 lines.
            if (endBillPayments != null && endBillPayments.f_realized_income_money == 0
                && endBillPayments.f_should_income_money == 0
                && endBillPayments.i_type != 6)
            {
                billPayments.Remove(endBillPayments);
            }

            // With i_bill_print_returnItem on, every item line is loaded and the later totals
            // still skip i_status 1 lines; with it off, i_status 1 lines are removed here, which
            // also removes every line that would get the "(售卡)" label further down, since that
            // label needs i_status 1.
            var parameSetting = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_returnItem, "");
            //  获取商品数据信息
            List<bill_order_item> billOrderItemList = null;
            if (parameSetting)
            {
                // The unfiltered list is checked for null just below and replaced by an empty
                // list; the filtered branch always yields a list because of ToList.
                billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no);
            }
            else
            {
                billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no).Where(m => m.i_status != 1).ToList();
            }

            //销售项目列表
            var allProducts = CommodityManger.CurrentCommodityList;
            if (billOrderItemList == null)
            {
                billOrderItemList = new List<bill_order_item>();
            }

            // 合并重复数据
            billOrderItemList = ItemsComManager.mergeAddTuiDishes(billOrderItemList);
            // One section model per entry of m_handInfoList is collected here and later becomes
            // BillHandItemInfoList.
            List<BillHandItemInfoModel> billHandInfoItemModelList = new List<BillHandItemInfoModel>();
            // Service lines of every hand are also gathered here, so BillServesInfoList holds the
            // services of all sections together.
            var serveInfoList = new List<BillItemInfoModel>();
            // Lines whose name contains "(欠款)" across all hands; they are turned into extra
            // payment rows after the loop.
            var billTuiItemList= new List<bill_order_item>();
            // Synthetic payment rows built from the "(欠款)" lines; they are appended to
            // billPayments before payment names are printed.
            var handItemPaymentInfoModelList = new List<bill_payment>();
            // Consulted only to switch the "上钟" and "服务员：" wording to "技师" for the two
            // SoftVersionType values tested below.
            VersionManage versionCtrl = new VersionManage();

            // 客户消费款项信息，
            // 要先算出商品消费金额
            // 然后是项目消费金额
            // 然后是套餐消费金额
            var hasMemberName = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_plan_print_hand_noshow_name, "");
            // Together with hasMemberName (i_plan_print_hand_noshow_name), this setting chooses
            // the section heading in the loop below.
            var hasHandNo = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_plan_print_hand_no, "");

            // Each hand entry yields exactly one section, even when none of its lines survive the
            // filters; such a section has zero totals and all three lists collapsed.
            foreach (var hand_info in m_handInfoList)
            {
                // Fresh lists per hand, so lines of one hand never reach another section's lists
                // or totals.
                BillHandItemInfoModel billHandItemInfoModel = new BillHandItemInfoModel();
                var billHandGoodsInfoList = new List<BillItemInfoModel>();
                var billHandServeInfoList = new List<BillItemInfoModel>();
                var billHandPackageInfoList = new List<BillItemInfoModel>();

                // Both settings on gives "name(no)", e.g. v_name "A" and v_no "08" print as
                // "A(08)"; only the name setting gives "A"; every other combination, including
                // hasHandNo alone, gives the number "08".
                if(hasMemberName && hasHandNo!=false)
                {
                    billHandItemInfoModel.handNo = hand_info.v_name + "(" + hand_info.v_no + ")";
                }
                else if (hasMemberName)
                {
                    billHandItemInfoModel.handNo = hand_info.v_name;
                }
                else
                {
                    billHandItemInfoModel.handNo = hand_info.v_no;
                }

                // 根据手牌信息获得点单记录
                List<bill_order_item> hand_item_order_item_list = billOrderItemList
                    .Where(m => m.v_sp_no == hand_info.v_no)
                    .ToList();
                // A line belongs to a hand when its v_sp_no equals the hand's v_no; lines matching
                // no hand in m_handInfoList appear in no section and in no section total.
                if (hand_item_order_item_list == null)
                {
                    hand_item_order_item_list = new List<bill_order_item>();
                }

                // These settings are read again for every hand; parameSettingEmp is a boolean,
                // while the service-name setting is compared with the string "1".
                var parameSettingEmp = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_server, "");

                //员工服务名的称呼处理
                string parameSettingEmpService= FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.i_bills_print_server_name, "");

                // i_bill_print_item_remake adds a "备注：" remark per item, and
                // i_bill_print_package_item decides whether package-list lines (i_item_list_type
                // 2) are printed at all.
                var parameterSettingItemRemake = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_item_remake, "");

                var parameterSettingPackage = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_package_item, "");

                // 计算商品、项目消费总金额、服务项目数量
                foreach (var e in hand_item_order_item_list)
                {
                    // The product is looked up in the in-memory commodity list by Guid. For a
                    // pay-now receipt a line with no matching product is skipped entirely: not
                    // printed, not totalled and not checked for "(欠款)". For other receipts the
                    // line is kept, but its staff text stays empty because the staff list comes
                    // from this product.
                    var allProduct= allProducts.Where(p => p.Guid == e.v_guid).FirstOrDefault();
                    if (checkoutType == CheckoutPrintType.CheckoutTypeNowPayment && allProduct == null)
                    {
                        continue;
                    }

                    // With package printing off, package-list lines are dropped before any model
                    // is built, so they also vanish from the package totals.
                    if(parameterSettingPackage==false && e.i_item_list_type == 2)
                    {
                        continue;
                    }
                    var model = new BillItemInfoModel();

                    // 打印单有退货两个字
                    if (e.i_status == 2)
                    {
                        // The "(退货)" prefix is written onto the bill_order_item itself; the
                        // Contains check keeps a second pass over the same object from prefixing
                        // it twice.
                        var has = e.v_goods_name.Contains("(退货)");
                        if (has == false)
                        {
                            e.v_goods_name = "(退货)" + e.v_goods_name;
                        }
                    }
                    
                    // f_amount is nullable, so a null amount makes this comparison false and adds
                    // no prefix; a status-1 line with amount -1 and name "X" becomes "(售卡)X".
                    if (e.i_status == 1 && e.f_amount < 0)
                    {
                        if (e.v_goods_name.Contains("(售卡)") == false)
                        {
                            e.v_goods_name = "(售卡)" + e.v_goods_name;
                        }
                    }
                    // Model fields copy the line; f_amount, f_modify_price and f_total_money must
                    // be non-null here, since Value on an empty nullable throws
                    // InvalidOperationException.
                    model.ItemName = e.v_goods_name;
                    model.ItemNumber = e.f_amount.Value;
                    model.ItemPrice = e.f_modify_price.Value;
                    model.ItemTotalMoney = e.f_total_money.Value;
                    model.BillItemInfo = e;
                    // Both texts default to "", so lines without staff or remark print nothing in
                    // those places.
                    model.EmpServerSalesmanInfo = "";
                    model.ItemRemark = "";

                    // The prefix is added even when v_mark is empty, giving just "备注：".
                    if (parameterSettingItemRemake)
                    {
                        model.ItemRemark = "备注："+ e.v_mark;
                    }

                    // Staff text is built when i_bills_print_server is on and the product was
                    // found, or when the service-name setting is "1". The staff come from the
                    // product's current CommissionStaffList, not from stored commission records as
                    // in GetCheckPrintInfoModel, and nothing is built when the line's
                    // v_commission_staff_name is empty.
                    if ((parameSettingEmp == true && allProduct != null) || parameSettingEmpService == "1")
                    {
                        var commissionStaffList = allProduct?.CommissionStaffList;
                        if (commissionStaffList != null && !string.IsNullOrEmpty(e.v_commission_staff_name))
                        {
                            // 设置服务员员工编号与员工姓名组合列表
                            var itemStaffInfoList = new List<BillItemStaffInfoModel>();

                            // Four strings grow in parallel: numbers joined by ",", names joined
                            // by ",", "name(no)" entries, and GuestNames with numbers joined by
                            // ";".
                            model.GuestNames = "";
                            BillItemStaffInfoModel itemStaffInfo = null;
                            string empNoStr = "";
                            string empNameStr = "";
                            string empNoAndNameListNoState = "";
                            foreach (var builder in commissionStaffList)
                            {
                                itemStaffInfo = new BillItemStaffInfoModel();
                                itemStaffInfo.StaffNo = builder.SelectStaffInfo.v_no;
                                itemStaffInfo.StaffName = builder.SelectStaffInfo.v_name;
                                itemStaffInfo.ClockType = builder.CommissionState;

                                itemStaffInfoList.Add(itemStaffInfo);
                                // Goods lines (i_goods_type 1) get no state text. Their "name(no)"
                                // entries end in ";", which the later TrimEnd(',') leaves in
                                // place, e.g. "Li(01);Wang(02);".
                                if (e.i_goods_type == 1)
                                {
                                    empNoStr += builder.SelectStaffInfo.v_no + ",";
                                    empNameStr += builder.SelectStaffInfo.v_name + ",";
                                    empNoAndNameListNoState += builder.SelectStaffInfo.v_name + "(" + builder.SelectStaffInfo.v_no + ");";
                                    model.GuestNames += builder.SelectStaffInfo.v_no + ";";

                                }
                                else
                                {
                                    // Other lines append a label chosen by CommissionState 0 to 5;
                                    // a staff member with any other state adds nothing to the four
                                    // strings. Example: number "08" with state 0 gives empNoStr
                                    // "08上钟," and GuestNames "08上钟;", with "技师" instead of "上钟"
                                    // under the two SoftVersionType values tested.
                                    if (builder.CommissionState == 0)
                                    {
                                        var cnState = "上钟";
                                        if (versionCtrl.CurrentSoftVersion == SoftVersionType.SkyChain || versionCtrl.CurrentSoftVersion == SoftVersionType.HarbinManSkyChain)
                                        {
                                            cnState = "技师";
                                        }
                                        empNoStr += builder.SelectStaffInfo.v_no + cnState + ",";
                                        empNameStr += builder.SelectStaffInfo.v_name + cnState + ",";
                                        empNoAndNameListNoState += builder.SelectStaffInfo.v_name + "(" + builder.SelectStaffInfo.v_no + ")" + cnState + ",";
                                        model.GuestNames += builder.SelectStaffInfo.v_no + cnState + ";";

                                    }
                                    else if (builder.CommissionState == 1)
                                    {
                                        // State 1 appends "计时" under every version.
                                        var cnState = "计时";
                                        if (versionCtrl.CurrentSoftVersion == SoftVersionType.SkyChain || versionCtrl.CurrentSoftVersion == SoftVersionType.HarbinManSkyChain)
                                        {
                                            cnState = "计时";
                                        }
                                        empNoStr += builder.SelectStaffInfo.v_no + cnState + ",";
                                        empNameStr += builder.SelectStaffInfo.v_name + cnState + ",";
                                        empNoAndNameListNoState += builder.SelectStaffInfo.v_name + "(" + builder.SelectStaffInfo.v_no + ")" + cnState + ",";
                                        model.GuestNames += builder.SelectStaffInfo.v_no + cnState + ";";

                                    }
                                    else if (builder.CommissionState == 2)
                                    {
                                        // States 2 to 5 put their label inside the parentheses of
                                        // the combined entry, after a ";": name "Wang", number
                                        // "02" and state 2 give "Wang(02;自加入),".
                                        empNoStr += builder.SelectStaffInfo.v_no + "(自加入)" + ",";
                                        empNameStr += builder.SelectStaffInfo.v_name + "(自加入)" + ",";
                                        empNoAndNameListNoState += builder.SelectStaffInfo.v_name + "(" + builder.SelectStaffInfo.v_no + ";自加入)" + ",";
                                        model.GuestNames += builder.SelectStaffInfo.v_no + "(自加入);";

                                    }
                                    else if (builder.CommissionState == 3)
                                    {
                                        empNoStr += builder.SelectStaffInfo.v_no + "(主动申请接待)" + ",";
                                        empNameStr += builder.SelectStaffInfo.v_name + "(主动申请接待)" + ",";
                                        empNoAndNameListNoState += builder.SelectStaffInfo.v_name + "(" + builder.SelectStaffInfo.v_no + ";主动申请接待)" + ",";
                                        model.GuestNames += builder.SelectStaffInfo.v_no + "(主动申请接待);";

                                    }
                                    else if (builder.CommissionState == 4)
                                    {
                                        empNoStr += builder.SelectStaffInfo.v_no + "(替换出钟)" + ",";
                                        empNameStr += builder.SelectStaffInfo.v_name + "(替换出钟)" + ",";
                                        empNoAndNameListNoState += builder.SelectStaffInfo.v_name + "(" + builder.SelectStaffInfo.v_no + ";替换出钟)" + ",";
                                        model.GuestNames += builder.SelectStaffInfo.v_no + "(替换出钟);";

                                    }
                                    else if (builder.CommissionState == 5)
                                    {
                                        empNoStr += builder.SelectStaffInfo.v_no + "(换速)" + ",";
                                        empNameStr += builder.SelectStaffInfo.v_name + "(换速)" + ",";
                                        empNoAndNameListNoState += builder.SelectStaffInfo.v_name + "(" + builder.SelectStaffInfo.v_no + ";换速)" + ",";
                                        model.GuestNames += builder.SelectStaffInfo.v_no + "(换速);";

                                    }
                                }
                            }
                            // 去掉末尾逗号
                            empNoStr = empNoStr.TrimEnd(',');
                            // Only trailing delimiters are removed, e.g. "01上钟,02计时," becomes
                            // "01上钟,02计时".
                            empNameStr = empNameStr.TrimEnd(',');
                            empNoAndNameListNoState = empNoAndNameListNoState.TrimEnd(',');
                            model.GuestNames = model.GuestNames.TrimEnd(';');
                            // GuestNames is empty when the staff list is empty or every staff
                            // member had a state outside 0 to 5, and then prints "无员工".
                            if (string.IsNullOrEmpty(model.GuestNames))
                            {
                                model.GuestNames = "无员工";
                            }

                            // 添加加钟状态
                            var empRecordModel = EmployeeManager.Instance.GetEmpRecordModel(e.v_bill_no, e.v_guid, e.i_goods_pk.Value);
                            // When staff were listed, an extra record is appended as ",添加:" plus
                            // its name, number or "name(no)". The settings then pick one string:
                            // both on gives the "name(no)" list, only i_bills_print_server gives
                            // numbers, only the service-name setting gives names. Goods lines are
                            // prefixed "营业员：", other lines "服务员：" or, under the two tested
                            // versions, "技师：".
                            if (!string.IsNullOrEmpty(empNoStr))
                            {
                                if (empRecordModel != null)
                                {
                                    empNameStr = empNameStr + ",添加:" + empRecordModel.v_staff_name;
                                    empNoStr = empNoStr + ",添加:" + empRecordModel.v_staff_no;
                                    empNoAndNameListNoState = empNoAndNameListNoState + ",添加:" + empRecordModel.v_staff_name + "(" + empRecordModel.v_staff_no + ")";
                                }

                                if (e.i_goods_type == 1)
                                {
                                    if (parameSettingEmp && parameSettingEmpService == "1")
                                    {
                                        model.EmpServerSalesmanInfo = "营业员：" + empNoAndNameListNoState;
                                    }
                                    else if (parameSettingEmp)
                                    {
                                        model.EmpServerSalesmanInfo = "营业员：" + empNoStr;
                                    }
                                    else if (parameSettingEmpService == "1")
                                    {
                                        model.EmpServerSalesmanInfo = "营业员：" + empNameStr;
                                    }
                                }
                                else
                                {
                                    var text = "服务员：";
                                    if (versionCtrl.CurrentSoftVersion == SoftVersionType.SkyChain || versionCtrl.CurrentSoftVersion == SoftVersionType.HarbinManSkyChain)
                                    {
                                        text = "技师：";
                                    }
                                    if (parameSettingEmp && parameSettingEmpService == "1")
                                    {
                                        model.EmpServerSalesmanInfo = text + empNoAndNameListNoState;
                                    }
                                    else if (parameSettingEmp)
                                    {
                                        model.EmpServerSalesmanInfo = text + empNoStr;
                                    }
                                    else if (parameSettingEmpService == "1")
                                    {
                                        model.EmpServerSalesmanInfo = text + empNameStr;
                                    }
                                }
                            }
                            else if (empRecordModel != null)
                            {
                                // With no listed staff but an extra record, the text starts with
                                // the separator and has no role prefix, e.g. ",添加:Wang" when only
                                // the service-name setting is on.
                                empNameStr = empNameStr + ",添加:" + empRecordModel.v_staff_name;
                                empNoStr = empNoStr + ",添加:" + empRecordModel.v_staff_no;
                                empNoAndNameListNoState = empNoAndNameListNoState + ",添加:" + empRecordModel.v_staff_name + "(" + empRecordModel.v_staff_no + ")";

                                if (parameSettingEmp && parameSettingEmpService == "1")
                                {
                                    model.EmpServerSalesmanInfo = empNoAndNameListNoState;
                                }
                                else if (parameSettingEmp)
                                {
                                    model.EmpServerSalesmanInfo = empNoStr;
                                }
                                else if (parameSettingEmpService == "1")
                                {
                                    model.EmpServerSalesmanInfo = empNameStr;
                                }
                            }
                        }
                    }

                        // 服务、商品、项目消费款项信息;
                        if (e.i_goods_type == 0 && e.i_item_list_type != 2)
                        {
                            // Lines are routed by i_goods_type: 0 to services (kept both per hand
                            // and in serveInfoList), 1 to goods, 2 or any package-list line to
                            // packages. Lines with other goods types join no list and no total,
                            // yet are still checked for "(欠款)" below.
                            serveInfoList.Add(model);
                            billHandServeInfoList.Add(model);
                        }
                        else if (e.i_goods_type == 1 && e.i_item_list_type != 2)
                        {
                            billHandGoodsInfoList.Add(model);
                        }
                        else if (e.i_goods_type == 2 || e.i_item_list_type == 2)
                        {
                            billHandPackageInfoList.Add(model);
                        }


                    // Collected whatever the category; the test runs on the name after any prefix
                    // added above.
                    if(e.v_goods_name.Contains("(欠款)")){
                        billTuiItemList.Add(e);
                    }
                }

                billHandItemInfoModel.BillHandItemGoodInfoList = billHandGoodsInfoList;
                // Each section's visibility follows whether its list has entries, so empty
                // sections take no space on the receipt.
                if (billHandGoodsInfoList != null && billHandGoodsInfoList.Count > 0)
                {
                    billHandItemInfoModel.GoodVisible = Visibility.Visible;
                }
                else
                {
                    billHandItemInfoModel.GoodVisible = Visibility.Collapsed;
                }

                billHandItemInfoModel.BillHandItemServeInfoList = billHandServeInfoList;
                if (billHandServeInfoList != null && billHandServeInfoList.Count > 0)
                {
                    billHandItemInfoModel.ServeVisble = Visibility.Visible;
                }
                else
                {
                    billHandItemInfoModel.ServeVisble = Visibility.Collapsed;
                }

                billHandItemInfoModel.BillHandItemPackageInfoList = billHandPackageInfoList;
                if (billHandPackageInfoList != null && billHandPackageInfoList.Count > 0)
                {
                    billHandItemInfoModel.PackageVisble = Visibility.Visible;
                }
                else
                {
                    billHandItemInfoModel.PackageVisble = Visibility.Collapsed;
                }

                // 计算商品、项目消费总金额
                var totalGoodsMoney = 0.000000000m;
                // Money totals skip i_status 1 lines, so with return-item printing on those lines
                // are printed but not summed. Example: goods lines of 30 (status 0) and 20 (status
                // 1) give GoodsMoney 30.
                billHandGoodsInfoList.Where(m => m.BillItemInfo.i_status != 1).ToList().ForEach(builder => {totalGoodsMoney = totalGoodsMoney + builder.BillItemInfo.f_total_money.Value; });
                billHandItemInfoModel.GoodsMoney = totalGoodsMoney;

                var totalServerMoney = 0.000000000m;
                billHandServeInfoList.Where(m => m.BillItemInfo.i_status != 1).ToList().ForEach(builder => { totalServerMoney = totalServerMoney + builder.BillItemInfo.f_total_money.Value; });
                billHandItemInfoModel.ServerMoney = totalServerMoney;

                var totalPackage = 0.000000000m;
                billHandPackageInfoList.Where(m => m.BillItemInfo.i_status != 1).ToList().ForEach(builder => { totalPackage = totalPackage + builder.BillItemInfo.f_total_money.Value; });
                billHandItemInfoModel.PackageMoeny = totalPackage;

                // 计算商品、项目消费总数目
                var totalGoodsNumber = 0.0000000000000m;
                // Quantities follow the same filter as the money totals.
                billHandGoodsInfoList.Where(m => m.BillItemInfo.i_status != 1).ToList().ForEach(builder => {
                    totalGoodsNumber = totalGoodsNumber + builder.BillItemInfo.f_amount.Value;
                    });
                billHandItemInfoModel.GoodsNumber = totalGoodsNumber;

                var totalServerNumber = 0.0000000000000m;
                billHandServeInfoList.Where(m => m.BillItemInfo.i_status != 1).ToList().ForEach(builder => {
                    totalServerNumber = totalServerNumber + builder.BillItemInfo.f_amount.Value;
                });
                billHandItemInfoModel.ServerNumber = totalServerNumber;

                var totalPackageNumber = 0.0000000000000m;
                billHandPackageInfoList.Where(m => m.BillItemInfo.i_status != 1).ToList().ForEach(builder => {
                    totalPackageNumber = totalPackageNumber + builder.BillItemInfo.f_amount.Value;
                });
                billHandItemInfoModel.PackageNumber = totalPackageNumber;

                // The hand total is goods plus services plus packages, e.g. 30 + 120 + 0 gives
                // 150.
                billHandItemInfoModel.TotalMoney = billHandItemInfoModel.GoodsMoney + billHandItemInfoModel.ServerMoney + billHandItemInfoModel.PackageMoeny;
                // Set to collapsed only when all three sections are empty; otherwise
                // TotalMoneyVisble keeps the model's own value.
                if (billHandItemInfoModel.GoodVisible == Visibility.Collapsed && billHandItemInfoModel.ServeVisble == Visibility.Collapsed && billHandItemInfoModel.PackageVisble == Visibility.Collapsed)
                {
                    billHandItemInfoModel.TotalMoneyVisble = Visibility.Collapsed;
                }

                // 消费项字体大小
                if (DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_order_info_size, "")) > 0
                    && FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.i_bill_print_default_info_size, "") == "1")
                {
                    // The configured size is used only when v_print_order_info_size converts to a
                    // positive integer and i_bill_print_default_info_size is "1", e.g. "12" with
                    // "1" gives 12.
                    billHandItemInfoModel.ShowItemFontSize = DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_order_info_size, ""));
                }
                else
                {
                    // Any other case, such as a size that converts to 0 or less, or the switch not
                    // being "1", falls back to 10.5.
                    billHandItemInfoModel.ShowItemFontSize = 10.5;
                }

                // Sections are added in the order of m_handInfoList.
                billHandInfoItemModelList.Add(billHandItemInfoModel);
            }


            // "(欠款)" lines are grouped by i_goods_pk and each group becomes one payment row. The
            // first line of the group supplies the name, with "(欠款)" removed. The row text is the
            // pay-mode name for special type 1, that name, "(混合)", "-->" and the negated sum of
            // f_amount rounded to a whole number. Example: amounts 2 and 3 give "-->-5".
            // Math.Round rounds half to even, so a sum of 2.5 prints -2. The row's realized money
            // is 0.
            if (billTuiItemList != null && billTuiItemList.Count>0)
            {
                var groupTuiItemsList= billTuiItemList.GroupBy(m=>m.i_goods_pk).Select(m=>m.FirstOrDefault()).ToList();
                
                if(groupTuiItemsList!=null && groupTuiItemsList.Count > 0)
                {
                    //混合金额排除为负负得正的问题
                    foreach (var e in groupTuiItemsList)
                    {
                        var currItems=billTuiItemList.Where(m=>m.i_goods_pk==e.i_goods_pk).ToList();
                        if (e.v_goods_name.Contains("(欠款)"))
                        {
                            var chongConsumeMoney = ((decimal)0.0) - currItems.Sum(m => m.f_amount.Value);
                            var consumeName = e.v_goods_name.Replace("(欠款)", "");
                            var destPayModel = new bill_payment();
                            destPayModel.v_cashierway_name = PayModeManager.FindPayModeNameBySpecialType(PayModeManager.ConvertDataBaseParamsToConsts(1))  + consumeName +"(混合)" +"-->" + Math.Round(chongConsumeMoney, 0);
                            destPayModel.f_realized_income_money = 0.00M;
                            handItemPaymentInfoModelList.Add(destPayModel);
                        }
                    }
                }
            }



            // 生成要打印的数据信息
            var billCheckPrintModel = new BillCheckPrintModel();
            billCheckPrintModel.BillCheckOutInfo = checkInfo;
            // Sections are attached in the same order as they were built.
            billCheckPrintModel.BillHandItemInfoList = billHandInfoItemModelList;

            // 获取服务项目信息
            billCheckPrintModel.BillServesInfoList = serveInfoList;

            // 计费时长；
            int hour = 0;
            int min = 0;
            // hour and min are 0, so the span is i_jfsc seconds, and i_jfsc must be non-null. When
            // i_jfsc is 0 the time elapsed from opening until now is used instead, and
            // SecondToHourString receives whole seconds, e.g. 5400 for an hour and a half.
            var jfsc = new TimeSpan(hour, min, order_data.i_jfsc.Value);
            if (order_data.i_jfsc.Value == 0)
            {
                jfsc = DateTime.Now - order_data.t_open_room_time;
            }
            var billingTime = HandInfoManager.Instance.SecondToHourString((int)jfsc.TotalSeconds);
            billCheckPrintModel.BillingTime = billingTime;

            // 消费时长
            billCheckPrintModel.ConsumptionTime = "无消费时长";

            // Whole minutes come from integer division, so 3725 seconds is 62 minutes and prints
            // "1时2分"; when the pay time is not after the open time the text stays "无消费时长".
            TimeSpan time = order_data.t_pay_time - order_data.t_open_room_time;
            if (time.TotalSeconds > 0)
            {

                int totalSeconds = (int)time.TotalSeconds;
                int totalMinutes = totalSeconds / 60;
                int hours = totalMinutes / 60;
                int minutes = totalMinutes % 60;

                string strTime = string.Format("{0}时{1}分", Convert.ToString(hours), Convert.ToString(minutes));
                billCheckPrintModel.ConsumptionTime = strTime;
            }

            // 获取应付款会员信息 
            billCheckPrintModel.BillMemInfo = null;
            // Member details are printed only when the checkout record names a member and a
            // consumption record exists for this order and member.
            if (!string.IsNullOrEmpty(checkInfo.v_member_no))
            {
                var consumptionModel = MemberProfileManager.Instance.GetConsumptionModel(order_data.v_no, checkInfo.v_member_no);
                if (consumptionModel != null)
                {
                    var memBillInfo = new BillMemInfoModel();
                    var memCardNo = consumptionModel.v_card_no;
                    var isHidden = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_hide_member_number);
                    // With i_enable_hide_member_number "1" only the first and last characters
                    // remain, e.g. "12345678" becomes "1****8" and a one-character card "7"
                    // becomes "7****7".
                    if (isHidden == "1" && !string.IsNullOrEmpty(memCardNo))
                    {
                        memCardNo = memCardNo.FirstOrDefault() + "****" + memCardNo.LastOrDefault();
                    }
                    memBillInfo.MemName = consumptionModel.v_hy_name + "(" + memCardNo + ")";
                    // Null points print "0"; other values use their default ToString.
                    memBillInfo.MemPoint = (consumptionModel.f_jifen != null ? consumptionModel.f_jifen.ToString() : "0");
                    memBillInfo.MemTotalPoint = (consumptionModel.f_sum_jifen != null ? consumptionModel.f_sum_jifen.ToString() : "0");
                    // MemLastMoney adds f_last_total_money and f_total_money, both of which must
                    // be set here, while MemTotalMoney below uses 0 for a null f_last_total_money.
                    memBillInfo.MemLastMoney = consumptionModel.f_last_total_money.Value + consumptionModel.f_total_money.Value;
                    var memLx = MemberProfileManager.Instance.getLxModel(consumptionModel.v_hy_lx_no);
                    // Only a member type with i_youhui_type 2 prints its i_guding_zhekou value
                    // followed by "折"; other types, or no type found, print "非固定折扣".
                    if (memLx != null && memLx.i_youhui_type == 2)
                    {
                        var memDiscoun = memLx.i_guding_zhekou.Value;
                        memBillInfo.MemDiscount = memDiscoun + "折";
                    }
                    else
                    {
                        memBillInfo.MemDiscount = "非固定折扣";
                    }

                    memBillInfo.MemTotalMoney = consumptionModel.f_last_total_money != null ? consumptionModel.f_last_total_money.Value : 0;
                    memBillInfo.MemTypeName = consumptionModel.v_hy_lx_name;
                    billCheckPrintModel.BillMemInfo = memBillInfo;
                }
            }

            // 消费账单
            billCheckPrintModel.BillOrder = order_data;
            // For pay-now, the order data item for the first payment's bill number and batch
            // (i_fkpc, must be set) is loaded and the pay-now flag set; both decide which totals
            // are used further down. With no payments nothing is loaded and the flag stays false.
            if (checkoutType == CheckoutPrintType.CheckoutTypeNowPayment && billPayments.Count > 0)
            {
                var dataItme = BillsManager.Instance.getOrderDataItemModel(billPayments[0].v_bill_no, billPayments[0].i_fkpc.Value);
                billCheckPrintModel.BillOrderDataInfo = dataItme;
                billCheckPrintModel.CheckoutTypeNowPayment = true;
            }

            // Synthetic rows go after the real payments, so they print last and also appear in
            // BillPayments.
            if (handItemPaymentInfoModelList != null && handItemPaymentInfoModelList.Count > 0)
            {
                billPayments.AddRange(handItemPaymentInfoModelList);
            }

            // 付款方式
            billCheckPrintModel.BillPayments = billPayments;
            billCheckPrintModel.BillPayMentInfoList = new List<BillPayMentInfoModel>();
            var isFirst = true;
            // Deposit rows (i_deposit_type 1) are labelled in order: the first gets "(押金)" and
            // every later one "(押金退还)", appended to the payment object's own name.
            foreach (var e in billPayments)
            {
                if (e.i_deposit_type == 1)
                {
                    if (isFirst)
                    {
                        e.v_cashierway_name = e.v_cashierway_name + "(押金)";
                        isFirst = false;
                    }
                    else
                    {
                        e.v_cashierway_name = e.v_cashierway_name + "(押金退还)";
                    }

                }
                var payMentInfoModel = new BillPayMentInfoModel();
                payMentInfoModel.PayMentName = e.v_cashierway_name;
                // f_realized_income_money must be non-null; the synthetic rows carry 0.
                payMentInfoModel.PayMentMoney = e.f_realized_income_money.Value;
                billCheckPrintModel.BillPayMentInfoList.Add(payMentInfoModel);
            }

            // 剩余时间
            billCheckPrintModel.BillRemainTimesInfoList = null;
            // The list is null without a member and empty when the member has no entries; entries
            // whose i_total_time is 0 are left out.
            if (!string.IsNullOrEmpty(checkInfo.v_member_no))
            {
                billCheckPrintModel.BillRemainTimesInfoList = new List<BillRemainTimesInfoModel>();
                var remainTimesInfoList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(checkInfo.v_member_no).Where(m => m.i_total_time != 0).ToList();
                foreach (var e in remainTimesInfoList)
                {
                    var remainTimesInfoModel = new BillRemainTimesInfoModel();
                    remainTimesInfoModel.ItemName = e.v_good_name;
                    remainTimesInfoModel.ItemTotalTime = e.i_total_time.Value;
                    billCheckPrintModel.BillRemainTimesInfoList.Add(remainTimesInfoModel);
                }
            }

            // 挂账受禁人的挂账金额
            billCheckPrintModel.BuyerBuyingCreditInfo = null;
            // Credit details appear only when GetGuaZhangBill finds a record, whose f_xy_money
            // must then be set.
            var guaZhangBill = ProtocolAccountManager.Instance.GetGuaZhangBill(order_data.v_no);
            if (guaZhangBill != null)
            {
                billCheckPrintModel.BuyerBuyingCreditInfo = new BuyerBuyingCreditInfoModel();
                billCheckPrintModel.BuyerBuyingCreditInfo.BuyerBuyingCreditName = guaZhangBill.v_gzuname;
                billCheckPrintModel.BuyerBuyingCreditInfo.BuyerBuyingCreditMoney = guaZhangBill.f_xy_money.Value;
            }

            // Cashier, order number and hand details are copied from the order without checks.
            billCheckPrintModel.CashierName = order_data.v_checkout_name;
            billCheckPrintModel.ddno = order_data.v_no;
            billCheckPrintModel.HandName = order_data.v_hand_name;
            billCheckPrintModel.HandNo = order_data.v_hand_no;
            // DxcTotalMoeny and PLTotalMoney both include f_sprring_yh_money, so that amount is
            // counted in each of the two figures.
            billCheckPrintModel.DxcTotalMoeny = checkInfo.f_dxc_money.Value + checkInfo.f_sprring_yh_money.Value;
            billCheckPrintModel.GroupNo = "";
            // Hand numbers are joined with commas, e.g. ["A1", "A2"] becomes "A1,A2"; m_handNoList
            // must not be null.
            if (m_handNoList.Count > 0)
            {
                var allGroupNostr = "";
                foreach (var e in m_handNoList)
                {
                    allGroupNostr = allGroupNostr + e + ",";
                }
                billCheckPrintModel.GroupNo = allGroupNostr.TrimEnd(',');
            }
            // The open time uses the fixed pattern yyyy-MM-dd HH:mm:ss.
            billCheckPrintModel.OpenTime = order_data.t_open_room_time.ToString("yyyy-MM-dd HH:mm:ss");
            billCheckPrintModel.OperatorName = order_data.v_operator_name;
            billCheckPrintModel.PLTotalMoney = 0.0M;

            // 轮到费 = 轮到费 + 优惠后额 
            billCheckPrintModel.PLTotalMoney = checkInfo.f_sprring_money.Value + checkInfo.f_sprring_yh_money.Value;

            // 打印单时间;
            billCheckPrintModel.PrintTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // 清场费
            billCheckPrintModel.QCTotalMoeny = 0.0M;
            List<base_equipment_record> equipmentRecordModelList = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(order_data.v_no);
            if (equipmentRecordModelList != null && equipmentRecordModelList.Count > 0)
            {
                // Equipment prices are summed with null prices counted as 0.
                billCheckPrintModel.QCTotalMoeny = equipmentRecordModelList.Sum(m => m.f_price.GetValueOrDefault());
            }

            // 备注信息
            var beiZhuInfo = order_data.v_mark;
            // Text from the first "续房备注" on is cut off, e.g. "VIP续房备注x" becomes "VIP"; a remark
            // starting with the marker becomes "".
            if (!string.IsNullOrEmpty(beiZhuInfo) && beiZhuInfo.Contains("续房备注"))
            {
                beiZhuInfo = beiZhuInfo.Substring(0, beiZhuInfo.IndexOf("续房备注"));
            }
            billCheckPrintModel.Remark = beiZhuInfo;

            // 包厢名
            billCheckPrintModel.RoomName = order_data.v_room_name;

            // 包厢总费用;房费 + 加收房费;
            billCheckPrintModel.RoomTotalMoney = order_data.f_room_money.Value + order_data.f_guest_room_money.ConvertObjectToDecimal();

            // 钟房总费用
            billCheckPrintModel.GDRoomTotalMoney = order_data.f_kt_room_money.Value;

            // 使用公式计算的服务费总额
            billCheckPrintModel.ServerTotalMoney = order_data.f_fwf_money.Value;

            // 订单消费总额
            billCheckPrintModel.XiaoFeiTotalMoney = order_data.f_items_money.Value;

            // 账单结束，已经完成了对结账数据的计算、获取、写入操作，故不需要再进行OrderData加结账数据可能会导致与实际结账金额不同
            if (billCheckPrintModel.BillOrder != null && billCheckPrintModel.BillOrder.i_status == 2 && !billCheckPrintModel.CheckoutTypeNowPayment)
            {
                // A closed order (i_status 2) not printed as pay-now takes every money total from
                // the checkout record; in this method XiaoFeiTotalMoney stays the order's
                // f_items_money.
                billCheckPrintModel.ShiShouTotalMoney = checkInfo.f_actual_income_money.Value;
                billCheckPrintModel.MoLinTotalMoney = checkInfo.f_moling_money.Value;
                billCheckPrintModel.YinShouTotalMoney = checkInfo.f_receivable_money.Value;
                // 优惠额等于优惠额直接的和 ： （1） 会员优惠额 （2）方案优惠额（3）舍去额;
                billCheckPrintModel.YouHuiTotalMoney = checkInfo.f_concessions_money.Value;
                billCheckPrintModel.ZhaoLinTotalMoney = checkInfo.f_change_money != null ? checkInfo.f_change_money.Value : 0.00M;
            }
            // 账单未结束时，获取已计算出的结账数据
            else if (billCheckPrintModel.BillOrder != null && ((billCheckPrintModel.BillOrder.i_leave_order == 1 && batch > 0 && billCheckPrintModel.BillOrderDataInfo != null) || billCheckPrintModel.CheckoutTypeNowPayment))
            {
                // Otherwise, for pay-now, or for a leave order (i_leave_order 1) with a positive
                // batch and a loaded data item, the totals come from BillOrderDataInfo; when
                // neither branch applies these totals keep their defaults.
                billCheckPrintModel.ShiShouTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_actual_income_money.Value;
                billCheckPrintModel.MoLinTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_moling_money.Value;
                billCheckPrintModel.YinShouTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_receivable_money.Value;
                // 优惠额等于优惠额直接的和 ： （1） 会员优惠额 （2）方案优惠额（3）舍去额;
                billCheckPrintModel.YouHuiTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_concessions_money.Value;
                billCheckPrintModel.ZhaoLinTotalMoney = billCheckPrintModel.BillOrderDataInfo.f_change_money != null ? billCheckPrintModel.BillOrderDataInfo.f_change_money.Value : 0.00M;
            }

            // 商店信息；shopAddress -- 地址,  shopName -- 店名，shopTelphone -- 店联系电话
            billCheckPrintModel.ShopAddress = null;
            billCheckPrintModel.ShopTelphone = null;
            billCheckPrintModel.ShopName = null;
            // Shop name, phone and address stay null when no shop record exists.
            var shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
            if (shopInfo != null)
            {
                billCheckPrintModel.ShopName = shopInfo.v_shop_name;
                billCheckPrintModel.ShopTelphone = shopInfo.v_shop_telphone;
                billCheckPrintModel.ShopAddress = shopInfo.v_shop_address;
            }

            // The welcome text and size settings are passed on as the raw strings read from
            // settings, without conversion.
            billCheckPrintModel.ShopWelcome = FrontOfficeParameterSetting.GetParamSettingWelcome(FrontOfficeParameterSetting.v_bills_print_welcome, "");
            billCheckPrintModel.defaultInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.i_bill_print_default_info_size, "");
            billCheckPrintModel.printBaseSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_base_size, "");
            billCheckPrintModel.printOrderInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_order_info_size, "");
            billCheckPrintModel.printMemInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_mem_info_size, "");
            billCheckPrintModel.printTitleSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_title_size, "");
            return billCheckPrintModel;
        }

        /// <summary>
        /// 获取打印单信息model
        /// </summary>
        /// <param name="order_data">订单</param>
        /// <param name="billOrderItemList">消费项目</param>
        /// <param name="billPayments">付款方式</param>
        /// <param name="checkInfo">结账信息</param>
        /// <returns></returns>
        public static BillCheckPrintModel GetCheckPrintInfoModel(bill_order_data order_data,
            List<bill_order_item> billOrderItemList,
            List<bill_payment> billPayments, bill_checkout_info checkInfo, CheckoutPrintType checkoutType, CheckOutPrintSource checkOutPrintSource,int batch=0)
        {
            // Same gate as the per-hand variant: a pay-now receipt is built only when
            // i_KeepHand_Print is "1".
            if (checkoutType == CheckoutPrintType.CheckoutTypeNowPayment)
            {
                string keepHandPrintStr = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_KeepHand_Print);
                if(keepHandPrintStr!="1")
                {
                    return null;
                }
                
            }

            if (order_data == null)
            {
                return null;
            }
            if (checkInfo == null)
            {
                return null;
            }
            // A null payment list returns null even for receipts that replace the list with a
            // fresh fetch below, so callers must pass a list in every case.
            if (billPayments == null)
            {
                return null;
            }


            // Except for pay-now, the caller's payments are replaced by the stored ones and a
            // trailing row with both amounts 0 and i_type other than 6 is dropped. A pay-now
            // receipt prints the caller's list as given.
            if (checkoutType != CheckoutPrintType.CheckoutTypeNowPayment)
            {
                //获取结账信息
                billPayments = BillsManager.Instance.GetBillPaymentModelList(order_data.v_no);


                // 获取最有一个结账交易信息，如果没有实际收金额，目收金额，并且最后付款流水类型不是退款，则移除这个最后的结账交易信息（bug14681）
                var endBillPayments = billPayments.LastOrDefault();
                if (endBillPayments != null && endBillPayments.f_realized_income_money == 0
                    && endBillPayments.f_should_income_money == 0
                    && endBillPayments.i_type != 6)
                {
                    billPayments.Remove(endBillPayments);
                }
            }

            // Same return-item switch as in the per-hand variant; i_status 1 lines are removed
            // here when it is off.
            var paraSetting = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_returnItem, "");

            // 商品和项目的上钟信息
            List<emp_commission_record> serveEmpAndGoodInfoReacordList = null;

            // Both branches do the same work: the caller's item list is replaced in every case by
            // the stored lines, merged only when return items are printed, and the bill's
            // commission records are loaded for the staff text.
            if (checkoutType != CheckoutPrintType.CheckoutTypeNowPayment)
            {
                //获取结账信息
                if (paraSetting)
                {
                    billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no);
                    billOrderItemList = ItemsComManager.mergeAddTuiDishes(billOrderItemList);
                }
                else
                {
                    billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no).Where(m => m.i_status != 1).ToList();
                }
                serveEmpAndGoodInfoReacordList = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(order_data.v_no);
            }
            else
            {
                if (paraSetting)
                {
                    billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no);
                    billOrderItemList = ItemsComManager.mergeAddTuiDishes(billOrderItemList);
                }
                else
                {
                    billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no).Where(m => m.i_status != 1).ToList();
                }
                serveEmpAndGoodInfoReacordList = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(order_data.v_no);
            }

            var goodInfoList = new List<BillItemInfoModel>();
            var serveInfoList = new List<BillItemInfoModel>();
            var packageInfoList = new List<BillItemInfoModel>();
            var chongBillOrderItemList = new List<bill_order_item>();
            var chongPaymentList = new List<bill_payment>();
            // Lines are processed only for orders with i_status 2 or 3, or i_status 1 printed as
            // pay-now; for any other order the three item lists stay empty and all item totals
            // come out 0.
            if ((order_data.i_status == 2 || order_data.i_status == 3) || 
                (order_data.i_status==1 && checkoutType== CheckoutPrintType.CheckoutTypeNowPayment ))
            {
                if (billOrderItemList == null)
                {
                    billOrderItemList = new List<bill_order_item>();
                }

                // 员工服务-新开的加钟状态(自加入，添加至，替换出中)、申请接待待钟取消岗位轮排(暂无实际应用场景)
                var hasEmpServer = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_server, "");

                //员工服务名的称呼处理
                var parameSettingEmpService = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.i_bills_print_server_name, "");

                // Same remark and package switches as in the per-hand variant.
                var parameterSettingItemRemake = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_item_remake, "");

                var parameterSettingPackage = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_package_item, "");

                // 版本类型
                VersionManage versionCtrl = new VersionManage();

                // Unlike the per-hand variant there is no product lookup, so lines missing from
                // the commodity list are still printed and totalled.
                foreach (var e in billOrderItemList)
                {
                    if(parameterSettingPackage==false && e.i_item_list_type == 2)
                    {
                        continue;
                    }
                    var model = new BillItemInfoModel();
                    // 打印单有退货两个字
                    if (e.i_status == 2)
                    {
                        var has = e.v_goods_name.Contains("(退货)");
                        if (has == false)
                        {
                            e.v_goods_name = "(退货)" + e.v_goods_name;
                        }
                    }
                    if (e.i_status == 1 && e.f_amount < 0)
                    {
                        if (e.v_goods_name.Contains("(售卡)") == false)
                        {
                            e.v_goods_name = "(售卡)" + e.v_goods_name;
                        }
                    }
                    model.ItemName = e.v_goods_name;
                    model.ItemNumber = e.f_amount.Value;
                    model.ItemPrice = e.f_modify_price.Value;
                    model.ItemTotalMoney = e.f_total_money.Value;
                    model.BillItemInfo = e;
                    model.EmpServerSalesmanInfo = "";
                    model.ItemRemark = "";

                    if (parameterSettingItemRemake)
                    {
                        model.ItemRemark = "备注："+e.v_mark;
                    }

                    BillItemStaffInfoModel itemStaffInfo = null;
                    
                    // Staff come from the bill's commission records whose v_dd_no and v_guid match
                    // the line and whose i_operation_type is 2; the line must also carry a
                    // non-empty v_commission_staff_name.
                    if (hasEmpServer || parameSettingEmpService == "1")
                    {
                        var currServeEmpGoodsInfoList = serveEmpAndGoodInfoReacordList.Where(m => m.v_dd_no == e.v_bill_no
                        && m.v_guid == e.v_guid && m.i_operation_type == 2).ToList();

                        if (currServeEmpGoodsInfoList != null && !string.IsNullOrEmpty(e.v_commission_staff_name))
                        {
                            // 设置服务员员工编号与员工姓名组合列表
                            var itemStaffInfoList = new List<BillItemStaffInfoModel>();

                            model.GuestNames = "";
                            string empNoStr = "";
                            string empNameStr = "";
                            string empNoAndNameListNoState = "";
                            foreach (var builder in currServeEmpGoodsInfoList)
                            {
                                itemStaffInfo = new BillItemStaffInfoModel();
                                itemStaffInfo.StaffNo = builder.v_staff_no;
                                itemStaffInfo.StaffName = builder.v_staff_name;
                                // i_commission_type must be non-null for each matching record.
                                itemStaffInfo.ClockType = builder.i_commission_type.Value;

                                itemStaffInfoList.Add(itemStaffInfo);
                                if (e.i_goods_type == 1)
                                {
                                    empNoStr += builder.v_staff_no + ",";
                                    empNameStr += builder.v_staff_name + ",";
                                    // For goods lines the "name(no)" entries have no separator,
                                    // e.g. "Li(01)Wang(02)".
                                    empNoAndNameListNoState += builder.v_staff_name + "(" + builder.v_staff_no + ")";
                                    model.GuestNames += builder.v_staff_no + ";";

                                }
                                else
                                {
                                    // Same state labels as the per-hand variant: 0 gives "上钟" (or
                                    // "技师" under the two tested versions), 1 gives "计时", 2 to 5 a
                                    // label inside the parentheses; other states add no text.
                                    if (builder.i_commission_type == 0)
                                    {
                                        var cnState = "上钟";
                                        if (versionCtrl.CurrentSoftVersion == SoftVersionType.SkyChain || versionCtrl.CurrentSoftVersion == SoftVersionType.HarbinManSkyChain)
                                        {
                                            cnState = "技师";
                                        }
                                        empNoStr += builder.v_staff_no + cnState + ",";
                                        empNameStr += builder.v_staff_name + cnState + ",";
                                        empNoAndNameListNoState += builder.v_staff_name + "(" + builder.v_staff_no + ")" + cnState + ",";
                                        model.GuestNames += builder.v_staff_no + cnState + ";";

                                    }
                                    else if (builder.i_commission_type == 1)
                                    {
                                        var cnState = "计时";
                                        if (versionCtrl.CurrentSoftVersion == SoftVersionType.SkyChain || versionCtrl.CurrentSoftVersion == SoftVersionType.HarbinManSkyChain)
                                        {
                                            cnState = "计时";
                                        }
                                        empNoStr += builder.v_staff_no + cnState + ",";
                                        empNameStr += builder.v_staff_name + cnState + ",";
                                        empNoAndNameListNoState += builder.v_staff_name + "(" + builder.v_staff_no + ")" + cnState + ",";
                                        model.GuestNames += builder.v_staff_no + cnState + ";";

                                    }
                                    else if (builder.i_commission_type == 2)
                                    {
                                        empNoStr += builder.v_staff_no + "(自加入)" + ",";
                                        empNameStr += builder.v_staff_name + "(自加入)" + ",";
                                        empNoAndNameListNoState += builder.v_staff_name + "(" + builder.v_staff_no + ";自加入)" + ",";
                                        model.GuestNames += builder.v_staff_no + "(自加入);";

                                    }
                                    else if (builder.i_commission_type == 3)
                                    {
                                        empNoStr += builder.v_staff_no + "(主动申请接待)" + ",";
                                        empNameStr += builder.v_staff_name + "(主动申请接待)" + ",";
                                        empNoAndNameListNoState += builder.v_staff_name + "(" + builder.v_staff_no + ";主动申请接待)" + ",";
                                        model.GuestNames += builder.v_staff_no + "(主动申请接待);";

                                    }
                                    else if (builder.i_commission_type == 4)
                                    {
                                        empNoStr += builder.v_staff_no + "(替换出钟)" + ",";
                                        empNameStr += builder.v_staff_name + "(替换出钟)" + ",";
                                        empNoAndNameListNoState += builder.v_staff_name + "(" + builder.v_staff_no + ";替换出钟)" + ",";
                                        model.GuestNames += builder.v_staff_no + "(替换出钟);";

                                    }
                                    else if (builder.i_commission_type == 5)
                                    {
                                        empNoStr += builder.v_staff_no + "(换速)" + ",";
                                        empNameStr += builder.v_staff_name + "(换速)" + ",";
                                        empNoAndNameListNoState += builder.v_staff_name + "(" + builder.v_staff_no + ";换速)" + ",";
                                        model.GuestNames += builder.v_staff_no + "(换速);";

                                    }
                                }
                            }
                            // Unlike the per-hand variant, the staff list is kept on the model,
                            // including staff whose state added no text.
                            model.ItemStaffInfoList = itemStaffInfoList;
                            // 去掉末尾逗号
                            empNoStr = empNoStr.TrimEnd(',');
                            empNameStr = empNameStr.TrimEnd(',');
                            empNoAndNameListNoState = empNoAndNameListNoState.TrimEnd(',');
                            model.GuestNames = model.GuestNames.TrimEnd(';');
                            if (string.IsNullOrEmpty(model.GuestNames))
                            {
                                model.GuestNames = "无员工";
                            }

                            // 添加加钟状态
                            var empRecordModel = EmployeeManager.Instance.GetEmpRecordModel(e.v_bill_no, e.v_guid, e.i_goods_pk.Value);
                            // Here the presence of staff is tested on the name string; the
                            // selection that follows matches the per-hand variant.
                            if (!string.IsNullOrEmpty(empNameStr))
                            {
                                if (empRecordModel != null)
                                {
                                    empNameStr = empNameStr + ",添加:" + empRecordModel.v_staff_name;
                                    empNoStr = empNoStr + ",添加:" + empRecordModel.v_staff_no;
                                    empNoAndNameListNoState = empNoAndNameListNoState + ",添加:" + empRecordModel.v_staff_name + "(" + empRecordModel.v_staff_no + ")";
                                }

                                if (e.i_goods_type == 1)
                                {
                                    if (hasEmpServer && parameSettingEmpService == "1")
                                    {
                                        model.EmpServerSalesmanInfo = "营业员：" + empNoAndNameListNoState;
                                    }
                                    else if (hasEmpServer)
                                    {
                                        model.EmpServerSalesmanInfo = "营业员：" + empNoStr;
                                    }
                                    else if (parameSettingEmpService == "1")
                                    {
                                        model.EmpServerSalesmanInfo = "营业员：" + empNameStr;
                                    }
                                }
                                else
                                {
                                    var text = "服务员：";
                                    if (versionCtrl.CurrentSoftVersion == SoftVersionType.SkyChain || versionCtrl.CurrentSoftVersion == SoftVersionType.HarbinManSkyChain)
                                    {
                                        text = "技师：";
                                    }
                                    if (hasEmpServer && parameSettingEmpService == "1")
                                    {
                                        model.EmpServerSalesmanInfo = text + empNoAndNameListNoState;
                                    }
                                    else if (hasEmpServer)
                                    {
                                        model.EmpServerSalesmanInfo = text + empNoStr;
                                    }
                                    else if (parameSettingEmpService == "1")
                                    {
                                        model.EmpServerSalesmanInfo = text + empNameStr;
                                    }
                                }
                            }
                            else if (empRecordModel != null)
                            {
                                // With no listed staff but an extra record, the text starts with
                                // ",添加:" and has no role prefix.
                                empNameStr = empNameStr + ",添加:" + empRecordModel.v_staff_name;
                                empNoStr = empNoStr + ",添加:" + empRecordModel.v_staff_no;
                                empNoAndNameListNoState = empNoAndNameListNoState + ",添加:" + empRecordModel.v_staff_name + "(" + empRecordModel.v_staff_no + ")";

                                if (hasEmpServer && parameSettingEmpService == "1")
                                {
                                    model.EmpServerSalesmanInfo = empNoAndNameListNoState;
                                }
                                else if (hasEmpServer)
                                {
                                    model.EmpServerSalesmanInfo = empNoStr;
                                }
                                else if (parameSettingEmpService == "1")
                                {
                                    model.EmpServerSalesmanInfo = empNameStr;
                                }
                            }
                        }
                    }
                    // 服务、商品、项目消费款项信息;
                    if (e.i_goods_type == 0 && e.i_item_list_type != 2)
                    {
                        // Routing by i_goods_type matches the per-hand variant, but lines go only
                        // to these three receipt-wide lists.
                        serveInfoList.Add(model);
                    }
                    else if (e.i_goods_type == 1 && e.i_item_list_type != 2)
                    {
                        goodInfoList.Add(model);
                    }
                    else if (e.i_goods_type == 2 || e.i_item_list_type == 2)
                    {
                        packageInfoList.Add(model);
                    }

                    // Flagged lines become synthetic payment rows in the block below.
                    if (e.v_goods_name.Contains("(欠款)"))
                    {
                        chongBillOrderItemList.Add(e);
                    }
                }

                // 获取混合支付销售犹豫的金额
                if(chongBillOrderItemList!=null && chongBillOrderItemList.Count > 0)
                {
                    // Same grouping as the per-hand variant: one row per i_goods_pk, named from
                    // the first line of the group, showing the negated sum of f_amount rounded
                    // half to even, with 0 realized money.
                    var groupChongBillOrderItems= chongBillOrderItemList.GroupBy(m=>m.i_goods_pk).Select(m=>m.FirstOrDefault()).ToList();

                    if(groupChongBillOrderItems!=null && groupChongBillOrderItems.Count > 0)
                    {
                        foreach (var item in groupChongBillOrderItems)
                        {
                            var currChongItems= chongBillOrderItemList.Where(m=>m.i_goods_pk==item.i_goods_pk).ToList();
                            if (item.v_goods_name.Contains("(欠款)")){
                                var chongConsumeMoney = ((decimal)0.0) - currChongItems.Sum(m => m.f_amount.Value);
                                var consumeName = item.v_goods_name.Replace("(欠款)","");
                                var destPayModel = new bill_payment();
                                destPayModel.v_cashierway_name = PayModeManager.FindPayModeNameBySpecialType(PayModeManager.ConvertDataBaseParamsToConsts(1))  + consumeName +"(混合)"+"-->" + Math.Round(chongConsumeMoney, 0);
                                destPayModel.f_realized_income_money = 0.00M;
                                chongPaymentList.Add(destPayModel);
                            }
                        }
                    }


                }


            }
            
            // The flat model carries goods, package and service lists directly instead of per-hand
            // sections.
            var checkInfoModel = new BillCheckPrintModel();
            checkInfoModel.ddno=order_data.v_no;
            checkInfoModel.BillGoodsInfoList = goodInfoList;
            checkInfoModel.BillPackageInfoList = packageInfoList;
            checkInfoModel.BillServesInfoList = serveInfoList;

            checkInfoModel.BillCheckOutInfo = checkInfo;
            checkInfoModel.BillOrder = order_data;
            checkInfoModel.HandNo = order_data.v_hand_no;
            checkInfoModel.HandName = order_data.v_hand_name;

            //计费时长
            int hour = 0;
            int min = 0;
            // Same billing-duration rule as the per-hand variant: i_jfsc seconds, or time elapsed
            // since opening when it is 0.
            var jfsc = new TimeSpan(hour, min, order_data.i_jfsc.Value);
            if(order_data.i_jfsc.Value == 0)
            {
                jfsc = DateTime.Now - order_data.t_open_room_time;
            }
            var billingTime = HandInfoManager.Instance.SecondToHourString((int)jfsc.TotalSeconds);
            checkInfoModel.BillingTime = billingTime;

            //消费时长
            checkInfoModel.ConsumptionTime = "无消费时长";

            // Same whole-minute rule as the per-hand variant, e.g. 3725 seconds prints "1时2分".
            TimeSpan time = order_data.t_pay_time - order_data.t_open_room_time;
            if (time.TotalSeconds > 0)
            {

                int totalSeconds = (int)time.TotalSeconds;
                int totalMinutes = totalSeconds / 60;
                int hours = totalMinutes / 60;
                int minutes = totalMinutes % 60;

                string strTime = string.Format("{0}时{1}分", Convert.ToString(hours), Convert.ToString(minutes));
                checkInfoModel.ConsumptionTime = strTime;
            }



            checkInfoModel.BillMemInfo = null;
            // Same member block as the per-hand variant, including masking of the card number.
            if (!string.IsNullOrEmpty(checkInfo.v_member_no))
            {
                var consumptionModel = MemberProfileManager.Instance.GetConsumptionModel(order_data.v_no, checkInfo.v_member_no);
                if (consumptionModel != null)
                {
                    var memBillInfo = new BillMemInfoModel();
                    var memCardNo = consumptionModel.v_card_no;
                    var isHidden = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_hide_member_number);
                    if (isHidden == "1" && !string.IsNullOrEmpty(memCardNo))
                    {
                        memCardNo = memCardNo.FirstOrDefault() + "****" + memCardNo.LastOrDefault();
                    }
                    memBillInfo.MemName = consumptionModel.v_hy_name + "(" + memCardNo + ")";
                    memBillInfo.MemPoint = (consumptionModel.f_jifen != null ? consumptionModel.f_jifen.ToString() : "0");
                    memBillInfo.MemTotalPoint = (consumptionModel.f_sum_jifen != null ? consumptionModel.f_sum_jifen.ToString() : "0");
                    memBillInfo.MemLastMoney = consumptionModel.f_last_total_money.Value + consumptionModel.f_total_money.Value;
                    var memLx = MemberProfileManager.Instance.getLxModel(consumptionModel.v_hy_lx_no);
                    if (memLx != null && memLx.i_youhui_type == 2)
                    {
                        var memDiscoun = memLx.i_guding_zhekou.Value;
                        memBillInfo.MemDiscount = memDiscoun + "折";
                    }
                    else
                    {
                        memBillInfo.MemDiscount = "非固定折扣";
                    }
                    
                    memBillInfo.MemTotalMoney = consumptionModel.f_last_total_money != null ? consumptionModel.f_last_total_money.Value : 0;
                    memBillInfo.MemTypeName = consumptionModel.v_hy_lx_name;
                    checkInfoModel.BillMemInfo = memBillInfo;
                }
            }


            //付款方式
            checkInfoModel.BillPayMentInfoList = new List<BillPayMentInfoModel>();
            // For pay-now, billPayments is the caller's own list, so the synthetic rows are
            // appended to it and the caller sees them after the call.
            if(chongPaymentList!=null && chongPaymentList.Count > 0)
            {
                billPayments.AddRange(chongPaymentList);
            }
            var isFirst = true;
            // Deposit labels are appended to the payment objects; for pay-now these are the
            // caller's objects, so building the receipt twice from the same list adds the labels
            // again.
            foreach (var e in billPayments)
            {
                if (e.i_deposit_type == 1)
                {
                    if (isFirst)
                    {
                        e.v_cashierway_name = e.v_cashierway_name + "(押金)";
                        isFirst = false;
                    }
                    else
                    {
                        e.v_cashierway_name = e.v_cashierway_name + "(押金退还)";
                    }

                }
                var payMentInfoModel = new BillPayMentInfoModel();
                payMentInfoModel.PayMentName = e.v_cashierway_name;
                payMentInfoModel.PayMentMoney = e.f_realized_income_money.Value;
                checkInfoModel.BillPayMentInfoList.Add(payMentInfoModel);
            }

            // BillPayments holds the same objects, labels and synthetic rows included, as the
            // printed payment lines.
            checkInfoModel.BillPayments = billPayments;

            // Pay-now reads billPayments[0], so the list must hold at least one row by this point;
            // an empty list throws ArgumentOutOfRangeException.
            if (checkoutType == CheckoutPrintType.CheckoutTypeNowPayment)
            {
                var dataItme = BillsManager.Instance.getOrderDataItemModel(billPayments[0].v_bill_no, billPayments[0].i_fkpc.Value);
                checkInfoModel.BillOrderDataInfo = dataItme ;
                checkInfoModel.CheckoutTypeNowPayment = true;

            }

            // 总消费 = 商品消费总金额  + 服务消费总金额 + 套餐消费总金额
            checkInfoModel.GoodsMoney = 0.000000000000000M;
            // Item money totals skip i_status 1 lines, as in the per-hand variant.
            goodInfoList.Where(m => m.BillItemInfo.i_status != 1).ToList().ForEach(m =>
            {
                checkInfoModel.GoodsMoney += m.BillItemInfo.f_total_money.Value;
            });

            checkInfoModel.ServerMoney = 0.000000000000000M;
            serveInfoList.Where(m => m.BillItemInfo.i_status != 1).ToList().ForEach(m =>
            {
                checkInfoModel.ServerMoney += m.BillItemInfo.f_total_money.Value;
            });

            checkInfoModel.PackageMoney = 0.000000000000000M;
            packageInfoList.Where(m => m.BillItemInfo.i_status != 1).ToList().ForEach(m =>
            {
                checkInfoModel.PackageMoney += m.BillItemInfo.f_total_money.Value;
            });

            // Quantities follow the same filter as the money totals.
            checkInfoModel.GoodsNumber = 0.0000000000000000m;
            goodInfoList.Where(m => m.BillItemInfo.i_status != 1).ToList().ForEach(m =>
            {
                checkInfoModel.GoodsNumber += m.BillItemInfo.f_amount.Value;
            });
            
            checkInfoModel.ServerNumber = 0.0000000000000000m;
            serveInfoList.Where(m => m.BillItemInfo.i_status != 1).ToList().ForEach(m =>
            {
                checkInfoModel.ServerNumber += m.BillItemInfo.f_amount.Value;
            });

            checkInfoModel.PackageNumber = 0.0000000000000000m;
            packageInfoList.Where(m => m.BillItemInfo.i_status != 1).ToList().ForEach(m =>
            {
                checkInfoModel.PackageNumber += m.BillItemInfo.f_amount.Value;
            });

            // TotalMoney also becomes XiaoFeiTotalMoney in both total branches below.
            checkInfoModel.TotalMoney = checkInfoModel.GoodsMoney + checkInfoModel.ServerMoney + checkInfoModel.PackageMoney;

            // 剩余时间
            checkInfoModel.BillRemainTimesInfoList = null;
            // Same remaining-time rule as the per-hand variant: null without a member, entries
            // with i_total_time 0 left out.
            if (!string.IsNullOrEmpty(checkInfo.v_member_no))
            {
                checkInfoModel.BillRemainTimesInfoList = new List<BillRemainTimesInfoModel>(); 
                var remainTimesInfoList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(checkInfo.v_member_no).Where(m => m.i_total_time != 0).ToList();
                
                foreach (var e in remainTimesInfoList)
                {
                    var remainTimesInfoModel = new BillRemainTimesInfoModel();
                    remainTimesInfoModel.ItemName = e.v_good_name;
                    remainTimesInfoModel.ItemTotalTime = e.i_total_time.Value;
                    checkInfoModel.BillRemainTimesInfoList.Add(remainTimesInfoModel);
                }
            }

            // 优惠券余额
            checkInfoModel.BillCoupsonAmountInfoList = null;
            // Coupon balances use the order's v_member_card rather than the checkout record's
            // member number, and skip coupons whose f_amount is 0.
            if (!string.IsNullOrEmpty(checkInfo.v_member_no))
            {
                checkInfoModel.BillCoupsonAmountInfoList = new List<BillRemainTimesInfoModel>();
                var couponList = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(checkInfoModel.BillOrder.v_member_card).Where(m=>m.f_amount!=0).ToList();
                if (couponList != null && couponList.Count > 0)
                {
                    var cashList = CashierWayManager.Instance.GetCashierWayModelList();
                    base_cashier_way destCashWay = null;
                    foreach (var e in couponList)
                    {
                        // Each coupon is matched to a cashier way whose pk equals
                        // i_discount_coupon_pk; unmatched coupons are skipped. The amount is cast
                        // to int, which truncates, so 12.9 prints as 12. BillRemainTimesInfoModel
                        // is reused to hold the name and amount.
                        destCashWay = cashList.FirstOrDefault(m => m.pk == e.i_discount_coupon_pk);
                        if (destCashWay != null)
                        {
                            var remainTimesInfoModel = new BillRemainTimesInfoModel();
                            remainTimesInfoModel.ItemName = destCashWay.v_payment_way;
                            remainTimesInfoModel.ItemTotalTime = (int)e.f_amount.Value;
                            checkInfoModel.BillCoupsonAmountInfoList.Add(remainTimesInfoModel);
                        }
                    }
                }
                
            }

            // 挂账受禁人的挂账金额
            checkInfoModel.BuyerBuyingCreditInfo = null;
            var guaZhangBill = ProtocolAccountManager.Instance.GetGuaZhangBill(order_data.v_no);
            if (guaZhangBill != null)
            {
                checkInfoModel.BuyerBuyingCreditInfo = new BuyerBuyingCreditInfoModel();
                checkInfoModel.BuyerBuyingCreditInfo.BuyerBuyingCreditName = guaZhangBill.v_gzuname;
                checkInfoModel.BuyerBuyingCreditInfo.BuyerBuyingCreditMoney = guaZhangBill.f_xy_money.Value;
            }

            checkInfoModel.CashierName = order_data.v_checkout_name;
            checkInfoModel.DxcTotalMoeny = checkInfo.f_dxc_money.Value + checkInfo.f_sprring_yh_money.Value;
            checkInfoModel.OpenTime = order_data.t_open_room_time.ToString("yyyy-MM-dd HH:mm:ss");
            checkInfoModel.OperatorName = order_data.v_operator_name;
            checkInfoModel.PLTotalMoney = 0.0M;

            // 轮到费 = 轮到费 + 优惠后额
            checkInfoModel.PLTotalMoney = checkInfo.f_sprring_money.Value + checkInfo.f_sprring_yh_money.Value;

            //员工上下钟信息
            checkInfoModel.BillLadderPlayerList = new List<BillLadderPlayer>();
            // One entry per emp time rule whose i_emp_pk matches an employee pk; rules without a
            // match, or an empty employee list, add nothing.
            List<bill_order_emp_time_rules> empTimeRuleList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(order_data.v_no);
            if (empTimeRuleList != null && empTimeRuleList.Count > 0)
            {
                // The full employee list is loaded once and searched for each rule.
                List<emp_staff_info> empInfoList = EmployeeManager.Instance.GetEmployeeInfoModelList();
                if (empInfoList != null && empInfoList.Count > 0)
                {
                    BillLadderPlayer billLadderPlayer;
                    foreach(var builder in empTimeRuleList)
                    {
                        billLadderPlayer = new BillLadderPlayer();
                        var empInfo = empInfoList.FirstOrDefault(m => m.pk == builder.i_emp_pk);
                        if(empInfo!=null)
                        {
                            // Integer division by 60 truncates, so 125 gives 2 and prints "休2分钟";
                            // i_jfsc must be non-null.
                            var jfscMinute = builder.i_jfsc.Value / 60;

                            // 员工信息
                            billLadderPlayer.ladderPlayerInfo = empInfo.v_name + "(" + empInfo.v_no + ")休"+jfscMinute.ToString()+"分钟";

                            // 时间
                            billLadderPlayer.ladderPlayerTimer = "上钟:" + builder.t_kaitai_time.Value.ToString()+",下钟:"+builder.t_zanting_time.ToString();
                            // ladderPlayerTimer uses the default date format of the current
                            // culture, while startTime and endTime use a fixed pattern;
                            // t_kaitai_time must be set, and a null t_zanting_time leaves just
                            // "下钟:".
                            billLadderPlayer.startTime = "上钟:" + builder.t_kaitai_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
                            billLadderPlayer.endTime = "下钟:" + builder.t_zanting_time?.ToString("yyyy-MM-dd HH:mm:ss");

                            // 金额
                            billLadderPlayer.ladderPlayerMoney = "金额:" + builder.f_checkout_money.Value.ToString();

                            checkInfoModel.BillLadderPlayerList.Add(billLadderPlayer);
                        }
                    }
                }

            }

            // 打印单时间
            checkInfoModel.PrintTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // 备注信息
            var beiZhuInfo = order_data.v_mark;
            // Same remark rule as the per-hand variant: text from the first "续房备注" on is cut off.
            if(!string.IsNullOrEmpty(beiZhuInfo) && beiZhuInfo.Contains("续房备注"))
            {
                beiZhuInfo = beiZhuInfo.Substring(0, beiZhuInfo.IndexOf("续房备注"));
            }
            checkInfoModel.Remark = beiZhuInfo;

            // 包厢名
            checkInfoModel.RoomName = order_data.v_room_name;

            // 包厢总费用;房费 + 加收房费;
            checkInfoModel.RoomTotalMoney = order_data.f_room_money.Value + order_data.f_guest_room_money.ConvertObjectToDecimal();

            // 钟房总费用
            checkInfoModel.GDRoomTotalMoney = order_data.f_kt_room_money.Value;

            // 清场费
            checkInfoModel.QCTotalMoeny = 0.0M;
            // Equipment prices are summed with null prices counted as 0.
            List<base_equipment_record> equipmentRecordModelList = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(order_data.v_no);
            if (equipmentRecordModelList!=null && equipmentRecordModelList.Count>0)
            {
                checkInfoModel.QCTotalMoeny = equipmentRecordModelList.Sum(m => m.f_price.GetValueOrDefault());
            }

            // 服务账单总金额  
            checkInfoModel.ServerTotalMoney =  order_data.f_fwf_money.Value;

            // 账单结束，已经完成了对结账数据的计算、获取、写入操作，故不需要再进行OrderData加结账数据可能会导致与实际结账金额不同
            if (checkInfoModel.BillOrder != null && checkInfoModel.BillOrder.i_status == 2 && !checkInfoModel.CheckoutTypeNowPayment)
            {
                // For a closed order not printed as pay-now, totals come from the checkout record,
                // except XiaoFeiTotalMoney. That is the sum of the printed line totals rather than
                // the order's f_items_money used by the per-hand variant.
                checkInfoModel.ShiShouTotalMoney = checkInfo.f_actual_income_money.Value;
                checkInfoModel.MoLinTotalMoney = checkInfo.f_moling_money.Value;
                checkInfoModel.XiaoFeiTotalMoney = checkInfoModel.TotalMoney; //消费总额等于消费项金额加上消费商品金额
                checkInfoModel.YouHuiTotalMoney = checkInfo.f_concessions_money.Value;

                checkInfoModel.YinShouTotalMoney = checkInfo.f_receivable_money.Value;
                checkInfoModel.ZhaoLinTotalMoney = checkInfo.f_change_money != null ? checkInfo.f_change_money.Value : 0.00M;
            }
            // 账单未结束时，获取已计算出的结账数据
            else if (checkInfoModel.BillOrder != null && ((checkInfoModel.BillOrder.i_leave_order == 1 && batch > 0 &&checkInfoModel.BillOrderDataInfo != null) || checkInfoModel.CheckoutTypeNowPayment))
            {
                //结账时未结账完成 ，又退出这种情况处理
                checkInfoModel.ShiShouTotalMoney = checkInfoModel.BillOrderDataInfo.f_actual_income_money.Value;
                // Pay-now, or a leave order with a positive batch and a loaded data item, reads
                // from BillOrderDataInfo; XiaoFeiTotalMoney again comes from the line totals. When
                // neither branch applies these totals stay unset.
                checkInfoModel.XiaoFeiTotalMoney = checkInfoModel.TotalMoney;
                checkInfoModel.MoLinTotalMoney = checkInfoModel.BillOrderDataInfo.f_moling_money.Value;
                checkInfoModel.YinShouTotalMoney = checkInfoModel.BillOrderDataInfo.f_receivable_money.Value;
                // 优惠额等于优惠额直接的和 ： （1） 会员优惠额 （2）方案优惠额（3）舍去额;
                checkInfoModel.YouHuiTotalMoney = checkInfoModel.BillOrderDataInfo.f_concessions_money.Value;
                checkInfoModel.ZhaoLinTotalMoney = checkInfoModel.BillOrderDataInfo.f_change_money != null ? checkInfoModel.BillOrderDataInfo.f_change_money.Value : 0.00M;
            }

            // 商店信息；shopAddress -- 地址,  shopName -- 店名，shopTelphone -- 店联系电话
            checkInfoModel.ShopAddress = null;
            checkInfoModel.ShopTelphone = null;
            checkInfoModel.ShopName = null;
            // Shop name, phone and address stay null when no shop record exists.
            var shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
            if (shopInfo != null)
            {
                checkInfoModel.ShopName = shopInfo.v_shop_name;
                checkInfoModel.ShopTelphone = shopInfo.v_shop_telphone;
                checkInfoModel.ShopAddress = shopInfo.v_shop_address;
            }

            // Welcome text and size settings are passed on as the raw strings read from settings.
            checkInfoModel.ShopWelcome = FrontOfficeParameterSetting.GetParamSettingWelcome(FrontOfficeParameterSetting.v_bills_print_welcome, "");
            checkInfoModel.defaultInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.i_bill_print_default_info_size, "");
            checkInfoModel.printBaseSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_base_size, "");
            checkInfoModel.printOrderInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_order_info_size, "");
            checkInfoModel.printMemInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_mem_info_size, "");
            checkInfoModel.printTitleSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_title_size, "");
            return checkInfoModel;
        }

        /// <summary>
        /// 获取二维码Bitmap数据
        /// </summary>
        /// <param name="hy_no">会员编号</param>
        /// <returns></returns>
        private static BitmapSource GetZxingBitMapData(object hy_no,int type)
        {
            try
            {
                string dataFilePath = "";
                // The payload comes from the data-server helper for the given number; hy_no must
                // be a string or null, since the cast throws InvalidCastException for any other
                // type. An empty or null payload returns null instead of an image.
                string qrData = QuaviNex.Core.DataServerHelper.IServer.MakeAccessGateQrData((string)hy_no, ref dataFilePath);

                if (string.IsNullOrEmpty(qrData))
                {
                    return null;
                }

                EncodingOptions options;
                // type 1 gives a 120 by 120 code, any other value 100 by 100; both disable ECI,
                // encode UTF-8 and use margin 1.
                if (type == 1)
                {
                    options = new QrCodeEncodingOptions
                    {
                        DisableECI = true,
                        CharacterSet = "UTF-8", //设置内容编码
                        Margin = 1,    //设置二维码的边距,单位不是固定像素   
                        Width = 120,   //设置二维码的宽度和高度
                        Height = 120
                    };
                }
                else
                {
                    options = new QrCodeEncodingOptions
                    {
                        DisableECI = true,
                        CharacterSet = "UTF-8", //设置内容编码
                        Margin = 1,    //设置二维码的边距,单位不是固定像素   
                        Width = 100,   //设置二维码的宽度和高度
                        Height = 100
                    };
                }

                // ZXing's BarcodeWriter renders a System.Drawing.Bitmap, which is then converted
                // to a WPF BitmapSource.
                BarcodeWriter writer = new BarcodeWriter();
                writer.Format = BarcodeFormat.QR_CODE;
                writer.Options = options;
                System.Drawing.Bitmap map = writer.Write(qrData); //生成二维码图片
                BitmapSource s = VallaNia.Common.ImageSourceHelper.BitmapToBitmapImage(map);
                return s;
            }
            catch (Exception ex)
            {
                // Any failure while building the payload or image is rethrown to the caller rather
                // than turned into a null result.
                throw ex;
            }

        }

    }
}
