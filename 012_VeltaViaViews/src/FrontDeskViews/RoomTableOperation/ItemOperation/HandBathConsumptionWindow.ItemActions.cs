/*
 * Runs the actions on the selected prestored consumption line in the grid: stepping its quantity
 * up or down by one, gifting it or cancelling the gift, deducting quantity, and refreshing the
 * count and money labels. Each action reads PrestoreItemSelect and its BillPrestoreItem, checks
 * the line's status, saves through BillsManager or an item manager, and then calls
 * GetCountAndTotalMoney. Gifting and deducting also call AddPrestoreItemList afterwards. On
 * package lines, the matching child rows in PrestoreItemList are changed as well: these are the
 * rows whose v_package_no equals the package's v_item_no on the same bill. A mouse click on a data
 * cell of the grid is passed on to CellClicked.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ElmeVia.Models.Model;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.ParamsSettingManagment;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// HandBathConsumptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandBathConsumptionWindow 
    {
  /// <summary>
        /// 增减数量
        /// </summary>
        /// <param name="e"></param>
        void RecruitMember(bool e)
        {
            // Step of one, used both for an increase and for a decrease. A decrease is refused
            // when the amount is not above this value.
            int intAmount = 1;
            string hintInfo;
            // The guards run in order and each one shows a localized error and stops. A line with
            // op status 1, status 1 or 2, a service item type, or a non-empty trade number cannot
            // be stepped.
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.ShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("wuyunxinxi"));
                return;
            }
            if (PrestoreItemSelect.BillPrestoreItem.i_op_status == 1)
            {
                MessageBoxHelper.ShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("yituanIbuNeng"));
                return;
            }
            if (PrestoreItemSelect.BillPrestoreItem.i_status == 1)
            {
                MessageBoxHelper.ShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("yijintuianbIbu"));
                return;
            }
            if (PrestoreItemSelect.BillPrestoreItem.i_status == 2)
            {
                MessageBoxHelper.ShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("yizengsongIbuNe"));
                return;
            }
            if (PrestoreItemSelect.BillPrestoreItem.i_item_list_type == ItemsKind.SERVICE)
            {
                MessageBoxHelper.ShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("fuwuxiangmuIbuN"));
                return;
            }
            if (!string.IsNullOrEmpty(PrestoreItemSelect.BillPrestoreItem.v_trade_no))
            {
                MessageBoxHelper.ShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("chongzhiordingd"));
                return;
            }
            // Set before the amount changes so the package children later follow the same
            // decision. It is always true on an increase, and true on a decrease only when the
            // amount is above 1. For example, amount 1 with e false gives false, so neither the
            // line nor its children drop.
            bool bStepped = e || PrestoreItemSelect.BillPrestoreItem.f_amount > intAmount;
            if (e)
            {
                // The increase is applied to the bound record at once. The stock and balance
                // checks below undo it if they fail. The log entry records the user's name, user
                // number and the item name.
                PrestoreItemSelect.BillPrestoreItem.f_amount = PrestoreItemSelect.BillPrestoreItem.f_amount + intAmount;
                hintInfo  = String.Format(Modules.ResourceManager.LanauageManager.GetStringByKey("xitongxinxi9"), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, PrestoreItemSelect.BillPrestoreItem.v_item_name);
                SystemLogger.InsertLoggerToSystem(Constants.TypeSpecialOperation, hintInfo, 0);
            }
            else
            {
                // A decrease at an amount of 1 or less changes and logs nothing, but the total is
                // still recomputed and the record still saved below.
                if (PrestoreItemSelect.BillPrestoreItem.f_amount > intAmount)
                {
                    PrestoreItemSelect.BillPrestoreItem.f_amount = PrestoreItemSelect.BillPrestoreItem.f_amount - intAmount;
                    hintInfo  = String.Format(Modules.ResourceManager.LanauageManager.GetStringByKey("xitongxinxi10"), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, PrestoreItemSelect.BillPrestoreItem.v_item_name);
                    SystemLogger.InsertLoggerToSystem(Constants.TypeSpecialOperation, hintInfo, 0);
                }
            }
            // The total is recomputed in both directions from the amount times ItemModifyPrice.
            // For example, 3 × 12.50 gives 37.50.
            PrestoreItemSelect.BillPrestoreItem.f_total_money = PrestoreItemSelect.BillPrestoreItem.f_amount * PrestoreItemSelect.ItemModifyPrice;
            // addModel starts as the same record. With a current member, the discount manager
            // returns the model that is then checked and saved.
            bill_prestore_item addModel = PrestoreItemSelect.BillPrestoreItem;
            if (m_CurrentMemberModel != null)
            {
                addModel = ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetMemberDiscount(m_CurrentMemberModel, addModel);
            }

            // The stock and member-balance checks only run on an increase.
            if (e)
            {
                var itemNo = PrestoreItemSelect.BillPrestoreItem.i_item_pk.Value;
                // Stock is only checked when the i_enable_settle_check_stock parameter has the
                // value "1". The goods record must also be found by pk, have i_manage_inv 1 and
                // the same item number, and the line must have i_item_classify 1.
                mem_basic_parameter handBath = BaseParamManager.Instance.GetBaseParameterModel(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_enable_settle_check_stock);
                base_goods_info itemmodel = ElmeVia.Modules.CheckoutManager.CommodityManger.AllGoodsModels.FirstOrDefault(i => i.pk == itemNo);
                if (handBath != null && handBath.v_value == "1" && PrestoreItemSelect.BillPrestoreItem != null)
                {
                    if (itemmodel != null && itemmodel.i_manage_inv == 1 && PrestoreItemSelect.BillPrestoreItem.i_item_classify == 1 && PrestoreItemSelect.BillPrestoreItem.v_item_no == itemmodel.v_no)
                    {
                        bool bRet = VeltaVia.Modules.InventoryOperation.InventoryHelper.CalItemInventory(PrestoreItemSelect.BillPrestoreItem, 0);
                        // On failure the raised amount and total are undone before returning.
                        if (!bRet)
                        {
                            PrestoreItemSelect.BillPrestoreItem.f_amount = PrestoreItemSelect.BillPrestoreItem.f_amount - intAmount;
                            PrestoreItemSelect.BillPrestoreItem.f_total_money = PrestoreItemSelect.BillPrestoreItem.f_amount * PrestoreItemSelect.ItemModifyPrice;
                            return;
                        }
                
                    }
                }
                // The member-balance check is made on addModel. If it fails, the amount and total
                // are rolled back in the same way as a stock failure, and nothing is saved.
                if (!VeltaVia.Modules.MemberManager.MemberManager.JudgeMemberMoney(m_CurrentMemberModel, addModel))
                {
                    PrestoreItemSelect.BillPrestoreItem.f_amount = PrestoreItemSelect.BillPrestoreItem.f_amount - intAmount;
                    PrestoreItemSelect.BillPrestoreItem.f_total_money = PrestoreItemSelect.BillPrestoreItem.f_amount * PrestoreItemSelect.ItemModifyPrice;
                    return;
                }
            }
           
            //后台添加项目
            bool bResult = BillsManager.Instance.UpdatePrestoreItem(addModel);
            // Package children and the row's display fields are only updated when the save
            // succeeds. GetCountAndTotalMoney runs either way.
            if (bResult)
            {
                if (addModel.i_item_list_type == ItemsKind.PACKAGE)
                {
                    // Each child moves by one in the same direction as the package and is saved on
                    // its own. The save results for the children are not checked.
                    var package_item_list = PrestoreItemList.Where(i => i.BillPrestoreItem.v_package_no == addModel.v_item_no && i.BillPrestoreItem.v_bills_no == addModel.v_bills_no).ToList();
                    if (package_item_list != null && package_item_list.Count > 0)
                    {
                        foreach (var item in package_item_list)
                        {
                            if (e)
                            {
                                item.BillPrestoreItem.f_amount = item.BillPrestoreItem.f_amount + intAmount;
                                item.ItemAmount = item.ItemAmount + 1;
                            }
                            else if (bStepped)
                            {
                                item.BillPrestoreItem.f_amount = item.BillPrestoreItem.f_amount - intAmount;
                                item.ItemAmount = item.ItemAmount - 1;
                            }
                            BillsManager.Instance.UpdatePrestoreItem(item.BillPrestoreItem);
                        }
                    }
                }


                // Copies the saved amount and total back into the row's display properties. Both
                // nullable values must be set here.
                PrestoreItemSelect.ItemAmount = PrestoreItemSelect.BillPrestoreItem.f_amount.Value;
                PrestoreItemSelect.ItemTotalPrice = PrestoreItemSelect.BillPrestoreItem.f_total_money.Value;  
            }
            GetCountAndTotalMoney();


        }
        /// <summary>
        /// 赠送或取消赠送
        /// </summary>
        void WholeDesk()
        {
            // Toggles the gift state of the selected line: a gifted line is reverted, a normal
            // line is gifted.
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.ShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("wuyunxinxi"));
                return;
            }
            string strMsg = "";
            // IsGiveItemMessage decides whether the line may be gifted or un-gifted and supplies
            // the error text when it may not.
            if (!ElmeVia.Modules.ItemsManager.ItemsComManager.IsGiveItemMessage(PrestoreItemSelect.BillPrestoreItem, out strMsg))
            {
                MessageBoxHelper.ShowError(strMsg);
                return;
            }
            // Status 2 cancels the gift and status 0 gifts the line. Any other status changes
            // nothing, but the totals and the list are still refreshed.
            if (PrestoreItemSelect.BillPrestoreItem.i_status == 2)//已赠送
            {
                ItemReCall();
            }
            else if (PrestoreItemSelect.BillPrestoreItem.i_status == 0)//正常
            {
                ItemDrugsGive();
            }
            // A non-zero op status on the line triggers the recalculation of the bill totals.
            if (PrestoreItemSelect.BillPrestoreItem.i_op_status != 0)
            {
                ModifyBillOrderDataIsImportMoneyAndRoomInfoGuestImportMoney();
            }
            // Labels are refreshed before AddPrestoreItemList reloads the rows.
            GetCountAndTotalMoney();
            AddPrestoreItemList();
        }

        /// <summary>
        /// 赠送
        /// </summary>
        void ItemDrugsGive()
        {
            // By default the whole amount is gifted. When the amount is above 1, a count dialog in
            // input type 1 asks how many, and a result of zero or less cancels. For example,
            // amount 5 and input 2 gifts 2.
            int intCount = 1;
            //您确定要赠送这个产品吗？
            if (!MessageBoxHelper.ShowConfirmMessageBox(Modules.ResourceManager.LanauageManager.GetStringByKey("ninquedingyaoz")))
            {
                return;
            }

            // Read before the confirmation result is used, so a single-unit line gifts its full
            // amount without opening the dialog.
            decimal _ItemAmount = PrestoreItemSelect.BillPrestoreItem.f_amount.Value;
            if (PrestoreItemSelect.BillPrestoreItem.f_amount > intCount)
            {
                //项目
                VeltaVia.Views.FrontDeskViews.Checkout.Recheckout.ItemReturnCountWindow psw = new ItemReturnCountWindow();
                psw.m_OldCount = PrestoreItemSelect.BillPrestoreItem.f_amount.Value;
                psw.m_InputType = 1;
                psw.ShowDialog();
                if (psw.m_InputCount <= 0)
                    return;
                _ItemAmount = psw.m_InputCount;
            }

            //后台添加项目
            ElmeVia.Modules.ItemsManager.ItemsComManager.Instance.zengSongItemInfo(_ItemAmount,PrestoreItemSelect.BillPrestoreItem);

        }

        /// <summary>
        /// 赠送后再点，取消项目
        /// </summary>
        void ItemReCall()
        {
            //您确定要取消这个项目信息吗(赠送取消)？
            if (!MessageBoxHelper.ShowConfirmMessageBox(Modules.ResourceManager.LanauageManager.GetStringByKey("ninquedingyaoq1")))
            {
                return;
            }

            //后台添加项目
            PrestoreItemSelect.BillPrestoreItem.i_status = 0;
            // Restores the normal price from the displayed ItemAmount times ItemModifyPrice, then
            // strips every "@" from the item name.
            PrestoreItemSelect.BillPrestoreItem.f_total_money = PrestoreItemSelect.ItemAmount * PrestoreItemSelect.ItemModifyPrice;
            PrestoreItemSelect.BillPrestoreItem.v_item_name = PrestoreItemSelect.BillPrestoreItem.v_item_name.Replace("@", "");
            bool bResult = BillsManager.Instance.UpdatePrestoreItem(PrestoreItemSelect.BillPrestoreItem);
            if (bResult)
            {
                if (PrestoreItemSelect.BillPrestoreItem.i_item_list_type == ItemsKind.PACKAGE)
                {
                    // Only children still in status 2 are reverted. Each one gets "@" removed from
                    // its name, both in the record and on the row, and is saved on its own.
                    var package_item_list = PrestoreItemList.Where(i => i.BillPrestoreItem.v_package_no == PrestoreItemSelect.BillPrestoreItem.v_item_no && i.BillPrestoreItem.v_bills_no == PrestoreItemSelect.BillPrestoreItem.v_bills_no).ToList();
                    if (package_item_list != null && package_item_list.Count > 0)
                    {
                        foreach (var item in package_item_list)
                        {
                            if (item.BillPrestoreItem.i_status == 2)
                            {
                                item.BillPrestoreItem.i_status = 0;
                                item.ItemName = item.BillPrestoreItem.v_item_name = item.BillPrestoreItem.v_item_name.Replace("@", "");
                                //后台添加项目
                                BillsManager.Instance.UpdatePrestoreItem(item.BillPrestoreItem);
                            }
                        }
                    }
                }
                //修改前台界面显示
                PrestoreItemSelect.ItemName = PrestoreItemSelect.BillPrestoreItem.v_item_name;
                // Updates the displayed name and total from the saved record.
                PrestoreItemSelect.ItemTotalPrice = PrestoreItemSelect.BillPrestoreItem.f_total_money.Value; 
            }
        }


        /// <summary>
        /// 扣量
        /// </summary>
        void ItemReturn()
        {
            // Deducts a quantity from the selected line after the validity check and a
            // confirmation.
            int intCount = 1;
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.ShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("wuyunxinxi"));
                return;
            }
            string strMsg = "";
            // IsRefundPrestoreItemMessage decides whether the line may be deducted and supplies
            // the error text when it may not.
            if (!ElmeVia.Modules.ItemsManager.ItemsComManager.IsRefundPrestoreItemMessage(PrestoreItemSelect.BillPrestoreItem, out strMsg))
            {
                MessageBoxHelper.ShowError(strMsg);
                return;
            }
            //您确定要扣除这个项目的数量吗？
            if (!MessageBoxHelper.ShowConfirmMessageBox(Modules.ResourceManager.LanauageManager.GetStringByKey("ninquedingyaok")))
            {
                return;
            }
            //分销
            if (!string.IsNullOrEmpty(PrestoreItemSelect.BillPrestoreItem.v_trade_no))
            {
                // A line with a trade number needs a second confirmation and then the
                // trade-deletion window. Cancelling or failing at either step stops the deduction.
                if (!MessageBoxHelper.ShowConfirmMessageBox(Modules.ResourceManager.LanauageManager.GetStringByKey("qingshurumima")))
                {
                    return;
                }
                if (!VeltaVia.Modules.OperateShow.OperateShowManager.dJQZXHXDeleteWindow(PrestoreItemSelect.BillPrestoreItem.v_trade_no, this))
                {
                    return;
                }

                // After the external deletion, the line is reloaded by pk so the deduction works
                // on the stored amount and price. A missing record stops with an error.
                PrestoreItemSelect.BillPrestoreItem = BillsManager.Instance.GetPrestoreItemModel(PrestoreItemSelect.BillPrestoreItem.pk);
                if (PrestoreItemSelect.BillPrestoreItem == null)
                {
                    MessageBoxHelper.ShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("dingdanxinxiIb"));
                    return;
                }
                // The reloaded member price becomes the row's modify price, and the total is
                // refreshed for display.
                PrestoreItemSelect.ItemModifyPrice = PrestoreItemSelect.BillPrestoreItem.f_member_price.Value;
                PrestoreItemSelect.ItemTotalPrice = PrestoreItemSelect.BillPrestoreItem.f_total_money.Value;             
            }
            //后台添加项目
            string wineclock = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_back_clock_hint);
            // By default the whole amount is deducted. When the amount is above 1, the count
            // dialog sets the quantity, and an input of zero or less cancels.
            decimal decItemCount = PrestoreItemSelect.BillPrestoreItem.f_amount.Value;
            if (PrestoreItemSelect.BillPrestoreItem.f_amount > intCount)
            {
                //项目
                VeltaVia.Views.FrontDeskViews.Checkout.Recheckout.ItemReturnCountWindow psw = new ItemReturnCountWindow();
                psw.m_OldCount = PrestoreItemSelect.BillPrestoreItem.f_amount.Value;
                psw.ShowDialog();
                decItemCount = psw.m_InputCount;
                if (psw.m_InputCount <= 0)
                    return;
            }
            // The i_back_clock_hint parameter, compared with ItemsKind.PACKAGE, selects which
            // manager carries out the deduction. Both managers receive the same count, record and
            // member.
            if (wineclock == ItemsKind.PACKAGE)
            {
                VeltaVia.Modules.EmpManage.ItemsComNewManager.Instance.tuiPrestoreItem(decItemCount, PrestoreItemSelect.BillPrestoreItem, m_CurrentMemberModel);
            }
            else
            {
                ElmeVia.Modules.ItemsManager.ItemsComManager.Instance.tuiPrestoreItem(decItemCount, PrestoreItemSelect.BillPrestoreItem, m_CurrentMemberModel);
            }
            

            // Runs after the deduction, as in WholeDesk, so the bill and room money are
            // recalculated from the changed line.
            if (PrestoreItemSelect.BillPrestoreItem.i_op_status != 0)
            {
                ModifyBillOrderDataIsImportMoneyAndRoomInfoGuestImportMoney();
            }
            GetCountAndTotalMoney();
            AddPrestoreItemList();
        }
        /// <summary>
        /// 点击单元格时处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HandPrestoreItemListForm_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up the visual tree from the clicked element until it reaches a DataGridCell or
            // a column header.
            var cell = e.OriginalSource as DependencyObject;
            while (cell != null && !(cell is DataGridCell) && !(cell is DataGridColumnHeader))
            {
                cell = VisualTreeHelper.GetParent(cell);
            }

            // Clicks on a header or outside any cell are ignored, so CellClicked only runs for
            // data cells.
            if (cell == null || cell is DataGridColumnHeader)
                return;

            CellClicked();
        }

        /// <summary>
        /// 更新显示数量
        /// </summary>
        void GetCountAndTotalMoney()
        {
            // Rows whose list type is PACKAGE are left out of both sums, so a package counts only
            // through rows of other types. The "f2" format gives two decimals, for example 3
            // becomes "3.00".
            labelCount.Content = PrestoreItemList.Where(i => i.BillPrestoreItem.i_item_list_type != ItemsKind.PACKAGE).Sum(i => i.ItemAmount).ToString("f2");
            labelTotalMoney.Content = PrestoreItemList.Where(i => i.BillPrestoreItem.i_item_list_type != ItemsKind.PACKAGE).Sum(i => i.ItemTotalPrice).ToString("f2");  
        }
    }
}
