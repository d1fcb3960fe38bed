/*
 * A confirmation dialog for changing a member's status. Before showing it, the caller must set the
 * public member and target-status fields; the remark, a possibly moved t_youxiao_time and
 * DialogResult are left for the caller to read afterward. On load it shows the member's number,
 * name and target status. For a member with i_status 5 and a nonzero i_qyyxq, it also opens a
 * pause panel. That panel starts from t_youxiao_time and from the member's operation record of
 * type 22. The checkbox pushes the second date picker forward by the whole days since that record
 * was created, and saving copies that date back into the member record.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using System.Data.SqlClient;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager
{
    /// <summary>
    /// MemberStatusDisposeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberStatusDisposeWindow : WindowBase
    {
        /// <summary>
        /// 会员信息
        /// </summary>
        public mem_data m_hyMemberInfo;
        /// <summary>
        /// 即将变更的会员状态信息
        /// </summary>
        public string m_strChangedStatus;
        /// <summary>
        /// 附加备注信息
        /// </summary>
        public string m_strAdditionalRemark;
        /// <summary>
        /// 会员操作信息
        /// </summary>
        public mem_manage_operation m_hyOperation;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberStatusDisposeWindow()
        {
            this.InitializeComponent();

            // Starting from null and empty values means that if the caller sets nothing, the load
            // handlers skip the member labels and the pause panel.
            m_hyMemberInfo = null;
            m_strChangedStatus = "";
            m_strAdditionalRemark = "";
            m_hyOperation = null;

            this.CloseStoryBoard = true;
        }

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //显示会员信息
            this.ShowMemberInfo();
            //显示会员睡眠信息
            this.ShowMemberSleepInfo();
        }
        /// <summary>
        /// 显示会员信息
        /// </summary>
        private void ShowMemberInfo()
        {
            // With no member the labels keep their XAML content, but focus still moves to the
            // remark box.
            if (m_hyMemberInfo != null)
            {
                labelMemberNo.Content = m_hyMemberInfo.v_no;
                labelMemberName.Content = m_hyMemberInfo.v_name;
                labelChangedStatus.Content = m_strChangedStatus;
            }

            //默认焦点放置在备注框上
            zenrarenTextBoxExAdditionalRemark.Focus();
        }
        /// <summary>
        /// 显示会员睡眠信息
        /// </summary>
        private void ShowMemberSleepInfo()
        {
            //会员信息为空
            if (m_hyMemberInfo == null)
                return;
            //如果不是休眠会员，则退出
            if (m_hyMemberInfo.i_status != 5 || m_hyMemberInfo.i_qyyxq == 0)
                return;

            //显示休眠暂停提控件
            WrapPanelPuase.Visibility = System.Windows.Visibility.Visible;

            //窗口增高
            this.Height = 431.519;

            //休眠设置起始时间点
            dtpStartTime1.SelectedDateTime = m_hyMemberInfo.t_youxiao_time.Value;
            // Both pickers start at the same end date; dtpStartTime1 keeps the original so that
            // unchecking can restore dtpStartTime2 from it.
            dtpStartTime2.SelectedDateTime = dtpStartTime1.SelectedDateTime;
            //查询休眠设置记录
            m_hyOperation = MemberProfileManager.Instance.GetModelMemNoStatusHykcz(m_hyMemberInfo.v_no, 22);
            //如果没有休眠记录，则退出
            if (m_hyOperation == null)
                return;

            //计算入库天数
            TimeSpan ts = DateTime.Now - Convert.ToDateTime(m_hyOperation.t_create_time.Value.ToString("yyyy/MM/dd"));
            // Formatting the creation time as "yyyy/MM/dd" and parsing it back drops the time of
            // day, so Days counts from midnight of that date: created yesterday at 23:00, now
            // 09:00, gives 1 day 9 hours, so Days is 1.
            LabelDotRemind.Content = "您已经为会员暂停了" + ts.Days + "天等价休眠时间，激活后会自动顺延休眠结束时间";
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Declining the confirmation leaves the dialog open with nothing stored.
            string strText = string.Format("确定要将【{0}】会员状态设置为【{1}】吗?", labelMemberName.Content, m_strChangedStatus);
            if (MessageBoxHelper.PopDialog(strText, "提示") == false)
                return;

            //保存备注
            m_strAdditionalRemark = zenrarenTextBoxExAdditionalRemark.Text;

            //休眠激活时且有休眠暂停提控件时，要保存为新的休眠结束时间
            if(m_hyMemberInfo != null && m_hyMemberInfo.i_status == 5 && m_hyMemberInfo.i_qyyxq == 1)
            {
                //保存为新的休眠结束时间
                m_hyMemberInfo.t_youxiao_time = dtpStartTime2.SelectedDateTime;
            }

            // The remark and, when i_status is 5 and i_qyyxq is 1, the picked end date are written
            // before this, so they are in place once the dialog returns true.
            this.DialogResult = true;
        }


        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing with false leaves the remark field and the member record untouched.
            this.DialogResult = false;
        }

        /// <summary>
        /// 暂停休眠
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so only an explicit unchecked state takes this branch;
            // null falls to the else branch.
            if(ZenrarenCheckBox.IsChecked == false)
            {
                //隐藏暂停天数
                LabelDotRemind.Visibility = System.Windows.Visibility.Collapsed;
                //恢复起始时间
                dtpStartTime2.SelectedDateTime = dtpStartTime1.SelectedDateTime;
            }
            else
            {
                //显示暂停天数
                LabelDotRemind.Visibility = System.Windows.Visibility.Visible;

                //计算暂停天数
                if(m_hyOperation != null)
                {
                    TimeSpan ts = DateTime.Now - Convert.ToDateTime(m_hyOperation.t_create_time.Value.ToString("yyyy/MM/dd"));
                    // The shift is recomputed from the unchanged dtpStartTime1 each time, so
                    // toggling repeatedly never adds up; in the example above the new date is the
                    // original end date plus one day.
                    dtpStartTime2.SelectedDateTime = dtpStartTime1.SelectedDateTime.AddDays(ts.Days);
                }
            }
        }


    }
}
