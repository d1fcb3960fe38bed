/*
 * Lets the user choose one of three front-end modes with radio buttons and stores the choice as an
 * integer under Constants.FrontEndKey through ConfigManager. On load, system parameters are
 * refreshed from the database, the homestay room-selection version is locked to the table option,
 * and then the stored value checks the matching button. Saving maps the checked button back to a
 * FrontEndState value and writes it only when it differs from the loaded one, then confirms, logs
 * the action and closes.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.VersionManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.FrontSettings
{
    /// <summary>
    /// FrontParamsSettings.xaml 的交互逻辑
    /// </summary>
    public partial class FrontParamsSettings : WindowBase
    {
        /// <summary>
        /// 0，默认，1输入框，2触屏
        /// </summary>
        private int currentCheckedIndex= 0;  
        public FrontParamsSettings()
        {
            InitializeComponent();
        }
        #region 加载数据和退出
        /// <summary>
        /// 窗口加载时的核心方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //这里主要是获取核心数据信息
            SystemParameterSetting.UpdateSystemParameterSettingFromDatabase();
            // In this version rdbDefault and rdbTouch are collapsed, so rdbTable is the only
            // visible choice; the stored value is still applied afterwards by
            // getCustomerManagementParams.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion== SoftVersionType.HOMESTAYSELECTROOM)
            { 
                rdbTable.IsChecked = true;
                rdbDefault.Visibility = Visibility.Collapsed;
                rdbTouch.Visibility = Visibility.Collapsed;
            }
            getCustomerManagementParams();
        }

        private void getCustomerManagementParams()
        {
            string frontEndValue = ConfigManager.Instance.GetSettingValueByKey(Constants.FrontEndKey);
            // A missing key leaves currentCheckedIndex at 0 and checks no button here. A present
            // value must be an integer string, because int.Parse throws otherwise. A number that
            // matches none of the three states checks nothing.
            if (frontEndValue != null)
            {
                currentCheckedIndex = int.Parse(frontEndValue);
                if (currentCheckedIndex == (int)FrontEndState.Common)
                {
                    rdbDefault.IsChecked = true;
                }
                else if (currentCheckedIndex == (int)FrontEndState.FoodCourt)
                {
                    rdbTable.IsChecked = true;
                }
                else if (currentCheckedIndex == (int)FrontEndState.TouchFront)
                {
                    rdbTouch.IsChecked = true;
                }
            }
        }


        /// <summary>
        /// 保存设置并关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Falls back to Common when no button is checked.
            int currentCheckedTabIndex = (int)FrontEndState.Common;
            if (rdbDefault.IsChecked == true)
            {
                currentCheckedTabIndex = (int)FrontEndState.Common;
            }
            else if (rdbTable.IsChecked == true)
            {
                currentCheckedTabIndex = (int)FrontEndState.FoodCourt;
            }
            else if (rdbTouch.IsChecked == true)
            {
                currentCheckedTabIndex = (int)FrontEndState.TouchFront;
            }
            // Compares against the value read at load, so an unchanged choice skips the write; the
            // message and the log entry below still happen either way.
            if (currentCheckedIndex!=currentCheckedTabIndex)
            {
                ConfigManager.Instance.SetSettingValue(Constants.FrontEndKey, currentCheckedTabIndex.ToString());
            }
            MessageBoxHelper.ShowTishi("保存成功", "提示");
            string i_bussiness_desc = string.Format(Constants.SystemLoggerContentFormatGottenAboutEditEmployeeCheckOutparam,PublicVariables.CurrentUser.v_name,PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.SystemLoggerMallFunctionEditEmployeeCheckoutNotice, i_bussiness_desc, 0);
            this.Close();
        }
        #endregion
    }
}
