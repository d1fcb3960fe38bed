/*
 * Switches a recorded bill payment among three labels mapped to payment types 0, 13 and 14. The
 * caller sets SelectBillPayment before loading. Loading selects the old-type label from the
 * payment's type and offers, as new types, each kind that has an enabled cashier way and is not
 * the current one. Saving maps the chosen label back to a type and its first enabled cashier way,
 * writes those onto SelectBillPayment and persists it, reporting the result through flag; on
 * success the change may also be uploaded and the window closes.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using QuaviNex.Common;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.FrontDeskViews.DocumentsQuery
{
    /// <summary>
    /// ReplacePaymentMethodWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReplacePaymentMethodWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Edited in place: the save handler writes the new type and cashier way into this same
        /// object before persisting it.
        /// </summary>
        public GarviTro.bill_payment SelectBillPayment = null;
        /// <summary>
        /// Cashier ways loaded on window load; null until then, and saving refuses to proceed while
        /// it is null or empty.
        /// </summary>
        List<GarviTro.base_cashier_way> list;
        /// <summary>
        /// True only after UpdateBillPayment reports success.
        /// </summary>
        public bool flag = false;

        public ReplacePaymentMethodWindow()
        {
            InitializeComponent();
            flag = false;
            list = null;
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Without a payment both boxes stay empty, so saving stops at the missing-selection
            // message.
            if (SelectBillPayment == null)
            {
                return;
            }
            cmbOldPaymentType.Items.Add("现金");
            cmbOldPaymentType.Items.Add("信用卡");
            cmbOldPaymentType.Items.Add("支付宝/微信");
            list = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelList();
            if (list != null && list.Count > 0)
            {
                // Only a cashier way whose type equals the payment's type selects an old label;
                // for any other type, or with no matching way, SelectedIndex stays -1 and every
                // enabled kind is offered as a new one.
                var ee = list.FirstOrDefault(p => p.i_payment_type == SelectBillPayment.i_type);
                if (ee != null)
                {
                    switch (ee.i_payment_type)
                    {
                        case 0:
                            cmbOldPaymentType.SelectedIndex = 0;
                            break;
                        case 13:
                            cmbOldPaymentType.SelectedIndex = 1;
                            break;
                        case 14:
                            cmbOldPaymentType.SelectedIndex = 2;
                            break;
                        default:
                            break;
                    }
                }
                // Example: an old type-0 payment (index 0), with enabled ways for types 13 and 14,
                // offers only those two labels as replacements.
                var val1 = list.FirstOrDefault(p => p.i_payment_type == 0 && p.i_disable_flag == 0);
                if (val1 != null && cmbOldPaymentType.SelectedIndex != 0)
                {
                    cmbNewPaymentType.Items.Add("现金");
                }
                var val2 = list.FirstOrDefault(p => p.i_payment_type == 13 && p.i_disable_flag == 0);
                if (val2 != null && cmbOldPaymentType.SelectedIndex != 1)
                {
                    cmbNewPaymentType.Items.Add("信用卡");
                }
                var val3 = list.FirstOrDefault(p => p.i_payment_type == 14 && p.i_disable_flag == 0);
                if (val3 != null && cmbOldPaymentType.SelectedIndex != 2)
                {
                    cmbNewPaymentType.Items.Add("支付宝/微信");
                }
                
            }
        }

        private void tzxButtonSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (cmbNewPaymentType.SelectedIndex <0)
            {
                MessageBoxHelper.Show("请选择换后支付类型", "系统提示");
                return;
            }
            if (this.list == null || list.Count == 0)
            {
                MessageBoxHelper.Show("没有查询到支付方式，修改失败", "系统提示");
                return;
            }
            // The label text, not the index, chooses the branch, because the new box holds only
            // the kinds added at load and their positions vary.
            var a = cmbNewPaymentType.SelectedItem == null ? "现金" : cmbNewPaymentType.SelectedItem.ToString();
            switch (a)
            {
                case "现金":
                    {
                        // This lookup takes the first enabled way of the type
                        // (i_disable_flag 0).
                        var val1 = list.FirstOrDefault(p => p.i_payment_type == 0 && p.i_disable_flag == 0);
                        // The label was added only when this same lookup on the same list
                        // succeeded, so a label picked from the box does not reach this silent
                        // return.
                        if (val1 == null)
                        {
                            return;
                        }
                        SelectBillPayment.i_type = 0;
                        SelectBillPayment.v_zhifu_type = "现金";
                        SelectBillPayment.i_cashierway_pk = val1.pk;
                        SelectBillPayment.v_cashierway_name = val1.v_payment_way;
                    }
                    break;
                case "信用卡":
                    {
                        var val2 = list.FirstOrDefault(p => p.i_payment_type == 13 && p.i_disable_flag == 0);
                        if (val2 == null)
                        {
                            return;
                        }
                        SelectBillPayment.i_type = 13;
                        SelectBillPayment.v_zhifu_type = "信用卡";
                        SelectBillPayment.i_cashierway_pk = val2.pk;
                        SelectBillPayment.v_cashierway_name = val2.v_payment_way;
                    }
                    break;
                case "支付宝/微信":
                    {
                        var val3 = list.FirstOrDefault(p => p.i_payment_type == 14 && p.i_disable_flag == 0);
                        if (val3 == null)
                        {
                            return;
                        }
                        SelectBillPayment.i_type = 14;
                        SelectBillPayment.v_zhifu_type = "支付宝/微信";
                        SelectBillPayment.i_cashierway_pk = val3.pk;
                        SelectBillPayment.v_cashierway_name = val3.v_payment_way;
                    }
                    break;
                default:
                    break;
            }
            if (SelectBillPayment != null)
            {
                // On failure the window stays open while the in-memory payment already carries the
                // new values.
                this.flag = BillsManager.Instance.UpdateBillPayment(SelectBillPayment);
                if (!this.flag)
                {
                    MessageBoxHelper.Show("替换失败", "系统提示");
                }
                else
                {
                    // The upload runs only after a successful update and only when
                    // isBossAllowUpload returns true.
                    if (WebServiceManager.Instance.isBossAllowUpload())
                    {
                        // The JSON payload carries the bill number and, when the order is found,
                        // its shift key.
                        Dictionary<string, object> dicErrorReport = new Dictionary<string, object>();
                        dicErrorReport.Add("v_bill_no", SelectBillPayment.v_bill_no);
                        var orderdata = BillsManager.Instance.GetBillOrderDataModel(SelectBillPayment.v_bill_no);
                        if (orderdata != null)
                        {
                            dicErrorReport.Add("i_shift_pk", orderdata.i_shift_pk);
                        }
                        WebServiceManager.Instance.BossUpdatePayment(JsonHelper.ToJson(dicErrorReport));
                    }
                    this.Close();
                }
            }
        }

    }
}
