using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.CheckoutManager;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        #region 方法

        /// <summary>
        /// 显示打印预览
        /// </summary>
        /// <param name="fixedDoc"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddPrintPage(ref FixedDocument fixedDoc, PrintPageType pageType, bill_order_data model, List<base_hand_info> shoeList, base_hand_info handWork)
        {
            // The default receipt layout. An invoice print swaps in a different layout, and every
            // name searched below must exist in both layouts, otherwise that field is quietly
            // skipped.
            var pageURI = new Uri(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446568), UriKind.Relative);
            //开发票类型
            if (pageType == PrintPageType.Invoice)
            {
                pageURI = new Uri(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446726), UriKind.Relative);
            }

            // If the page resource fails to cast to FixedPage, nothing is added to the document
            // and the method returns without any error.
            FixedPage page = Application.LoadComponent(pageURI) as FixedPage;
            if (page != null)
            {
                // The margin is applied before any content is filled in, so all later fields share
                // the same printer offsets.
                page.Margin = PrintHelper.PrintHelper.GetPrintThickNess(x2XpLMilTxh);
                if (page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(51462)) is TextBlock billNoText)
                    billNoText.Text = model.v_no;

                if (page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(51486)) is TextBlock operatorText)
                    operatorText.Text = model.v_operator_name;

                if (page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446934)) is TextBlock payTimeText)
                    payTimeText.Text = model.t_pay_time.ToString();

                //2020-10-28 更新打印的时候将用到的手牌打印出来
                if (shoeList != null && shoeList.Count > 0)
                {
                    string handno = "";
                    // The grouping key is type id plus type name, but only the name is kept. Two
                    // types that share a name still count as separate groups, which sends the page
                    // to the mixed-type layout.
                    var handTypes = shoeList.GroupBy(t => new { t.i_type, t.v_type_name }).Select(ie => new { ie.Key.v_type_name }).ToList();
                    //如果所有的手牌都是一类型
                    if (handTypes.Count == 1)
                    {
                        var _handtype = handTypes.Select(t => t.v_type_name).FirstOrDefault();
                        // If the only type has an empty name, the whole single-type block is
                        // skipped, so neither the count nor the numbers are printed.
                        if (!string.IsNullOrEmpty(_handtype))
                        {
                            var typeLab = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490662)) as WrapPanel;
                            if (typeLab != null)
                            {
                                typeLab.Visibility = Visibility.Visible;
                                var tlabTxt = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490696)) as TextBlock;
                                if (tlabTxt != null)
                                    tlabTxt.Text = _handtype;
                                var shuliang = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490722)) as TextBlock;
                                if (shuliang != null)
                                    shuliang.Text = shoeList.Count.ToString() + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490750);
                            }

                            var shunumslab = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490756)) as WrapPanel;
                            if (shunumslab != null)
                            {
                                shunumslab.Visibility = Visibility.Visible;
                                foreach (base_hand_info item in shoeList)
                                {
                                    // Each number is followed by a separator. The TrimEnd below
                                    // removes only a trailing full-width comma, so that separator
                                    // must stay a full-width comma or it will be left at the end.
                                    handno += item.v_no + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(311762);
                                }

                                var numstxt = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490776)) as TextBlock;
                                if (numstxt != null)
                                    numstxt.Text = handno.TrimEnd('，');
                            }
                        }
                    }
                    else if (handTypes.Count > 1)
                    {
                        //超过
                        var typeLab = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490798)) as WrapPanel;
                        if (typeLab != null)
                        {
                            typeLab.Visibility = Visibility.Visible;
                            var tlabTxt = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490828)) as TextBlock;
                            if (tlabTxt != null)
                                tlabTxt.Text = shoeList.Count.ToString() + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(490856);
                        }

                        // This panel and its text block are the same ones the returned-item
                        // section below looks up. If both a list and a returned item are passed,
                        // that section overwrites this text.
                        var shunumslab = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(51420)) as WrapPanel;
                        if (shunumslab != null)
                        {
                            shunumslab.Visibility = Visibility.Visible;
                            foreach (base_hand_info item in shoeList)
                            {
                                handno += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21366) + item.v_type_name + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21372) + item.v_no + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(311762);
                            }

                            var numstxt = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446970)) as TextBlock;
                            if (numstxt != null)
                                numstxt.Text = handno.TrimEnd('，');
                        }
                    }

                    // The lock model is a global setting read at print time. The QR models add a
                    // code for every tag with no check, while the older ID-card models below add a
                    // barcode only for tags found in the QR dictionary.
                    if (VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF009ProLock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008QRLock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF003QRLock)
                    {
                        //兼容二维码
                        var _ProQRCodePanel = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446992)) as StackPanel;
                        if (_ProQRCodePanel != null)
                        {
                            // A code control is added for each tag, so duplicate numbers in the
                            // list print duplicate codes.
                            foreach (base_hand_info item in shoeList)
                            {
                                AddQRCodeControl(_ProQRCodePanel, item.v_no);
                            }

                            // The description is shown even when the list adds no code controls to
                            // the panel.
                            ShowQrcodeDescription(_ProQRCodePanel);
                        }
                    }
                    else if (VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                                VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008Lock
                                ||
                                VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                                VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008Lock_JY
                                ||
                                VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                                VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008Lock_WINER
                                ||
                                VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                                VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF009Lock
                                ||
                                VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                                VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF003Lock
                                ||
                                VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                                VeltaVia.Modules.SmartCabinetLock.CabinetLockType.T57YALock)
                    {
                        //老的兼容ID卡的
                        var _normalQRCodePanel = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446992)) as StackPanel;
                        if (_normalQRCodePanel != null)
                        {
                            foreach (base_hand_info item in shoeList)
                            {
                                if (PublicVariables.DicHandShoeQRcode.ContainsKey(item.v_no))
                                {
                                    AddCodeControlByBarcode(_normalQRCodePanel, item.v_no, false);
                                }
                            }

                            // On the older models the description is shown even when no tag number
                            // was found in the dictionary and no barcode was added.
                            ShowCodeDescription(_normalQRCodePanel, false);
                        }
                    }
                }
                //对退物单的打印方式也要改变
                if (handWork != null)
                {
                    //只进行展示，不放入数据库进行管理
                    var handPanel = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(51420)) as WrapPanel;
                    if (handPanel != null)
                    {
                        handPanel.Visibility = Visibility.Visible;
                        if (page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446970)) is TextBlock handText)
                            handText.Text = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21366) + handWork.v_type_name + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21372) + handWork.v_no;
                    }

                    if (VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF009ProLock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008QRLock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF003QRLock)
                    {
                        //兼容二维码
                        var _ProQRCodePanel = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446992)) as StackPanel;
                        if (_ProQRCodePanel != null && PublicVariables.DicHandShoeQRcode.ContainsKey(handWork.v_no))
                        {
                            AddQRCodeControl(_ProQRCodePanel, handWork.v_no);
                            ShowQrcodeDescription(_ProQRCodePanel);
                        }
                    }
                    else if (VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008Lock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008Lock_JY
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF008Lock_WINER
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF009Lock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.RF003Lock
                            ||
                            VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.CurrentCabinetLockType ==
                            VeltaVia.Modules.SmartCabinetLock.CabinetLockType.T57YALock)
                    {
                        //老的兼容ID卡的
                        var _normalQRCodePanel = page.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446992)) as StackPanel;
                        if (_normalQRCodePanel != null && PublicVariables.DicHandShoeQRcode.ContainsKey(handWork.v_no))
                        {
                            AddCodeControlByBarcode(_normalQRCodePanel, handWork.v_no, false);
                            ShowCodeDescription(_normalQRCodePanel, false);
                        }
                    }
                }
                // The page is wrapped through IAddChild and then added, so one page is appended on
                // each call. The document is passed by ref but is only added to, never replaced.
                var pg = new PageContent();
                ((IAddChild)pg).AddChild(page);
                fixedDoc.Pages.Add(pg);
            }
        }

        /// <summary>
        /// 自动保存账单
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bill_order_data saveOrderBills()
        {
            var orderdata = new bill_order_data();

            // The lookup runs before the null check below, so it is also called with an empty or
            // null current bill number.
            bill_checkout_info billsCheckoutInfo =
                BillsManager.Instance.GetBillCheckoutInfoModel(OrderBillManager.CurrentBillsNo);
            //判定为退账单的结账,账单号传与原单相同
            if (string.IsNullOrEmpty(OrderBillManager.CurrentBillsNo) ||
                billsCheckoutInfo != null)
            {
                OrderBillManager.CurrentBillsNo = OrderBillManager.createOrderNo();
            }

            orderdata.v_no = OrderBillManager.CurrentBillsNo;
            // The relevance number always starts equal to the bill's own number; nothing in this
            // method links it to another bill.
            orderdata.v_relevance_no = orderdata.v_no;
            // All four timestamps use separate DateTime.Now calls, so they can differ by a few
            // ticks. Copy one value if they must match exactly.
            orderdata.t_start_time = DateTime.Now;
            orderdata.t_open_room_time = DateTime.Now;
            orderdata.t_pay_time = DateTime.Now;
            orderdata.t_return_back_time = DateTime.Now;
            orderdata.i_operator_pk = PublicVariables.CurrentUser.pk;
            orderdata.v_operator_name = PublicVariables.CurrentUser.v_name;
            // Status 1 is the default for a normal bill. A return bill overwrites it with 3
            // further down, so this assignment must stay before that block.
            orderdata.i_status = 1;
            orderdata.v_room_name = "吧台";
            orderdata.v_handwork_no = handworkNo;
            orderdata.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
            orderdata.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            // Service fee, room fee and total money all start at zero here. This method sets no
            // amount, so any real totals have to come from the caller.
            orderdata.f_fwf_money = 0;
            orderdata.f_room_money = 0;
            orderdata.f_money = 0;
            orderdata.v_mark = remark;

            //会员扣点类型 0现金结账 1会员记账 2会员结账
            orderdata.i_kt_type = 0;
            orderdata.v_kt_no = PublicVariables.CurrentUser.v_no;
            orderdata.v_kt_name = PublicVariables.CurrentUser.v_name;

            // A return bill is flagged twice, by status 3 and by chargeback 1, and it records the
            // bill it reverses. Both flags are set together, so code reading either one sees the
            // same bills.
            if (isReturnBills)
            {
                orderdata.i_status = 3;
                orderdata.i_chargeback = 1;
                orderdata.v_return_before_no = returnBeforeBillNo;
            }

            // The record is only built here and returned. Nothing in this method writes it to the
            // database.
            return orderdata;
        }

        #endregion 方法
    }
}
