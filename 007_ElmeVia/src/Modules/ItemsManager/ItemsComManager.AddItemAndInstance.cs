/*
 * Shortens a prestored item's service duration by a configured number of minutes, but only when
 * the time settings allow it. It also fills a bill_prestore_item from goods, service-item or
 * package data and sets default pricing, status and time fields. A single instance is created in
 * the static constructor, and an optional delegate receives items through LoadItemData.
 * modifyPrestoreItemServerDuration and AddPrestoreItem share no state, so they can be called in
 * either order.
 */
using System;
using System.Collections.Generic;

using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;

namespace ElmeVia.Modules.ItemsManager
{
    public partial class ItemsComManager
    {
        #region 自动更正对象中的预存商品时间
        /// <summary>
        /// Returns the duration unchanged unless all of these hold: the feature setting equals 1, a
        /// reduce time is configured, both marketing start and end parameters exist, and the
        /// time-window checks below pass. Only then does it subtract the configured minutes.
        /// </summary>
        public static int modifyPrestoreItemServerDuration(int i_service_duration)
        {
            try
            {
                string i_enabled_emp_reduce_item_minute = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_emp_reduce_item_minute);
                // A missing setting gives null, which Convert.ToInt32 reads as 0, so the duration
                // is returned as is.
                if (Convert.ToInt32(i_enabled_emp_reduce_item_minute) != 1)
                {
                    return i_service_duration;
                }
                string v_enabled_emp_reduce_item_minute_time = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.v_enabled_emp_reduce_item_minute_time);
                if (v_enabled_emp_reduce_item_minute_time == null)
                {
                    return i_service_duration;
                }
                // The reduce time, start and end are compared as full DateTime values with
                // DateTime.Now, and also with each other.
                DateTime reduceTimeV = Convert.ToDateTime(v_enabled_emp_reduce_item_minute_time);
                sys_basic_parameter marketFirstTimeStatus = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModel(SystemParameterSetting.t_marketing_start);
                sys_basic_parameter endTimeSet = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModel(SystemParameterSetting.t_marketing_end);
                if (marketFirstTimeStatus == null || endTimeSet == null)
                {
                    return i_service_duration;
                }
                DateTime marketfirstTimeV = Convert.ToDateTime(marketFirstTimeStatus.v_value);
                DateTime marketEndTimeV = Convert.ToDateTime(endTimeSet.v_value);
                // In the cross-midnight case, the reduction happens only when both the reduce time
                // and now fall in the closed gap, and now has not passed the reduce time. Example:
                // start 10:00, end 02:00, reduce 05:00, now 04:00. No check returns early, so the
                // reduction applies.
                if (marketEndTimeV <= marketfirstTimeV)
                {
                    //营业时间跨天
                    if (reduceTimeV > marketfirstTimeV || reduceTimeV < marketEndTimeV)
                    {
                        return i_service_duration;
                    }
                    if (DateTime.Now > marketfirstTimeV || DateTime.Now < marketEndTimeV)
                    {
                        return i_service_duration;
                    }
                    if (reduceTimeV < DateTime.Now)
                    {
                        return i_service_duration;
                    }
                }
                else
                {
                    // Same-day hours, for example 09:00 to 22:00. Any reduce time or current time
                    // strictly inside these hours keeps the duration.
                    if (reduceTimeV < marketEndTimeV && reduceTimeV > marketfirstTimeV)
                    {
                        return i_service_duration;
                    }
                    if (DateTime.Now < marketEndTimeV && DateTime.Now > marketfirstTimeV)
                    {
                        return i_service_duration;
                    }
                    // With reduce 23:00 and now 22:30, neither condition holds, so the reduction
                    // applies. With now 23:30, reduce is earlier than now, so the duration is
                    // kept.
                    if (reduceTimeV >= marketEndTimeV && (reduceTimeV < DateTime.Now || DateTime.Now < marketEndTimeV))
                    {
                        return i_service_duration;
                    }
                    // Covers a reduce time before opening. The duration is kept when now has
                    // passed the reduce time but opening has not yet come.
                    if (reduceTimeV <= marketfirstTimeV && reduceTimeV < DateTime.Now && DateTime.Now < marketfirstTimeV)
                    {
                        return i_service_duration;
                    }
                }
                string i_enabled_emp_reduce_item_minute_value = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_emp_reduce_item_minute_value);
                // A missing value converts to 0, leaving the duration as is. For example, 60 minus
                // 90 gives -30, which is then clamped to 0.
                i_service_duration -= Convert.ToInt32(i_enabled_emp_reduce_item_minute_value);
                if (i_service_duration < 0)
                {
                    i_service_duration = 0;
                }
                return i_service_duration;
            }
            catch (Exception ex)
            {
                // Any exception, such as an unparsable date or minute value, also gives back the
                // original duration.
                return i_service_duration;
            }
        }
        #endregion
        /// <summary>
        /// 添加收费项
        /// </summary>
        /// <param name="prestoreItemModel">prestoreItemModel是实体类</param>
        /// <param name="serverModel">项目信息实体类</param>
        public void AddPrestoreItem(bill_prestore_item prestoreItemModel, base_server_item_info serverModel, base_goods_info goodsModel, sale_package_data Packagedata, decimal amount = 1)
        {
            // Goods take precedence over the service item, and the service item over the package.
            // If all three are null, only the common fields below are set.
            if (goodsModel != null)
            {
                base_goods_type dto = GoodsManagement.Instance.GetGoodsTypeModel(goodsModel.i_type_pk);
                if (dto != null)
                {
                    prestoreItemModel.v_item_type_no = dto.v_no;
                    prestoreItemModel.v_item_type_name = dto.v_name;
                }
                else
                {
                    // If the goods type is not found, the raw type key is kept and the type
                    // name is left empty.
                    prestoreItemModel.v_item_type_no = goodsModel.i_type_pk.ToString();
                    prestoreItemModel.v_item_type_name = "";
                }

                prestoreItemModel.i_item_pk = goodsModel.pk;
                prestoreItemModel.v_item_no = goodsModel.v_no;
                prestoreItemModel.f_price = goodsModel.f_retail_price;
                // The classify code records the source: 1 for goods, 0 for a service item and 2
                // for a package.
                prestoreItemModel.i_item_classify = 1;
                prestoreItemModel.v_item_name = goodsModel.v_name;
            }
            else if (serverModel != null)
            {
                prestoreItemModel.i_item_pk = serverModel.pk;
                // The duration scales with the amount, and the int cast drops the fraction. For
                // example, 45 minutes times 1.5 gives 67.5, stored as 67. Goods and packages leave
                // the duration untouched.
                prestoreItemModel.i_service_duration = (int)(serverModel.i_duration.Value * amount);
                prestoreItemModel.i_kq_dstx = serverModel.i_kq_dstx;
                prestoreItemModel.i_kq_yybb = serverModel.i_kq_yybb;
                prestoreItemModel.i_dstx_time = serverModel.i_dstx_time;
                prestoreItemModel.v_item_no = serverModel.v_no;
                prestoreItemModel.v_danwei_name = serverModel.v_unit_name;
                prestoreItemModel.v_item_type_no = serverModel.v_type_no;
                prestoreItemModel.f_price = serverModel.f_retail_price;
                prestoreItemModel.i_item_classify = 0;
                prestoreItemModel.v_item_name = serverModel.v_name;
            }
            else if (Packagedata != null)
            {
                prestoreItemModel.i_item_pk = Packagedata.pk;
                prestoreItemModel.v_item_no = Packagedata.v_no;
                prestoreItemModel.f_price = Packagedata.f_price;
                prestoreItemModel.i_item_classify = 2;
                prestoreItemModel.v_item_name = Packagedata.v_name;
            }

            // The modified price starts at the list price, so the total is list price times
            // amount. For example, 30 times 2 gives 60.
            prestoreItemModel.f_modify_price = prestoreItemModel.f_price;

            prestoreItemModel.f_amount = amount;

            prestoreItemModel.f_total_money = prestoreItemModel.f_modify_price * amount;

            // Reads the operator from PublicVariables.CurrentUser, so a current user must be set
            // before this call.
            prestoreItemModel.i_operator_pk = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;

            prestoreItemModel.i_op_status = 0;
            prestoreItemModel.i_pay_status = 0;
            prestoreItemModel.i_status = 0;

            // Each timestamp reads DateTime.Now separately, so the four values may differ by a
            // tiny interval.
            prestoreItemModel.t_create_time = DateTime.Now;
            prestoreItemModel.t_dc_time = DateTime.Now;
            prestoreItemModel.t_place_order_time = DateTime.Now;
            prestoreItemModel.t_tc_time = DateTime.Now;

            // A fresh GUID gives every added line its own key. Adding the same item twice
            // therefore yields two distinguishable rows.
            Guid guid = Guid.NewGuid();
            prestoreItemModel.v_dishes_key = guid.ToString();

            prestoreItemModel.f_member_price = 0;//会员价 = 0

            prestoreItemModel.i_salesman_pk = 0;


            prestoreItemModel.f_salesman_money = 0;//员工个人提成 = 0

            prestoreItemModel.f_item_integral = 0;

            prestoreItemModel.i_discount = 100;
        }

        #region 单例
        /// <summary>
        /// Backing field for Instance, assigned once by the static constructor.
        /// </summary>
        private static ItemsComManager _ItemsComManager;
        /// <summary>
        /// 充值会员卡的对象
        /// </summary>
        public static ItemsComManager Instance
        {
            get
            {
                return _ItemsComManager;
            }
          
        }

        /// <summary>
        /// 加载收费项数据 方法
        /// </summary>
        public ItemsComManager.EditItemDataDalegate ItemDataDalegateMothod = null;

        private List<bill_prestore_item> _operationItems;

        /// <summary>
        /// 加载项目数据
        /// </summary>
        /// <param name="prestoreItem"></param>
        /// <param name="isAdd"></param>
        private void LoadItemData(bill_prestore_item prestoreItem, bool isAdd)
        {

            // Without an assigned handler, loading an item does nothing. The flag tells the
            // handler whether the item is being added.
            if (ItemDataDalegateMothod != null)
                ItemDataDalegateMothod(prestoreItem, isAdd);
           
        }

        /// <summary>
        /// The static constructor runs before the first use of any static member, so Instance
        /// returns the created object from the start.
        /// </summary>
        static ItemsComManager()
        {
            _ItemsComManager = new ItemsComManager();
        }
        #endregion
    }

}
