using System;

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
        /// Returns the duration less the configured reduction minutes, or unchanged when the
        /// feature is off, a setting is missing, or the time checks say not to reduce. Never
        /// negative.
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
                DateTime reduceTimeV = Convert.ToDateTime(v_enabled_emp_reduce_item_minute_time);
                sys_basic_parameter marketFirstTimeStatus = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModel(SystemParameterSetting.t_marketing_start);
                sys_basic_parameter endTimeSet = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModel(SystemParameterSetting.t_marketing_end);
                if (marketFirstTimeStatus == null || endTimeSet == null)
                {
                    return i_service_duration;
                }
                DateTime marketfirstTimeV = Convert.ToDateTime(marketFirstTimeStatus.v_value);
                DateTime marketEndTimeV = Convert.ToDateTime(endTimeSet.v_value);
                // End at or before start means opening hours run past midnight. Convert.ToDateTime
                // on a time-only string puts all three values on today's date, so comparisons are
                // by time of day.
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
                    if (reduceTimeV < marketEndTimeV && reduceTimeV > marketfirstTimeV)
                    {
                        return i_service_duration;
                    }
                    if (DateTime.Now < marketEndTimeV && DateTime.Now > marketfirstTimeV)
                    {
                        return i_service_duration;
                    }
                    // Cut-off at or after closing: skip if it has already passed, or if now is
                    // still before closing.
                    if (reduceTimeV >= marketEndTimeV && (reduceTimeV < DateTime.Now || DateTime.Now < marketEndTimeV))
                    {
                        return i_service_duration;
                    }
                    // Cut-off at or before opening: skip once it has passed while now is still
                    // before opening.
                    if (reduceTimeV <= marketfirstTimeV && reduceTimeV < DateTime.Now && DateTime.Now < marketfirstTimeV)
                    {
                        return i_service_duration;
                    }
                }
                string i_enabled_emp_reduce_item_minute_value = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_emp_reduce_item_minute_value);
                // Example: duration 60 with setting 15 gives 45. A setting of 90 goes to -30 and
                // is clamped to 0 below.
                i_service_duration -= Convert.ToInt32(i_enabled_emp_reduce_item_minute_value);
                if (i_service_duration < 0)
                {
                    i_service_duration = 0;
                }
                return i_service_duration;
            }
            catch (Exception ex)
            {
                return i_service_duration;
            }
        }
        #endregion
        #region 单例
        /// <summary>
        /// Builds the single shared instance once, when the type is first used.
        /// </summary>
        static ItemsComManager()
        {
            _ItemsComManager = new ItemsComManager();
        }
        #endregion
    }

}
