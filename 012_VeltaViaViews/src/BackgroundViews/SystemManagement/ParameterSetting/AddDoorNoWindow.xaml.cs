/*
 * Dialog that adds or edits one channel-number record (base_mdz_device_info) under a parent mdz
 * record. The caller sets mdzInfo to add a record or mdzDeviceModel to edit one, before the window
 * loads. Loaded fills the number box and direction radios from that state. Save requires a
 * non-blank number and rejects a number and direction already used under the same parent. It then
 * adds or updates through AccessGateManager, notifies the web service, and closes only when the
 * save reports success.
 */
using System;
using System.Windows;

using FenteTia.Template;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.Buttons;
using VeltaVia.Modules.LogManager;
using FenteTia.Modules;

using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.StaticVariables;
using System.Windows.Controls;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting
{
    /// <summary>
    /// 添加通道号的窗口类
    /// </summary>
    public partial class AddDoorNoWindow : WindowBase
    {
        /// <summary>
        /// Parent record for add mode, and the first choice for the parent pk in the duplicate
        /// check.
        /// </summary>
        public base_mdz_info mdzInfo = null;
        /// <summary>
        /// Record being edited; null means add mode, which decides both the Loaded defaults and the
        /// add-or-update branch.
        /// </summary>
        public base_mdz_device_info mdzDeviceModel = null;
        /// <summary>
        /// 添加通道号的窗口类构造函数
        /// </summary>
        public AddDoorNoWindow()
        {
            InitializeComponent();
        }

        private void TzxButtonSave_Click(object sender, RoutedEventArgs e)
        {

            // Trim is used only for this test, so whitespace-only input is rejected while the
            // saved v_no keeps the text as typed.
            if (string.IsNullOrEmpty(TzxTextBoxDoorNo.Text.Trim()))
            {
                MessageBoxHelper.ShowMessage("通道号不能为空", "提示");
                return;
            }


            bool b = false;

            // Direction flag: 0 when the Enter radio is checked, otherwise 1, so a null IsChecked
            // also maps to 1.
            var flag = RadioButtonEnter.IsChecked == true ? 0 : 1;

            if (mdzInfo != null)
            {
                // A non-null result is treated as a record under this parent already holding this
                // number and flag.
                var mdzinfoDeviceModel = GarviTro.BLL.BaseDataManagement.AccessGateManager.Instance.GetMdzInfoDeviceSetModelBypkAndNo(mdzInfo.pk, TzxTextBoxDoorNo.Text.Trim(),flag);

                if (mdzinfoDeviceModel != null) {

                    // A match is a conflict unless it is the record being edited; for example,
                    // re-saving record pk 7 that finds pk 7 passes, but finding pk 9 stops the
                    // save.
                    if (mdzDeviceModel == null || (mdzDeviceModel != null && mdzDeviceModel.pk != mdzinfoDeviceModel.pk))
                    {
                        MessageBoxHelper.ShowMessage("当前配置的通道号已经存在", "提示");
                        return;
                    }
                }
            }
            else if (mdzDeviceModel != null)
            {
                // Without mdzInfo, the parent pk comes from the edited record's nullable
                // i_mdz_info_pk via .Value.
                var mdzinfoDeviceModel = GarviTro.BLL.BaseDataManagement.AccessGateManager.Instance.GetMdzInfoDeviceSetModelBypkAndNo(mdzDeviceModel.i_mdz_info_pk.Value, TzxTextBoxDoorNo.Text.Trim(), flag);

                if (mdzinfoDeviceModel != null)
                {

                    if (mdzDeviceModel == null || (mdzDeviceModel != null && mdzDeviceModel.pk != mdzinfoDeviceModel.pk))
                    {
                        MessageBoxHelper.ShowMessage("当前配置的通道号已经存在", "提示");
                        return;
                    }
                }
            }

            if (mdzDeviceModel == null)
            {
                base_mdz_device_info model = new base_mdz_device_info();

                model.i_door_flag = RadioButtonEnter.IsChecked == true ? 0 : 1;
                model.i_mdz_info_pk = mdzInfo.pk;
                model.t_create_time = System.DateTime.Now;
                model.v_no = TzxTextBoxDoorNo.Text;
                model.i_operator_pk = PublicVariables.CurrentUser.pk;
                model.v_operator = PublicVariables.CurrentUser.v_name;


                 b = GarviTro.BLL.BaseDataManagement.AccessGateManager.Instance.AddMdzInfoDeviceSet(model);
                // Called with the new model's pk whether or not the add returned true.
                WebServiceManager.Instance.AddDoorMdzSysParamsHardware(model.pk.ToString());
            }
            else
            {
                // Edits the caller's object in place, so the caller sees the new values even if
                // the update fails.
                mdzDeviceModel.i_door_flag = RadioButtonEnter.IsChecked == true ? 0 : 1;
                mdzDeviceModel.v_no = TzxTextBoxDoorNo.Text;

                 b = GarviTro.BLL.BaseDataManagement.AccessGateManager.Instance.UpdateMdzInfoDeviceSet(mdzDeviceModel);
                WebServiceManager.Instance.UpdateDoorMdzSysParamsHardware(mdzDeviceModel.pk.ToString());
            }

            // On failure the window stays open so the user can correct and retry.
            if (b)
            {
                MessageBoxHelper.ShowMessage("保存成功", "提示");
                this.Close();

            }
            else
            {
                MessageBoxHelper.ShowMessage("保存失败", "提示");
            }
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (mdzDeviceModel == null)
            {
                TzxTextBoxDoorNo.Text = "";
                // Add mode defaults to the Enter direction, matching flag 0.
                RadioButtonEnter.IsChecked = true;
            }
            else
            {
                TzxTextBoxDoorNo.Text = mdzDeviceModel.v_no;

                // Flag 0 selects Enter; any other value selects Come, mirroring the 0/1 mapping
                // used when saving.
                if (mdzDeviceModel.i_door_flag == 0)
                {
                    RadioButtonEnter.IsChecked = true;
                }
                else
                {
                    RadioButtonCome.IsChecked = true;
                }
            }
        }
    }
}
