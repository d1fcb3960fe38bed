/*
 * Edits one equipment rental item, in add mode when selectEquipmentModel is null and in edit mode
 * otherwise. On load, the form is filled either with defaults or from the passed model. On save,
 * the name is checked, the form values are written to a new or the passed model, and the item is
 * stored through EquipmentRentoutManager. The action is logged only after the store call succeeds,
 * and the window closes only then. The two radio buttons choose between timed billing (type 0) and
 * per-item billing (type 1); their Checked handlers keep the buttons mutually exclusive.
 */
using System;
using System.Windows;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.EquipmentManager
{
    /// <summary>
    /// 新增或修改设备租赁项目
    /// </summary>
    public partial class AddEquipmentWindow : WindowBase
    {
        /// <summary>
        /// The caller must assign this before the window loads, because both Loaded and Save branch
        /// on whether it is null.
        /// </summary>
        public base_equipment_rentout selectEquipmentModel = null;//修改传递的参数对象

        public AddEquipmentWindow()
        {
            InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The handlers are attached before IsChecked is set below, so setting one button
            // already clears the other.
            RadioButtonTime.Checked += RadioButtonTime_Checked;
            RadioButtonEvery.Checked += RadioButtonEvery_Checked;
            if (selectEquipmentModel == null)//新增
            {
                TextBoxEquipmentName.Text = "";
                RadioButtonTime.IsChecked = true;
                TextBoxMinuteTime.Text = "10.00";
                TextBoxMinutePrice.Text = "5.00";
                TextBoxEveryPrice.Text = "50.00";
            }
            else//修改
            {
                TextBoxEquipmentName.Text = selectEquipmentModel.v_equipment_name;
                if (selectEquipmentModel.i_type == 0)
                {
                    RadioButtonTime.IsChecked = true;
                }
                else
                {
                    RadioButtonEvery.IsChecked = true;
                }
                // A null field shows as "0" because GetValueOrDefault is used, and all three
                // fields are filled whatever the type is.
                TextBoxMinuteTime.Text = selectEquipmentModel.i_minute_time.GetValueOrDefault().ToString();
                TextBoxMinutePrice.Text = selectEquipmentModel.f_minute_price.GetValueOrDefault().ToString();
                TextBoxEveryPrice.Text = selectEquipmentModel.f_every_price.GetValueOrDefault().ToString();

                // A null or any value other than 1 leaves the box unchecked.
                ckbDiscount.IsChecked = (selectEquipmentModel.i_discount == 1);//是否参与折扣
                ckbMemConsumption.IsChecked = (selectEquipmentModel.i_mem_consumption == 1);//使用余额预消费
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // An empty or whitespace-only name stops the save, and the window stays open for
            // correction.
            if (string.IsNullOrEmpty(TextBoxEquipmentName.Text.Trim()))
            {
                MessageBoxHelper.PopInformationWindow("设备名称不能为空！");
                return;
            }
            if (selectEquipmentModel == null)
            {
                base_equipment_rentout equipmentModel = new base_equipment_rentout();
                equipmentModel.v_equipment_name = TextBoxEquipmentName.Text.Trim();
                equipmentModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                equipmentModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                equipmentModel.t_create_time = DateTime.Now;

                // A null IsChecked counts as unchecked and is stored as 0.
                equipmentModel.i_discount = ckbDiscount.IsChecked.GetValueOrDefault() ? 1 : 0;//是否参与折扣
                equipmentModel.i_mem_consumption = ckbMemConsumption.IsChecked.GetValueOrDefault() ? 1 : 0;//使用余额预消费

                // Only the fields of the chosen billing type are written; for example, with
                // per-item billing only f_every_price is set, and the minute fields stay unset on
                // the new model.
                if (RadioButtonTime.IsChecked.GetValueOrDefault())//计时
                {
                    equipmentModel.i_type = 0;
                    equipmentModel.i_minute_time = DataExtensions.ConvertStringToInt(TextBoxMinuteTime.Text);
                    equipmentModel.f_minute_price = TextBoxMinutePrice.InputValue;
                }
                else//计件
                {
                    equipmentModel.i_type = 1;
                    equipmentModel.f_every_price = TextBoxEveryPrice.InputValue;
                }
                bool isSucceed = EquipmentRentoutManager.Instance.AddEquipment(equipmentModel);
                // On failure the method returns before logging and before Close, so the user can
                // retry from the same form.
                if (!isSucceed)
                {
                    MessageBoxHelper.PopInformationWindow("设备租赁项目新增失败！");
                    return;
                }
                // The flags are shown as yes only when they equal 1; null or any other value is
                // shown as no.
                string log = string.Format("操作员【{0}】,工号【{1}】,新增设备租赁项目【{2}】,是否参与折扣【{3}】,使用余额预消费【{4}】。",
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, equipmentModel.v_equipment_name,
                        equipmentModel.i_discount.GetValueOrDefault() == 1 ? "是" : "否",
                        equipmentModel.i_mem_consumption.GetValueOrDefault() == 1 ? "是" : "否");
                SystemLogger.InsertLoggerToSystem("系统参数设置", log);
            }
            else
            {
                // The edits are written straight onto the caller's object before the update call,
                // so they stay on it even when UpdateEquipment returns false.
                selectEquipmentModel.v_equipment_name = TextBoxEquipmentName.Text.Trim();
                selectEquipmentModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                selectEquipmentModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                selectEquipmentModel.t_create_time = DateTime.Now;
                selectEquipmentModel.i_discount = ckbDiscount.IsChecked.GetValueOrDefault() ? 1 : 0;//是否参与折扣
                selectEquipmentModel.i_mem_consumption = ckbMemConsumption.IsChecked.GetValueOrDefault() ? 1 : 0;//使用余额预消费
                // Switching the type in edit mode leaves the other type's stored prices on the
                // model, since only the chosen type's fields are overwritten.
                if (RadioButtonTime.IsChecked.GetValueOrDefault())//计时
                {
                    selectEquipmentModel.i_type = 0;
                    selectEquipmentModel.i_minute_time = DataExtensions.ConvertStringToInt(TextBoxMinuteTime.Text);
                    selectEquipmentModel.f_minute_price = TextBoxMinutePrice.InputValue;
                }
                else//计件
                {
                    selectEquipmentModel.i_type = 1;
                    selectEquipmentModel.f_every_price = TextBoxEveryPrice.InputValue;
                }
                bool isSucceed = EquipmentRentoutManager.Instance.UpdateEquipment(selectEquipmentModel);
                if (!isSucceed)
                {
                    MessageBoxHelper.PopInformationWindow("设备租赁项目修改失败！");
                    return;
                }
                string log = string.Format("操作员【{0}】,工号【{1}】,修改设备租赁项目【{2}】,是否参与折扣【{3}】,使用余额预消费【{4}】。",
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, selectEquipmentModel.v_equipment_name,
                        selectEquipmentModel.i_discount.GetValueOrDefault() == 1 ? "是" : "否",
                        selectEquipmentModel.i_mem_consumption.GetValueOrDefault() == 1 ? "是" : "否");
                SystemLogger.InsertLoggerToSystem("系统参数设置", log);
            }
            // Close is reached only after a successful add or update, because each failure path
            // returns earlier.
            this.Close();
        }

        /// <summary>
        /// Clears the other button so that exactly one billing type ends up selected.
        /// </summary>
        private void RadioButtonTime_Checked(object sender, RoutedEventArgs e)
        {
            RadioButtonEvery.IsChecked = false;
        }

        private void RadioButtonEvery_Checked(object sender, RoutedEventArgs e)
        {
            RadioButtonTime.IsChecked = false;
        }
    }
}
