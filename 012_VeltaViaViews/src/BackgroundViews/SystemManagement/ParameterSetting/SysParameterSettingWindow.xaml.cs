/*
 * A parameter settings window. On load it first writes clock-related settings to the database for
 * the current software version. It then fills the controls, taking the marketing times from shared
 * PublicVariables and the other values from SystemParameterSetting. Closing through the cancel
 * button runs btnSave, which stores the values and reports some keys to WebServiceManager. A
 * separate button stores the cashier plugin shield flag, but only after checking a password
 * derived from the agent's telephone.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.VersionManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.SmartCabinetLock;
using ElmeVia.Modules.StaticVariables;
namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting
{
    /// <summary>
    /// 参数设置
    /// </summary>
    public partial class SysParameterSettingWindow : WindowBase
    {

        /// <summary>
        /// Holds the auto-close value (0 or 1) as it was loaded or last saved, so btnSave writes it
        /// only when the checkbox differs.
        /// </summary>
        public int m_i_auto_close_prompt_dialog_box; //是否自动关闭提示对话框
        public SysParameterSettingWindow()
        {
            InitializeComponent();
            m_i_auto_close_prompt_dialog_box = 0;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // The save result is ignored, so the window closes even when nothing was saved or a
            // write failed.
            this.btnSave();
            this.Close();
        }

        /// <summary>
        /// 保存参数
        /// </summary>
        /// <returns></returns>
        private bool btnSave()
        {
            bool result = false;
            // IsChecked is nullable, so only true maps to 1 and both null and false map to 0.
            int i_auto = TzxCheckBoxAuroClosePromptDialogBox.IsChecked == true ? 1 : 0;
            // For example, if "1" was loaded and the box is still checked, nothing is written and
            // result stays false.
            if (i_auto != this.m_i_auto_close_prompt_dialog_box)//自动关闭提示对话框
            {
                this.m_i_auto_close_prompt_dialog_box = i_auto;
                SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.i_auto_close_prompt_dialog_box, i_auto.ToString());
                result = true;
            }
     
            
      
            string strSchedulingTime = this.dtSchedulingTime.Text;
            string currentSchedulingTime = SystemParameterSetting.GetSystemParameterSettingForKey(SystemParameterSetting.t_clear_scheduling_time);
            // The picker text is compared with the stored string, and only a difference is stored
            // and reported to the web service.
            if (strSchedulingTime != currentSchedulingTime)
            {
                SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.t_clear_scheduling_time, strSchedulingTime);
                WebServiceManager.Instance.AddSysParams(SystemParameterSetting.t_clear_scheduling_time, 0);
            }

				

            string strPwd = this.TextBoxPwd.Text;
            // The lock-screen password is written on every save without comparison and is not
            // reported to the web service, nor does it affect result.
            SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.i_lock_screen_pwd, strPwd);

          


            string strMarketingTimeStart = this.dtMarketingStart.Text;
            string strMarketingTimeEnd = this.dtMarketingEnd.Text;
            // The end time is saved only if the start time was saved. Shared variables are updated
            // and the log entry is written only when both succeed.
            bool bReulst = SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.t_marketing_start, strMarketingTimeStart);
            if (bReulst)
            {
                WebServiceManager.Instance.AddSysParams(SystemParameterSetting.t_marketing_start, 0);
                bReulst = SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.t_marketing_end, strMarketingTimeEnd);
                if (bReulst)
                {
					WebServiceManager.Instance.AddSysParams(SystemParameterSetting.t_marketing_end, 0);

					result = true;
					ElmeVia.Modules.StaticVariables.PublicVariables.CurrentMarketingTimeStart = strMarketingTimeStart;
					ElmeVia.Modules.StaticVariables.PublicVariables.CurrentMarketingTimeEnd = strMarketingTimeEnd;

					// The format uses arguments 0, 2 and 3, so the text holds the user's name and
					// both times.
					string text = string.Format("{0}更改了营销时间段：从{2}到{3}。", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, strMarketingTimeStart, strMarketingTimeEnd);
						VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("设置营销时间段", text);
                    }
				// This sits inside the start-time branch, so the business time is sent even when
				// saving the end time failed.
				QuaviNex.Core.DataServerHelper.IServer.SetBussinessTime(strMarketingTimeStart, strMarketingTimeEnd);

            }

            // True when the auto-close flag changed or both marketing times were saved. The
            // schedule time and password do not count.
            return result;
        }


        /// <summary>
        /// 从数据库获取相关数据
        /// </summary>
        private void getSettingFromDataBase()
        {
            // Convert.ToDateTime returns DateTime.MinValue for a null string and throws
            // FormatException for text that cannot be parsed.
            this.dtMarketingStart.SelectedDateTime = Convert.ToDateTime(ElmeVia.Modules.StaticVariables.PublicVariables.CurrentMarketingTimeStart);
            this.dtMarketingEnd.SelectedDateTime = Convert.ToDateTime(ElmeVia.Modules.StaticVariables.PublicVariables.CurrentMarketingTimeEnd);

            string str_scheduling_time = SystemParameterSetting.GetSystemParameterSettingForKey(SystemParameterSetting.t_clear_scheduling_time);
            // Only null is guarded here; an empty or malformed stored value would throw in
            // Convert.ToDateTime.
            if (str_scheduling_time != null)
            {
                this.dtSchedulingTime.SelectedDateTime = Convert.ToDateTime(str_scheduling_time);
            }



            string str_auto_close_prompt_dialog_box = SystemParameterSetting.GetSystemParameterSettingForKey(SystemParameterSetting.i_auto_close_prompt_dialog_box);
            // When the key is missing, the field keeps the constructor's 0 and the checkbox keeps
            // its initial state, so the first save may write a value.
            if (str_auto_close_prompt_dialog_box != null)
            {
                if (str_auto_close_prompt_dialog_box == "1")
                {
                    m_i_auto_close_prompt_dialog_box = 1;
                    this.TzxCheckBoxAuroClosePromptDialogBox.IsChecked = true;
                }
                else
                {
                    m_i_auto_close_prompt_dialog_box = 0;
                    this.TzxCheckBoxAuroClosePromptDialogBox.IsChecked = false;
                }
            }

            string shieldCashierPlugin = SystemParameterSetting.GetSystemParameterSettingForKey(SystemParameterSetting.i_shield_cashier_plugin);
            // Only "1" checks the box; a missing key or any other value leaves it unchecked.
            if (shieldCashierPlugin == "1")
            {
                this.TzxCheckBoxCloseCashierPlugin.IsChecked = true;
            }
            else
            {
                this.TzxCheckBoxCloseCashierPlugin.IsChecked = false;
            }


                                        
				string str_pwd = SystemParameterSetting.GetSystemParameterSettingForKey(SystemParameterSetting.i_lock_screen_pwd);
				this.TextBoxPwd.Text = str_pwd;
			
        }


        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            // The clock settings are written to the database before the stored settings are read
            // into the controls.
            this.getDataFromDatabase();

            this.getSettingFromDataBase();
        }

        /// <summary>
        /// 智能钟售房相关参数写进数据库
        /// </summary>
        private void getDataFromDatabase()
        {
            // This runs for every version; the switch adds a second call only for the commone
            // case, and the other cases do nothing.
            ClockTelegraphSetting.ClockTelegraphSettingToDatabase();
            switch (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.free: //单收银台免费版
                    {
                        break;
                    }
                case SoftVersionType.commone: //单收银普通版
                    {
                        ClockTelegraphSetting.ClockTelegraphSettingToDatabase();
                        break;
                    }
                case SoftVersionType.official: //单收银正式版
                    {

                        break;
                    }
                case SoftVersionType.catering: //餐饮版
                    {
                        break;
                    }
            }
        }

        #region 智能柜锁
        /// <summary>
        /// Builds a Name/Value table of CabinetLockType entries. For each of two fixed agent
        /// telephones, only the entry whose description matches one fixed text is kept. Any other
        /// telephone, or no agent, adds no rows.
        /// </summary>
        private void GetCabinetLockList()
        {
            var list = Enum.GetValues(typeof(CabinetLockType));
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Value", typeof(int));

            foreach (var item in list)
            {
                if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentAgentInfo == null) continue;

                if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentAgentInfo.AgentTelphone == "13800000001")
                {
                    string desc = VeltaVia.Modules.Enums.EnumsHelper.NetEnumHelper.DescriptionAttr((CabinetLockType)item);
                    if (desc == "Susion柜锁")
                    {
                        DataRow dr = dt.NewRow();
                        dr[0] = desc;
                        dr[1] = (int)item;
                        dt.Rows.Add(dr);
                    }
                }
                else if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentAgentInfo.AgentTelphone == "13800000002")
                {

                    string desc = VeltaVia.Modules.Enums.EnumsHelper.NetEnumHelper.DescriptionAttr((CabinetLockType)item);
                    if (desc == "锦盒云智能柜")
                    {
                        DataRow dr = dt.NewRow();
                        dr[0] = desc;
                        dr[1] = (int)item;
                        dt.Rows.Add(dr);
                    }
                }                
            }  
        }
             

        #endregion



        /// <summary>
        /// 注册码密码校验
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Without agent info or a telephone there is nothing to derive the expected password
            // from, so an error is shown.
            if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentAgentInfo == null
                || string.IsNullOrEmpty(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentAgentInfo.AgentTelphone))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("注册码设置过程出现错误", "提示");
            }
            else if (tzxInitPwd.Password.Trim().ToString().ToLower() != VeltaVia.Modules.StaticVariables.PublicVariables.CurrentAgentInfo.AgentTelphone.ToLower() + "your_password_suffix")
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("注册码与密码不匹配", "提示");
            }
            else
            {
                string result = TzxCheckBoxCloseCashierPlugin.IsChecked == true ? "1" : "0";

                // Stores "1" or "0" from the checkbox. Only a successful write is reported to the
                // web service and confirmed; a failed write shows nothing.
                bool ischeck = SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.i_shield_cashier_plugin, result);

                if (ischeck)
                {
                    WebServiceManager.Instance.AddSysParams(SystemParameterSetting.i_shield_cashier_plugin, 0);
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning("修改完成", "提示");
                }
            }
        }
    }
}
