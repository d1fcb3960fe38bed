/*
 * Shows a read-only preview of one member's profile. The caller sets m_currentMemberModel before
 * the window loads. On Loaded, a record with a positive pk is fetched again from
 * MemberProfileManager by that key, and the result fills the text boxes and the photo. Card
 * status, card type and member status codes are turned into display names by the same manager.
 */
using System.Windows;
using System.Windows.Controls;

using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.Common;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager
{
    /// <summary>
    /// 会员信息窗口，用于会员信息预览
    /// </summary>
    public partial class MemberInfoViewWindow : WindowBase
    {
        /// <summary>
        /// 主要用于存储预览的会员信息数据
        /// </summary>
        public mem_data m_currentMemberModel = null;
        /// <summary>
        /// 初始化一个新实例
        /// </summary>
        public MemberInfoViewWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗体加载完成事件，实现与窗口UI的参数绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // If the model is null, or its pk is zero or below, there is no reload and the
            // passed-in object is shown as it is.
            if (m_currentMemberModel != null && m_currentMemberModel.pk > 0)
            {
                // The fetched record replaces the field, so from here on the field holds the
                // reloaded data, not the caller's object.
                m_currentMemberModel = MemberProfileManager.Instance.getZLModel(m_currentMemberModel.pk);
            }
            InitTextBoxsValue(m_currentMemberModel);
        }
        /// <summary>
        /// 用于初始化UI控件绑定的数据
        /// </summary>
        /// <param name="mem_data"></param>
        private void InitTextBoxsValue(mem_data mem_data)
        {
            // A null record, whether none was passed or the reload gave none, leaves every control
            // at its designer default.
            if (mem_data == null)
            {
                return;
            }
            zenrarenTextBoxAddress.Text = mem_data.v_address;
            zenrarenTextBoxBirthday.Text = mem_data.v_nl_birthday;
            tbYLBirthday.Text = mem_data.v_nl_birthday;
            // "#0.00" keeps at least one integer digit and exactly two decimals, so 5.5 shows as
            // "5.50". The amounts are read through .Value, so the record is expected to carry
            // them.
            textShiChongMoney.Text = mem_data.f_sc_money.Value.ToString("#0.00");
            textZengSongMoney.Text = mem_data.f_zs_money.Value.ToString("#0.00");
            zenrarenTextBoxCardNo.Text = mem_data.v_card_no;
            zenrarenTextBoxCardStatus.Text = MemberProfileManager.Instance.getCardStatusName(mem_data.i_card_status.Value);
            zenrarenTextBoxCardType.Text = MemberProfileManager.Instance.getCardName(mem_data.i_card_type.Value);
            zenrarenTextBoxJifen.Text = mem_data.f_total_jifen.Value.ToString("#0.00");
            zenrarenTextBoxMemberStatus.Text = MemberProfileManager.Instance.getMemberStatusName(mem_data.i_status.Value);
            zenrarenTextBoxMemberType.Text = mem_data.v_hy_lx_name;
            zenrarenTextBoxMobile.Text = mem_data.v_mobile;
            zenrarenTextBoxName.Text = mem_data.v_name;
            zenrarenTextBoxNo.Text = mem_data.v_no;
            // Only i_sex equal to 1 shows "男". Every other value, including null, keeps "女".
            zenrarenTextBoxSex.Text = "女";
            if (mem_data.i_sex == 1)
            {
                zenrarenTextBoxSex.Text = "男";
            }
            zenrarenTextBoxTelephone.Text = mem_data.v_telephone;
            // Shows minutes with no seconds, for example "2020-01-31 08:05".
            zenrarenTextBoxTime.Text = mem_data.t_create_time.Value.ToString("yyyy-MM-dd HH:mm");
            zenrarenTextBoxYouxiaoQi.Text = mem_data.t_youxiao_time.Value.ToString("yyyy-MM-dd HH:mm");
            // A null balance shows "0.00". Otherwise, unlike the other amounts, the value is
            // printed without a fixed decimal format.
            zenrarenTextBoxYuMoney.Text = mem_data.f_total_money == null ? "0.00" : mem_data.f_total_money.Value.ToString();
            zenrarenTextBoxZhengjian.Text = mem_data.v_id_card;
            pbCutPhoto.Source = ImageSourceHelper.ByteArrayToBitmapImage(mem_data.v_photo_data);
        }
    }
}
