/*
 * Keeps the staff-management parameters of the current site in a static key/value cache: the
 * public fields hold six-digit key codes, and the database rows keyed by those codes hold the
 * values. The static constructor fills in the codes. InitAllStaffManagerSettingToDatabase inserts
 * any missing rows with default values and then loads the site's rows into the cache.
 * GetStaffManagerSettingForKey reads only from the cache. SetStaffManagerSettingForKey writes to
 * the database first and then mirrors the value into the cache. A load must run before Set,
 * because Set writes into the cache dictionary that the load creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using GarviTro.BLL.EmployeeManagement;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary>
    /// 模塊說明：商场员工模塊参数管理
    /// </summary>
    public class EmployeeParameterSetting
    {
        //商场员工管理系统参数设置 //---jccs  //-首先在这里设置好变量，然后根据对应代码的业务添加到本类的各个相应地方
        private static Dictionary<string, string> dicSystemParameters;
        //     下面是参数表的内容：
        //000001     员工提成是否按照主副卡区分     1-是  0-否  
        //000002     员工提成成本是否按照主副卡区分     1-是  0-否 
        //000003     ?【时间段派客提成设置】是否供薪资项目区分产品和销售     1-是  0-否 
        //000004     办卡预收手机券卡类型办卡时间维持可修改绩效     1-维持  2-修改  
        //000005     员工提成设置是否启用     1-不启用 0-启用  
        //000006     员工是否存在主管或钟点工提成设置     1-按主管工种和钟点工提成设置  0-无此设置 
        //000007     会员员工是否存在主管或钟点工提成设置     1-按主管和钟点工 2-按按摩师 0-无此设置 
        //000008     绩效员工是否存在主管或钟点工提成设置     1-设置按主管工种为绩效人员  0-无此设置 
        //000009     员工减项按分钟提提成是否启用   1-启用   0-不启用 
        //000010     员工减项按分钟提提成-减项时间（默认15分钟）   
        //000011     员工减项按分钟提提成-减项百分比   
        //000012     是否显示开钟开台管理快捷班次  1-显示  0-不显示  
        /// <summary>
        /// 商场员工管理系统参数配置--员工提成是否按照主副卡区分 (1-是  0-否)
        /// </summary>
        public static string i_staff_commission_differentiate_divide_card;
        /// <summary>
        /// 商场员工管理系统参数配置--员工提成成本是否按照主副卡区分 (1-是  0-否)
        /// </summary>
        public static string i_staff_commission_cost_differentiate_divide_card;
        /// <summary>
        /// 商场员工管理系统参数配置--?【时间段派客提成设置】是否供薪资项目区分产品和销售
        /// (1-是  0-否) 
        /// </summary>
        public static string i_salary_project_distinguish_product_sales;
        /// <summary>
        /// 商场员工管理系统参数配置--办卡预收手机券卡类型办卡时间维持可修改绩效
        /// (1-维持  2-修改) 
        /// </summary>
        public static string i_staff_handle_card_prepaid_phone_set_change_performance;
        /// <summary>
        /// 商场员工管理系统参数配置--员工提成设置是否启用
        /// (1-不启用 0-启用)  
        /// </summary>
        public static string i_enabled_commission;
        /// <summary>
        /// 商场员工管理系统参数配置--员工是否存在主管或钟点工提成设置
        /// (1-按主管工种和钟点工提成设置  0-无此设置)
        /// </summary>
        public static string i_enabled_staff_or_Duty_commission;
        /// <summary>
        /// 商场员工管理系统参数配置--会员员工是否存在主管或钟点工提成设置
        /// (1-按主管和钟点工 2-按按摩师 0-无此设置)
        /// </summary>
        public static string i_enabled_member_staff_or_Duty_commission;
        /// <summary>
        /// 商场员工管理系统参数配置--绩效员工是否存在主管或钟点工提成设置
        /// (1-设置按主管工种为绩效人员  0-无此设置) 
        /// </summary>
        public static string i_enabled_performance_staff_or_Duty_commission;
        /// <summary>
        /// 商场员工管理系统参数配置--员工减项按分钟提提成是否启用
        /// (1-启用   0-不启用)
        /// </summary>
        public static string i_enabled_emp_reduce_item_minute;
        /// <summary>
        /// 商场员工管理系统参数配置--员工减项按分钟提提成-减项时间（默认15分钟）
        /// </summary>
        public static string v_enabled_emp_reduce_item_minute_time;
        /// <summary>
        /// 商场员工管理系统参数配置--员工减项按分钟提提成-减项百分比
        /// </summary>
        public static string i_enabled_emp_reduce_item_minute_value;
        /// <summary>
        /// 商场员工管理系统参数配置--是否显示开钟开台管理快捷班次
        /// (1-显示  0-不显示) 
        /// </summary>
        public static string v_show_shortcut_Line;

        /// <summary>
        /// The static constructor runs once, before any static member is first used. It gives each
        /// field its code, matching the numbered table above. The fields are public and not
        /// readonly, so Init, Get and Set use whatever codes the fields hold at the moment of the
        /// call.
        /// </summary>
        static EmployeeParameterSetting()
        {
            //商场员工管理系统参数配置 //---jccs
            i_staff_commission_differentiate_divide_card = "000001"; 
            i_staff_commission_cost_differentiate_divide_card = "000002";
            i_salary_project_distinguish_product_sales = "000003";
            i_staff_handle_card_prepaid_phone_set_change_performance = "000004";
            i_enabled_commission = "000005";
            i_enabled_staff_or_Duty_commission = "000006";
            i_enabled_member_staff_or_Duty_commission = "000007";
            i_enabled_performance_staff_or_Duty_commission = "000008";
            i_enabled_emp_reduce_item_minute = "000009";
            v_enabled_emp_reduce_item_minute_time = "000010";
            i_enabled_emp_reduce_item_minute_value = "000011";
            v_show_shortcut_Line = "000012";

            // A null cache makes GetStaffManagerSettingForKey return null for every key until
            // UpdateStaffManagerParameterSettingFromDatabase has run.
            dicSystemParameters = null;
        }

        /// <summary>
        /// 初始化员工管理所有参数到数据库，如果数据库没有此参数才初始化
        /// </summary>
        public static void InitAllStaffManagerSettingToDatabase()
        {
            // Inserting before loading means a fresh database already has its defaults in the
            // cache when this method returns.
            EmployeeParameterSetting.InitStaffManagerSettingToDatabase();
            EmployeeParameterSetting.UpdateStaffManagerParameterSettingFromDatabase();
        }

        /// <summary>
        /// 初始化员工管理系统参数配置到数据库，如果数据库没有此参数才初始化
        /// </summary>
        private static void InitStaffManagerSettingToDatabase()
        {
            // One manager instance serves every existence check and insert below.
            EmployeeManager employeeManager = EmployeeManager.Instance;
            bool added = false;
            //商场员工管理系统参数配置
            GarviTro.emp_basic_parameter tzxModel_staffInfo = new GarviTro.emp_basic_parameter();
            tzxModel_staffInfo.v_key = i_staff_commission_differentiate_divide_card;//主键
            tzxModel_staffInfo.v_value = "1";//参数值  
            tzxModel_staffInfo.v_mac = "";
            // Every block follows the same pattern: build a row with a key, a default value and an
            // empty v_mac, then insert it only when no row with that key exists. A value already
            // stored is left alone, so running this again adds only the keys that are still
            // missing.
            if (employeeManager.jccsIsExistDataByKey(i_staff_commission_differentiate_divide_card) == false)
            {
                added = employeeManager.Addjccs(tzxModel_staffInfo);
            }
            GarviTro.emp_basic_parameter tzxModel_staffInfo2 = new GarviTro.emp_basic_parameter();
            tzxModel_staffInfo2.v_key = i_staff_commission_cost_differentiate_divide_card;//主键
            tzxModel_staffInfo2.v_value = "1";//参数值  
            tzxModel_staffInfo2.v_mac = "";
            if (employeeManager.jccsIsExistDataByKey(i_staff_commission_cost_differentiate_divide_card) == false)
            {
                added = employeeManager.Addjccs(tzxModel_staffInfo2);
            }
            GarviTro.emp_basic_parameter tzxModel_staffInfo3 = new GarviTro.emp_basic_parameter();
            tzxModel_staffInfo3.v_key = i_salary_project_distinguish_product_sales;//主键
            tzxModel_staffInfo3.v_value = "1";//参数值  
            tzxModel_staffInfo3.v_mac = "";
            if (employeeManager.jccsIsExistDataByKey(i_salary_project_distinguish_product_sales) == false)
            {
                added = employeeManager.Addjccs(tzxModel_staffInfo3);
            }
            GarviTro.emp_basic_parameter tzxModel_staffInfo4 = new GarviTro.emp_basic_parameter();
            tzxModel_staffInfo4.v_key = i_staff_handle_card_prepaid_phone_set_change_performance;//主键
            tzxModel_staffInfo4.v_value = "1";//参数值
            tzxModel_staffInfo4.v_mac = "";
            if (employeeManager.jccsIsExistDataByKey(i_staff_handle_card_prepaid_phone_set_change_performance) == false)
            {
                added = employeeManager.Addjccs(tzxModel_staffInfo4);
            }
            GarviTro.emp_basic_parameter tzxModel_staffInfo5 = new GarviTro.emp_basic_parameter();
            tzxModel_staffInfo5.v_key = i_enabled_commission;//主键
            // The meaning is inverted for this key: "1" means commission setting is not enabled.
            // The default therefore leaves it disabled.
            tzxModel_staffInfo5.v_value = "1";//参数值  1-不启用 0-启用  
            tzxModel_staffInfo5.v_mac = "";
            if (employeeManager.jccsIsExistDataByKey(i_enabled_commission) == false)
            {
                added = employeeManager.Addjccs(tzxModel_staffInfo5);
            }
            GarviTro.emp_basic_parameter tzxModel_staffInfo6 = new GarviTro.emp_basic_parameter();
            tzxModel_staffInfo6.v_key = i_enabled_staff_or_Duty_commission;//主键
            // This is the only key seeded with "0" (no supervisor or hourly-worker setting). The
            // others get "1", apart from the minute threshold, which gets "15".
            tzxModel_staffInfo6.v_value = "0";//参数值  
            tzxModel_staffInfo6.v_mac = "";
            if (employeeManager.jccsIsExistDataByKey(i_enabled_staff_or_Duty_commission) == false)
            {
                added = employeeManager.Addjccs(tzxModel_staffInfo6);
            }
            GarviTro.emp_basic_parameter tzxModel_staffInfo7 = new GarviTro.emp_basic_parameter();
            tzxModel_staffInfo7.v_key = i_enabled_member_staff_or_Duty_commission;//主键
            // This key has three choices (0, 1, 2). "1" selects the supervisor and hourly-worker
            // option.
            tzxModel_staffInfo7.v_value = "1";//参数值  
            tzxModel_staffInfo7.v_mac = "";
            if (employeeManager.jccsIsExistDataByKey(i_enabled_member_staff_or_Duty_commission) == false)
            {
                added = employeeManager.Addjccs(tzxModel_staffInfo7);
            }
            GarviTro.emp_basic_parameter tzxModel_staffInfo8 = new GarviTro.emp_basic_parameter();
            tzxModel_staffInfo8.v_key = i_enabled_performance_staff_or_Duty_commission;//主键
            tzxModel_staffInfo8.v_value = "1";//参数值  
            tzxModel_staffInfo8.v_mac = "";
            if (employeeManager.jccsIsExistDataByKey(i_enabled_performance_staff_or_Duty_commission) == false)
            {
                added = employeeManager.Addjccs(tzxModel_staffInfo8);
            }
            //----按钟提成设置没有数据库在此初始化
            GarviTro.emp_basic_parameter tzxModel_staffInfo9 = new GarviTro.emp_basic_parameter();
            tzxModel_staffInfo9.v_key = i_enabled_emp_reduce_item_minute; //员工减项按分钟提提成是否启用
            tzxModel_staffInfo9.v_value = "1";//参数值  
            tzxModel_staffInfo9.v_mac = "";
            if (employeeManager.jccsIsExistDataByKey(i_enabled_emp_reduce_item_minute) == false)
            {
                added = employeeManager.Addjccs(tzxModel_staffInfo9);
            }

            GarviTro.emp_basic_parameter tzxModel_staffInfo10 = new GarviTro.emp_basic_parameter();
            tzxModel_staffInfo10.v_key = v_enabled_emp_reduce_item_minute_time;//员工减项按分钟提提成-减项时间（默认15分钟）
            // Stored as the text "15", so readers must parse it. The parameter table gives it as
            // the number of minutes for the deduction.
            tzxModel_staffInfo10.v_value = "15";//参数值   
            tzxModel_staffInfo10.v_mac = "";
            if (employeeManager.jccsIsExistDataByKey(v_enabled_emp_reduce_item_minute_time) == false)
            {
                added = employeeManager.Addjccs(tzxModel_staffInfo10);
            }
                
            GarviTro.emp_basic_parameter tzxModel_staffInfo11 = new GarviTro.emp_basic_parameter();
            tzxModel_staffInfo11.v_key = i_enabled_emp_reduce_item_minute_value;//员工减项按分钟提提成-减项百分比
            // The deduction percentage is also stored as text, with default "1".
            tzxModel_staffInfo11.v_value = "1";//参数值   
            tzxModel_staffInfo11.v_mac = "";

            if (employeeManager.jccsIsExistDataByKey(i_enabled_emp_reduce_item_minute_value) == false)
            {
                added = employeeManager.Addjccs(tzxModel_staffInfo11);
            }
            
            GarviTro.emp_basic_parameter tzxModel_staffInfo12 = new GarviTro.emp_basic_parameter();
            tzxModel_staffInfo12.v_key = v_show_shortcut_Line;//是否显示开钟开台管理快捷班次
            tzxModel_staffInfo12.v_value = "1";//参数值  
            tzxModel_staffInfo12.v_mac = "";
            if (employeeManager.jccsIsExistDataByKey(v_show_shortcut_Line) == false)
            {
                added = employeeManager.Addjccs(tzxModel_staffInfo12);
            }
            
        }

        /// <summary>
        /// 更新全局静态变量键值对，商场员工管理系统参数设置
        /// </summary>
        public static void UpdateStaffManagerParameterSettingFromDatabase()
        {
            //数据库访问数据
            string siteNo = null;
            List<GarviTro.emp_basic_parameter> listAreaModel = null;
            Dictionary<string, string> dicSysParam = null;
            //清空内存中的参数
            if (dicSystemParameters == null)
            {
                dicSystemParameters = new Dictionary<string, string>();
            }
            else if (dicSystemParameters.Count > 0)
            {
                // Clearing matters for the early return below: when the site has no rows, the
                // cache ends up empty instead of keeping values from an earlier load.
                dicSystemParameters.Clear();
            }
            // The site number is looked up from this machine's MAC address, and only that site's
            // rows are loaded.
            siteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            listAreaModel = EmployeeManager.Instance.GetjccsModelList(siteNo);
            if (listAreaModel == null || listAreaModel.Count <= 0)
            {
                return;
            }
            // A new dictionary is filled and then swapped in at the end, so the shared cache never
            // holds a half-filled set.
            dicSysParam = new Dictionary<string, string>();
            foreach (GarviTro.emp_basic_parameter tempModel in listAreaModel)
            {
                // A row with a null key is skipped, so Get treats it as absent.
                if (tempModel.v_key == null)
                {
                    continue;
                }
                // A row with a null value is skipped too, and Get returns null for its key.
                if (tempModel.v_value == null)
                {
                    continue;
                }
                // For duplicate keys the first row wins. For example, rows (000001, "1") then
                // (000001, "0") leave "1" in the cache.
                if (dicSysParam.ContainsKey(tempModel.v_key) == false)
                {
                    dicSysParam.Add(tempModel.v_key, tempModel.v_value);
                }
            }
            // Replacing the reference, rather than copying entries, makes the new set visible to
            // later Get calls in one step.
            dicSystemParameters = dicSysParam;
        }

        /// <summary>
        /// 获取商场员工管理系统键值setting参数
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static string GetStaffManagerSettingForKey(string strKey)
        {
            // Stays null when the cache is unloaded or empty, or when the key is absent, so
            // callers must handle null.
            string result = null;
            try
            {
                if (dicSystemParameters != null && dicSystemParameters.Count > 0)
                {
                    // A null strKey makes ContainsKey throw ArgumentNullException, which is logged
                    // below and then rethrown.
                    if (dicSystemParameters.ContainsKey(strKey) == true)
                    {
                        result = dicSystemParameters[strKey];
                    }
                }
            }
            catch (Exception ex)
            {
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(EmployeeParameterSetting)
                    , "商场员工管理键值：\"" + strKey + "\" 的配置项获取失败。"
                    , ex);
                // A bare throw passes the exception on with its original stack trace after
                // logging.
                throw;
            }
            return result;
        }

        /// <summary>
        /// 设置商场员工管理系统键值setting参数
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static bool SetStaffManagerSettingForKey(string strKey, string strValue)
        {
            bool result = false;
            //1.从数据库中获取Key关联的Object
            string siteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            List<GarviTro.emp_basic_parameter> listAreaModel = EmployeeManager.Instance.GetjccsModelList(siteNo);
            // With no rows, nothing is written and false is returned. This method only updates
            // existing rows and never inserts a key, so the key must already exist, for example
            // from seeding.
            if (listAreaModel == null || listAreaModel.Count <= 0)
            {
                return result;
            }
            foreach (GarviTro.emp_basic_parameter tempModel in listAreaModel)
            {
                //2.更新数据库中对应Object
                if (tempModel.v_key == strKey)
                {
                    //2.1更新Object的Value
                    tempModel.v_value = strValue;
                    //2.2更新数据库中对应Object
                    bool updated = EmployeeManager.Instance.Updatejccs(tempModel);
                    //3.如果执行成功更新全局静态变量dicSystemParameters
                    if (updated)
                    {
                        //3.1如果dicSystemParameters中key已存在则更新该key的Value
                        if (dicSystemParameters.ContainsKey(strKey) == true)
                        {
                            dicSystemParameters[strKey] = strValue;
                        }
                        //3.2如果dicSystemParameters中key不存在则添加数据
                        else
                        {
                            // The key can be missing from the cache when its row had a null value
                            // at load time, or was inserted after the last load.
                            dicSystemParameters.Add(strKey,strValue);
                        }
                    }
                    result = updated;
                    return result;
                }
            }
            // Reached when rows exist but none has a key equal to strKey, so false is returned.
            return result;
        }
    }
}
