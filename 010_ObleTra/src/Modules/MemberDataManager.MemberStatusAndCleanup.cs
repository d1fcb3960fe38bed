/*
 * Reads and updates member records through MemberProfileManager and writes a system log entry for
 * each change. getMemInfoDic flattens a member's balances and statuses into a dictionary of values
 * for display. modifyMemStatus applies a JSON list of member-number and status pairs, one record
 * at a time. deleteMemberProfileWebShopList removes records created more than eighteen months ago,
 * then writes those same records to a spreadsheet named by date.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Common;
using ObleTra.ZenrarenMQManager;
using GarviTro.Common;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using Newtonsoft.Json;
using ObleTra.Common;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MarketingProgramManagement;
using ObleTra.ParamManager;
using ObleTra.EvsaNo;

namespace ObleTra.Modules
{
    /// <summary>
    /// 会员数据处理
    /// </summary>
    public partial class MemberDataManager
    {
        #region 会员信息处理

        #region 获取指定会员代码的会员信息
        /// <summary>
        /// 获取指定会员代码的会员信息
        /// </summary>
        /// <param name="memModel"></param>
        /// <returns></returns>
        public static Dictionary<string, object> getMemInfoDic(mem_data memModel)
        {
            // A null member yields null rather than an empty dictionary, so callers must check for
            // null.
            if (memModel == null)
            {
                return null;
            }
            else
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                // Money and points are formatted with two decimals, so 12.5 becomes "12.50".
                // Counts and statuses are stored as their raw values.
                dic.Add("ZsMoney", memModel.f_zs_money.Value.ToString("f2"));//赠送金额
                dic.Add("ScMoney", memModel.f_sc_money.Value.ToString("f2"));//充值金额
                dic.Add("TotalMoney", memModel.f_total_money.Value.ToString("f2"));//充值总金额
                dic.Add("TotalTime", memModel.i_total_time);//充值总次数
                dic.Add("Jifen", memModel.f_total_jifen.Value.ToString("f2"));//积分
                dic.Add("CurrentQkMoney", memModel.f_current_qk_money.Value.ToString("f2"));//欠款
                dic.Add("MemStatus", memModel.i_status);//会员状态
                dic.Add("CardStatus", memModel.i_card_status);//会员卡状态


                return dic;
            }
        }
        #endregion

        #region 修改会员状态  根据Json数据文件
        /// <summary>
        /// 修改会员状态
        /// </summary>
        public static void modifyMemStatus(string dataString)
        {
            // Nothing is changed when the JSON gives null or an empty list.
            List<MemberStatusParam> list = JsonHelper.FromJson<List<MemberStatusParam>>(dataString);

            if (list != null && list.Count > 0)
            {
                mem_data model;
                string memValue;
                foreach (var item in list)
                {
                    // Member numbers with no matching record are skipped, and no log entry is
                    // written for them.
                    model = MemberProfileManager.Instance.getZLModelByNo(item.memNo);

                    if (model != null)
                    {
                        memValue = model.v_name + "," + model.v_no;

                        // The log entry records the name and number before the new status is
                        // saved.
                        SystemLogger.InsertLoggerToSystem("1910", memValue, 0);

                        // Records are matched by member number in any status; a
                        // status string that does not convert still gets assigned whatever
                        // ConvertStringToInt returns.
                        model.i_status = item.status.ConvertStringToInt();
                        MemberProfileManager.Instance.zlUpdate(model);
                    }
                }
            }

        }
        #endregion

        #endregion

        #region 会员配置处理
        /// <summary>
        /// 删除18个月前原资料
        /// </summary>
        public static void deleteMemberProfileWebShopList()
        {
            List<mem_data> memlist = MemberProfileManager.Instance.getAllZLList();
            // The whole list is loaded and filtered in memory. Only records created strictly
            // before the moment eighteen months back from now are kept for deletion.
            memlist = memlist.Where(n => n.t_create_time < DateTime.Now.AddMonths(-1 * 18)).ToList();

            if (memlist != null && memlist.Count != 0)
            {
                foreach (var item in memlist)
                {
                    // Each record is deleted by its number and then logged with its name and card
                    // number.
                    MemberProfileManager.Instance.DeleteGiveData(item.v_no);

                    string memValue = "месInfoХ" + item.v_name + "Х" + item.v_card_no;
                    SystemLogger.InsertLoggerToSystem("15652", memValue, 0);
                }

                try
                {
                    // The export runs after all deletions and uses the in-memory list, so the
                    // spreadsheet holds the removed records. The file goes into a mem_data folder
                    // under the application directory, which is created if absent.
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mem_data");
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    // The file name is today's date as eight digits, year then month then day,
                    // followed by .xls.
                    path = Path.Combine(path, DateTime.Now.ToString("yyyyMMdd") + ".xls");

                    ExcelDataExportHelper.memberExportToExcel(path, memlist);
                }
                catch (Exception ex)
                {
                    // Export failures are only logged, and deletions already made are not undone.
                    QuaviNex.Log.LogHelper.WriteError("eror" + ex.ToString());
                }
            }

        }
        #endregion
    }
}
