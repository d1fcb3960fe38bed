/*
 * Builds one printable receipt page from a XAML page template and adds it to a FixedDocument. Init
 * loads the template, picks one of two binding routines by the state value, then attaches the
 * page. The routines look up named elements on the page and fill them from the receipt model,
 * front-office parameter settings, and the shared POS session in CommonFunction. binddatas reads
 * the consumption record from the session's current consumption. binddatasForEmployee reads it
 * from receiptModel.MemConsumption and skips the store header. Three small helpers bind list boxes
 * by replacing their ItemsSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;

namespace ElmeVia.Modules.PrintManagerHelper
{
    public partial class PrintItemManager
    {
        //状态0 普通结账单，1 客单 2 交班单
        public static void Init(BillsReceiptModel receiptModel, ref FixedDocument document, int state)
        {
            // The relative URI is resolved against the application's own resources, so the
            // template must be compiled into the assembly at this path.
            var uri = new Uri("Modules/PrintManagerHelper/PrintManagerItem.xaml", UriKind.Relative);
            var pageContent = new PageContent();
            // LoadComponent returns object; the as cast leaves printPage null if the template root
            // is not a FixedPage.
            var printPage = Application.LoadComponent(uri) as FixedPage;
            // Only state 1 takes the employee binding path; states 0 and 2, and any other value,
            // go through binddatas.
            if (state != 1)
                binddatas(ref printPage, receiptModel);
            else
                binddatasForEmployee(ref printPage, receiptModel);
            ((IAddChild)pageContent).AddChild(printPage);
            document.Pages.Add(pageContent);
            //设置打印内容不大于一页
            if (state != 2)
                printPage.Height = 5000;
        }

        /// <summary>
        /// Fills the page from the current POS session (CommonFunction.PosSysInfo) and the receipt
        /// model; ffp is passed by ref but never reassigned.
        /// </summary>
        private static void binddatas(ref FixedPage ffp, BillsReceiptModel receiptModel)
        {
            #region 门店信息
            // FindName returns null when the template has no element of that name, and the as cast
            // also yields null on a type mismatch.
            var tbHotelName = ffp.FindName("tbHotelName") as TextBlock;
            //条形码
            var barCode = ffp.FindName("zxBarCode") as Image;
            //二位码
            var twoDCode = ffp.FindName("zx2dCode") as Image;

             // The address grid is the only header element here that is null-checked before use.
             var grid = ffp.FindName("gridAddress") as Grid;


            // Any exception in the store header block is caught and discarded, so binding
            // continues with the bill sections and any header field not yet set keeps its template
            // text.
            try
            {
                // Both branches set the same font; only the text differs, falling back to a fixed
                // title when no hotel name is configured.
                if (string.IsNullOrEmpty(FrontOfficeParameterSetting.CurrentHotelName))
                {
                    tbHotelName.FontSize = 18;
                    tbHotelName.FontWeight = FontWeights.Bold;
                    tbHotelName.Text = "云帆票务分销系统";
                  
                }
                else
                {
                    tbHotelName.FontSize = 18;
                    tbHotelName.FontWeight = FontWeights.Bold;
                    tbHotelName.Text = FrontOfficeParameterSetting.CurrentHotelName;
                }
                // The barcode is drawn only when the current agent order has a bound customer: a
                // 100 by 20 bitmap is built from that string and converted for WPF. A
                // BillReceiptImage set later can still replace this source.
                if (!string.IsNullOrEmpty(CommonFunction.PosSysInfo.CurrentAgentOrder.BindingCustomer))
                {
                    barCode.Visibility = Visibility.Visible;
                    barCode.Source = BitmapSourceConvert.BitmapToBitmapSource(drawEeia(100, 20,CommonFunction.PosSysInfo.CurrentAgentOrder.BindingCustomer));


                }
                else
                {
                    barCode.Visibility = Visibility.Collapsed;


                }

               
                // GetParamSetting turns a parameter key into an on or off flag; each print option
                // below follows this pattern.
                bool flag1 = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_adress, string.Empty);
                if (flag1)
                {
                    string strAdress = FrontOfficeParameterSetting.CurrentHotelAdress;
                    if (!string.IsNullOrEmpty(strAdress))
                    {
                        var tbAdress = ffp.FindName("tbAdress") as TextBlock;
                        // Addresses longer than 12 characters get a single line break after the
                        // 12th character; for example, a 20-character address prints as 12
                        // characters, then 8. Longer text still gets only that one break.
                        if (strAdress.Length > 12)
                        {
                            tbAdress.Text = strAdress.Substring(0, 12) + "\n" + strAdress.Substring(12);
                            
                        }

                        else
                        {
                            tbAdress.Text = strAdress;
                        }
                    }
                }
                else
                {
                    // With address printing off, the whole address grid is collapsed. With it on
                    // but no address configured, the grid stays visible with its template text.
                    if (grid != null)
                    {
                        grid.Visibility = Visibility.Collapsed;
                    }
                }

                // 联系方式
                bool flag2 = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_tel, string.Empty);
                // When telephone printing is off, tbTel is left untouched.
                if (flag2)
                {
                    var tbTel = ffp.FindName("tbTel") as TextBlock;
                    tbTel.Text = FrontOfficeParameterSetting.CurrentHotelTel;
                }
                //门市联系电话
                var tbProposerPhone = ffp.FindName("tbProposerPhone") as TextBlock;

              // i_xf_print_ProposerPhone is used as the phone text itself, not passed to
              // GetParamSetting as a key.
              if(!string.IsNullOrEmpty(FrontOfficeParameterSetting.i_xf_print_ProposerPhone))
                {
                    tbProposerPhone.Text ="客服电话:"+ FrontOfficeParameterSetting.i_xf_print_ProposerPhone;
                }
            }
            catch (Exception)
            {
                // ignored
            }

            #endregion

            #region 账号信息
            // 流水号
            string billCode = GetBillNo(receiptModel) + "";
            // The + "" turns the GetBillNo result into a string, and a null result becomes empty.
            // When the current consumption carries a used-ticket number, that number replaces it
            // and is also printed later in tbFreeR.
            if (CommonFunction.PosSysInfo.CurrentMemConsumption != null&& !string.IsNullOrEmpty(CommonFunction.PosSysInfo.CurrentMemConsumption.f_ticket_used_no))
            {
                // 流水号
                 billCode = CommonFunction.PosSysInfo.CurrentMemConsumption.f_ticket_used_no.ToString();
            }
            string strbillNoAndRoomNO = "账单号:" + billCode;
            // The default room text stays unless a work station matching the current one is found
            // below.
            string roomNO = "房号:--";// 默认房号

            //房号
            var workStations = CommonFunction.HisDBProvider.HisDBContext.mem_work_station.Where(a => a.f_contract_unit_id.Equals(CommonFunction.CurrentSite)).ToList<mem_work_station>();
            if (workStations != null && workStations.Count() > 0)
            {
                // From the stations of the current site, the first whose unit id equals
                // CurrentWorkStation supplies the label; one with an empty unit id is ignored.
                var iCurrentWorkStation = workStations.Where(ent => ent.f_unit_id.Equals(CommonFunction.CurrentWorkStation)).FirstOrDefault<mem_work_station>();
                if (iCurrentWorkStation != null && !string.IsNullOrEmpty(iCurrentWorkStation.f_unit_id))
                {
                    roomNO = "电视机:" + iCurrentWorkStation.f_unit_name;
                }

            }
            var tbBillNoAndRoomNO = ffp.FindName("tbBillNoAndRoomNO") as TextBlock;
            // The bill number and room label share one line, two spaces apart, e.g. "账单号:123
            // 房号:--".
            tbBillNoAndRoomNO.Text = strbillNoAndRoomNO + "  " + roomNO;
            // 操作员
            bool bHanderno = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_operator, string.Empty);
            if (bHanderno)
            {
                var tbHanderNo = ffp.FindName("tbHanderNo") as TextBlock;
                // With no logged-in user, the operator field keeps its template text.
                if (GarviTro.PublicFunction.PublicFunction.CurrentUser != null)
                {
                    tbHanderNo.Text = "操作员:" + GarviTro.PublicFunction.PublicFunction.CurrentUser.f_user_name;
                }
            }

            // The clock is read once so both time fields show the identical value.
            DateTime dToday = DateTime.Now;

            // 时间
            bool bTime = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_time, string.Empty);
            if (bTime)
            {
                var tbCashOutTime = ffp.FindName("tbCashOutTime") as TextBlock;
                
                tbCashOutTime.Text =dToday.ToString("yyyy年MM月dd号 HH:mm:ss");

                var tbCashOutTime2 = ffp.FindName("tbCashOutTime2") as TextBlock;
                tbCashOutTime2.Text = dToday.ToString("yyyy年MM月dd号 HH:mm:ss");
            }
            #endregion

            #region 账单套餐信息
            // Each list section follows one rule: a null collection leaves the section as the
            // template has it, an empty one collapses its panel, and a non-empty one is bound to
            // the list box.
            if (receiptModel.BillPackageOrderItems != null)
            {
                if (receiptModel.BillPackageOrderItems.Count() != 0)
                {
                    var lbPackageItems = ffp.FindName("lbPackageItems") as ListBox;
                    if (lbPackageItems != null)
                    {

                        // Packages, goods and services all go through bindBillPackagedetail, which
                        // binds the value as a List<BillPackageOrder>.
                        bindBillPackagedetail(lbPackageItems, receiptModel.BillPackageOrderItems);
                    }
                }
                else
                {
                    var spGoodsItems = ffp.FindName("spPackageItems") as StackPanel;
                    spGoodsItems.Visibility = Visibility.Collapsed;
                }
            }
            #endregion

            #region 账单物品信息
            // 物品信息
            if (receiptModel.BillGoodsOrderItems != null)
            {
                if (receiptModel.BillGoodsOrderItems.Count() != 0)
                {
                    var lbGoodsItems = ffp.FindName("lbGoodsItems") as ListBox;
                    if (lbGoodsItems != null)
                    {

                        bindBillPackagedetail(lbGoodsItems, receiptModel.BillGoodsOrderItems);
                    }
                }
                else
                {
                    var spGoodsItems = ffp.FindName("spGoodsItems") as Grid;
                    if (spGoodsItems != null)
                    {
                        spGoodsItems.Visibility = Visibility.Collapsed;
                    }
                }
            }
            #endregion

            #region 账单服务信息
            if (receiptModel.BillServerOrderItems != null)
            {
                if (receiptModel.BillServerOrderItems.Count() != 0)
                {
                    var lb = ffp.FindName("lbServerItems") as ListBox;
                    if (lb != null)
                    {
                        bindBillPackagedetail(lb, receiptModel.BillServerOrderItems);

                    }
                }
                else
                {
                    // FindName is null-checked before the cast, so a template without this panel
                    // is tolerated.
                    var ele = ffp.FindName("spServerItems");
                    if (ele != null)
                    {
                        var spBillServerItems = ele as Grid;
                        spBillServerItems.Visibility = Visibility.Collapsed;
                    }

                }
            }
            #endregion

            #region 账单押金信息
            // 押金信息
            if (receiptModel.BillPayments != null)
            {


                // Payments have no empty case: any non-null list is bound, even an empty one, and
                // the section is never collapsed.
                var lbOrderPayments = ffp.FindName("lbOrderPayments") as ListBox;
                if (lbOrderPayments != null)
                {


                    bindOrderPaymentdetail(lbOrderPayments, receiptModel.BillPayments);

                }

            }
            #endregion

            #region 消费信息
            // total starts at 0, so the remaining-amount field shows 0 when there is no current
            // consumption.
            decimal? total = 0;
            
            if (CommonFunction.PosSysInfo.CurrentMemConsumption != null)
            {
                // 余额
                decimal? leftBalance = CommonFunction.PosSysInfo.CurrentMemConsumption.f_member_total_money;

                var tbLB = ffp.FindName("tbLB") as TextBlock;
                // A null decimal? gives an empty string from ToString, so the balance field is
                // blank rather than "0".
                tbLB.Text = leftBalance.ToString();


                var tbCashOutTimeRemark = ffp.FindName("tbCashOutTimeRemark") as TextBlock;
                tbCashOutTimeRemark.Text = CommonFunction.PosSysInfo.CurrentMemConsumption.f_remarks;


                // 标题
                var tbBillTitle = ffp.FindName("tbBillTitle") as TextBlock;
                // The cast to mem_consumption exposes the mem_sys_unit navigation, whose unit name
                // becomes the title.
                tbBillTitle.Text = "主题" + ":" + ((mem_consumption)CommonFunction.PosSysInfo.CurrentMemConsumption).mem_sys_unit.f_unit_name;

                bool flag52 = FrontOfficeParameterSetting.GetParamSetting(MemberManagerParameterSetting.i_enable_hide_member_number, string.Empty);

                // When this setting returns false, the member number is blanked on the receipt
                // model itself, not only on the page. Any later reader of receiptModel.f_member_no
                // sees an empty string.
                if (!flag52)
                {
                    receiptModel.f_member_no = string.Empty;
                }

                ///会员信息
                var tbMemberInfo = ffp.FindName("tbMemberInfo") as TextBlock;
                tbMemberInfo.Text = "代金券号:" + receiptModel.f_member_no;
               

            //客户电话号
                var propower = ffp.FindName("propower") as TextBlock;
                // Unlike the header's customer-phone line, this one is written unconditionally and
                // without a colon.
                propower.Text= "客服电话"+FrontOfficeParameterSetting.i_xf_print_ProposerPhone;

                var tbAuthorityWay = ffp.FindName("tbAuthorityWay") as TextBlock;
                // The client text comes from the current agent order, not from the consumption
                // record.
                tbAuthorityWay.Text = "客户端:" + CommonFunction.PosSysInfo.CurrentAgentOrder.MemberWay;
                

                // 扣除虚拟积分
                var tbXJF = ffp.FindName("tbXJF") as TextBlock;
                // A null point deduction prints as "0".
                tbXJF.Text = (receiptModel.f_jifen == null) ? "0" : receiptModel.f_jifen.ToString();


                // 旧积分
                decimal? jifen = ((mem_consumption)CommonFunction.PosSysInfo.CurrentMemConsumption).f_sum_jifen;
                var tbJF = ffp.FindName("tbJF") as TextBlock;
                tbJF.Text = (jifen == null) ? "0" : jifen.ToString();

                // 上次消费余额
                decimal? lastTotalMoney = ((mem_consumption)CommonFunction.PosSysInfo.CurrentMemConsumption).f_last_total_money;
                var tbLastBalance = ffp.FindName("tbLastBalance") as TextBlock;
                tbLastBalance.Text = (lastTotalMoney == null) ? "0" : lastTotalMoney.ToString();//mem_consumption.f_last_total_money

                // 此单消费余额
                decimal? totalMoney = ((mem_consumption)CommonFunction.PosSysInfo.CurrentMemConsumption).f_total_money;
                // The this-time balance is the member's total money plus this bill's total money;
                // for example 50 and 30 give 80. If either is null, 0 is shown.
                if (leftBalance.HasValue && totalMoney.HasValue)
                {
                    total = leftBalance.Value + totalMoney.Value;

                }

                else
                {
                    total = 0;
                }
                var tbThisTimeBalance = ffp.FindName("tbThisTimeBalance") as TextBlock;
                tbThisTimeBalance.Text = total.ToString();//mem_consumption.f_total_money

                
                    // When points are known, total is replaced by points minus that balance, and
                    // the gridJfqdh grid is hidden. For example, 100 points and a balance of 80
                    // give 20, which is what tbXNZKRemain prints. Without points, tbXNZKRemain
                    // repeats the balance.
                    if (jifen.HasValue && total.HasValue)
                    {
                        total = jifen.Value - total.Value;
                        var gridJfqdh = ffp.FindName("gridJfqdh") as Grid;
                        gridJfqdh.Visibility = Visibility.Collapsed;
                    }
            }

            // 虚拟折扣剩余金额
            var tbXNZKRemain = ffp.FindName("tbXNZKRemain") as TextBlock;
            // total is only null if neither branch above assigned it, and null prints as "0".
            tbXNZKRemain.Text = (total == null) ? "0" : total.ToString();
            #endregion

            #region 备注
            //备注
            bool remarks = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_remarks, string.Empty);
            // With remarks on, a wrapping 200-wide text block is appended to spRemark and
            // gridRemark is collapsed. With remarks off, both keep their template state.
            if (remarks)
            {
                var remark = string.IsNullOrEmpty(receiptModel.f_remarks) ? "备注:无" : "备注:" + receiptModel.f_remarks;
                var spRemark = ffp.FindName("spRemark") as StackPanel;
                if (spRemark != null)
                {
                    TextBlock tbRemark = new TextBlock();
                    tbRemark.Width = 200;
                    tbRemark.TextWrapping = TextWrapping.Wrap;
                    tbRemark.Text = remark;
                    spRemark.Children.Add(tbRemark);
                }
                var gridRemark = ffp.FindName("gridRemark") as Grid;
                gridRemark.Visibility = Visibility.Collapsed;
            }
            #endregion
            //条形码

            if (receiptModel.BillReceiptImage != null)
            {
                // The temporary Image only carries the source. The receipt image overrides the
                // drawn barcode, but barCode's visibility is not changed, so a barcode collapsed
                // above stays hidden.
                Image image2 = new Image();
                image2.Source = receiptModel.BillReceiptImage;
                barCode.Source = image2.Source;
            }

            #region 经理名称

            
            // 经理名
            if (CommonFunction.PosSysInfo.CurrentUser != null)
            {
                // The null test is on CommonFunction.PosSysInfo.CurrentUser, while the printed
                // name is read from GarviTro.PublicFunction.PublicFunction.CurrentUser.
                var tbBillsUserName = ffp.FindName("tbBillsUserName") as TextBlock;
                tbBillsUserName.Text = "用户名:" + GarviTro.PublicFunction.PublicFunction.CurrentUser.f_user_name;
               
                
            }
            else
            {
                var tbBillsUserName = ffp.FindName("tbBillsUserName") as TextBlock;
                tbBillsUserName.Text = "用户名:";
                
                
            }
            #endregion

            


            // When this setting is on, tbFreeR shows the same bill code as the bill-number line.
            // When it is off, tbFreeR keeps its template text, whereas the employee variant
            // collapses it.
            bool bfwlsh55 = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_FWLSH, "");
            var tbFreeR = ffp.FindName("tbFreeR") as TextBlock;
            if (bfwlsh55)
            {
                
                tbFreeR.Text = "订单:" + billCode;
                
               
            }
        }

        // 绑定账单套餐明细
        private static void bindBillPackagedetail(ListBox lb, object item)
        {
            // Items must be empty before ItemsSource is assigned, or WPF throws. If the object is
            // not a List<BillPackageOrder>, the cast yields null and the list box shows nothing.
            lb.Items.Clear();
            lb.ItemsSource = item as List<BillPackageOrder>;
        }
        // 绑定账单押金信息
        private static void bindOrderPaymentdetail(ListBox lb, object item)
        {
            // Same clear-then-bind pattern, typed for BillPayment lists.
            lb.Items.Clear();
            lb.ItemsSource = item as List<BillPayment>;
        }
        // 绑定账单剩余押金
        private static void bindOrderMemberRemaining(ListBox lb, object item)
        {
            // Same pattern for mem_remaining lists, used only by the employee receipt.
            lb.Items.Clear();
            lb.ItemsSource = item as List<mem_remaining>;
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="ffp"></param>
        /// <param name="receiptModel"></param>
        private static void binddatasForEmployee(ref FixedPage ffp, BillsReceiptModel receiptModel)
        {
            #region 门店信息


            // 条形码
            var barCode = ffp.FindName("zxBarCode") as System.Windows.Controls.Image;

            #endregion

            #region 账单套餐信息
            // This variant has no store header, bill number or timestamps; every consumption value
            // comes from receiptModel.MemConsumption instead of the global session. The barcode
            // element is fetched only so a BillReceiptImage can be placed in it.
            if (receiptModel.BillPackageOrderItems != null)
            {
                if (receiptModel.BillPackageOrderItems.Count() != 0)
                {
                    var lbPackageItems = ffp.FindName("lbPackageItems") as ListBox;
                    if (lbPackageItems != null)
                    {
                        bindBillPackagedetail(lbPackageItems, receiptModel.BillPackageOrderItems);
                    }
                }
                else
                {
                    var spGoodsItems = ffp.FindName("spPackageItems") as StackPanel;
                    spGoodsItems.Visibility = Visibility.Collapsed;
                }
            }
            #endregion

            #region 账单物品信息
            // 物品信息
            if (receiptModel.BillGoodsOrderItems != null)
            {
                if (receiptModel.BillGoodsOrderItems.Count() != 0)
                {
                    var lbGoodsItems = ffp.FindName("lbGoodsItems") as ListBox;
                    if (lbGoodsItems != null)
                    {

                        bindBillPackagedetail(lbGoodsItems, receiptModel.BillGoodsOrderItems);
                    }
                }
                else
                {
                    var spGoodsItems = ffp.FindName("spGoodsItems") as Grid;
                    if (spGoodsItems != null)
                    {
                        spGoodsItems.Visibility = Visibility.Collapsed;
                    }
                }
            }
            #endregion

            #region 账单服务信息
            if (receiptModel.BillServerOrderItems != null)
            {
                if (receiptModel.BillServerOrderItems.Count() != 0)
                {
                    var lb = ffp.FindName("lbServerItems") as ListBox;
                    if (lb != null)
                    {
                        bindBillPackagedetail(lb, receiptModel.BillServerOrderItems);
                    }
                }
                else
                {
                    var ele = ffp.FindName("spServerItems");
                    if (ele != null)
                    {
                        var spBillServerItems = ele as Grid;
                        spBillServerItems.Visibility = Visibility.Collapsed;
                    }

                }
            }
            #endregion

            #region 账单押金信息
            // 押金信息
            if (receiptModel.BillPayments != null)
            {


                // As in binddatas, payments are bound whenever the list is non-null.
                var lbOrderPayments = ffp.FindName("lbOrderPayments") as ListBox;
                if (lbOrderPayments != null)
                {


                    bindOrderPaymentdetail(lbOrderPayments, receiptModel.BillPayments);

                }

            }
            #endregion

            #region 消费信息
            decimal? total = 0;
            // When the model carries no consumption, all fields in this block keep their template
            // text and the remaining amount prints 0.
            if (receiptModel.MemConsumption != null)
            {
                // 余额
                decimal? leftBalance = ((mem_consumption)receiptModel.MemConsumption).f_member_total_money;

                var tbLB = ffp.FindName("tbLB") as TextBlock;
                tbLB.Text = leftBalance.ToString();


                var tbCashOutTimeRemark = ffp.FindName("tbCashOutTimeRemark") as TextBlock;
                tbCashOutTimeRemark.Text = ((mem_consumption)receiptModel.MemConsumption).f_remarks;


                // 标题
                var tbBillTitle = ffp.FindName("tbBillTitle") as TextBlock;
                tbBillTitle.Text = "主题" + ":" + ((mem_consumption)receiptModel.MemConsumption).mem_sys_unit.f_unit_name;

                bool flag52 = FrontOfficeParameterSetting.GetParamSetting(MemberManagerParameterSetting.i_enable_hide_member_number, string.Empty);

                // When the setting returns false, this variant blanks f_member_number rather than
                // f_member_no, again on the shared model.
                if (!flag52)
                {
                    receiptModel.f_member_number = string.Empty;
                }

                ///会员信息
                var tbMemberInfo = ffp.FindName("tbMemberInfo") as TextBlock;
                // The card number line is written only for consumptions tied to a member id;
                // otherwise tbMemberInfo keeps its template text.
                if (((mem_consumption)receiptModel.MemConsumption).f_member_id != null)
                {
                    tbMemberInfo.Text = "会员卡号:" + receiptModel.f_member_number;
                }

                var tbAuthorityWay = ffp.FindName("tbAuthorityWay") as TextBlock;
                tbAuthorityWay.Text = "授权方式:" + ((mem_consumption)receiptModel.MemConsumption).f_authorize_type;

                // 折扣和折扣卡号
                var tbDisRateCardNOAndDisRate = ffp.FindName("tbDisRateCardNOAndDisRate") as TextBlock;
                // The discount card id and rate are joined with a slash, and a null part prints as
                // empty.
                tbDisRateCardNOAndDisRate.Text = "折扣卡号:" + ((mem_consumption)receiptModel.MemConsumption).f_discount_id + "/" + ((mem_consumption)receiptModel.MemConsumption).f_discount_rate;

                // 扣除虚拟积分
                var tbXJF = ffp.FindName("tbXJF") as TextBlock;
                tbXJF.Text = (receiptModel.f_jifen == null) ? "0" : receiptModel.f_jifen.ToString();

                // 积分
                decimal? jifen = ((mem_consumption)receiptModel.MemConsumption).f_sum_jifen;
                var tbJF = ffp.FindName("tbJF") as TextBlock;
                tbJF.Text = (jifen == null) ? "0" : jifen.ToString();

                // 上次消费余额
                decimal? lastTotalMoney = ((mem_consumption)receiptModel.MemConsumption).f_last_total_money;
                var tbLastBalance = ffp.FindName("tbLastBalance") as TextBlock;
                tbLastBalance.Text = (lastTotalMoney == null) ? "0" : lastTotalMoney.ToString();//mem_consumption.f_last_total_money

                // 此单消费余额
                decimal? totalMoney = ((mem_consumption)receiptModel.MemConsumption).f_total_money;
                // Same arithmetic as binddatas: member total money plus this bill's total, or 0 if
                // either is missing.
                if (leftBalance.HasValue && totalMoney.HasValue)
                {
                    total = leftBalance.Value + totalMoney.Value;
                    
                }

                else
                {
                    total = 0;
                }
                var tbThisTimeBalance = ffp.FindName("tbThisTimeBalance") as TextBlock;
                tbThisTimeBalance.Text =total.ToString();//mem_consumption.f_total_money

                
                // As above, known points turn total into points minus balance before it reaches
                // tbXNZKRemain.
                if (jifen.HasValue && total.HasValue)
                {
                    total = jifen.Value - total.Value;
                    var gridJfqdh = ffp.FindName("gridJfqdh") as Grid;
                    gridJfqdh.Visibility = Visibility.Collapsed;
                }
            }

            // 虚拟折扣剩余金额
            var tbXNZKRemain = ffp.FindName("tbXNZKRemain") as TextBlock;
            tbXNZKRemain.Text = (total == null) ? "0" : total.ToString();
            #endregion

            #region 备注
            //备注
            bool remarks = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_xf_print_remarks, string.Empty);
            if (remarks)
            {
                var remark = string.IsNullOrEmpty(receiptModel.f_remarks) ? "备注:无" : "备注:" + receiptModel.f_remarks;
                var spRemark = ffp.FindName("spRemark") as StackPanel;
                if (spRemark != null)
                {
                    TextBlock tbRemark = new TextBlock();
                    tbRemark.Width = 200;
                    tbRemark.TextWrapping = TextWrapping.Wrap;
                    tbRemark.Text = remark;
                    spRemark.Children.Add(tbRemark);
                }
                var gridRemark = ffp.FindName("gridRemark") as Grid;
                gridRemark.Visibility = Visibility.Collapsed;
            }
            #endregion
            //条形码

            if (receiptModel.BillReceiptImage != null)
            {
                System.Windows.Controls.Image image2 = new System.Windows.Controls.Image();
                image2.Source = receiptModel.BillReceiptImage;
                barCode.Source = image2.Source;
            }

            #region 经理名称

            //买单
            if (receiptModel.MemConsumption != null && ((mem_consumption)receiptModel.MemConsumption).f_cashout_is_confirm == true)
            {
                // 经理名
                if (GarviTro.PublicFunction.PublicFunction.CurrentUser != null)
                {
                    // Confirmed checkout and on-account bills produce identical manager text; only
                    // the user's presence changes it.
                    var tbBillsUserName = ffp.FindName("tbBillsUserName") as TextBlock;
                    tbBillsUserName.Text = "经理名:" + GarviTro.PublicFunction.PublicFunction.CurrentUser.f_user_name;

                }
                else
                {
                    var tbBillsUserName = ffp.FindName("tbBillsUserName") as TextBlock;
                    tbBillsUserName.Text = "经理名:";
                }
            }
            else  //挂账
            {
                // 经理名
                if (GarviTro.PublicFunction.PublicFunction.CurrentUser != null)
                {
                    var tbBillsUserName = ffp.FindName("tbBillsUserName") as TextBlock;
                    tbBillsUserName.Text = "经理名:" + GarviTro.PublicFunction.PublicFunction.CurrentUser.f_user_name;
                }
                else
                {
                    var tbBillsUserName = ffp.FindName("tbBillsUserName") as TextBlock;
                    tbBillsUserName.Text = "经理名:";
                }
            }
            #endregion

            // Here tbFreeR is collapsed when the setting is off and is never given text when it is
            // on.
            if (!FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_FWLSH, ""))
            {
                var tbFreeR = ffp.FindName("tbFreeR") as TextBlock;
                tbFreeR.Visibility = Visibility.Collapsed;

            }


            #region 剩余虚拟储值额度和押金剩余额度
            // 起始消费金额
            var tbStartMoeny = ffp.FindName("tbStartMoeny") as TextBlock;

            // With a consumption, the label is set first, then rewritten with the card amount and
            // a newline when the member record is loaded, and the checkout time is appended last.
            // For example, an amount of 200 yields the amount line followed by the time line.
            if (receiptModel.MemConsumption != null)
            {
                tbStartMoeny.Text = "会员卡金额:";
                if (((mem_consumption)receiptModel.MemConsumption).mem_member != null)
                {
                    decimal? memTotalMoney2 = ((mem_consumption)receiptModel.MemConsumption).mem_member.f_total_money;
                    tbStartMoeny.Text = "会员卡金额:" + memTotalMoney2 + "\n";
                }
                // 结账时间
                tbStartMoeny.Text += "结账时间:" + ((mem_consumption)receiptModel.MemConsumption).f_cashout_time;
            }

            // 押金剩余额度      

            List<mem_remaining> listmemRemaining = receiptModel.MemRemainingModelList;
            // The remaining-deposit list is bound only when it has at least one entry; an empty or
            // null list leaves the list box as in the template.
            if (listmemRemaining != null)
            {
                if (listmemRemaining.Count > 0)
                {
                    var lMemRemainingItem = ffp.FindName("lMemRemainingItem") as ListBox;
                    if (lMemRemainingItem != null)
                    {
                        bindOrderMemberRemaining(lMemRemainingItem, receiptModel.MemRemainingModelList);
                    }
                }
            }


            // With no consumption, the deposit is null and prints as "0".
            decimal? depositMoney = receiptModel.MemConsumption == null ? null : ((mem_consumption)receiptModel.MemConsumption).f_deposit_total_money;
            var tbRemainingDepositMoney = ffp.FindName("tbRemainingDepositMoney") as TextBlock;
            tbRemainingDepositMoney.Text = (depositMoney == null) ? "0" : depositMoney.ToString();
            #endregion
        }
    }
}
