/*
 * Dialog that adds or edits one equipment record (base_mdz_info). A caller leaves mdz_Info null to
 * add a record, or assigns an existing record before the window loads to edit it. The Loaded
 * handler then fills the number and remark boxes from that record. On save, the entered number is
 * checked for uniqueness through AccessGateManager. The record is then added or updated there, the
 * same number is passed to WebServiceManager, and the window closes only when the store reports
 * success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting
{
    /// <summary>
    /// AddEquipmentWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddEquipmentWindow : WindowBase
    {
        #region  字段和属性

        /// <summary>
        /// The record being edited; null means add mode. Set it after construction and before
        /// Loaded fires, because the constructor clears it and Loaded reads it only once.
        /// </summary>
        public base_mdz_info mdz_Info;
    
        #endregion

        #region 构造函数

        public AddEquipmentWindow()
        {
            mdz_Info = null;
            InitializeComponent();
        }

        #endregion
        #region 事件处理
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Input made only of whitespace counts as empty, so the save stops here.
            if (string.IsNullOrEmpty((TzxTextBoxEquipmentNo.Text.Trim())))
            {
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "请输入箱子机编号!", "友情提示");
                return;
            }
            else
            {
                var temp_mdzInfo = AccessGateManager.Instance.GetMdzInfoSetModelByID(TzxTextBoxEquipmentNo.Text.Trim());
                // A record found by this number is a duplicate unless it is the record being
                // edited. For example, editing pk 5 and keeping its number finds pk 5 again and
                // passes, while finding pk 7 stops the save.
                if (temp_mdzInfo != null && (mdz_Info == null || mdz_Info.pk != temp_mdzInfo.pk) )
                {
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, "箱子机编号已存在!", "友情提示");
                    return;
                }
                else 
                {
                    bool ok = false;
                    // New records take the creation time and operator from the current user. Edits
                    // change only the number and remark, so the stored creator fields are kept.
                    if (mdz_Info == null)
                    {
                        base_mdz_info mdz = new base_mdz_info();
                        mdz.t_create_time = DateTime.Now;
                        mdz.v_id = TzxTextBoxEquipmentNo.Text;
                        mdz.i_operator_pk = PublicVariables.CurrentUser.pk;
                        mdz.v_operator = PublicVariables.CurrentUser.v_name;
                        mdz.v_remark = TextBoxRemark.Text;
                        ok = AccessGateManager.Instance.AddMdzInfoSet(mdz);
                        WebServiceManager.Instance.AddMdzSysParamsHardware(mdz.v_id);

                    }
                    else
                    {
                        mdz_Info.v_id = TzxTextBoxEquipmentNo.Text;
                        mdz_Info.v_remark = TextBoxRemark.Text;
                        ok = AccessGateManager.Instance.UpdateMdzInfoSet(mdz_Info);
                        WebServiceManager.Instance.UpdateMdzSysParamsHardware(mdz_Info.v_id);
                    }
                    if (ok)
                    {
                        MessageBox.Show(System.Windows.Application.Current.MainWindow, "操作成功!", "友情提示");
                        // The window closes only after success, so after a failure the entries
                        // stay on screen for another try.
                        Close();
                    }
                    else
                    {
                        MessageBox.Show(System.Windows.Application.Current.MainWindow, "操作失败!", "友情提示");
                    }
                }
                

            }

        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (mdz_Info == null)
            {
                TzxTextBoxEquipmentNo.Text = "";
                TextBoxRemark.Text = "";
            }
            else
            {
                TzxTextBoxEquipmentNo.Text = mdz_Info.v_id;
                TextBoxRemark.Text = mdz_Info.v_remark;
            }	
        }
    
        #endregion



    }
}
