/*
 * Works out staff commission settings for service items and goods, and turns a finished checkout
 * into commission records that are saved to the database. The shared singleton holds setting
 * fields that only LoadedParameter refreshes. calMemberIntegral calls LoadedParameter and then
 * sends the product to the service or goods path. Each path first looks for an
 * emp_goods_push_money rule, keyed by staff or by duty depending on the mode setting, and
 * otherwise uses the item's own fields. At checkout, chockoutSaveBillStaffItemCommission reads
 * sale lines, order data, the bill number and the member from static state, builds
 * emp_commission_record rows and saves them in one transaction; ratio-based service rows go
 * through calculateServeRatioMoney, which may subtract a cost first. The Modeify methods rewrite
 * the commission fields on sale lines, and package lines get fixed amounts from package details.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using VeltaVia.Models.Model;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Modules.CommissionManger
{
    /// <summary>
    /// 计算会员积分(已过时)
    /// </summary>
    public class CommissionManger
    {
        #region  单例实例
        /// <summary>
        /// Created once when the type is initialised and shared by every caller, so the setting
        /// fields below act as process-wide state. A LoadedParameter call made through
        /// calMemberIntegral changes the values that a later checkout or cost calculation reads.
        /// </summary>
        private static CommissionManger _instance = new CommissionManger();
        public static CommissionManger Instance { get { return _instance; } }
        /// <summary>
        /// 0按员工，2按项目本身，其他按职位
        /// </summary>
        public int m_i_enabled_staff_or_Duty_commission = 0;
        /// <summary>
        /// Stays 0 until LoadedParameter finds the setting. When it is nonzero,
        /// calServeItemCommission chooses between the plain rule fields and the i_hk_* rule fields
        /// depending on whether MemberManager.MemberData is set at the moment of the call.
        /// </summary>
        private int m_i_staff_commission_differentiate_divide_card = 0;
        /// <summary>
        /// Only the value 1 has an effect: calculateServeRatioMoney then chooses i_hk_cbqtc_* over
        /// i_cbqtc_* when a member is loaded. LoadedParameter forces it back to 0 for the three
        /// soft versions it checks.
        /// </summary>
        private int m_i_staff_commission_cost_differentiate_divide_card = 0;
        /// <summary>
        /// When this is false, calculateServeRatioMoney never deducts cost and always uses price
        /// times ratio. Only LoadedParameter sets it, and the code here never sets it back to true,
        /// so once it is cleared it stays cleared for the life of the singleton.
        /// </summary>
        private bool m_i_is_cost_trial_comm = true;
        #endregion

        #region 计算提成(已过时)
        /// <summary>
        /// 员工计算会员积分(已过时)
        /// </summary>
        /// <param name="empData">员工</param>
        /// <param name="productModel">产品对象</param>
        /// <param name="productType">归属类型:0服务项目，1商品</param>
        /// <param name="guestType">提成状态</param>
        /// <param name="Type">提成类型 0按固定金额，1按比例</param>
        /// <param name="cmnParameter">提成参数</param>
        public void calMemberIntegral(emp_staff_info empData, object productModel, int productType, int guestType, ref int Type, ref decimal cmnParameter)
        {
            // Both outputs are reset before any check. An early return, a product type other than
            // 0 or 1, or a productModel of the wrong type therefore all give Type 0 with parameter
            // 0, which callers read as a fixed amount of zero.
            Type = 0;
            cmnParameter = 0m;
            if (empData == null || productModel == null)
            {
                return;
            }
            // Reloads the settings from the database on every call, before the mode field is used.
            // Because the fields are shared, this also changes what later checkout and cost
            // calculations see.
            LoadedParameter();
            // The `as` casts below return null when the object does not match the expected class,
            // and a null leaves the zero defaults in place. For example, a goods object passed
            // with productType 0 yields zero.
            switch (productType)
            {
                case 0:
                    base_server_item_info serverModel = productModel as base_server_item_info;
                    if (serverModel != null)
                    {
                        calServeItemCommission(empData, serverModel, productType, guestType, ref Type, ref cmnParameter);
                    }
                    break;
                case 1:
                    base_goods_info goodsModel = productModel as base_goods_info;
                    if (goodsModel != null)
                    {
                        calGoodsItemCommission(empData, goodsModel, productType, ref Type, ref cmnParameter);
                    }
                    break;
            }
        }
        /// <summary>
        /// 计算服务项目的员工提成(已过时)
        /// </summary>
        /// <param name="empData">当前员工信息</param>
        /// <param name="serverModel">当前项目</param>
        /// <param name="productType">产品类型计算项目时固定值0</param>
        /// <param name="guestType">0非指定，1指定，2加班，3叫钟，4自选，5加钟</param>
        public void calServeItemCommission(emp_staff_info empData, base_server_item_info serverModel, int productType, int guestType, ref int Type, ref decimal cmnParameter)
        {
            // Both outputs start at zero. A guestType outside 0 to 5, or a rule that is not
            // enabled, leaves them that way.
            Type = 0;
            cmnParameter = 0m;
            //0按固定金额，1按比
            emp_goods_push_money pushModel = getServeCommission(empData, serverModel);
            // With no rule, Type and parameter come straight from the item's own field pair for
            // this guestType, with no money/ratio split. Each .Value throws
            // InvalidOperationException if that item field is null.
            if (pushModel == null)
            {
                switch (guestType)
                {
                    case 0:
                        Type = serverModel.i_fzdktc_type.Value;
                        cmnParameter = serverModel.f_fzdktc_params.Value;
                        break;
                    case 1:
                        Type = serverModel.i_zdktc_type.Value;
                        cmnParameter = serverModel.f_zdktc_params.Value;
                        break;
                    case 2:
                        Type = serverModel.i_overtime_tc_type.Value;
                        cmnParameter = serverModel.f_overtime_params.Value;
                        break;
                    case 3:
                        Type = serverModel.i_call_type.Value;
                        cmnParameter = serverModel.f_call_params.Value;
                        break;
                    case 4:
                        Type = serverModel.i_select_type.Value;
                        cmnParameter = serverModel.f_select_params.Value;
                        break;
                    case 5:
                        Type = serverModel.i_addbell_type.Value;
                        cmnParameter = serverModel.f_addbell_params.Value;
                        break;
                }
                return;
            }
            // A rule that exists but has i_enabled other than 1 gives Type 0 and parameter 0. It
            // does not fall back to the item fields. The goods path below behaves differently: a
            // disabled rule there falls back to the goods fields.
            if (pushModel.i_enabled == 1)
            {
                // Setting value 0 ignores membership. In every case Type is copied from the rule's
                // *_type field, and the parameter is the *_money field when that type is 0 and the
                // *_rato field otherwise. For example, guestType 1 with i_zdktc_type 1 and
                // f_zdktc_rato 30 gives Type 1 and parameter 30.
                if (m_i_staff_commission_differentiate_divide_card == 0)
                {
                    switch (guestType)
                    {
                        case 0:
                            Type = pushModel.i_fzdktc_type.Value;
                            if (pushModel.i_fzdktc_type == 0)
                                cmnParameter = pushModel.f_fzdktc_money.Value;
                            else
                                cmnParameter = pushModel.f_fzdktc_rato.Value;
                            break;
                        case 1:
                            Type = pushModel.i_zdktc_type.Value;
                            if (pushModel.i_zdktc_type == 0)
                                cmnParameter = pushModel.f_zdktc_money.Value;
                            else
                                cmnParameter = pushModel.f_zdktc_rato.Value;
                            break;
                        case 2:
                            Type = pushModel.i_jbtc_type.Value;
                            if (pushModel.i_jbtc_type == 0)
                                cmnParameter = pushModel.f_jbtc_money.Value;
                            else
                                cmnParameter = pushModel.f_jbtc_rato.Value;
                            break;
                        case 3:
                            Type = pushModel.i_call_type.Value;
                            if (pushModel.i_call_type == 0)
                                cmnParameter = pushModel.f_call_money.Value;
                            else
                                cmnParameter = pushModel.f_call_rato.Value;
                            break;
                        case 4:
                            Type = pushModel.i_select_type.Value;
                            if (pushModel.i_select_type == 0)
                                cmnParameter = pushModel.f_select_money.Value;
                            else
                                cmnParameter = pushModel.f_select_rato.Value;
                            break;
                        case 5:
                            Type = pushModel.i_addbell_type.Value;
                            if (pushModel.i_addbell_type == 0)
                                cmnParameter = pushModel.f_addbell_money.Value;
                            else
                                cmnParameter = pushModel.f_addbell_rato.Value;
                            break;
                    }
                }
                else
                {
                    // With the setting on and no member loaded, the same plain fields are used as
                    // in the branch above. The i_hk_* set is used only while
                    // MemberManager.MemberData is non-null.
                    if (MemberManager.MemberManager.MemberData == null)
                    {
                        switch (guestType)
                        {
                            case 0:
                                Type = pushModel.i_fzdktc_type.Value;
                                if (pushModel.i_fzdktc_type == 0)
                                    cmnParameter = pushModel.f_fzdktc_money.Value;
                                else
                                    cmnParameter = pushModel.f_fzdktc_rato.Value;
                                break;
                            case 1:
                                Type = pushModel.i_zdktc_type.Value;
                                if (pushModel.i_zdktc_type == 0)
                                    cmnParameter = pushModel.f_zdktc_money.Value;
                                else
                                    cmnParameter = pushModel.f_zdktc_rato.Value;
                                break;
                            case 2:
                                Type = pushModel.i_jbtc_type.Value;
                                if (pushModel.i_jbtc_type == 0)
                                    cmnParameter = pushModel.f_jbtc_money.Value;
                                else
                                    cmnParameter = pushModel.f_jbtc_rato.Value;
                                break;
                            case 3:
                                Type = pushModel.i_call_type.Value;
                                if (pushModel.i_call_type == 0)
                                    cmnParameter = pushModel.f_call_money.Value;
                                else
                                    cmnParameter = pushModel.f_call_rato.Value;
                                break;
                            case 4:
                                Type = pushModel.i_select_type.Value;
                                if (pushModel.i_select_type == 0)
                                    cmnParameter = pushModel.f_select_money.Value;
                                else
                                    cmnParameter = pushModel.f_select_rato.Value;
                                break;
                            case 5:
                                Type = pushModel.i_addbell_type.Value;
                                if (pushModel.i_addbell_type == 0)
                                    cmnParameter = pushModel.f_addbell_money.Value;
                                else
                                    cmnParameter = pushModel.f_addbell_rato.Value;
                                break;
                        }
                    }
                    else
                    {
                        // This is the same type-then-money-or-rato selection as above, but it
                        // reads the i_hk_* field pair for each guestType.
                        switch (guestType)
                        {
                            case 0:
                                Type = pushModel.i_hk_fzdktc_type.Value;
                                if (pushModel.i_hk_fzdktc_type == 0)
                                    cmnParameter = pushModel.f_hk_fzdktc_money.Value;
                                else
                                    cmnParameter = pushModel.f_hk_fzdktc_rato.Value;
                                break;
                            case 1:
                                Type = pushModel.i_hk_zdktc_type.Value;
                                if (pushModel.i_hk_zdktc_type == 0)
                                    cmnParameter = pushModel.f_hk_zdktc_money.Value;
                                else
                                    cmnParameter = pushModel.f_hk_zdktc_rato.Value;
                                break;
                            case 2:
                                Type = pushModel.i_hk_jbtc_type.Value;
                                if (pushModel.i_hk_jbtc_type == 0)
                                    cmnParameter = pushModel.f_hk_jbtc_money.Value;
                                else
                                    cmnParameter = pushModel.f_hk_jbtc_rato.Value;
                                break;
                            case 3:
                                Type = pushModel.i_hk_call_type.Value;
                                if (pushModel.i_hk_call_type == 0)
                                    cmnParameter = pushModel.f_hk_call_money.Value;
                                else
                                    cmnParameter = pushModel.f_hk_call_rato.Value;
                                break;
                            case 4:
                                Type = pushModel.i_hk_select_type.Value;
                                if (pushModel.i_hk_select_type == 0)
                                    cmnParameter = pushModel.f_hk_select_money.Value;
                                else
                                    cmnParameter = pushModel.f_hk_select_rato.Value;
                                break;
                            case 5:
                                Type = pushModel.i_hk_addbell_type.Value;
                                if (pushModel.i_hk_addbell_type == 0)
                                    cmnParameter = pushModel.f_hk_addbell_money.Value;
                                else
                                    cmnParameter = pushModel.f_hk_addbell_rato.Value;
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取服务项目提成(已过时)
        /// </summary>
        /// <param name="empData">员工员工信息</param>
        /// <param name="serverModel">项目</param>
        /// <returns>提成参数</returns>
        public emp_goods_push_money getServeCommission(emp_staff_info empData, base_server_item_info serverModel)
        {
            // Null is the "no rule" result that both calServeItemCommission and
            // calculateServeRatioMoney test for.
            emp_goods_push_money pushModel = null;
            // Mode 0 looks up the rule by the staff's own pk. The mode value itself is passed
            // through to GetItemPushMoneyModels, and the product type argument is fixed at 0 for
            // service items.
            if (m_i_enabled_staff_or_Duty_commission == 0)
            {
                pushModel = EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, 0, empData.pk, serverModel.pk);
            }
            else
            {
                // Mode 2 never queries a rule. This is why calServeItemCommission always uses the
                // item's fields in that mode, and why calculateServeRatioMoney uses its
                // purchase-price branch.
                if (m_i_enabled_staff_or_Duty_commission == 2)
                {
                    return pushModel;
                }
                // Any other mode keys the rule by duty. i_duty_pk.Value throws if the staff has no
                // duty pk, and a duty that is not found gives null.
                base_duty_info dutyInfo = DutyManager.Instance.GetDutyInfoModel(empData.i_duty_pk.Value);
                if (dutyInfo == null)
                {
                    return pushModel;
                }
                pushModel = EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, 0, dutyInfo.pk, serverModel.pk);
            }
            return pushModel;
        }
        #endregion

        #region 计算商品提成(已过时)
        /// <summary>
        /// 计算商品项目的员工提成(已过时)
        /// </summary>
        /// <param name="empData">当前员工信息</param>
        /// <param name="goodsModel">当前商品</param>
        /// <param name="productType">产品类型固定是商品(1)</param>
        public void calGoodsItemCommission(emp_staff_info empData, base_goods_info goodsModel, int productType, ref int Type, ref decimal cmnParameter)
        {
            // The outputs are reset first so that the missing-duty return below leaves Type 0 and
            // parameter 0.
            Type = 0;
            cmnParameter = 0m;
            emp_goods_push_money pushModel = null;
            // Mode 0 keys the rule by staff. Unlike getServeCommission, this method has no
            // shortcut for mode 2: every nonzero mode, 2 included, goes to the duty lookup.
            if (m_i_enabled_staff_or_Duty_commission == 0)
            {
                pushModel = EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, productType, empData.pk, goodsModel.pk);
            }
            else
            {
                base_duty_info dutyInfo = DutyManager.Instance.GetDutyInfoModel(empData.i_duty_pk.Value);
                if (dutyInfo == null)
                {
                    // A missing duty returns zeros here, without using the goods' own brokerage
                    // fields.
                    return;
                }
                // The duty record only confirms that the duty exists; the key passed on is the
                // staff's i_duty_pk value itself. productType is passed through, and
                // calMemberIntegral supplies 1.
                pushModel = EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, productType, empData.i_duty_pk.Value, goodsModel.pk);
            }
            //0按固定金额，1按比
            if (pushModel == null || pushModel.i_enabled == 0)
            {
                // Used when no rule exists or the rule's i_enabled is exactly 0. Any other
                // i_enabled value, null included, goes to the rule branch.
                Type = goodsModel.i_brokerage_style.Value;
                cmnParameter = goodsModel.f_brokerage_params.Value;
            }
            else
            {
                // Goods always use the i_fzdktc pair, whatever the guest type: fixed money when
                // the type is 0, otherwise rato.
                Type = pushModel.i_fzdktc_type.Value;
                if (pushModel.i_fzdktc_type == 0)
                    cmnParameter = pushModel.f_fzdktc_money.Value;
                else
                    cmnParameter = pushModel.f_fzdktc_rato.Value;
            }
        }
        #endregion

        #region  加载会员参数
        /// <summary>
        /// 加载会员参数
        /// </summary>
        public void LoadedParameter()
        {
            //根据值主键从数据字典中获取数据
            ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.UpdateStaffManagerParameterSettingFromDatabase();
            // The dictionary is refreshed just above, then read by key. A null result means the
            // key is missing, and the field then keeps its earlier value. int.Parse throws
            // FormatException on a non-numeric value; fields assigned before the failing one have
            // already been updated.
            string i_staff_commission_differentiate_divide_card = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_commission_differentiate_divide_card);
            //分儿提成区分开卡的会员
            if (i_staff_commission_differentiate_divide_card != null)//如果找到匹配的数据
            {
                m_i_staff_commission_differentiate_divide_card = int.Parse(i_staff_commission_differentiate_divide_card);//转化成int型数据
            }
            string i_staff_commission_cost_differentiate_divide_card = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_commission_cost_differentiate_divide_card);
            //提成计算时会员区分不开卡的会员
            if (i_staff_commission_cost_differentiate_divide_card != null)//如果找到匹配的数据
            {
                m_i_staff_commission_cost_differentiate_divide_card = int.Parse(i_staff_commission_cost_differentiate_divide_card);//转化成int型数据
            }

            string i_enabled_staff_or_Duty_commission = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_staff_or_Duty_commission);
            //按员工或按职位提成
            if (i_enabled_staff_or_Duty_commission != null)//如果找到匹配的数据
            {
                // This sets the mode that decides staff, duty or item-level lookup, and it is also
                // copied into i_commission_kind on commission records.
                m_i_enabled_staff_or_Duty_commission = int.Parse(i_enabled_staff_or_Duty_commission);//转化成int型数据
            }
            // For these three soft versions, cost deduction is switched off and the
            // cost-differentiation value just read is overwritten with 0. The rest of the code
            // therefore never sees the stored setting for those versions.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.standard_000053
               || PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.lite_000052
               || PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.standard_000055
                )
            {
                m_i_is_cost_trial_comm = false;
                m_i_staff_commission_cost_differentiate_divide_card = 0;
            }
        }
        #endregion

        #region 结账生成提成记录

        /// <summary>
        /// 结账生成提成记录
        /// </summary>
        /// <param name="isMember">是否是会员</param>
        /// <param name="payments">支付信息</param>
        /// <param name="billOrderEmpTimeRulesList">员工计时记录</param>
        /// <param name="commissionModelList">生成的提成记录</param>
        public void chockoutSaveBillStaffItemCommission(bool isMember, List<bill_payment> payments, List<bill_order_emp_time_rules> billOrderEmpTimeRulesList, out List<emp_commission_record> commissionModelList)
        {
            // Divisor that turns a whole-number percentage into a fraction for the timing-rule
            // commission below. For example, 15 becomes 15/100.
            int pOffset = 100;
            //销售数据
            List<SellProductInfoModel> SellProductList = CommodityManger.CurrentCommodityList;
            //订单数据
            List<bill_order_data> BillOrderDataList = CheckoutManager.CheckoutManager.m_billOrderDataList;
            //员工
            List<emp_staff_info> empInfolist = EmployeeManager.Instance.GetEmployeeInfoModelList();
            // The bill number and the member are read once from static state. The caller must have
            // loaded the current bill and member before calling, because every record built below
            // copies these values.
            string CurrentBillNo = OrderBillManager.CurrentBillsNo;
            mem_data memberData = MemberManager.MemberManager.MemberData;
            // This list is filled through the out parameter of the call below. Restrictions are
            // checked per line only when both it and the returned way list are non-empty.
            List<sale_coupons_astrict> sale_coupons_astrictlist = null;
            List<GarviTro.base_cashier_way> listway = getLimitCouponsModelList(payments, out sale_coupons_astrictlist);
            // All records are collected in memory, added to the context in one AddRange, and also
            // handed back through the out parameter for the web service call.
            commissionModelList = new List<emp_commission_record>();
            // The context and the transaction are disposed at the end of these blocks, whether the
            // work succeeds or fails.
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                using (System.Data.Entity.DbContextTransaction dbContextTransaction = dbContext.Database.BeginTransaction())
                {
                    // Lets the catch tell a failure before Commit, which must be rolled back, from
                    // a failure after it, which must not be.
                    bool committed = false;
                    try
                    {
                        emp_commission_record empCommissionRecord = null;
                        emp_staff_info info = null;
                        // Null lines and lines with Status 1 produce no records and no log
                        // entries.
                        foreach (var productItem in SellProductList)
                        {
                            if (productItem == null || productItem.Status == 1)
                                continue;
                            // Both flags start true, and only a matching coupon restriction can
                            // clear them. mst carries that restriction's message into the skip
                            // logs.
                            bool isEmpServeCommission = true;
                            bool isSalerCommission = true;
                            string mst = "";
                            if (listway != null && listway.Count > 0
                                && sale_coupons_astrictlist != null && sale_coupons_astrictlist.Count > 0)//如果使用的支付方式是券
                            {
                                calPaymentWayLimitCoupon(listway, sale_coupons_astrictlist, productItem, out isEmpServeCommission, out isSalerCommission, out mst);
                            }
                            #region  员工提成处理
                            if (isEmpServeCommission)
                            {
                                // A line without service commission money writes a log entry and
                                // creates no staff records. If building or inserting the detailed
                                // message throws, for example because CurrentUser is null, the
                                // catch writes a shorter message without user fields. That
                                // fallback insert is not guarded, so an exception from it aborts
                                // the checkout and leads to the rollback.
                                if (!productItem.HasServiceCommMoney)
                                {
                                    try
                                    {
                                        string log = string.Format("操作人" + productItem.Name + "服务无提成，操作员工:{0}, 操作员工编号:{1}, 操作单据编号:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, CurrentBillNo);
                                        LogManager.SystemLogger.InsertLoggerToSystem(Constants.V_jgid, log, 0);
                                    }
                                    catch
                                    {
                                        string log = "单据编号:" + CurrentBillNo + "\r\n 操作人" + productItem.Name + "服务无提成\r\n" + "";
                                        LogManager.SystemLogger.InsertLoggerToSystem(Constants.V_jgid, log, 0);
                                    }
                                }
                                else
                                {
                                    if (productItem.CommissionStaffList != null && productItem.CommissionStaffList.Count > 0)
                                    {
                                        foreach (var item in productItem.CommissionStaffList)
                                        {
                                            // Staff slots with no staff chosen are skipped, so the
                                            // number of records can be smaller than the size of
                                            // CommissionStaffList.
                                            if (item.SelectStaffInfo == null)
                                            {
                                                continue;
                                            }
                                            // CommissionState is stored shifted by one as the
                                            // staff's serve state. The service record is then
                                            // registered through EmpMcbManager for each staff,
                                            // before the commission record is built.
                                            item.SelectStaffInfo.i_serve_state = item.CommissionState + 1;
                                            if (productItem.PrestoreItem != null)
                                            {
                                                item.SelectStaffInfo.i_service_time = productItem.PrestoreItem.i_service_duration;
                                            }
                                            ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.AddEmpServeItem(item.SelectStaffInfo, productItem.PrestoreItem, (int)GarviTro.Models.EmpServeRecord.OperationType.BillServe);
                                            empCommissionRecord = new emp_commission_record();
                                            empCommissionRecord.v_dd_no = CurrentBillNo;
                                            empCommissionRecord.i_delete = 0;
                                            empCommissionRecord.i_operation_type = (int)GarviTro.Models.EmpCommissionRecord.OperationType.BillCommissionAdd;
                                            empCommissionRecord.i_goods_pk = productItem.Pk;
                                            empCommissionRecord.v_goods_name = productItem.Name;

                                            empCommissionRecord.i_good_type = productItem.SelectAllProductInfo.Type;
                                            empCommissionRecord.i_operator_pk = PublicVariables.CurrentUser.pk;
                                            empCommissionRecord.v_operator_name = PublicVariables.CurrentUser.v_name;
                                            empCommissionRecord.t_create_time = DateTime.Now;
                                            empCommissionRecord.v_staff_name = item.SelectStaffInfo.v_name;
                                            empCommissionRecord.v_staff_no = item.SelectStaffInfo.v_no;
                                            empCommissionRecord.i_staff_pk = item.SelectStaffInfo.pk;

                                            // Records which mode (staff, duty or item) was in the
                                            // shared field when the checkout ran. LoadedParameter
                                            // is not called on this path.
                                            empCommissionRecord.i_commission_kind = m_i_enabled_staff_or_Duty_commission;
                                            // The cast drops the fraction, so a Ratio of 12.5 is
                                            // stored as 12. f_commission_rate_money keeps the full
                                            // value: a Price of 200 gives 200 × 0.125 = 25.
                                            empCommissionRecord.i_commission_rate = (int)item.Ratio;

                                            empCommissionRecord.f_commission_money = item.FixedMoney;
                                            // This informational rate amount uses the unit Price.
                                            // The f_money actually paid below uses
                                            // AfterDiscountPrice.
                                            empCommissionRecord.f_commission_rate_money = productItem.Price * (item.Ratio / 100);
                                            empCommissionRecord.v_guid = productItem.Guid;
                                            empCommissionRecord.f_goods_amount = productItem.Quantity;

                                            empCommissionRecord.f_goods_money = productItem.Price;
                                            empCommissionRecord.f_goods_total_money = productItem.AfterDiscountPrice;
                                            empCommissionRecord.v_duty_name = item.Position;
                                            empCommissionRecord.i_duty_pk = item.SelectStaffInfo.i_duty_pk;
                                            empCommissionRecord.i_item_type = productItem.ItemType;
                                            empCommissionRecord.i_commission_type = item.CommissionState;
                                            empCommissionRecord.i_deduct_cost = 0;

                                            empCommissionRecord.i_jb_pk = PublicVariables.CurrentShiftModel.pk;
                                            empCommissionRecord.v_jb_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                                            empCommissionRecord.i_add_clock_flag = productItem.AddClock;
                                            if (productItem.PrestoreItem != null)
                                            {
                                                empCommissionRecord.v_hand_no = productItem.PrestoreItem.v_hand_no;
                                            }

                                            // Member details are filled only when the caller says
                                            // this is a member bill and a member is loaded.
                                            // Otherwise the name is set to the non-member label.
                                            // The same pattern is repeated for every record type
                                            // in this method.
                                            if (isMember && memberData != null)
                                            {
                                                empCommissionRecord.v_mem_name = memberData.v_card_no + "(" + memberData.v_name + ")";
                                                empCommissionRecord.v_mem_no = memberData.v_no;
                                                empCommissionRecord.v_mem_type_name = memberData.v_hy_lx_name;
                                                empCommissionRecord.v_mem_type_no = memberData.v_hy_lx_no;
                                                empCommissionRecord.i_mem_pk = memberData.pk;
                                            }
                                            else
                                            {
                                                empCommissionRecord.v_mem_name = "非会员";
                                            }

                                            // CommissionType 0 is a fixed amount per unit:
                                            // FixedMoney 15 × Quantity 2 = 30. Note the opposite
                                            // coding of i_commission_way here: a fixed amount is
                                            // written as 1 and a ratio as 0.
                                            if (item.CommissionType == 0)
                                            {
                                                empCommissionRecord.f_money = item.FixedMoney * productItem.Quantity;
                                                empCommissionRecord.i_commission_way = 1;
                                            }
                                            else
                                            {
                                                //商品不计算成本扣除
                                                if (empCommissionRecord.i_good_type == 0)
                                                {
                                                    // Ratio service lines go through the VallaNia
                                                    // overload, using AfterDiscountPrice as the base.
                                                    // That call may subtract a cost and then set
                                                    // i_deduct_cost and f_discount_amount.
                                                    calculateServeRatioMoney(empCommissionRecord, productItem.Pk, productItem.AfterDiscountPrice, item, productItem.Quantity);
                                                }
                                                else
                                                {
                                                    // Non-service lines use a plain ratio of the
                                                    // discounted price, with no cost deduction. For
                                                    // example, 300 × 10 / 100 = 30.
                                                    empCommissionRecord.f_money = productItem.AfterDiscountPrice * item.Ratio / 100;
                                                }
                                                empCommissionRecord.i_commission_way = 0;

                                            }
                                            commissionModelList.Add(empCommissionRecord);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // When a coupon restriction cleared the service flag, a single log
                                // line is written per product instead of staff records, and it
                                // includes the restriction message.
                                string logStr = string.Format("单据号:" + mst + "\r\n 操作人" + productItem.Name + "服务无提成，操作员工:{0}, 操作员工编号:{1}, 操作单据编号:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, CurrentBillNo);
                                LogManager.SystemLogger.InsertLoggerToSystem(Constants.V_jgid, logStr, 0);
                            }
                            #endregion

                            #region 营销人员
                            if (isSalerCommission)
                            {
                                // A salesperson record is made only when the line has a positive
                                // SalesmanPk. Otherwise nothing is written, not even a log.
                                if (productItem.SalesmanPk > 0)
                                {
                                    if (!productItem.HasSalespersonMoney)
                                    {
                                        string log = string.Format("操作人" + productItem.Name + "营销无提成，操作员工:{0}, 操作员工编号:{1}, 操作单据编号:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, CurrentBillNo);
                                        LogManager.SystemLogger.InsertLoggerToSystem(Constants.V_jgid, log, 0);
                                    }
                                    else
                                    {
                                        // The salesperson commission is always fixed: f_money =
                                        // SalesmanMoney × Quantity, with commission way 1. The
                                        // goods name gets a suffix so these rows can be told apart
                                        // from service rows for the same product.
                                        empCommissionRecord = new emp_commission_record();
                                        empCommissionRecord.v_dd_no = CurrentBillNo;
                                        empCommissionRecord.i_delete = 0;
                                        empCommissionRecord.i_operation_type = (int)GarviTro.Models.EmpCommissionRecord.OperationType.BillSalerIntroAdd;
                                        empCommissionRecord.i_goods_pk = productItem.Pk;
                                        empCommissionRecord.v_goods_name = productItem.Name + "-营销人员";
                                        empCommissionRecord.i_item_type = productItem.ItemType;
                                        empCommissionRecord.i_good_type = productItem.SelectAllProductInfo.Type;
                                        empCommissionRecord.f_goods_money = productItem.Price;
                                        empCommissionRecord.f_goods_total_money = productItem.AfterDiscountPrice;
                                        empCommissionRecord.f_commission_money = productItem.SalesmanMoney;
                                        empCommissionRecord.f_goods_amount = productItem.Quantity;
                                        empCommissionRecord.i_operator_pk = PublicVariables.CurrentUser.pk;
                                        empCommissionRecord.v_operator_name = PublicVariables.CurrentUser.v_name;
                                        empCommissionRecord.t_create_time = DateTime.Now;
                                        empCommissionRecord.i_jb_pk = PublicVariables.CurrentShiftModel.pk;
                                        empCommissionRecord.v_jb_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;

                                        if (isMember && memberData != null)
                                        {
                                            empCommissionRecord.v_mem_name = memberData.v_card_no + "(" + memberData.v_name + ")";
                                            empCommissionRecord.v_mem_no = memberData.v_no;
                                            empCommissionRecord.v_mem_type_name = memberData.v_hy_lx_name;
                                            empCommissionRecord.v_mem_type_no = memberData.v_hy_lx_no;
                                            empCommissionRecord.i_mem_pk = memberData.pk;
                                        }
                                        else
                                        {
                                            empCommissionRecord.v_mem_name = "非会员";
                                        }
                                        empCommissionRecord.v_guid = productItem.Guid;

                                        empCommissionRecord.f_money = productItem.SalesmanMoney * productItem.Quantity;
                                        empCommissionRecord.i_commission_way = 1;
                                        empCommissionRecord.i_staff_pk = productItem.SalesmanPk;
                                        empCommissionRecord.v_staff_name = productItem.SalesmanName;
                                        empCommissionRecord.v_staff_no = productItem.SalesmanNo;

                                        // A missing salesperson number is filled from the employee
                                        // list loaded at the start. If the pk is not in that list,
                                        // the number stays empty.
                                        if (string.IsNullOrEmpty(productItem.SalesmanNo))
                                        {
                                            info = empInfolist.FirstOrDefault(e => e.pk == productItem.SalesmanPk);
                                            if (info != null)
                                            {
                                                empCommissionRecord.v_staff_no = info.v_no;
                                            }
                                        }

                                        commissionModelList.Add(empCommissionRecord);
                                    }
                                }
                            }
                            else
                            {
                                // Written when a coupon restriction cleared the salesperson flag,
                                // whether or not the line has a salesperson.
                                string logStr = string.Format("单据号:" + mst + "\r\n 操作人" + productItem.Name + "营销无法享受提成\r\n 操作员工:{0}, 操作员工编号:{1}, 操作单据编号:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, CurrentBillNo);
                                LogManager.SystemLogger.InsertLoggerToSystem(Constants.V_jgid, logStr, 0);
                            }
                            #endregion
                        }

                        // The branch depends on whether CheckoutManager.m_DataHandInfo is set.
                        // That value is read for each order row but does not change inside the
                        // loop, so every row takes the same branch.
                        foreach (var item in BillOrderDataList)
                        {
                            if (CheckoutManager.CheckoutManager.m_DataHandInfo != null)
                            {
                                // An operator profit/loss row is written only for a positive
                                // f_oper_money. The amount is used directly as both the commission
                                // money and the paid money.
                                if (item.f_oper_money != null && item.f_oper_money > 0)
                                {
                                    empCommissionRecord = new emp_commission_record();
                                    empCommissionRecord.v_dd_no = CurrentBillNo;
                                    empCommissionRecord.i_operation_type = (int)GarviTro.Models.EmpCommissionRecord.OperationType.BillOpterProfitLoss;
                                    empCommissionRecord.f_commission_money = item.f_oper_money;
                                    empCommissionRecord.v_goods_name = "经手人盈亏";
                                    empCommissionRecord.f_money = item.f_oper_money;
                                    empCommissionRecord.i_commission_way = 1;
                                    empCommissionRecord.i_jb_pk = PublicVariables.CurrentShiftModel.pk;
                                    empCommissionRecord.v_jb_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                                    if (isMember && memberData != null)
                                    {
                                        empCommissionRecord.v_mem_name = memberData.v_card_no + "(" + memberData.v_name + ")";
                                        empCommissionRecord.v_mem_no = memberData.v_no;
                                        empCommissionRecord.v_mem_type_name = memberData.v_hy_lx_name;
                                        empCommissionRecord.v_mem_type_no = memberData.v_hy_lx_no;
                                        empCommissionRecord.i_mem_pk = memberData.pk;
                                    }
                                    else
                                    {
                                        empCommissionRecord.v_mem_name = "非会员";
                                    }
                                    empCommissionRecord.v_staff_name = item.v_operator_name;
                                    empCommissionRecord.i_staff_pk = item.i_operator_pk;
                                    // The staff number comes from the employee list. An unknown
                                    // operator pk leaves v_staff_no unset while the name and pk
                                    // are still copied.
                                    info = empInfolist.FirstOrDefault(e => e.pk == item.i_operator_pk);
                                    if (info != null)
                                    {
                                        empCommissionRecord.v_staff_no = info.v_no;
                                    }
                                    empCommissionRecord.t_create_time = DateTime.Now;
                                    commissionModelList.Add(empCommissionRecord);
                                }
                            }
                            else
                            {
                                //盈亏
                                if (item.i_yx_pk != null && item.i_yx_pk > 0 && (item.f_oper_money > 0 || (StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.standard_000055 && App.m_formArgs == "cashier")))
                                {
                                    // A salesperson profit/loss row needs a positive i_yx_pk and
                                    // either a positive f_oper_money or the standard_000055
                                    // version running with form argument "cashier". In that second
                                    // case, rows with zero or negative money are written too.
                                    empCommissionRecord = new emp_commission_record();
                                    empCommissionRecord.v_dd_no = CurrentBillNo;
                                    empCommissionRecord.i_operation_type = (int)GarviTro.Models.EmpCommissionRecord.OperationType.BillSalesProfitLoss;
                                    empCommissionRecord.f_commission_money = item.f_oper_money;

                                    empCommissionRecord.i_jb_pk = PublicVariables.CurrentShiftModel.pk;
                                    empCommissionRecord.v_jb_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                                    empCommissionRecord.f_money = item.f_oper_money;
                                    empCommissionRecord.i_commission_way = 1;
                                    if (isMember && memberData != null)
                                    {
                                        empCommissionRecord.v_mem_name = memberData.v_card_no + "(" + memberData.v_name + ")";
                                        empCommissionRecord.v_mem_no = memberData.v_no;
                                        empCommissionRecord.v_mem_type_name = memberData.v_hy_lx_name;
                                        empCommissionRecord.v_mem_type_no = memberData.v_hy_lx_no;
                                        empCommissionRecord.i_mem_pk = memberData.pk;
                                    }
                                    else
                                    {
                                        empCommissionRecord.v_mem_name = "非会员";
                                    }
                                    empCommissionRecord.v_goods_name = "销售人员盈亏";
                                    empCommissionRecord.v_staff_name = item.v_yx_name;
                                    empCommissionRecord.i_staff_pk = item.i_yx_pk;

                                    info = empInfolist.FirstOrDefault(e => e.pk == item.i_yx_pk);
                                    if (info != null)
                                    {
                                        empCommissionRecord.v_staff_no = info.v_no;
                                    }
                                    empCommissionRecord.t_create_time = DateTime.Now;
                                    commissionModelList.Add(empCommissionRecord);
                                }
                            }
                        }
                        // Each timing rule whose employee is in the employee list gives one row.
                        // Rules for unknown employees are skipped silently.
                        foreach (var item in billOrderEmpTimeRulesList)
                        {
                            emp_staff_info staffInfo = empInfolist.FirstOrDefault(e => e.pk == item.i_emp_pk);
                            if (staffInfo == null)
                            {
                                continue;
                            }
                            empCommissionRecord = new emp_commission_record();
                            // These rows take their bill number from the timing rule itself rather
                            // than from CurrentBillNo.
                            empCommissionRecord.v_dd_no = item.v_dd_no;
                            empCommissionRecord.i_operation_type = (int)GarviTro.Models.EmpCommissionRecord.OperationType.BillServiceTimeAdd;
                            empCommissionRecord.f_goods_total_money = item.f_checkout_money;
                            // Fixed mode pays f_tc_money no matter what the checkout amount is.
                            // Ratio mode pays checkout money × rate / 100. For example, 120 × 15 /
                            // 100 = 18.
                            if (staffInfo.i_tc_type == 0)//按固定金额
                            {
                                empCommissionRecord.i_commission_way = 1;
                                empCommissionRecord.i_commission_rate = 0;
                                empCommissionRecord.f_commission_money = staffInfo.f_tc_money;
                                empCommissionRecord.f_money = empCommissionRecord.f_commission_money;
                            }
                            else
                            {
                                empCommissionRecord.i_commission_way = 0;
                                empCommissionRecord.i_commission_rate = staffInfo.i_tc_bl;
                                empCommissionRecord.f_commission_rate_money = item.f_checkout_money * staffInfo.i_tc_bl / pOffset;
                                empCommissionRecord.f_money = empCommissionRecord.f_commission_rate_money;
                            }
                            empCommissionRecord.v_goods_name = "进场计时";
                            empCommissionRecord.v_guid = item.v_guid;
                            empCommissionRecord.i_jb_pk = PublicVariables.CurrentShiftModel.pk;
                            empCommissionRecord.v_jb_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                            if (isMember && memberData != null)
                            {
                                empCommissionRecord.v_mem_name = memberData.v_card_no + "(" + memberData.v_name + ")";
                                empCommissionRecord.v_mem_no = memberData.v_no;
                                empCommissionRecord.v_mem_type_name = memberData.v_hy_lx_name;
                                empCommissionRecord.v_mem_type_no = memberData.v_hy_lx_no;
                                empCommissionRecord.i_mem_pk = memberData.pk;
                            }
                            else
                            {
                                empCommissionRecord.v_mem_name = "非会员";
                            }
                            empCommissionRecord.v_staff_name = staffInfo.v_name;
                            empCommissionRecord.i_staff_pk = staffInfo.pk;
                            empCommissionRecord.v_staff_no = staffInfo.v_no;
                            empCommissionRecord.t_create_time = DateTime.Now;
                            commissionModelList.Add(empCommissionRecord);
                        }
                        //提成记录
                        if (commissionModelList != null && commissionModelList.Count > 0)
                        {
                            // SaveChanges and Commit below run even when no records were
                            // collected, so an empty checkout still commits an empty transaction.
                            dbContext.emp_commission_record.AddRange(commissionModelList);
                        }

                        //数据保存到数据库中
                        int result = dbContext.SaveChanges();
                        dbContextTransaction.Commit();
                        committed = true;
                        // The web service is called only after the commit succeeds. If that call
                        // throws, the catch below passes the error on without a rollback, since
                        // the transaction has already been committed.
                        ElmeVia.Modules.WebManager.WebServiceManager.Instance.batchAddEmpCommissionRecord(commissionModelList);
                    }
                    catch
                    {
                        // Any failure while building records, in SaveChanges or in Commit is
                        // rolled back. The bare throw then rethrows the original exception with
                        // its stack trace intact.
                        if (!committed)
                        {
                            dbContextTransaction.Rollback();
                        }
                        throw;
                    }
                }
            }
        }


        /// <summary>
        /// Scans the coupon payment ways in order. i_djq_type 1 matches a category 0 restriction by
        /// the line's item type number, and type 2 matches a category 1 restriction by its item
        /// number. The first match sets the flags and stops the scan. The restriction list combines
        /// the restrictions of every coupon way, so a match is not limited to the way being
        /// scanned.
        /// </summary>
        private void calPaymentWayLimitCoupon(List<GarviTro.base_cashier_way> payWayList, List<sale_coupons_astrict> sale_coupons_astrictlist, SellProductInfoModel sellProduct, out bool isEmpServeCommission, out bool isSalerCommission, out string mst)
        {
            isEmpServeCommission = true;
            isSalerCommission = true;
            mst = "";
            foreach (var item in payWayList)
            {
                try
                {
                    // An exception in one iteration, such as a NullReferenceException when the
                    // line has no PrestoreItem, is swallowed by the empty catch. The scan then
                    // moves on to the next way with the flags unchanged.
                    if (item.i_djq_type == 1)//计次
                    {
                        sale_coupons_astrict model = sale_coupons_astrictlist.FirstOrDefault(e => e.i_category == 0 && e.v_type_no == sellProduct.PrestoreItem.v_item_type_no);
                        if (model != null)
                        {
                            if (model.i_enable_server_comm == 0)
                            {
                                mst = "券类型" + item.v_payment_way + "限制无服务项目提成";
                                isEmpServeCommission = false;
                            }
                            if (model.i_enable_mark_comm == 0)
                            {
                                mst = "券类型" + item.v_payment_way + "限制无服务项目提成";
                                isSalerCommission = false;
                            }
                            break;
                        }
                    }
                    else if (item.i_djq_type == 2)
                    {
                        sale_coupons_astrict model = sale_coupons_astrictlist.FirstOrDefault(f => f.i_category == 1 && f.v_goods_no == sellProduct.PrestoreItem.v_item_no);
                        if (model != null)
                        {
                            if (model.i_enable_server_comm == 0)
                            {
                                mst = "券类型" + item.v_payment_way + "限制无服务项目提成";
                                isEmpServeCommission = false;
                            }
                            if (model.i_enable_mark_comm == 0)
                            {
                                mst = "券类型" + item.v_payment_way + "限制无服务项目提成";
                                isSalerCommission = false;
                            }
                            break;
                        }
                    }
                }
                catch
                {

                }
            }

        }
        /// <summary>
        /// 获取限制卡券信息
        /// </summary>
        /// <returns></returns>
        private List<GarviTro.base_cashier_way> getLimitCouponsModelList(List<bill_payment> payments, out List<sale_coupons_astrict> couponsAstrictList)
        {
            // Both results are always non-null lists, and callers can test Count without a null
            // check.
            couponsAstrictList = new List<sale_coupons_astrict>();
            List<GarviTro.base_cashier_way> payWayList = new List<GarviTro.base_cashier_way>();
            // Only payment ways returned by GetLimitCouponsModelList count as restricting coupons.
            // Payments made with any other way are ignored.
            List<GarviTro.base_cashier_way> modelList = CashierWayManager.Instance.GetLimitCouponsModelList();
            if (modelList != null && modelList.Count > 0)
            {

                // A way is added once for each payment that uses it, and its restrictions are
                // appended again each time. Duplicates do not change the result, because the scan
                // above takes the first match.
                foreach (var item in payments)
                {
                    GarviTro.base_cashier_way model = modelList.FirstOrDefault(e => e.pk == item.i_cashierway_pk);
                    if (model != null)
                    {
                        payWayList.Add(model);
                        List<sale_coupons_astrict> astrictlist = MarketingProgramManager.Instance.GetCouponsAstrictModelList(model.pk);
                        if (astrictlist != null && astrictlist.Count > 0)
                        {
                            couponsAstrictList.AddRange(astrictlist);
                        }
                    }
                }
            }
            return payWayList;

        }
        #endregion

        #region 创建提成保存顶顶部记录

        /// <summary>
        /// 创建员工提成记录基础信息
        /// </summary>
        /// <param name="memberData">会员信息</param>
        /// <param name="staffComModel">选中提成员工</param>
        /// <param name="datagridModel">当前部分项目</param>
        /// <returns></returns>
        public static emp_commission_record getEmpCommissionRecord(mem_data memberData, StaffCommissionModel staffComModel, DatagridModel datagridModel)
        {
            // Static, so it reads the mode through Instance. The line total is Price × Amount; for
            // example, 50 × 3 = 150.
            int pOffset = 100;
            emp_commission_record commissionModel = new emp_commission_record();
            commissionModel.f_goods_money = datagridModel.Price;
            commissionModel.f_goods_total_money = datagridModel.Price * datagridModel.Amount;
            commissionModel.f_goods_amount = datagridModel.Amount;

            commissionModel.i_item_type = datagridModel.ItemType;
            commissionModel.i_good_type = datagridModel.DataSource.i_type;
            commissionModel.i_item_type = datagridModel.ItemType;

            commissionModel.v_goods_name = datagridModel.DataSource.v_good_name;
            commissionModel.f_discount_amount = 0;

            commissionModel.i_commission_kind = Instance.m_i_enabled_staff_or_Duty_commission;
            commissionModel.i_operation_type = (int)GarviTro.Models.EmpCommissionRecord.OperationType.BillCommissionAdd;
            commissionModel.t_create_time = DateTime.Now;
            commissionModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            commissionModel.v_operator_name = PublicVariables.CurrentUser.v_name;

            // As at checkout, the int cast drops any fraction of Ratio. The full ratio is still
            // used in the money calculations below.
            commissionModel.i_commission_rate = (int)staffComModel.Ratio;
            commissionModel.i_commission_type = staffComModel.CommissionState;
            // Here i_commission_way takes CommissionType directly, and the branch below treats 0
            // as a fixed amount.
            commissionModel.i_commission_way = staffComModel.CommissionType;
            commissionModel.v_staff_name = staffComModel.SelectStaffInfo.v_name;
            commissionModel.v_staff_no = staffComModel.SelectStaffInfo.v_no;
            commissionModel.i_staff_pk = staffComModel.SelectStaffInfo.pk;
            commissionModel.v_duty_name = staffComModel.Position;
            commissionModel.f_commission_money = staffComModel.FixedMoney;
            // An informational rate amount based on the unit price. For example, 50 × 10 / 100 =
            // 5.
            commissionModel.f_commission_rate_money = commissionModel.f_goods_money * staffComModel.Ratio / pOffset;
            // Only goods type 1 sets i_deduct_cost here. A service row gets the value from
            // calculateServeRatioMoney, and a fixed-amount service row leaves it unset.
            if (commissionModel.i_good_type == 1)
            {
                commissionModel.i_deduct_cost = 0;
            }
            // A fixed amount per unit. For example, FixedMoney 20 × amount 3 gives 60.
            if (commissionModel.i_commission_way == 0)
            {
                commissionModel.f_money = commissionModel.f_commission_money * commissionModel.f_goods_amount;
            }
            else if (commissionModel.i_good_type == 0)
            {
                // The line total is passed as the base, so cost deduction subtracts cost times
                // amount from the whole line's price.
                Instance.calculateServeRatioMoney(commissionModel, datagridModel.DataSource.i_good_pk.Value, commissionModel.f_goods_total_money.Value, staffComModel, commissionModel.f_goods_amount.Value);
            }
            else
            {
                // Other goods types get a plain ratio of the line total with no cost deduction.
                // For example, 150 × 10 / 100 = 15.
                commissionModel.f_money = commissionModel.f_goods_total_money * staffComModel.Ratio / pOffset;
            }
            // Member fields are set only when a member is passed in. Unlike the checkout rows, no
            // non-member label is written otherwise.
            if (memberData != null)
            {
                commissionModel.v_mem_name = memberData.v_card_no + "(" + memberData.v_name + ")";
                commissionModel.v_mem_no = memberData.v_no;
                commissionModel.v_mem_type_name = memberData.v_hy_lx_name;
                commissionModel.v_mem_type_no = memberData.v_hy_lx_no;
                commissionModel.i_mem_pk = memberData.pk;
            }
            return commissionModel;
        }

        /// <summary>
        /// 结账商品行上的提成员工（VallaNia 的模型）按比例计算服务提成
        /// </summary>
        public void calculateServeRatioMoney(emp_commission_record commissionModel, int i_good_pk, decimal Price, VallaNia.Models.Model.StaffCommissionModel comModel, decimal amount)
        {
            // Copies only Ratio and SelectStaffInfo into a local StaffCommissionModel. Those are
            // the only two fields the overload below reads.
            calculateServeRatioMoney(commissionModel, i_good_pk, Price, new StaffCommissionModel { Ratio = comModel.Ratio, SelectStaffInfo = comModel.SelectStaffInfo }, amount);
        }

        /// <summary>
        /// 计算项目成本金额
        /// </summary>
        /// <param name="commissionModel">提成对象</param>
        /// <param name="i_good_pk">项目主键</param>
        /// <param name="Price">服务单价</param>
        /// <param name="comModel">提成类型信息</param>
        public void calculateServeRatioMoney(emp_commission_record commissionModel, int i_good_pk, decimal Price, StaffCommissionModel comModel, decimal amount)
        {
            // Price is the base amount passed by the caller, such as a discounted price or a line
            // total. Ratio is a percentage, so 10 becomes a rate of 0.10.
            int pOffset = 100;
            decimal commissionRate = comModel.Ratio / 100;
            base_server_item_info serverModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(i_good_pk);
            // Used when the service item is not found, when the item does not require cost
            // deduction, or when cost deduction is switched off. f_money is then price times rate,
            // and no deduction fields are set.
            if (serverModel == null || serverModel.i_cost_premise == 0 || !this.m_i_is_cost_trial_comm)
            {
                commissionModel.f_money = Price * commissionRate;
                return;
            }
            // Deduction is marked as soon as the item requires it. If a rule exists but is not
            // enabled, or no rule exists outside mode 2, this method assigns neither f_money nor
            // f_discount_amount, and both keep whatever value the caller set.
            commissionModel.i_deduct_cost = 1;
            emp_goods_push_money pushModel = Instance.getServeCommission(comModel.SelectStaffInfo, serverModel);
            if (pushModel == null)
            {
                // Mode 2 always reaches this point, because getServeCommission returns null in
                // that mode. Purchase type 0 takes a fixed cost per unit: with Price 300, purchase
                // price 40 and amount 2, the cost is 80 and f_money is (300 − 80) × 0.1 = 22.
                if (m_i_enabled_staff_or_Duty_commission == 2)
                {
                    if (serverModel.i_purchase_type == 0)
                    {
                        decimal discountMoney = Price - serverModel.f_purchase_price.Value * amount;
                        commissionModel.f_money = discountMoney * commissionRate;
                        commissionModel.f_discount_amount = serverModel.f_purchase_price.Value * amount;
                    }
                    else
                    {
                        // Any other purchase type treats f_purchase_price as a percentage of the
                        // retail price. With retail 100, purchase 30 and amount 2, the cost is 30
                        // × 2 = 60, and Price 300 gives (300 − 60) × 0.1 = 24.
                        decimal discountMoney = Price - (serverModel.f_retail_price.Value * (serverModel.f_purchase_price.Value / pOffset)) * amount;
                        commissionModel.f_money = discountMoney * commissionRate;
                        commissionModel.f_discount_amount = serverModel.f_retail_price.Value * (serverModel.f_purchase_price.Value / pOffset) * amount;
                    }
                }
            }
            else if (pushModel.i_enabled == 1)
            {
                decimal discountMoney = 0;
                // With cost differentiation set to 1, the i_hk_cbqtc pair is used while a member
                // is loaded, and the plain i_cbqtc pair otherwise. In both pairs, type 0 is a
                // fixed cost per unit and any other type is a percentage of the retail price.
                if (m_i_staff_commission_cost_differentiate_divide_card == 1)
                {
                    if (MemberManager.MemberManager.MemberData == null)
                    {
                        if (pushModel.i_cbqtc_type == 0)
                        {
                            commissionModel.f_money = (Price - pushModel.f_cbqtc_money * amount) * commissionRate;
                            commissionModel.f_discount_amount = pushModel.f_cbqtc_money * amount;
                        }
                        else
                        {
                            // A percentage cost per unit. With retail 200, rato 25, amount 1,
                            // Price 180 and rate 0.1, the cost is 50 and f_money is (180 − 50) ×
                            // 0.1 = 13.
                            commissionModel.f_money = (Price - serverModel.f_retail_price * (pushModel.f_cbqtc_rato / pOffset) * amount) * commissionRate;
                            commissionModel.f_discount_amount = serverModel.f_retail_price * (pushModel.f_cbqtc_rato / pOffset) * amount;
                        }
                    }
                    else
                    {
                        if (pushModel.i_hk_cbqtc_type == 0)
                        {
                            discountMoney = Price - pushModel.f_hk_cbqtc_money.Value * amount;
                            commissionModel.f_money = discountMoney * commissionRate;
                            commissionModel.f_discount_amount = pushModel.f_hk_cbqtc_money.Value * amount;
                        }
                        else
                        {
                            commissionModel.f_money = (Price - serverModel.f_retail_price * (pushModel.f_hk_cbqtc_rato / pOffset) * amount) * commissionRate;
                            commissionModel.f_discount_amount = serverModel.f_retail_price * (pushModel.f_hk_cbqtc_rato / pOffset) * amount;
                        }
                    }
                }
                else
                {
                    // Without cost differentiation, every staff uses the plain i_cbqtc pair,
                    // whether or not a member is loaded.
                    if (pushModel.i_cbqtc_type == 0)
                    {
                        commissionModel.f_money = (Price - pushModel.f_cbqtc_money * amount) * commissionRate;
                        commissionModel.f_discount_amount = pushModel.f_cbqtc_money * amount;
                    }
                    else
                    {
                        commissionModel.f_money = (Price - serverModel.f_retail_price * (pushModel.f_cbqtc_rato / pOffset) * amount) * commissionRate;
                        commissionModel.f_discount_amount = serverModel.f_retail_price * (pushModel.f_cbqtc_rato / pOffset) * amount;
                    }
                }
            }
        }
        #endregion
        #region 数据修改并重新计算提成
        /// <summary>
        /// 重新计算提成
        /// </summary>
        /// <param name="SellProductList"></param>
        public void ModeifyDdStaffCommission(ObservableCollection<SellProductInfoModel> SellProductList)
        {
            // Package lines (I_item_list_type 2) are priced from their parent package, and all
            // other lines are recomputed from rules. The bool each helper returns is ignored here.
            if (SellProductList.Count == 0) return;
            foreach (SellProductInfoModel item in SellProductList)
            {
                if (item.I_item_list_type == 2)
                {
                    ModeifyDdStaffCommissionModelTCZX(SellProductList, item);
                }
                else
                {
                    ModeifyDdStaffCommissionModel(item);
                }
            }

        }

        /// <summary>
        /// 修改订单手项目的提成
        /// </summary>
        /// <param name="SellProductHandInfoList"></param>
        public void ModeifyHandDdStaffCommission(ObservableCollection<ElmeVia.Models.Model.ListHandModel> SellProductHandInfoList)
        {
            // The same per-line dispatch as above, run for each hand group. A package line's
            // parent is searched only inside its own group's list.
            if (SellProductHandInfoList == null || SellProductHandInfoList.Count == 0) return;
            foreach (ElmeVia.Models.Model.ListHandModel handModel in SellProductHandInfoList)
            {
                if (handModel.SellProductInfoModelList.Count > 0)
                {
                    foreach (SellProductInfoModel model in handModel.SellProductInfoModelList)
                    {
                        if (model.I_item_list_type == 2)
                        {
                            ModeifyDdStaffCommissionModelTCZX(handModel.SellProductInfoModelList, model);
                        }
                        else
                        {
                            ModeifyDdStaffCommissionModel(model);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 修改订单项目的提成
        /// </summary>
        /// <param name="item"></param>
        public bool ModeifyDdStaffCommissionModel(SellProductInfoModel item)
        {
            // Returns false when there is nothing to recompute, and for any line that is not a
            // service line (Type 0). Those lines keep their current staff values.
            if (item == null || item.CommissionStaffList == null || item.CommissionStaffList.Count == 0)
            {
                return false;
            }
            if (item.Type != 0)
            {
                return false;
            }
            foreach (VallaNia.Models.Model.StaffCommissionModel staff in item.CommissionStaffList)
            {
                // Staff flagged IsModification keep their manually edited values. Only the others
                // are recalculated.
                if (staff.SelectStaffInfo == null || staff.IsModification == true)
                {
                    continue;
                }
                int st = 0;
                decimal cmp = 0;
                if (item.Type == 0)//服务
                {
                    base_server_item_info serveInfo = item.SelectAllProductInfo.Productinfo as base_server_item_info;
                    // calMemberIntegral reloads the settings for every staff entry. If Productinfo
                    // is not a base_server_item_info, the `as` cast gives null and the staff ends
                    // up with a fixed amount of zero.
                    this.calMemberIntegral(staff.SelectStaffInfo, serveInfo, item.Type, staff.CommissionState, ref st, ref cmp);
                    staff.CommissionType = st;
                    staff.IsModification = false;
                    // Type 0 stores the parameter as a fixed amount and clears the ratio. Any
                    // other type stores it as a ratio and clears the money. The defaults are then
                    // set equal to the new values.
                    if (st == 0)
                    {
                        staff.Ratio = 0m;
                        staff.FixedMoney = cmp;
                    }
                    else
                    {
                        staff.Ratio = cmp;
                        staff.FixedMoney = 0m;
                    }
                    staff.DefaultRatio = staff.Ratio;
                    staff.DefaultFixedMoney = staff.FixedMoney;
                }
            }
            return true;
        }

        /// <summary>
        /// 修个订单项目的提成
        /// </summary>
        /// <param name="SellProductInfoModelList">订单记录</param>
        /// <param name="item">当前项目</param>
        /// <returns></returns>
        public static bool ModeifyDdStaffCommissionModelTCZX(ObservableCollection<SellProductInfoModel> SellProductInfoModelList, SellProductInfoModel item)
        {
            if (item == null || item.CommissionStaffList == null || item.CommissionStaffList.Count == 0)
            {
                return false;
            }
            foreach (VallaNia.Models.Model.StaffCommissionModel staff in item.CommissionStaffList)
            {
                if (staff.SelectStaffInfo == null || staff.IsModification == true)
                {
                    continue;
                }
                decimal cmp = 0;
                // The parent package line is the line in the same list whose Guid equals this
                // line's RelevanceGuid and whose I_item_list_type is 1. If there is no such line,
                // the staff entry is left unchanged. The search is repeated for each staff entry.
                SellProductInfoModel sell = SellProductInfoModelList.FirstOrDefault(e => e.Guid == item.RelevanceGuid && e.I_item_list_type == 1);
                if (sell == null)
                {
                    continue;
                }
                // The package detail is looked up by the parent's product number together with
                // this line's pk and type.
                sale_package_detail package = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDetailModel(sell.SelectAllProductInfo.No, item.Pk, item.Type);
                // A missing detail, or a CommissionState outside 0 to 5, leaves cmp at 0, so the
                // staff still gets a fixed amount of zero.
                if (package != null)
                {
                    switch (staff.CommissionState)
                    {
                        case 0:
                            cmp = package.f_fzdk_tc.Value;
                            break;
                        case 1:
                            cmp = package.f_zdk_tc.Value;
                            break;
                        case 2:
                            cmp = package.f_jb_tc.Value;
                            break;
                        case 3:
                            cmp = package.f_call_tc.Value;
                            break;
                        case 4:
                            cmp = package.f_select_tc.Value;
                            break;
                        case 5:
                            cmp = package.f_addBell_tc.Value;
                            break;
                    }
                }
                // Package lines are always fixed amounts. Unlike the service path, DefaultRatio
                // and DefaultFixedMoney are not updated here.
                staff.CommissionType = 0;
                staff.Ratio = 0m;
                staff.FixedMoney = cmp;
            }
            return true;
        }
        #endregion
    }
}
