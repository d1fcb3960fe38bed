/*
 * Shows a row of payment-method buttons used at touch checkout to apply one method to the whole
 * order. On Loaded it reads the cashier ways ordered by sort number. It hides the button of each
 * disabled way and relabels the others with the configured name and, if set, the shortcut key. A
 * click writes the operator and the button caption to the system log, then passes the button's Tag
 * to clickDelegate. The hosting view must assign clickDelegate, or clicks neither log nor act.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.TouchUserControl
{
    /// <summary>
    /// TouchPayTypeInfoUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TouchPayTypeInfoUserControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public TouchPayTypeInfoUserControl()
        {
            clickDelegate = null;
            InitializeComponent();
            // Binds XAML expressions to this control itself.
            this.DataContext = this;
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            string btnc = btn.Content.ToString();

            if (btn == null)
            {
                return;
            }

            // Without a delegate the click is ignored entirely, including the log entry.
            if (clickDelegate != null)
            {
                // The caption logged is the button's current Content, so it includes any shortcut
                // text added on load.
                string des = string.Format("{0}(编号：{1})对整单进行了{2}；"
                , PublicVariables.CurrentUser.v_name
                , PublicVariables.CurrentUser.v_no
                , btnc);
                SystemLogger.InsertLoggerToSystem("触屏收银-支付方式整单批量处理",des,0);
                // The handler receives the Tag, not the caption, so renaming a payment way in the
                // configuration does not change what the handler is given.
                clickDelegate(btn.Tag.ToString());
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TouchPayTypeInfoUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Ways are processed in sort order, so if two records share a v_no, the later one
            // decides that button's state.
            List<base_cashier_way> cashists = CashierWayManager.Instance.GetCashierWayModelList().OrderBy(p=>p.i_sort_number).ToList<base_cashier_way>();
            foreach (base_cashier_way model in cashists)
            {
                // A flag of 1 collapses the matching button. Nothing here makes it visible again,
                // so it stays hidden if Loaded fires again after the way is re-enabled.
                if (model.i_disable_flag == 1)
                {
                    // Only these five codes map to buttons; ways with any other code are skipped.
                    if (model.v_no == "0001") //现金
                    {
                        TzxButtonExXianjin.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (model.v_no == "0005") //微信支付宝
                    {
                        TzxButtonExWechat.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (model.v_no == "0006")
                    {
                        TzxButtonExAlipay.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (model.v_no == "0004")//星星支付
                    {
                        TzxButtonExStarsPay.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (model.v_no == "0002")   //会员卡支付
                    {
                        TzxButtonExMemberCard.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                else
                {
                    // With no shortcut key, the caption is just the configured payment-way name.
                    if (String.IsNullOrEmpty(model.v_shortcut_key))
                    {
                        if (model.v_no == "0001") //现金
                        {
                            TzxButtonExXianjin.Content = model.v_payment_way;
                        }
                        else if (model.v_no == "0005") //微信支付宝
                        {
                            TzxButtonExWechat.Content = model.v_payment_way;
                        }
                        else if (model.v_no == "0006")
                        {
                            TzxButtonExAlipay.Content = model.v_payment_way;
                        }
                        else if (model.v_no == "0004")//星星支付
                        {
                            TzxButtonExStarsPay.Content = model.v_payment_way;
                        }
                        else if (model.v_no == "0002")   //会员卡支付
                        {
                            TzxButtonExMemberCard.Content = model.v_payment_way;
                        }
                    }
                    else
                    {
                        if (model.v_no == "0001") //现金
                        {
                            // For example, a way named 现金 with shortcut key F1 is shown as "现金
                            // F1键".
                            TzxButtonExXianjin.Content = model.v_payment_way + " " + model.v_shortcut_key + "键";
                        }
                        else if (model.v_no == "0005") //微信支付宝
                        {
                            TzxButtonExWechat.Content = model.v_payment_way + " " + model.v_shortcut_key + "键";
                        }
                        else if (model.v_no == "0006")
                        {
                            TzxButtonExAlipay.Content = model.v_payment_way + " " + model.v_shortcut_key + "键";
                        }
                        else if (model.v_no == "0004")//星星支付
                        {
                            TzxButtonExStarsPay.Content = model.v_payment_way + " " + model.v_shortcut_key + "键";
                        }
                        else if (model.v_no == "0002")   //会员卡支付
                        {
                            TzxButtonExMemberCard.Content = model.v_payment_way + " " + model.v_shortcut_key + "键";
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// 单击按钮委托类型
        /// </summary>
        /// <param name="no"></param>
        public delegate void ClickDelegate(string no);

        /// <summary>
        /// 单击按钮委托
        /// </summary>
        public ClickDelegate clickDelegate;
    }
}
