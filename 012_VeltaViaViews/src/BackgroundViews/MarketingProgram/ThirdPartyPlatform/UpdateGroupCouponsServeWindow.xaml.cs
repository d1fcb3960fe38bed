/*
 * Creates or edits one base_coupons_info record that ties MeiTuan and DouYin SKU IDs to a goods
 * item, a service item or a package. If SelectedCouponInfo is null when the window loads, the form
 * starts blank for a new coupon; otherwise it is filled from that record. On load the window
 * fetches three lists, and three radio buttons choose which one feeds cmbInfo. Save checks the SKU
 * IDs and the chosen item, adds or updates the record through ThirdPartyPlatformManager, calls
 * WebServiceManager.UpdateCouponRelation with the record's key, and then closes. A caller must set
 * SelectedCouponInfo before the window loads, because InitControl reads it only at that point.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Modules.StaticVariables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.Loadings;
using GarviTro.BLL.MarketingProgramManagement;
using FenteTia.Controls.Labels;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.Common;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.ThirdPartyPlatform
{
    /// <summary>
    /// UpdateGroupCouponsServeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateGroupCouponsServeWindow : WindowBase
    {
       
        /// <summary>
        /// Null means create. Otherwise save writes the form values straight into this object,
        /// before UpdateCouponsInfo is called, so the caller's instance holds them whatever that
        /// call returns.
        /// </summary>
        public base_coupons_info SelectedCouponInfo = null;
        /// <summary>
        /// Holds only goods with i_deactivate == 0. A null or empty result from GetGoodsModelList
        /// is kept as returned.
        /// </summary>
        private List<base_goods_info> goodList;
        private List<base_server_item_info> serverList;
        private List<sale_package_data> packageList;
        public UpdateGroupCouponsServeWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The handlers are attached before InitControl. Setting IsChecked in the edit path
            // then raises Checked, which sets lblGoodName to match the stored relation type.
            RadioButtonGoods.Checked += RadioButtonGoods_Checked;
            RadioButtonServer.Checked += RadioButtonServer_Checked;
            RadioButtonPackage.Checked += RadioButtonPackage_Checked;
            goodList = GoodsManagement.Instance.GetGoodsModelList();
            if (goodList != null && goodList.Count > 0)
            {
                goodList = goodList.Where(p => p.i_deactivate == 0).ToList();
            }
            serverList = GoodsManagement.Instance.GetServiceItemModelList();
            packageList = MarketingProgramManager.Instance.GetPackageDataModelList(0);
            
            InitControl();
           


        }

        private void InitControl()
        {
            if (this.SelectedCouponInfo == null)
            {
                // New coupon defaults: both platforms are enabled, both amounts are zero, and
                // cmbInfo starts on the goods list.
                cbMeiTuan.IsChecked = true;
                cbDouYin.IsChecked = true;
                txtDyMoney.InputValue = 0;
                txtSSMoney.InputValue = 0;
                txtName.Text = "";
                txtMeiTuanID.Text = "";
                txtDouYinID.Text = "";
                cmbInfo.ItemsSource = goodList;
                
            }
            else
            {
                cbMeiTuan.IsChecked = (SelectedCouponInfo.i_mt_zxhx == 1);
                cbDouYin.IsChecked = (SelectedCouponInfo.i_dy_zxhx == 1);
                // Both amounts are read through .Value, so a record being edited must have them
                // set. They are shown with two decimals, so 12.5 becomes "12.50".
                txtDyMoney.Text = SelectedCouponInfo.f_offset_money.Value.ToString("0.00");
                txtSSMoney.Text = SelectedCouponInfo.f_real_money.Value.ToString("0.00");
                txtName.Text = SelectedCouponInfo.v_coupon_name;
                txtMeiTuanID.Text = SelectedCouponInfo.v_sku_meituan_id;
                txtDouYinID.Text = SelectedCouponInfo.v_sku_douyin_id;

                base_goods_info selG = null;
                base_server_item_info selS = null;
                sale_package_data selP = null;
                // Relation codes 1, 2 and 3 stand for goods, service item and package, the same
                // codes that save writes. A stored item is matched by v_no against v_item_code. If
                // no match is found, for example goods that were filtered out as deactivated,
                // SelectedItem stays null and save asks the user to choose again. Any other code
                // checks no radio button here.
                if (SelectedCouponInfo.i_relation_type == 1)
                {
                    cmbInfo.ItemsSource = goodList;
                    RadioButtonGoods.IsChecked = true;
                    selG = goodList.Find(e => e.v_no == SelectedCouponInfo.v_item_code);
                    cmbInfo.SelectedItem = selG;
                }
                else if(SelectedCouponInfo.i_relation_type == 2)
                {
                    // IsChecked already raises RadioButtonServer_Checked, which assigns
                    // serverList. The next line assigns the same list again, so the selection
                    // below is made against it.
                    RadioButtonServer.IsChecked = true;
                    cmbInfo.ItemsSource = serverList;
                    selS = serverList.Find(e => e.v_no == SelectedCouponInfo.v_item_code);
                    cmbInfo.SelectedItem = selS;
                }
                else if(SelectedCouponInfo.i_relation_type == 3)
                {
                    RadioButtonPackage.IsChecked = true;
                    cmbInfo.ItemsSource = packageList;
                    selP = packageList.Find(e => e.v_no == SelectedCouponInfo.v_item_code);
                    cmbInfo.SelectedItem = selP;
                }
            }
        }

        /// <summary>
        /// Each radio handler swaps both the label and cmbInfo's list. An item chosen from another
        /// list cannot carry over, so the user must pick again after switching.
        /// </summary>
        private void RadioButtonPackage_Checked(object sender, RoutedEventArgs e)
        {
            lblGoodName.Content = "服务套卡：";
            
            cmbInfo.ItemsSource = packageList;
        }

        private void RadioButtonServer_Checked(object sender, RoutedEventArgs e)
        {
            lblGoodName.Content = "服务项目：";
            cmbInfo.ItemsSource = serverList;
        }

        private void RadioButtonGoods_Checked(object sender, RoutedEventArgs e)
        {
            lblGoodName.Content = "服务商品：";
            cmbInfo.ItemsSource = goodList;
        }

        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // An ID is required only while its checkbox is checked. A non-blank ID is still
            // format-checked when its box is unchecked, because it is saved either way.
            if (cbMeiTuan.IsChecked.GetValueOrDefault() && string.IsNullOrEmpty(txtMeiTuanID.Text))
            {
                CommonFunction.ShowPromptWindow("请输入美团SKU ID！", enumPromptWindowType.fail);
                return;
            }
            else if (!string.IsNullOrEmpty(txtMeiTuanID.Text.Trim()))
            {
                decimal skuId = 0;
                // TryParse alone would accept "12.5", so the extra "." test rejects any decimal
                // point and leaves plain digit text such as "123456". The method returns early, so
                // later checks and the save do not run.
                if (!decimal.TryParse(txtMeiTuanID.Text.Trim(), out skuId)||txtMeiTuanID.Text.Trim().Contains("."))
                {
                    CommonFunction.ShowPromptWindow("请输入数字类型的美团SKU ID！", enumPromptWindowType.fail);
                    txtMeiTuanID.Focus();
                    return;
                }
            }
            if (cbDouYin.IsChecked.GetValueOrDefault() && string.IsNullOrEmpty(txtDouYinID.Text))
            {
                CommonFunction.ShowPromptWindow("请输入抖音SKU ID！", enumPromptWindowType.fail);
                return;
            }
            else if (!string.IsNullOrEmpty(txtDouYinID.Text.Trim()))
            {
                decimal skuId = 0;
                if (!decimal.TryParse(txtDouYinID.Text.Trim(), out skuId) || txtDouYinID.Text.Trim().Contains("."))
                {
                    CommonFunction.ShowPromptWindow("请输入数字类型的抖音SKU ID！", enumPromptWindowType.fail);
                    txtDouYinID.Focus();
                    return;
                }
            }
            // An ID conflicts only when the lookup returns a coupon other than the one being
            // edited, compared by pk. Editing a coupon without changing its own IDs therefore
            // passes. The DouYin lookup reuses couponInfo and overwrites the MeiTuan result.
            base_coupons_info couponInfo = null;
            if (!string.IsNullOrEmpty(txtMeiTuanID.Text.Trim()))
            {
                couponInfo = ThirdPartyPlatformManager.Instance.getjstcModelByMeiTuanID(txtMeiTuanID.Text.Trim(), -1);
                if (couponInfo != null && (SelectedCouponInfo == null || SelectedCouponInfo.pk != couponInfo.pk))
                {
                    CommonFunction.ShowPromptWindow("已存在该SKU ID的优惠券！", enumPromptWindowType.fail);
                    return;
                }
            }
            if (!string.IsNullOrEmpty(txtDouYinID.Text.Trim()))
            {
                couponInfo = ThirdPartyPlatformManager.Instance.getjstcModelByDouYinID(txtDouYinID.Text.Trim(), -1);
                if (couponInfo != null && (SelectedCouponInfo == null || SelectedCouponInfo.pk != couponInfo.pk))
                {
                    CommonFunction.ShowPromptWindow("已存在该SKU ID的优惠券！", enumPromptWindowType.fail);
                    return;
                }
            }
            base_goods_info g = null;
            base_server_item_info s = null;
            sale_package_data p = null;
            // Only the cast for the checked radio runs. The cast is valid because the radio
            // handlers keep cmbInfo's list in step with the checked radio.
            if (RadioButtonGoods.IsChecked.GetValueOrDefault())
            {
                g = (base_goods_info)cmbInfo.SelectedItem;
                if (g == null)
                {
                    CommonFunction.ShowPromptWindow("请选择关联关系的服务商品", enumPromptWindowType.fail);
                    return;
                }
            }
            if (RadioButtonServer.IsChecked.GetValueOrDefault())
            {
                s = (base_server_item_info)cmbInfo.SelectedItem;
                if (s == null)
                {
                    CommonFunction.ShowPromptWindow("请选择关联关系的服务项目", enumPromptWindowType.fail);
                    return;
                }
            }
            if (RadioButtonPackage.IsChecked.GetValueOrDefault())
            {
                p = (sale_package_data)cmbInfo.SelectedItem;
                if (p == null)
                {
                    CommonFunction.ShowPromptWindow("请选择关联关系的服务套餐", enumPromptWindowType.fail);
                    return;
                }
            }
            // If no radio button is checked, rtype stays 0 and itemNo and itemName stay empty, and
            // the save still goes ahead.
            int rtype = 0;
            string itemNo = "";
            string itemName = "";
            if (RadioButtonGoods.IsChecked.GetValueOrDefault())
            {
                rtype = 1;
                itemNo = g.v_no;
                itemName = g.v_name;
            }
            else if (RadioButtonServer.IsChecked.GetValueOrDefault())
            {
                rtype = 2;
                itemNo = s.v_no;
                itemName = s.v_name;
            }
            else if (RadioButtonPackage.IsChecked.GetValueOrDefault())
            {
                rtype = 3;
                itemNo = p.v_no;
                itemName = p.v_name;
            }
            if (SelectedCouponInfo == null)
            {
                base_coupons_info info = new base_coupons_info();
                // The amounts come from InputValue, while InitControl fills the edit form through
                // Text. The SKU IDs are stored as typed, not trimmed, even though the checks above
                // used trimmed text.
                info.f_offset_money = this.txtDyMoney.InputValue;
                info.f_real_money = txtSSMoney.InputValue;
                info.i_dy_zxhx = (cbDouYin.IsChecked.GetValueOrDefault() ? 1 : 0);
                info.i_mt_zxhx = (cbMeiTuan.IsChecked.GetValueOrDefault()? 1 : 0);
                // The operator and create time are set only when a coupon is created. The update
                // path leaves them as loaded.
                info.i_operator_pk = PublicVariables.CurrentUser.pk;
                info.i_relation_type = rtype;
                info.t_create_time = DateTime.Now;
                info.v_coupon_name = txtName.Text;
                info.v_item_code = itemNo;
                info.v_item_name = itemName;
                info.v_operator_name = PublicVariables.CurrentUser.v_name;
                info.v_sku_douyin_id = txtDouYinID.Text;
                info.v_sku_meituan_id = txtMeiTuanID.Text;
                // A key greater than 0 counts as success. That new key is what
                // UpdateCouponRelation receives. On failure the method returns, and the window
                // stays open with the input intact.
                int retID = ThirdPartyPlatformManager.Instance.AddCouponsInfo(info);
                if (retID>0)
                {
                    WebServiceManager.Instance.UpdateCouponRelation(retID);
                    CommonFunction.ShowPromptWindow("添加成功", enumPromptWindowType.success);
                   
                }
                else
                {
                    CommonFunction.ShowPromptWindow("添加失败", enumPromptWindowType.fail);
                    return;
                }
            }
            else
            {

                // The same fields as on create are copied from the form, apart from the operator
                // and create time.
                SelectedCouponInfo.f_offset_money = this.txtDyMoney.InputValue;
                SelectedCouponInfo.f_real_money = txtSSMoney.InputValue;
                SelectedCouponInfo.i_dy_zxhx = (cbDouYin.IsChecked.GetValueOrDefault() ? 1 : 0);
                SelectedCouponInfo.i_mt_zxhx = (cbMeiTuan.IsChecked.GetValueOrDefault() ? 1 : 0);
                SelectedCouponInfo.i_relation_type = rtype;
                SelectedCouponInfo.v_coupon_name = txtName.Text;
                SelectedCouponInfo.v_item_code = itemNo;
                SelectedCouponInfo.v_item_name = itemName;

                SelectedCouponInfo.v_sku_douyin_id = txtDouYinID.Text;
                SelectedCouponInfo.v_sku_meituan_id = txtMeiTuanID.Text;
                bool ret = ThirdPartyPlatformManager.Instance.UpdateCouponsInfo(SelectedCouponInfo);
                if (ret)
                {
                    // Runs only after UpdateCouponsInfo returns true, and uses the existing pk.
                    WebServiceManager.Instance.UpdateCouponRelation(SelectedCouponInfo.pk);
                    CommonFunction.ShowPromptWindow("保存成功", enumPromptWindowType.success);
                }
                else
                {
                    CommonFunction.ShowPromptWindow("保存失败", enumPromptWindowType.fail);
                    return;
                }
            }
            // Reached only after a successful add or update. Every validation or save failure
            // returns earlier, leaving the window open.
            this.Close();
        }

        /// <summary>
        /// The null check lets this handler run safely if Checked fires before txtMeiTuanID has
        /// been assigned.
        /// </summary>
        private void cbMeiTuan_Checked(object sender, RoutedEventArgs e)
        {
            if (txtMeiTuanID != null)
            {
                txtMeiTuanID.IsEnabled = true;
            }
        }

        /// <summary>
        /// Only disables the field. Any text in it is kept, and it is still validated and saved.
        /// </summary>
        private void cbMeiTuan_Unchecked(object sender, RoutedEventArgs e)
        {
            if (txtMeiTuanID != null)
            {
                txtMeiTuanID.IsEnabled = false;
            }
        }

        /// <summary>
        /// Mirrors cbMeiTuan_Checked for the DouYin ID field, with the same null guard.
        /// </summary>
        private void cbDouYin_Checked(object sender, RoutedEventArgs e)
        {
            if (txtDouYinID != null)
            {
                txtDouYinID.IsEnabled = true;
            }
        }

        /// <summary>
        /// Disables the DouYin ID field but keeps its text, which save still validates and stores.
        /// </summary>
        private void cbDouYin_Unchecked(object sender, RoutedEventArgs e)
        {
            if (txtDouYinID != null)
            {
                txtDouYinID.IsEnabled = false;
            }
        }
    }
}
