/*
 * Shows SMS common phrases in a dialog, filtered by a type radio button and a keyword, and lets
 * the user add, modify, delete or pick one. LoadData rebuilds SmsCommonTextList from
 * SmsGroupSendManager. Filter changes, keyword edits and the return from the add, modify and
 * delete actions all call LoadData. Picking a phrase stores the selected row in
 * m_selectedSMSCommonlyUsedPhrase and sets DialogResult to true. The caller should read that field
 * only after ShowDialog returns true.
 */
#pragma warning disable CA1416 // 验证平台兼容性
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using QuaviNex.Log;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;
namespace VeltaVia.Views.BackgroundViews.MemberManagement.SmsReminder;
/// <summary>
/// SMSCommonlyUsedPhraseListWindow.xaml 的交互逻辑
/// </summary>
public partial class SMSCommonlyUsedPhraseListWindow : WindowBase
{
    private Visibility isBusyVisibility;
    /// <summary>
    /// 加载中显示
    /// </summary>
    public Visibility IsBusyVisibility
    {
        get { return isBusyVisibility; }
        set
        {
            isBusyVisibility = value;
            OnPropertyChanged(nameof(IsBusyVisibility));
        }
    }

    /// <summary>
    /// Null until the first LoadData. Each load replaces the whole collection instead of changing
    /// it, so the setter's change notification is what refreshes the grid.
    /// </summary>
    private ObservableCollection<mem_sms_common_text> smsCommonTextList = null;
    /// <summary>
    /// 常用语列表
    /// </summary>
    public ObservableCollection<mem_sms_common_text> SmsCommonTextList
    {
        get { return smsCommonTextList; }
        set
        {
            smsCommonTextList = value;
            OnPropertyChanged(nameof(SmsCommonTextList));
        }
    }
    /// <summary>
    /// 选择的
    /// </summary>
    public mem_sms_common_text m_selectedSMSCommonlyUsedPhrase = null;
    public SMSCommonlyUsedPhraseListWindow()
    {
        InitializeComponent();
        CloseStoryBoard = true;
    }
    private void Grid_Loaded(object sender, RoutedEventArgs e)
    {
        radioButtonAllType.IsChecked = true;
    }
    private void LoadData()
    {
        LogHelper.WriteInfoLog(this.GetType(), "常用语管理搜索开始");
        try
        {
            // Type codes are 0 all, 1 marketing, 2 wishes, 3 customer relations and 4 other. The
            // buttons are checked in that order and the first checked one wins. If none is
            // checked, the type stays 0.
            int type = 0;
            if(radioButtonAllType.IsChecked == true) { type = 0; }     //所有
            else if(radioButtonMarketingType.IsChecked == true){ type = 1; }   //营销
            else if (radioButtonBestWishesType.IsChecked == true) { type = 2; }   //祝福
            else if (radioButtonCustomerType.IsChecked == true) { type = 3; }   //客情
            else if (radioButtonOtherType.IsChecked == true) { type = 4; }   //其他
            string tbkeyword = tbMemberKeyWord.Text;
            // The keyword text is passed as it stands, so an empty box searches with an empty
            // keyword.
            List<mem_sms_common_text> list = SmsGroupSendManager.Instance.getAllSmsCydyModelListByType(type, tbkeyword);
            SmsCommonTextList = new ObservableCollection<mem_sms_common_text>(list);
        }
        catch (Exception ex)
        {
            // Uses the inner exception's message when there is one. On failure the error is only
            // logged, and the grid keeps its previous list.
            string str = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
			LogHelper.WriteErrorLog(this.GetType(), "短信常用语加载数据错误，原因:" + str, ex);
        }
        LogHelper.WriteInfoLog(this.GetType(), "常用语管理搜索结束");
    }
    private void btnAdd_Click(object sender, RoutedEventArgs e)
    {
        SMSCommonlyUsedPhraseEditWindow window = new SMSCommonlyUsedPhraseEditWindow();
        // A null phrase tells the edit window to create a new entry instead of editing one.
        window.m_currentSMSCommonlyUsedPhrase = null;
        window.Owner = this;
        window.ShowDialog();
        // Reloads after the dialog closes whatever its result, so cancelled edits also trigger a
        // query.
        LoadData();
    }
    private void btnDelete_Click(object sender, RoutedEventArgs e)
    {
        if (DataGridInfo.SelectedIndex == -1)
        {
            MessageBoxHelper.CreateInfoMsgBox("请选择要操作的数据！", "PRODIALOG_TITLE_VIP");
            return;
        }
        if (MessageBoxHelper.CreateQuestionMsgBox("确定要删除【\"】数据吗？", "PRODIALOG_TITLE_VIP") == true)
        {
            // If the selected item is not a mem_sms_common_text, the method returns silently after
            // confirmation and deletes nothing.
            var dbModel = DataGridInfo.SelectedItem as mem_sms_common_text;
            if(dbModel == null)
			{
				return;
			}

            // Deletes by primary key, then records the current user's name, number and the deleted
            // title in the system log before refreshing.
            SmsGroupSendManager.Instance.smsCydyDelete(dbModel.pk);
            string strLog = string.Format("用户[{0}({1})]删除了常用语[{2}]",PublicVariables.CurrentUser.v_name,PublicVariables.CurrentUser.v_no,dbModel.v_title);
			VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("rspic_artificial_producthasnotget", strLog, 0);
            LoadData();
        }
    }
    private void zenrarenButtonExRefresh_Click(object sender, RoutedEventArgs e)
    {
        if (DataGridInfo.SelectedIndex == -1)
        {
            MessageBoxHelper.CreateInfoMsgBox("请选择要操作的数据！", "PRODIALOG_TITLE_VIP");
            return;
        }
        // Setting DialogResult closes this modal window, and the owner then reads the stored
        // selection.
        m_selectedSMSCommonlyUsedPhrase = DataGridInfo.SelectedItem as mem_sms_common_text;
        this.DialogResult = true;
    }

    /// <summary>
    /// 修改
    /// </summary>
    private void zenrarenButtonExModify_Click(object sender, RoutedEventArgs e)
    {
        if (DataGridInfo.SelectedIndex == -1)
        {
            MessageBoxHelper.CreateInfoMsgBox("请选择要操作的数据！", "PRODIALOG_TITLE_VIP");
            return;
        }
        var dbModel = DataGridInfo.SelectedItem as mem_sms_common_text;
        SMSCommonlyUsedPhraseEditWindow window = new SMSCommonlyUsedPhraseEditWindow();
        window.m_currentSMSCommonlyUsedPhrase = dbModel;
        window.Owner = this;
        window.ShowDialog();
        LoadData();
    }
    /// <summary>
    /// 数据行双击事件
    /// 功能：双击数据行后调用修改方法
    /// </summary>
    private void DataGridInfo_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
    {
        // Passes nulls because the modify handler never reads its arguments.
        zenrarenButtonExModify_Click(null, null);
    }

    private void tbkeyword_winTextChanged(object sender, RoutedEventArgs e)
    {
        // Runs a full query on every text change event, for example once per typed character.
        LoadData();
    }

    private void MemberFilter_ZenrarenRadioButtonChecked(object sender, RoutedEventArgs e)
    {
        LoadData();
    }

    private void zenrarenDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        // Double-clicking a grid row returns that row to the caller, as the select button does,
        // instead of opening the edit window.
        zenrarenButtonExRefresh_Click(null, null);
    }
}
