/*
 * Adds a new gift record, or edits the record given to the constructor; which one depends on
 * whether m_editModel is null. On load the fields are filled from that record, or, for a new
 * record, a number one above the highest existing number is proposed. Save rejects a blank name or
 * points value, copies the fields onto the record and calls IntegralManager to add or update it.
 * It then shows a message and writes an operation log. After a successful add the form stays open
 * for the next gift; after a successful update it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Log;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.Labels;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.PointManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.PointManagement.GiftInfoManagement
{
    /// <summary>
    /// GiftsInfoEditForm.xaml 的交互逻辑
    /// </summary>
    public partial class GiftsInfoEditForm : WindowBase
    {
        /// <summary>
        /// Record being edited, where null means add mode. The parameterized constructor assigns it
        /// only after this() has run, because this() resets it to null.
        /// </summary>
        public mem_manage_gift m_editModel;

        public GiftsInfoEditForm(mem_manage_gift bType)
            : this()
        {
            m_editModel = bType;
        }

        public GiftsInfoEditForm()
        {
            m_editModel = null;
            InitializeComponent();
            DataContext = this;

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_editModel != null)
            {
                textboxNo.Text = m_editModel.v_no;
                textboxName.Text = m_editModel.v_name;
                // f_integral is nullable (GetValueOrDefault is used on it below), so a null value
                // shows as empty text.
                textboxIntegral.Text = m_editModel.f_integral.ToString();
            }
            else
            {
                initData();
            }
            //必须最后设置
            textboxName.Focus();
        }

        public void initData()
        {
            var tempList = IntegralManager.Instance.GetIntegralGiftsModelList();
            if (tempList != null && tempList.Count > 0)
            {
                    // Ordering is on the numeric value of v_no, so "10" sorts above "9" and the next
                    // number comes out as 11.
                    var data = tempList.OrderByDescending(e => GarviTro.Common.DataExtensions.ConvertStringToInt(e.v_no)).FirstOrDefault();
                    int tempNo = 0;
                    // The number of the top record is parsed again. If it is not an integer,
                    // tempNo stays 0 and the proposed number is 1. Otherwise, for example, a top
                    // number of "12" proposes "13".
                    int.TryParse(data.v_no, out tempNo);
                    textboxNo.Text = (tempNo + 1).ToString();
            }
            else
            {
                // With no gifts yet, numbering starts at 10. Only this branch presets the points
                // field.
                textboxNo.Text = 10.ToString();
                textboxIntegral.Text = Application.Current.Resources["NumberZero"].ToString();
            }
        }

        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Trim is used only for this check; the name is stored untrimmed below. Both checks
            // return before any record is touched.
            if (string.IsNullOrEmpty(textboxName.Text.Trim()))
            {
                MessageBoxHelper.Show(Application.Current.Resources["GiftsInfoEditFormNameMsg"].ToString());
                return;
            }
            if (string.IsNullOrEmpty(textboxIntegral.Text.Trim()))
            {
                MessageBoxHelper.Show(Application.Current.Resources["GiftsInfoEditFormIntegralMsg"].ToString());
                return;
            }

            // In edit mode gModel is the passed object itself, so the old name and points are read
            // before being overwritten, for the update log.
            mem_manage_gift gModel = null;
            //设置对象
            if (m_editModel == null)
            {
                gModel = new mem_manage_gift();
                // Only a new record takes its number from the text box; in edit mode the number is
                // left unchanged.
                gModel.v_no = textboxNo.Text;
            }
            else
            {
                gModel = m_editModel;
            }
            // 获取修改之前的数据
            string old_giftName = gModel.v_name;
            gModel.v_name = textboxName.Text;
            decimal old_jifen = gModel.f_integral.GetValueOrDefault();
            // Points are taken from the box's InputValue, not from the Text checked above.
            gModel.f_integral = textboxIntegral.InputValue;
            // The timestamp is refreshed on update as well as on add.
            gModel.t_create_time = DateTime.Now;
            //判断操作
            bool isSucceed = false;
            if (m_editModel == null)
            {
                isSucceed = IntegralManager.Instance.AddIntegralGifts(gModel);
                if (isSucceed)
                {
                    MessageBoxHelper.Show(Application.Current.Resources["GiftsInfoEditFormAddSucceedMsg"].ToString());
                    //文字说明
                    //登录账号/姓名 新增礼品 礼品编号和名称；   
                    string strLogCenter = string.Format(Application.Current.Resources["GiftsInfoEditFormAddSucceedLog"].ToString(), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, gModel.v_no, gModel.v_name);
                    //记录日志数据
                    SystemLogger.InsertLoggerToSystem(Application.Current.Resources["VipPointLogTitle"].ToString(), strLogCenter, 0);
                    // The list is reloaded, so the next proposed number follows the gift just
                    // saved. Name and points are then cleared for another entry.
                    initData();
                    textboxName.Text = "";
                    textboxIntegral.Text = Application.Current.Resources["NumberZero"].ToString();
                }
                else
                {
                    MessageBoxHelper.Show(Application.Current.Resources["GiftsInfoEditFormAddFailedMsg"].ToString());
                }
            }

            else
            {
                isSucceed = IntegralManager.Instance.UpdateIntegralGifts(gModel);
                if (isSucceed)
                {
                    MessageBoxHelper.Show(Application.Current.Resources["UpdateSucceedPromptsInformation"].ToString());
                    // 记录数据操作日志
                    string strLogCenter = string.Format(Application.Current.Resources["GiftsInfoEditFormUpdateSucceedLog"].ToString(), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, old_giftName, textboxName.Text, old_jifen, textboxIntegral.InputValue);
                    //记录日志数据
                    SystemLogger.InsertLoggerToSystem(Application.Current.Resources["VipPointLogTitle"].ToString(), strLogCenter, 0);
                    // Closing returns control to the caller's ShowDialog.
                    Close();
                }
                else
                {
                    MessageBoxHelper.Show(Application.Current.Resources["UpdateFailedPromptsInformation"].ToString());
                }
            }
        }
    }
}
