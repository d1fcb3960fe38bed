/*
 * Shows and stores seven on/off options for what the checkout bill prints. When the window loads,
 * each front-office parameter is read as a bool into its checkbox. The save button writes every
 * checkbox back as a true or false string flag under the same key. The two handlers share only the
 * checkboxes, so edits live on screen until save is clicked. A successful write of the last key
 * adds two system log entries, one naming the current user, and save leaves the window open while
 * cancel closes it without writing.
 */
using VeltaVia.Modules;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using StaticVariables = VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting
{
    /// <summary>
    /// CheckBillPrintSetting.xaml 的交互逻辑
    /// </summary>
    public partial class CheckBillPrintSetting : FenteTia.Template.WindowBase
    {
        public CheckBillPrintSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Writes all seven flags in a fixed order, one parameter call each. The return values of
        /// the first six writes are ignored, so the later writes still run whatever those calls
        /// report.
        /// </summary>
        private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //是否打印服务员
            string str_server = cbxServer.IsChecked??false? StaticVariables.StringFlagLegend.IS_TRUE : StaticVariables.StringFlagLegend.IS_FALSE;
            // Each key is written with an empty string as the last argument, the same value
            // Window_Loaded passes when reading these keys.
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetParamSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_server, str_server, "");
            //是否打印积分
            string str_jifen = cbxJifen.IsChecked ?? false ? StaticVariables.StringFlagLegend.IS_TRUE : StaticVariables.StringFlagLegend.IS_FALSE;
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetParamSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_jifen, str_jifen, "");

            //打印充值卡变动积分
            string str_totaljifen = cbxTotalJifen.IsChecked ?? false ? StaticVariables.StringFlagLegend.IS_TRUE : StaticVariables.StringFlagLegend.IS_FALSE;
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetParamSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_totajifen, str_totaljifen, "");

            //打印账户充值卡变动余额
            string str_lastmoney = cbxLastMoney.IsChecked ?? false ? StaticVariables.StringFlagLegend.IS_TRUE : StaticVariables.StringFlagLegend.IS_FALSE;
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetParamSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_lastmoney, str_lastmoney, "");

            //打印充值卡余额
            string str_totalmoney = cbxTotalMoney.IsChecked ?? false ? StaticVariables.StringFlagLegend.IS_TRUE : StaticVariables.StringFlagLegend.IS_FALSE;
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetParamSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_totalmoney,str_totalmoney , "");

            //打印门店固定电话
            string str_shoptel = cbxShopTel.IsChecked ?? false ? StaticVariables.StringFlagLegend.IS_TRUE : StaticVariables.StringFlagLegend.IS_FALSE;
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetParamSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_shoptel, str_shoptel, "");

            //打印门店地址
            string str_shopaddr = cbxShopAddr.IsChecked ?? false ? StaticVariables.StringFlagLegend.IS_TRUE : StaticVariables.StringFlagLegend.IS_FALSE;
            // Only the result of this last write is kept. Whether the save is logged therefore
            // depends on the shop address key alone.
            bool is_true = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetParamSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_shopaddr, str_shopaddr, "");

            //操作日志
            if (is_true == true)
            {
                // Two entries are written: a general one under the front settings category, then
                // one recording the current user's name and number.
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("前台设置", "保存");
                string log_msg = string.Format("员工【{0}】编号【{1}】在操作【保存结账单】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("支付通知单打印设置", log_msg,0);
            }
        }

        //窗口加载事件
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //是否打印服务员
            bool serverBool = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetParamSetting(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_server, "");
            // GetParamSetting returns a plain bool, so after loading each checkbox is either
            // checked or unchecked and never indeterminate.
            cbxServer.IsChecked = serverBool;
            //是否打印积分
            bool jifenBool = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetParamSetting(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_jifen, "");
            cbxJifen.IsChecked = jifenBool;
            //打印充值卡变动积分
            bool totajifenBool = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetParamSetting(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_totajifen, "");
            cbxTotalJifen.IsChecked = totajifenBool;
            //打印账户充值卡变动余额
            bool lastmoneyBool = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetParamSetting(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_lastmoney, "");
            cbxLastMoney.IsChecked = lastmoneyBool;
            //打印充值卡余额
            bool totalmoneyBool = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetParamSetting(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_totalmoney, "");
            cbxTotalMoney.IsChecked = totalmoneyBool;
            //打印门店固定电话
            bool shoptelBool = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetParamSetting(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_shoptel, "");
            cbxShopTel.IsChecked = shoptelBool;
            //打印门店地址
            bool shopaddrBool = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetParamSetting(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_bills_print_shopaddr, "");
            cbxShopAddr.IsChecked = shopaddrBool;
        }

        //取消
        private void tzxButtonCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closes without saving, so checkbox changes made since loading are discarded.
            this.Close();
        }
    }
}
