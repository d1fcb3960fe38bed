/*
 * Shows and saves two take-shoes print settings for the organization, and lists each hand type
 * with the print parameters stored for this machine's site. LoadOrgData refreshes settings from
 * the database, sets both check boxes, and rebuilds HandTypeItems from the hand type list. Update
 * writes back only the flags whose checked state differs from the loaded value, then logs the
 * change and closes. Double-clicking a grid row opens a dialog for that hand type and then reloads
 * everything so the grid shows any edits.
 */
using System;
using System.Windows;
using System.Windows.Input;
using FenteTia.Template;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using System.Collections.Generic;
using QuaviNex;
using QuaviNex.Common;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;


namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting
{
    /// <summary>
    /// PickUpShoesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PickUpShoesWindow : WindowBase
    {
        public PickUpShoesWindow()
        {
            InitializeComponent();

            // -1 matches neither checked state, so a setting that was never loaded (null in
            // storage) is always written on save; for example, with the key missing and the box
            // unchecked, -1 != 0 and "0" is stored.
            this.mPrintTakeShoes = -1;
            this.mPrintMergeTakeShoes = -1;
        }

        List<HandTypeList> handTypeItems;

        int mPrintTakeShoes;
        int mPrintMergeTakeShoes;

        //保存
        private void Update(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate box counts as 0.
            var presentValue = this.cbTakeShoesPrint.IsChecked == true ? 1 : 0;
            if (mPrintTakeShoes != presentValue)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_TakeShoes_Print,
                presentValue.ToString());
            }

            var presentMergeValue = this.cbMergeTakeShoesPrint.IsChecked == true ? 1 : 0;
            if (mPrintMergeTakeShoes != presentMergeValue)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_MergeTakeShoes_Print,
                presentMergeValue.ToString());
            }

            // The log entry is written even when neither setting changed.
            var menu = string.Format("操作人:{0}(ID:{1}); 修改机构取鞋设置", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("更新机构设置", menu, 0);

            MessageBoxHelper.Warning("设置保存成功！");

            this.Close();


        }

        public List<HandTypeList> HandTypeItems
        {
            get
            {
                return handTypeItems;
            }

            set
            {
                handTypeItems = value;
                // Raises a change notification so bindings pick up the new list.
                OnPropertyChanged("HandTypeItems");
            }
        }

        private void LoadData(object sender, RoutedEventArgs e)
        {
            LoadOrgData();
        }

        private void LoadOrgData()
        {
            // Runs before the reads below, so both flags and the hand type rows come from the
            // database.
            FrontOfficeParameterSetting.UpdateDeviceSettingFromDatabase();

            //加载取鞋打印
            String takeShoesPrint = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_TakeShoes_Print);
            if (takeShoesPrint != null)
            {
                // int.Parse throws on a non-numeric stored value. A value other than 0 or 1 leaves
                // the box as it was but is kept here, so Update sees a difference and overwrites
                // it.
                mPrintTakeShoes = int.Parse(takeShoesPrint);
                if (mPrintTakeShoes == 0)
                {
                    this.cbTakeShoesPrint.IsChecked = false;
                }
                else if (mPrintTakeShoes == 1)
                {
                    this.cbTakeShoesPrint.IsChecked = true;
                }
            }

            String mergeTakeShoesPrint = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_MergeTakeShoes_Print);
            if (mergeTakeShoesPrint != null)
            {
                mPrintMergeTakeShoes = int.Parse(mergeTakeShoesPrint);
                if (mPrintMergeTakeShoes == 0)
                {
                    cbMergeTakeShoesPrint.IsChecked = false;
                }
                else if (mPrintMergeTakeShoes == 1)
                {
                    cbMergeTakeShoesPrint.IsChecked = true;
                }
            }

            var handTypeList = HandManager.Instance.GetHandTypeModelList();
            List<HandTypeList> items = new List<HandTypeList>();
            if (handTypeList != null && handTypeList.Count > 0)
            {
                // The site number is looked up from this machine's MAC address and selects which
                // parameter row each hand type uses.
                var orgSiteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());

                foreach (var item in handTypeList)
                {

                    HandTypeList model = new HandTypeList();

                    var parameterModel = HandManager.Instance.GetMACHandTypeParameterModel(item.pk, orgSiteNo, 0);

                    model.handTypeModel = item;

                    // Without a parameter row, the hand type is still listed, but its parameter
                    // model and both display texts stay null. A printer type other than 0 or 1
                    // also leaves printMode null.
                    if (parameterModel != null)
                    {
                        model.handTypeParameterModel = parameterModel;
                        if (parameterModel.i_printer_type == 0)
                        {
                            model.printMode = "无打印";

                        }
                        else if (parameterModel.i_printer_type == 1)
                        {
                            model.printMode = "单次打印";
                        }

                        // Any non-zero merge value is shown as "是".
                        if (parameterModel.i_merge_printer == 0)
                        {
                            model.isMergePrinter = "否";
                        }
                        else
                        {
                            model.isMergePrinter = "是";
                        }
                    }
                    

                    items.Add(model);
                }

            }

            // The whole list is replaced, not merged, so repeated loads do not duplicate rows.
            HandTypeItems = items;
        }

        /// <summary>
        /// One grid row: a hand type, its site parameters (which may be null), and the texts shown
        /// for print mode and merge printing.
        /// </summary>
        public class HandTypeList
        {
            public base_hand_type handTypeModel { set; get; }
            public base_hand_type_parameter handTypeParameterModel { set; get; }

            public string printMode { set; get; }
            public string isMergePrinter { set; get; }
        }

        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var selectItem = tzxDataGrid.SelectedItem as HandTypeList;
            if (selectItem != null)
            {
                HandTypePickUpShoesWindow window = new HandTypePickUpShoesWindow();

                // This can be null when the hand type has no parameters for this site.
                window.selectHandTypeModel = selectItem.handTypeParameterModel;
                window.selectHandType = selectItem.handTypeModel;
                window.Owner = this;
                window.ShowDialog();
            }
            // ShowDialog blocks, so this reload runs after the dialog closes. It also runs when no
            // row was selected.
            LoadOrgData();

        }

    }




}
