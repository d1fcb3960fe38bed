/*
 * Loads five yes/no inventory settings into checkboxes when the window opens and writes them back
 * when the user saves. The constructor fills the checkboxes from stored parameter records looked
 * up by a fixed mac constant and menu id. On save, GetCheckBoxParam turns each checkbox into one
 * record: it reuses the stored record for that key when one exists, or builds a new one.
 * SaveInventoryParams then hands the whole list to a single update call. The window writes two log
 * entries and closes only when that call reports success.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.ParamsSettingManagment;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.InventorySettings
{
    /// <summary>
    /// 库存参数设置窗体
    /// </summary>
    public partial class InventoryParamsSettings : WindowBase
    {
        /// <summary>
        /// 初始化实例
        /// </summary>
        public InventoryParamsSettings()
        {
            // This must run before InitializeBaseParams, because that method sets IsChecked on the
            // named checkboxes and those fields stay null until the markup has loaded.
            InitializeComponent();

            // 初始化参数
            InitializeBaseParams();
        }

        /// <summary>
        /// 保存事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">对象</param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The initial true is always replaced by the result of the save call below.
            bool rtn = true;

            // 库存管理参数
            List<mem_basic_parameter> inventoryParams = new List<mem_basic_parameter>();

            // 销售欠款提示
            mem_basic_parameter oweSalesParam = GetCheckBoxParam(Constants.SELLPURCHASESYSTEM_INVENTORYPARAMS_OWESALES, chbxOweSales);
            inventoryParams.Add(oweSalesParam);

            // 超标提示
            mem_basic_parameter overrunWarnParam = GetCheckBoxParam(Constants.SELLPURCHASESYSTEM_INVENTORYPARAMS_OVERRUNWARN, chbxOverrunWarn);
            inventoryParams.Add(overrunWarnParam);

            // 低于参考售价
            mem_basic_parameter belowPriceParam = GetCheckBoxParam(Constants.SELLPURCHASESYSTEM_INVENTORYPARAMS_BELOWPRICE, chbxBelowPrice);
            inventoryParams.Add(belowPriceParam);

            // 记忆价格
            mem_basic_parameter remaberPriceParam = GetCheckBoxParam(Constants.SELLPURCHASESYSTEM_INVENTORYPARAMS_REMABERPRICE, chbxRemaberPrice);
            inventoryParams.Add(remaberPriceParam);

            // 订货防恶意审核
            mem_basic_parameter antiAuditParam = GetCheckBoxParam(Constants.SELLPURCHASESYSTEM_INVENTORYPARAMS_ANTIAUDIT, chbxAntiAudit);
            inventoryParams.Add(antiAuditParam);

            // All five records go in one update call, so the result tells only whether the batch
            // as a whole succeeded.
            rtn = SaveInventoryParams(inventoryParams);

            // On false nothing is logged and the window stays open with the user's choices intact,
            // so they can try again.
            if (rtn == true)
            {
                // 写入系统日志
                SystemLogger.InsertLoggerToSystem(Constants.SELLPURCHASESYSTEM_INVENTORYPARAMS_MENUID, "销售见面参数设置");

                // 构建日志
                string infoContent = String.Format("操作员[{0}]修改了销售进补货配置，操作员工号[{1}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);

                // This second entry records the operator's name and number from the current user.
                SystemLogger.InsertLoggerToSystem("销售进补货配置", infoContent, 0);

                // The window closes only on this success path.
                this.Close();
            }
        }

        /// <summary>
        /// 取消事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">对象</param>
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes without saving, so unsaved checkbox changes are discarded.
            this.Close();
        }

        #region 方法
        /// <summary>
        /// 初始化基础参数
        /// </summary>
        private void InitializeBaseParams()
        {
            // 通过菜单标识获取参数
            List<mem_basic_parameter> paramList = BaseParamManager.Instance.GetBaseParameterList(Constants.SELLPURCHASEPARAMS_MAC, Constants.SELLPURCHASESYSTEM_INVENTORYPARAMS_MENUID);
            // With no stored records, every checkbox keeps the state set in the markup.
            if (paramList == null || paramList.Count == 0)
            {
                return;
            }

            foreach (mem_basic_parameter item in paramList)
            {
                // Keys that match none of the five constants are ignored. If the same key appears
                // twice, the later record's value wins.
                switch (item.v_key)
                {
                    // 欠款销售
                    case Constants.SELLPURCHASESYSTEM_INVENTORYPARAMS_OWESALES:
                        // The comparison is exact and case-sensitive: "true" checks the box, while
                        // "True", "1" or null leave it unchecked. The save side writes only
                        // lowercase "true" or "false", so values it stores read back correctly.
                        this.chbxOweSales.IsChecked = item.v_value == "true" ? true : false;
                        break;
                    // 超标提示
                    case Constants.SELLPURCHASESYSTEM_INVENTORYPARAMS_OVERRUNWARN:
                        this.chbxOverrunWarn.IsChecked = item.v_value == "true" ? true : false;
                        break;
                    // 低于参考售价
                    case Constants.SELLPURCHASESYSTEM_INVENTORYPARAMS_BELOWPRICE:
                        this.chbxBelowPrice.IsChecked = item.v_value == "true" ? true : false;
                        break;
                    // 记忆价格
                    case Constants.SELLPURCHASESYSTEM_INVENTORYPARAMS_REMABERPRICE:
                        this.chbxRemaberPrice.IsChecked = item.v_value == "true" ? true : false;
                        break;
                    // 防恶意审核
                    case Constants.SELLPURCHASESYSTEM_INVENTORYPARAMS_ANTIAUDIT:
                        this.chbxAntiAudit.IsChecked = item.v_value == "true" ? true : false;
                        break;
                }
            }
        }

        /// <summary>
        /// 读对勾参数
        /// </summary>
        /// <param name="key">读取哪个键的值，判断其存在与否</param>
        /// <param name="cb">对应哪个CheckBox</param>
        /// <returns>返回参数对象</returns>
        private mem_basic_parameter GetCheckBoxParam(string key, CheckBox cb)
        {
            // 返回对象
            mem_basic_parameter result = null;

            // 先查询键值数据库中是否存在该设置记录
            mem_basic_parameter param = BaseParamManager.Instance.GetBaseParameterModel(key);

            // 存在性判断
            if (param != null)
            {
                // The stored record is reused with its other fields kept. Only v_value is
                // overwritten below.
                result = param;
            }
            else
            {
                // 定义Entity
                result = new mem_basic_parameter();

                // A new record gets the same mac constant the loader queries by. No menu id is set
                // here.
                result.v_mac = Constants.SELLPURCHASEPARAMS_MAC;
                result.v_key = key;
                // The creation time is set only when a record is first built, never when an
                // existing one is updated.
                result.t_create_time = Convert.ToDateTime(DateTime.Now);
            }

            // 给参数设置值
            result.v_value = cb.IsChecked == true ? "true" : "false";

            // 返回
            return result;
        }

        /// <summary>
        /// 保存参数
        /// </summary>
        /// <param name="paramList">库存参数</param>
        /// <returns>操作结果（成功或失败）</returns>
        private Boolean SaveInventoryParams(List<mem_basic_parameter> paramList)
        {
            // 定义返回值
            Boolean result = false;

            // 更新参数
            result = BaseParamManager.Instance.UpdateListBaseParameter(paramList);

            // 返回
            return result;
        }
        #endregion

    }
}
