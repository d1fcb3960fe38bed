using System;
using GarviTro;
using System.Windows;
using System.Windows.Controls;
using GarviTro.Common;
using VeltaVia.Modules.StaticVariables;
using FenteTia;
using CalneZa.UI;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.SysLog
{
    /// <summary>
    /// SyslogInfo.xaml 的交互逻辑
    /// </summary>
    public partial class SyslogInfo : WindowBase
    {
        /// <summary>
        /// The caller sets this to move to another entry; the window does not page on its own. isUp
        /// is true for the previous entry.
        /// </summary>
        public zenrarenRoundedButtonUpDownDelegate delegateButtonUpDown = null;

        /// <summary>
        /// Must be set before the window loads; initUIByModel reads it without a null check.
        /// </summary>
        public GarviTro.sys_log s_sysLogType;

        public String syslogtype = "";
        /// <summary>
        /// 初始化日志详情窗体
        /// </summary>
        public SyslogInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            initUIByModel();
        }

        /// <summary>
        /// 根据日志对象显示详情
        /// </summary>
        public void initUIByModel()
        {
            //加载数据，根据窗体内容，将数据进行展示
            TextDescribe.Text = s_sysLogType.v_description.ToString();
            // Only type 1 is shown as an error; every other value, including unknown ones, is
            // shown as a warning.
            if (s_sysLogType.i_type == 1)
            {
                syslogType.Text = "错误";
            }
            else
            {
                syslogType.Text = "警告";
            }
            // Uses the current culture's date format.
            syslogTime.Text = s_sysLogType.t_opera_date.ToString();
            syslogModule.Text = s_sysLogType.v_function_name.ToString();
            syslogComputer.Text = s_sysLogType.v_opera_computer.ToString();
            // i_operator_pk is nullable and .Value throws when it is null; an operator missing
            // from dicUserAll, or no operator at all, shows an empty name.
            if (s_sysLogType.i_operator_pk.HasValue && PublicVariables.dicUserAll.ContainsKey(s_sysLogType.i_operator_pk.Value))
            {
                syslogPer.Text = PublicVariables.dicUserAll[(int)s_sysLogType.i_operator_pk.Value].v_name;
            }
            else
            {
                syslogPer.Text = "";
            }
        }
        #region 切换内容
        /// <summary>
        /// 上一条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnUp_Click(object sender, RoutedEventArgs e)
        {
            // With no handler attached, the button does nothing.
            if (delegateButtonUpDown != null)
            {
                delegateButtonUpDown(this, true);
            }
        }


        /// <summary>
        /// 下一条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            if (delegateButtonUpDown != null)
            {
                delegateButtonUpDown(this, false);
            }
        }
        #endregion
        #region 关闭

        /// <summary>
        /// 退出关闭该窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
        public delegate void zenrarenRoundedButtonUpDownDelegate(SyslogInfo form, bool isUp);


    }
}
