/*
 * Works out a commission method code and a commission parameter value for one staff member and one
 * sold service item or goods item, and writes both into ref arguments. calMemberIntegral is the
 * entry point. It resets the outputs, stores the member data in a shared field, reloads the
 * commission flags from parameter storage, and dispatches on product type to
 * calServeItemCommission or calGoodsItemCommission. Those methods first look up a per-staff or
 * per-duty setting through EmployeeManager, chosen by the staff-or-duty flag. When no setting
 * applies, they fall back to values stored on the item itself. All callers go through one static
 * instance whose flags and member data are mutable fields, so calls on it share that state.
 */
using System;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL;
using QuaviNex.Common;
using System.Runtime.CompilerServices;

namespace VallaNia.Common
{
    /// <summary>
    /// 提成处理类
    /// </summary>
    public class CommissionManger
    {
        /// <summary>
        /// Created once in the static constructor; every caller of Instance receives this same
        /// object and therefore the same flag and member-data fields.
        /// </summary>
        private static CommissionManger _Instance;
        private static string CODE;

        public static CommissionManger Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Instance;
            }
        }

        /// <summary>
        /// Selects where commission settings are looked up: 0 uses the staff member's key, and any
        /// other value uses the duty. For service items, 2 skips the lookup entirely. The field is
        /// public, but LoadedParameter overwrites it whenever the stored setting is non-empty.
        /// </summary>
        public int m_i_enabled_staff_or_Duty_commission;
        /// <summary>
        /// With the default 0, calServeItemCommission ignores member rates; any nonzero value
        /// switches it to the member rates, provided member data was supplied.
        /// </summary>
        private int m_i_member_commission;
        /// <summary>
        /// 【客户是否参与提成】
        /// </summary>
        private int m_i_guest_commission;

        private bool m_b_isload = true;
        /// <summary>
        /// Replaced on every calMemberIntegral call, including calls that return early, and read by
        /// calServeItemCommission. Calling calServeItemCommission directly therefore uses whatever
        /// member data the last calMemberIntegral stored.
        /// </summary>
        private mem_data _memberData;//会员数据

        /// <summary>
        /// Runs once, before the class is first used; if the MAC or site lookup throws, the runtime
        /// reports a type initialization failure and the class cannot be used afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static CommissionManger()
        {
            _Instance = new CommissionManger();
            //根据本机MAC地址获取站点编号
            CODE = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
        }

        /// <summary>
        /// 加载提成参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadedParameter()
        {
            //获取会员参与提成参数值
            string memberVal = PublicInfoManager.GetEmpParamSettingValue(
                    static_empParamBean.MEMBER_COMMISSION, "");
            //启用会员参与提成
            bool isMemberEnabled = !string.IsNullOrEmpty(memberVal);
            // int.Parse throws on a non-numeric value. An empty setting does not reset the field,
            // so a value loaded earlier, or the default 0, stays in place.
            if (isMemberEnabled) m_i_member_commission = int.Parse(memberVal);

            //客户是否参与提成参数值
            string guestVal = PublicInfoManager.GetEmpParamSettingValue(
                    static_empParamBean.GUEST_COMMISSION, "");
            //客户是否参与提成
            bool isGuestCommission = !string.IsNullOrEmpty(guestVal);
            // Follows the same rule as the member flag: an empty setting keeps the previous value
            // and a non-numeric one throws.
            if (isGuestCommission) m_i_guest_commission = int.Parse(guestVal);

            //获取启用员工参与提成参数【员工、职务】启用
            string empOrDutyVal = PublicInfoManager.GetEmpParamSettingValue(
                    static_empParamBean.ENABLED_STAFF_OR_DUTY_COMMISSION, "");
            // If the setting is empty the mode keeps its earlier value, so with nothing ever
            // stored it stays 0 and lookups go by staff key.
            if (!string.IsNullOrEmpty(empOrDutyVal))
                m_i_enabled_staff_or_Duty_commission = int.Parse(empOrDutyVal);

        }

        /// <summary>
        /// 计算提成方式及提成参数
        /// </summary>
        /// <param name="empData">员工数据</param>
        /// <param name="productModel">商品/项目数据（多态）</param>
        /// <param name="productType">项目0商品1</param>
        /// <param name="guestType">提成类别（非指定、指定、加班、点钟、选钟、加钟）</param>
        /// <param name="memberData">会员数据</param>
        /// <param name="Type">提成方式</param>
        /// <param name="cmnParameter">提成参数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void calMemberIntegral(emp_staff_info empData, object productModel, int productType, int guestType, mem_data memberData, ref int Type, ref decimal cmnParameter)
        {
            base_server_item_info serverModel = null;
            base_goods_info goodsModel = null;
            //提成方式
            Type = 0;
            //提成参数值
            cmnParameter = 0.0m;
            //保存会员数据
            _memberData = memberData;
            // Returns with Type 0 and parameter 0 before the settings are reloaded, but only after
            // the shared member data has already been replaced.
            if (empData == null || productModel == null) return;
            //确保会员提成参数加载
            LoadedParameter();
            //操作产品类型
            int ptype = productType;
            //如果是项目类型
            if (ptype == 0)
            {
                // as yields null when the object is not a service item; in that case nothing is
                // calculated and both outputs stay 0.
                serverModel = productModel as base_server_item_info;
                //确保有项目数据
                if (null != serverModel) calServeItemCommission(empData, serverModel, productType, guestType, ref Type, ref cmnParameter);
            }

            // Only 0 and 1 are handled, so any other productType leaves both outputs at 0.
            if (ptype == 1)//商品类型
            {
                // A non-goods object gives null here, which again leaves the zeros in place.
                goodsModel = productModel as base_goods_info;
                //确保有商品数据
                if (null != goodsModel) calGoodsItemCommission(empData, goodsModel, productType, ref Type, ref cmnParameter);

            }
        }

        /// <summary>
        /// 计算项目提成
        /// </summary>
        /// <param name="empData">员工数据</param>
        /// <param name="serverModel">项目数据</param>
        /// <param name="productType">产品类型</param>
        /// <param name="guestType">提成类别（非指定、指定、加班、点钟、选钟、加钟）</param>
        /// <param name="Type">提成方式</param>
        /// <param name="cmnParameter">提成参数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void calServeItemCommission(emp_staff_info empData, base_server_item_info serverModel, int productType, int guestType, ref int Type, ref decimal cmnParameter)
        {
            //提成方式
            Type = 0;
            //提成参数值
            cmnParameter = 0.0m;
            //根据提成参数【启用员工或职务提成】加载相关员工或职务模型的项目提成比设置
            emp_goods_push_money pushModel = getServeCommission(empData, serverModel);
            //没有员工或职务提成设置时以项目自身设置为准
            if (pushModel == null)
            {
                // With no staff or duty setting, the item's own code and parameter are copied
                // unchanged, with no money-or-ratio choice. A guestType outside 0 to 5 leaves
                // zeros, and .Value throws if the chosen nullable field is empty.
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
                // Returning here keeps the code below from dereferencing the null setting.
                return;
            }
            //提成设置未启用
            if (pushModel.i_enabled != 1) return;
            //不启用会员参与提成或没有会员数据时按普通提成，提成方式为0时取金额，否则取比例
            if (m_i_member_commission == 0 || _memberData == null)
            {
                // Ordinary rates apply. Each case copies the method code and takes the money
                // amount when the code is 0, otherwise the ratio. For example, guestType 1 with
                // i_zdktc_type 1 and f_zdktc_rato 0.15 yields Type 1 and parameter 0.15.
                switch (guestType)
                {
                    case 0:
                        Type = pushModel.i_fzdktc_type.Value;
                        cmnParameter = pushModel.i_fzdktc_type == 0 ? pushModel.f_fzdktc_money.Value : pushModel.f_fzdktc_rato.Value;
                        break;
                    case 1:
                        Type = pushModel.i_zdktc_type.Value;
                        cmnParameter = pushModel.i_zdktc_type == 0 ? pushModel.f_zdktc_money.Value : pushModel.f_zdktc_rato.Value;
                        break;
                    case 2:
                        Type = pushModel.i_jbtc_type.Value;
                        cmnParameter = pushModel.i_jbtc_type == 0 ? pushModel.f_jbtc_money.Value : pushModel.f_jbtc_rato.Value;
                        break;
                    case 3:
                        Type = pushModel.i_call_type.Value;
                        cmnParameter = pushModel.i_call_type == 0 ? pushModel.f_call_money.Value : pushModel.f_call_rato.Value;
                        break;
                    case 4:
                        Type = pushModel.i_select_type.Value;
                        cmnParameter = pushModel.i_select_type == 0 ? pushModel.f_select_money.Value : pushModel.f_select_rato.Value;
                        break;
                    case 5:
                        Type = pushModel.i_addbell_type.Value;
                        cmnParameter = pushModel.i_addbell_type == 0 ? pushModel.f_addbell_money.Value : pushModel.f_addbell_rato.Value;
                        break;
                }
            }
            else
            {
                //会员参与提成，按会员提成设置
                switch (guestType)
                {
                    // Member rates apply, using the hk-prefixed fields with the same rule: money
                    // amount when the code is 0, ratio otherwise.
                    case 0:
                        Type = pushModel.i_hk_fzdktc_type.Value;
                        cmnParameter = pushModel.i_hk_fzdktc_type == 0 ? pushModel.f_hk_fzdktc_money.Value : pushModel.f_hk_fzdktc_rato.Value;
                        break;
                    case 1:
                        Type = pushModel.i_hk_zdktc_type.Value;
                        cmnParameter = pushModel.i_hk_zdktc_type == 0 ? pushModel.f_hk_zdktc_money.Value : pushModel.f_hk_zdktc_rato.Value;
                        break;
                    case 2:
                        Type = pushModel.i_hk_jbtc_type.Value;
                        cmnParameter = pushModel.i_hk_jbtc_type == 0 ? pushModel.f_hk_jbtc_money.Value : pushModel.f_hk_jbtc_rato.Value;
                        break;
                    case 3:
                        Type = pushModel.i_hk_call_type.Value;
                        cmnParameter = pushModel.i_hk_call_type == 0 ? pushModel.f_hk_call_money.Value : pushModel.f_hk_call_rato.Value;
                        break;
                    case 4:
                        Type = pushModel.i_hk_select_type.Value;
                        cmnParameter = pushModel.i_hk_select_type == 0 ? pushModel.f_hk_select_money.Value : pushModel.f_hk_select_rato.Value;
                        break;
                    case 5:
                        Type = pushModel.i_hk_addbell_type.Value;
                        cmnParameter = pushModel.i_hk_addbell_type == 0 ? pushModel.f_hk_addbell_money.Value : pushModel.f_hk_addbell_rato.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// 获取员工或职务的项目提成设置
        /// </summary>
        /// <param name="empData">员工数据</param>
        /// <param name="serverModel">项目数据</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public emp_goods_push_money getServeCommission(emp_staff_info empData, base_server_item_info serverModel)
        {
            emp_goods_push_money pushModel = null;
            //启用员工则提取员工提成 
            if (m_i_enabled_staff_or_Duty_commission == 0)
            {
                //获取该员工项目提成设置模型数据
                pushModel = EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, 0, empData.pk, serverModel.pk);
                // Staff mode passes the mode, product type 0 for service items, the staff key and
                // the item key.
                return pushModel;
            }
            // Mode 2 returns null, which makes calServeItemCommission use the item's own settings.
            if (m_i_enabled_staff_or_Duty_commission == 2) return pushModel;

            //启用职务则提取职务对应员工的项目提成
            //获取该员工对应职务模型数据
            base_duty_info base_duty_info = DutyManager.Instance.GetDutyInfoModel(empData.i_duty_pk.Value);
            // Any other mode goes through the duty record; .Value above throws if the staff member
            // has no duty key. If no duty record is found, null is returned and the item settings
            // apply.
            if (null != base_duty_info)
            {
                //获取该员工项目提成设置模型数据
                pushModel = EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, 0, base_duty_info.pk, serverModel.pk);
            }

            // Holds the duty-based setting, or null when none exists.
            return pushModel;
        }

        /// <summary>
        /// 计算商品项目提成
        /// </summary>
        /// <param name="empData">员工数据</param>
        /// <param name="goodsModel">商品数据</param>
        /// <param name="productType">产品类型</param>
        /// <param name="Type">提成方式</param>
        /// <param name="cmnParameter">提成参数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void calGoodsItemCommission(emp_staff_info empData, base_goods_info goodsModel, int productType, ref int Type, ref decimal cmnParameter)
        {
            //提成方式
            Type = 0;
            //提成参数值
            cmnParameter = 0.0m;
            //根据提成参数【启用员工或职务提成】加载相关员工或职务模型的商品项目提成比设置
            emp_goods_push_money pushModel = null;
            //对启用员工提取的商品提成判断
            if (m_i_enabled_staff_or_Duty_commission == 0)
            {
                //获取该员工商品提成设置模型数据
                pushModel = EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, productType,
                    empData.pk, goodsModel.pk);
            }
            else
            {
                //对启用职务提取的商品提成判断
                //获取该员工对应职务模型数据
                base_duty_info base_duty_info = DutyManager.Instance.GetDutyInfoModel(empData.i_duty_pk.Value);
                // Every nonzero mode reaches this duty branch, including 2. Without a duty record
                // the method returns zeros instead of falling back to the goods settings as the
                // service path does. The lookup below passes the staff member's duty key directly.
                if (null == base_duty_info) return;//确保该员工有职务
                //获取该员工商品提成设置模型数据
                pushModel = EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, productType,
                    (int)empData.i_duty_pk, goodsModel.pk);

            }
            //没有员工参数或未启用时按商品中设置的提成
            if (null == pushModel || pushModel.i_enabled == 0)
            {
                //商品中设置提成方式
                Type = goodsModel.i_brokerage_style.Value;
                // Used when no setting exists or its i_enabled is 0. The service path instead
                // exits on any value other than 1, so an i_enabled of 2 behaves differently for
                // goods than for services.
                cmnParameter = goodsModel.f_brokerage_params.Value;
            }
            else
            {
                // Goods always use the non-designated fields: the money amount when the code is 0,
                // otherwise the ratio. No guest type or member rates apply here.
                Type = pushModel.i_fzdktc_type.Value;
                cmnParameter = pushModel.i_fzdktc_type == 0 ? pushModel.f_fzdktc_money.Value : pushModel.f_fzdktc_rato.Value;
            }
        }
    }


}
