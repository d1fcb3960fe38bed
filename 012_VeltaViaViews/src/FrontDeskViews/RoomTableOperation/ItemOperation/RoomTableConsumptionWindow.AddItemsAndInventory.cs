/*
 * Builds a pending consumption line (bill_prestore_item) from the product selected in the
 * room/table consumption window. It then sends that line either to an item-editing dialog or
 * straight to technician assignment. The add handler fills in price, a quantity of one, the
 * operator, a fresh GUID key, and bill/room fields taken from the hand card or the current room
 * depending on the pattern; loadParameter and the clock-row rules then choose the route. A second
 * path queries stock on the data server asynchronously. Its callback, run back on the window's
 * dispatcher, checks stock and minimum stock, applies any floating surcharge, and then opens the
 * dialog or clears the technician binding and assigns. AddItemInfo picks the dialog from the item
 * classify and the software version, and every dialog gets AddPrestoreItemInfo as its callback;
 * ProductInfoModel, m_CurrentEmpModel, m_CurrentRoomModel, base_hand_info_model and PublicStr are
 * the shared window state read throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.ClockRowRulesManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.DoubleScreen;
using static QuaviNex.Core.DataServerHelper;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.VersionManager;
using QuaviNex.Log;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    public partial class RoomTableConsumptionWindow : FenteTia.Template.WindowBase
    {
        #region ==========================定义事件

        #region --> 添加服务项目操作处理

        /// <summary>
        ///  添加服务项目操作处理
        /// </summary>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TzxAddServerGridButton_OnMouseDowen(GarviTro.bill_coupon_verification_record e = null)
        {
            // Each click adds a quantity of one, so f_total_money below is simply the unit price.
            int amout = 1;        
            // When JudgeOperation refuses, nothing is built and no dialog opens.
            if (!JudgeOperation())
            {
                return;
            }
            // ProductInfoModel is the product currently selected in the window; with none selected
            // the handler leaves without a message.
            var loveStoreItem = ProductInfoModel;
            if (loveStoreItem == null)
            {
                return;
            }

            // Both device settings come back as text and are compared with "是". defaultStaff fills
            // the no-specify-guest fields, while defaultPercomer (together with PublicStr) drives
            // the commission money and salesman fields.
            var defaultStaff = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_commission_staff);
            var defaultPercomer = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_commission_personnel);
            // The order image is set before any bill checks, so it still changes when the
            // room-hand branch below stops the add.
            BeAloneWindow.InitializeOrderImageSource(ProductInfoModel);
            var prestoreItemModel = new GarviTro.bill_prestore_item();
            //商品类型
            prestoreItemModel.i_item_classify = loveStoreItem.Type;
            // At most one of goodsModel and serverModel gets set. serverModel staying null is what
            // keeps goods and packages out of the clock-row and select-employee checks further
            // down.
            base_goods_info goodsModel = null;
            base_server_item_info serverModel = null;

            // The runtime type of Productinfo picks the branch. A type matching none of the three
            // leaves i_item_pk and i_item_list_type unset.
            if (loveStoreItem.Productinfo is base_goods_info)
            {
                goodsModel = loveStoreItem.Productinfo as base_goods_info;
                prestoreItemModel.i_item_pk = goodsModel.pk;
                prestoreItemModel.v_danwei_name = goodsModel.v_unit_name;
                // List type "3" marks goods and service lines, and every salesman lookup from the
                // bill record below only runs when the list type is "3".
                prestoreItemModel.i_item_list_type = "3";
                if (PublicStr == "是" || defaultPercomer == "是")
                {
                    // The commission money comes from the cached goods list looked up by pk, not
                    // from goodsModel itself.
                    var goodModel =     CommodityManger.AllGoodsModels.FirstOrDefault(m => m.pk == prestoreItemModel.i_item_pk);
                    prestoreItemModel.f_salesman_money = goodModel.f_txy_tc_money;

                }
                // For goods the current employee is written as the no-specify guest here. Service
                // lines only get this later, in the inventory callback.
                if (defaultStaff == "是"&& m_CurrentEmpModel!=null)
                {
                    prestoreItemModel.v_no_specify_guest_pk = m_CurrentEmpModel.pk.ToString();
                    prestoreItemModel.v_no_specify_guest_no = m_CurrentEmpModel.v_no.ToString();
                    prestoreItemModel.v_no_specify_guest_name = m_CurrentEmpModel.v_name.ToString();
                }
            }
            else if (loveStoreItem.Productinfo is base_server_item_info)
            {
                serverModel = loveStoreItem.Productinfo as base_server_item_info;
                prestoreItemModel.i_item_pk = serverModel.pk;
                // Duration and the reminder fields are copied onto the line, so they travel with
                // it into the dialogs.
                prestoreItemModel.i_service_duration = serverModel.i_duration;
                prestoreItemModel.v_danwei_name = serverModel.v_unit_name;
                //发牌服务规则
                prestoreItemModel.i_kq_dstx = serverModel.i_kq_dstx;
                prestoreItemModel.i_kq_yybb = serverModel.i_kq_yybb;
                prestoreItemModel.i_dstx_time = serverModel.i_dstx_time;
                prestoreItemModel.i_item_list_type = "3";
                if (PublicStr == "是" || defaultPercomer == "是")
                {
                    // The same commission-money lookup as for goods, against the cached service
                    // list.
                    var serverModels = CommodityManger.AllServerModels.FirstOrDefault(m => m.pk == prestoreItemModel.i_item_pk);
                    prestoreItemModel.f_salesman_money = serverModels.f_txy_tc_money;
                }
            }
            else if (loveStoreItem.Productinfo is sale_package_data)
            {
                var packModel = loveStoreItem.Productinfo as sale_package_data;
                prestoreItemModel.i_item_pk = packModel.pk;
                // Packages get list type "是" rather than "3", so the "3" tests in the salesman
                // lookups and in the callback's AddItemInfo branch do not match them.
                prestoreItemModel.i_item_list_type = "是";
 
            }
            // The identification fields are copied from the display model whichever branch ran.
            prestoreItemModel.v_item_no = loveStoreItem.No;
            prestoreItemModel.v_item_name = loveStoreItem.Name;
            prestoreItemModel.v_item_type_no = loveStoreItem.TypeNo;
            prestoreItemModel.v_item_type_name = loveStoreItem.TypeName;
            //服务单价   
            prestoreItemModel.f_price = loveStoreItem.Price;
            //会员权益，明确规定不享受折扣的
            prestoreItemModel.f_modify_price = loveStoreItem.Price;
            //数量
            prestoreItemModel.f_amount = amout;
            //合计金额
            prestoreItemModel.f_total_money = loveStoreItem.Price;
            //vip 当前是钱买的模式，会员权益是给的
            if (e != null)
            {
                // A coupon record replaces the charged price and the total but leaves f_price at
                // the list price. For example, a list price of 128 with a coupon amount of 98
                // gives f_price 128, f_modify_price 98 and f_total_money 98.
                prestoreItemModel.f_modify_price = e.f_quanmian_money;
                prestoreItemModel.f_total_money = e.f_quanmian_money;            
                // The trade number ties the line to the coupon verification it came from.
                prestoreItemModel.v_trade_no = e.v_trade_no;
             
            
            }
            //记录操作人
            prestoreItemModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            prestoreItemModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            // All three statuses start at 0. ResetPaikeItemInfo later picks out exactly the lines
            // whose i_op_status is still 0.
            prestoreItemModel.i_op_status = 0;
            prestoreItemModel.i_pay_status = 0;
            prestoreItemModel.i_status = 0;
            prestoreItemModel.t_create_time = DateTime.Now;
            prestoreItemModel.t_dc_time = DateTime.Now;
            //助记码赋值
            prestoreItemModel.v_assistant_code = loveStoreItem.BarCodes;
            prestoreItemModel.v_pinyin_code = loveStoreItem.ShortCode;
            // A new GUID per click keeps two adds of the same product distinct.
            prestoreItemModel.v_dishes_key = Guid.NewGuid().ToString();
            prestoreItemModel.i_discount = 100;
            // patternType decides where the bill, room and salesman data come from; only
            // BillPatternType has its own case, and every other value falls to default.
            switch (patternType)
            {
                default:
                    // In room-hand mode the bill comes from base_hand_info_model and adding stops with a
                    // message when it is null; the other mode uses the current room.
                    if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomHandPattern)
                    {
                        if (base_hand_info_model == null)
                        {
                            MessageBoxHelper.Time_Show(Constants._hd_500032, Constants.DingDanDiang);
                            return;
                        }
                        prestoreItemModel.v_bills_no = base_hand_info_model.v_dd_no;
                        prestoreItemModel.v_room_no = base_hand_info_model.v_room_no;
                        prestoreItemModel.v_room_name = base_hand_info_model.v_room_name;
                        prestoreItemModel.v_sp_no = base_hand_info_model.v_no;
                        prestoreItemModel.v_sp_name = base_hand_info_model.v_name;
                        // The default salesman is the current employee; the bill-record lookup
                        // just below can still replace it.
                        if (defaultPercomer == "是" && m_CurrentEmpModel != null)
                        {
                            prestoreItemModel.i_salesman_pk = m_CurrentEmpModel.pk;
                            prestoreItemModel.v_salesman_name = m_CurrentEmpModel.v_name;
                            prestoreItemModel.v_salesman_no = m_CurrentEmpModel.v_no;
                        }
                     

                        // With commission selection on, the bill's i_yx_pk employee overrides the
                        // default salesman for list-type "3" lines. It only does so when both the
                        // bill record and that employee are found.
                        if (PublicStr == "是" && prestoreItemModel.i_item_list_type == "3")
                        {

                            var bingSever = BillsManager.Instance.GetBillOrderDataModel(base_hand_info_model.v_dd_no); ;
                            if (bingSever != null && bingSever.i_yx_pk.HasValue)
                            {
                                // A bill record with no reception employee set leaves the
                                // salesman as it is.
                                var empModel = EmployeeManager.Instance.GetEmployeeInfoModel(bingSever.i_yx_pk.Value);
                                if (empModel != null)
                                {
                                    prestoreItemModel.i_salesman_pk = bingSever.i_yx_pk;
                                    prestoreItemModel.v_salesman_name = empModel.v_name;
                                    prestoreItemModel.v_salesman_no = empModel.v_no;

                                }

                            }

                        }
                    }
                    else
                    {
                        // Outside room-hand mode the current room supplies the bill and room. The
                        // v_sp hand-card fields stay unset here.
                        prestoreItemModel.v_bills_no = m_CurrentRoomModel.v_dd_no;
                        prestoreItemModel.v_room_no = m_CurrentRoomModel.v_no;
                        prestoreItemModel.v_room_name = m_CurrentRoomModel.v_name;
                        if (defaultPercomer == "是" && m_CurrentEmpModel != null)
                        {
                            prestoreItemModel.i_salesman_pk = m_CurrentEmpModel.pk;
                            prestoreItemModel.v_salesman_name = m_CurrentEmpModel.v_name;
                            prestoreItemModel.v_salesman_no = m_CurrentEmpModel.v_no;
                        }
                        //开启选择提成人员时操作
                        if (PublicStr == "是" && prestoreItemModel.i_item_list_type == "3")
                        {
                            // The same override as in the room-hand branch, keyed by the room's
                            // bill number.
                            var bingSever = BillsManager.Instance.GetBillOrderDataModel(m_CurrentRoomModel.v_dd_no);
                            if (bingSever != null && bingSever.i_yx_pk.HasValue)
                            {
                                var empModel = EmployeeManager.Instance.GetEmployeeInfoModel(bingSever.i_yx_pk.Value);
                                if (empModel != null)
                                {
                                    prestoreItemModel.i_salesman_pk = bingSever.i_yx_pk;
                                    prestoreItemModel.v_salesman_name = empModel.v_name;
                                    prestoreItemModel.v_salesman_no = empModel.v_no;

                                }

                            }
                        }
                    }
                    break;
                // Bill pattern reads base_hand_info_model without the null check used in the room-hand
                // branch.
                case PatternType.BillPatternType:
                    // This fills the same fields as the room-hand branch, including the hand card
                    // number and name.
                    prestoreItemModel.v_bills_no = base_hand_info_model.v_dd_no;
                    prestoreItemModel.v_room_no = base_hand_info_model.v_room_no;
                    prestoreItemModel.v_room_name = base_hand_info_model.v_room_name;
                    prestoreItemModel.v_sp_no = base_hand_info_model.v_no;
                    prestoreItemModel.v_sp_name = base_hand_info_model.v_name;
                    if (defaultPercomer == "是" && m_CurrentEmpModel != null)
                    {
                        prestoreItemModel.i_salesman_pk = m_CurrentEmpModel.pk;
                        prestoreItemModel.v_salesman_name = m_CurrentEmpModel.v_name;
                        prestoreItemModel.v_salesman_no = m_CurrentEmpModel.v_no;
                    }
                    if (PublicStr == "是" && prestoreItemModel.i_item_list_type == "3")
                    {

                        // The bill-record salesman override again, keyed by the hand card's bill
                        // number.
                        var bingSever = BillsManager.Instance.GetBillOrderDataModel(base_hand_info_model.v_dd_no);
                        if (bingSever != null && bingSever.i_yx_pk.HasValue)
                        {
                            var empModel = EmployeeManager.Instance.GetEmployeeInfoModel(bingSever.i_yx_pk.Value);
                            if (empModel != null)
                            {
                                prestoreItemModel.i_salesman_pk = bingSever.i_yx_pk;
                                prestoreItemModel.v_salesman_name = empModel.v_name;
                                prestoreItemModel.v_salesman_no = empModel.v_no;

                            }

                        }

                    }
                    break;
            }


            // The order number copies whichever bill number the switch wrote.
            prestoreItemModel.v_order_no = prestoreItemModel.v_bills_no;
            bool IsOpenSlectEmp = false;
            bool  IsExistMettingResourceJudge = true;
            // When loadParameter returns true, the route is always AddEmpTechnicianItemInfo,
            // because the service block below only runs while IsOpenSlectEmp is true. When it
            // returns false, the route starts as the dialog.
            IsExistMettingResourceJudge = loadParameter(prestoreItemModel);
            if (!IsExistMettingResourceJudge)
            {//条件不满足时，开启提成选择人员窗口
                IsOpenSlectEmp = true;
            }
            else
            {//条件满足的情况下，不开启提成选择人员窗口

               
                IsOpenSlectEmp = false;
            }

            // Only service lines are reconsidered here, and only from true. The flag stays true
            // when i_select_emp is 1 and either the item has no clock-row rule, or it has one on
            // the Pro or Intelligent version with i_new_or_old_Order set to "是". Every other case
            // turns it false.
            if(IsOpenSlectEmp&&serverModel!=null && prestoreItemModel != null)
            {

                // i_item_pk was set from serverModel.pk above, so Value is read from that.
                bool hasClockRowRule =  ClockRowRulesManagment.HasClockRowRules(prestoreItemModel.i_item_pk.Value);
                if (!hasClockRowRule && serverModel.i_select_emp.GetValueOrDefault() == 1)
                { //是技师选择提成人
                    IsOpenSlectEmp = true;
                }
                else
                {
                    IsOpenSlectEmp = false;
                }

                // This is the same setting AddItemInfo reads to choose ServerUpdateWindow over
                // ConsumerSeverUpdateWindows.
                string orderType= FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_Order);
                if ((PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.TzxProVersion|| PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.TzxIntelligentVersion) //是否是专业版或者智能版
                    &&hasClockRowRule && orderType == "是")
                {
                    if (serverModel.i_select_emp.GetValueOrDefault() == 1)
                    {
                        IsOpenSlectEmp = true;
                    }
                }
                
            }


          
            // On the true route, the dialog opens modally and the room time and totals refresh
            // after it closes. On the false route, AddEmpTechnicianItemInfo handles the line, and
            // this method refreshes nothing itself.
            if (IsOpenSlectEmp)
            {
                AddItemInfo(prestoreItemModel, serverModel);
                //设置当前房间使用时间
                SetRooomUsedtime();
                this.RefreshConsumptionMoney();
            }
            else
            {
                AddEmpTechnicianItemInfo(prestoreItemModel);
            }

          
        }        
        /// <summary>
        /// Starts an asynchronous stock query for itemPks. The line, the service model and the
        /// route flag travel as async state inside a PreOrderItemInfo, so the callback can resume
        /// with them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BeginGoodsOrServerInventory(int[] itemPks, GarviTro.bill_prestore_item prestoreItemModel, base_server_item_info serverModel, bool openSelectEmpWindow)
        {

            PreOrderItemInfo goodItem = new PreOrderItemInfo();
            goodItem.PrestoreItemModel = prestoreItemModel;
            goodItem.ServerModel = serverModel;
            goodItem.OpenSelectEmpWindow = openSelectEmpWindow;
            AsyncCallback callback = new AsyncCallback(GetGoodsOrServerInventoryMethod);
            QuaviNex.Core.DataServerHelper.IServer.BeginGetGoodsInventory(itemPks, callback, goodItem);
        }
        /// <summary>
        /// This runs as the AsyncCallback, so all work is queued onto the window's dispatcher at
        /// Background priority, where dialogs and controls can be used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetGoodsOrServerInventoryMethod(IAsyncResult e)
        {

            base.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
            {

                try
                {
                    // AsyncState is the PreOrderItemInfo that BeginGoodsOrServerInventory passed
                    // in.
                    var preOrderItem = e.AsyncState as PreOrderItemInfo;
                    var prestoreItemModel = preOrderItem.PrestoreItemModel;
                    var serverModel = preOrderItem.ServerModel;
                    bool openSelectEmpWindow = preOrderItem.OpenSelectEmpWindow;
                    // EndGetGoodsInventory completes the server call inside the dispatched
                    // delegate, so a server failure lands in this try block. FromStocks pairs the
                    // stock result with the line.
                    BackGoodsOrServerInventory completedGoodInventory = BackGoodsOrServerInventory.FromStocks(QuaviNex.Core.DataServerHelper.IServer.EndGetGoodsInventory(e), prestoreItemModel);
            // Any failed check in this chain ends the callback with no message and no add: a null
            // result, ExecutionStatus false, no Opreationinfo, or a nonzero
            // ExecutionInventoryStatus.
            if (completedGoodInventory != null)
            {
                if (completedGoodInventory.ExecutionStatus)
                {
                    if (completedGoodInventory.Opreationinfo != null)
                    {
                        if (completedGoodInventory.ExecutionInventoryStatus == 0)
                        {
                                    var goodsOrServerModel = completedGoodInventory.Opreationinfo;
                                    bool InventoryFlag = true;
                                    // The stock limits apply only to items flagged restricted and
                                    // not catering. All others go straight to routing with
                                    // InventoryFlag still true.
                                    if(goodsOrServerModel.i_is_restrict.GetValueOrDefault()==1
                                        && goodsOrServerModel.i_is_catering.GetValueOrDefault()==0)
                                    {
                            // The minimum-stock setting is parsed with Convert.ToInt16, so it must
                            // be a whole number in Int16 range. Any other text throws, and the
                            // catch below rethrows it.
                            float MinInventory = Convert.ToInt16(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_strocks_min_count));

                            // With commission selection on and a service model present, a classify
                            // 0 line with store_num at or below 0 is blocked, and so is a classify
                            // 1 line with unused count at or below 0.
                            if (PublicStr == "是" && serverModel != null)
                            {
                                //如果存在连台，order表库存为0时，就不让加单。

                                if ((goodsOrServerModel.f_store_num.GetValueOrDefault() <= 0 &&
                                goodsOrServerModel.i_item_classify.GetValueOrDefault() == 0)
                                || (goodsOrServerModel.f_current_unused_count.GetValueOrDefault() <= 0
                                && goodsOrServerModel.i_item_classify.GetValueOrDefault() == 1))
                                {
                                    MessageBoxHelper.Show(Constants._hd_600370, Constants.TiShi, MessageBoxButton.OK, MessageBoxImage.Warning);
                                    return; //没有库存
                                }
                            }
                            // For classify 0 an empty or negative store always stops the add here,
                            // before the minimum-stock prompt.
                            if (goodsOrServerModel.f_store_num.GetValueOrDefault() <= 0 &&
                                goodsOrServerModel.i_item_classify.GetValueOrDefault() == 0)
                            {
                                //商品的库存为0 不让下单

                                MessageBoxHelper.Show(Constants.MSG_31, Constants.TiShi);
                                return;
                            }
                            //如果配置上了商品最低库存；  需要弹出警告框
                            if(goodsOrServerModel.f_store_num.GetValueOrDefault() <= (decimal)MinInventory &&
                                goodsOrServerModel.i_item_classify.GetValueOrDefault() == 0)
                            {
                                bool Isttest = MessageBoxHelper.Show(Constants.MSG_12, Constants.TiShi);
                                // Declining clears InventoryFlag, which stops the dialog route.
                                // The other route (openSelectEmpWindow false) does not read the
                                // flag and still runs.
                                if (!Isttest)
                                {
                                    InventoryFlag = false;
                                    //上一个库存为空的情况。
                                    if(goodsOrServerModel.f_store_num.GetValueOrDefault() <= 0)
                                    {
                                        return;
                                    }
                                }
                            }

                        }
                        // These are the same two routes as in the add handler: true adds through
                        // the edit dialog, false clears the binding and assigns the technician.
                        if (openSelectEmpWindow)
                        {
                            if (InventoryFlag)
                            {


                                //元器件项目 加载员工信息;
                                if (goodsOrServerModel != null)
                                {
                                    // This applies a percentage surcharge. For example, a total of
                                    // 200 with ratio 15 becomes 200 + 200*15/100 = 230, and the
                                    // charged price rises by the same ratio.
                                    if (goodsOrServerModel.i_add_floatling_money == 1)
                                    {
                                        prestoreItemModel.f_total_money += prestoreItemModel.f_total_money * goodsOrServerModel.f_floating_ratio / 100;
                                        prestoreItemModel.f_modify_price += prestoreItemModel.f_modify_price * goodsOrServerModel.f_floating_ratio / 100;
                                    }
                                }
                                //异步执行加载项目  
                                string defaultStaff = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_commission_staff);
                                string defaultPercomer = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_commission_personnel);
                                // The current employee is written as no-specify guest only when
                                // default commission personnel is "否", so this path and the
                                // personnel path do not both fill it.
                                if (defaultPercomer == "否" && defaultStaff == "是" && m_CurrentEmpModel != null)
                                {

                                    prestoreItemModel.v_no_specify_guest_pk = m_CurrentEmpModel.pk.ToString();
                                    prestoreItemModel.v_no_specify_guest_no = m_CurrentEmpModel.v_no.ToString();
                                    prestoreItemModel.v_no_specify_guest_name = m_CurrentEmpModel.v_name.ToString();
                                }

                                // When isexecution is false, the line is neither reset nor added.
                                if (PublicVariables.isexecution)
                                {//这一步检验还是有必要的，因为异步事件在未执行完的时候 会重复执行
                                 //首先清除排钟
                                    if (defaultPercomer == "是")
                                    {
                                        string keyDeviceConfigTypeName = FrontOfficeParameterSetting.i_guests_of_the_order;
                                        string inputDeviceConfigPar = FrontOfficeParameterSetting.GetDeviceSettingForKey(keyDeviceConfigTypeName);
                                        // Only the "开单时" setting reassigns the bill's
                                        // not-yet-ordered service lines to the current employee
                                        // before this line is added.
                                        if (inputDeviceConfigPar == "开单时")
                                        {
                                            ResetPaikeItemInfo(m_CurrentEmpModel.pk, m_CurrentEmpModel.v_no, m_CurrentEmpModel.v_name);
                                        }

                                    }


                                    // AddItemInfo is reached for classify 0 or 2, or for any line
                                    // with list type "3". A classify 1 line with another list type
                                    // is dropped without a message.
                                    if (prestoreItemModel.i_item_classify == 0)
                                        {
                                            AddItemInfo(prestoreItemModel, serverModel);
                                       
                                        
                                    }
                                    else if (prestoreItemModel.i_item_classify == 2)
                                    {
                                       AddItemInfo(prestoreItemModel, serverModel);
                                    }else if(prestoreItemModel.i_item_list_type == "3")
                                    {
                                        AddItemInfo(prestoreItemModel, serverModel);
                                    }


                                }
                            }

                        }
                        else
                        {
                            //管客排钟操作;
                            var bingD = TECustomerWindow.m_CurrentEmpModelBingingHashTable[prestoreItemModel.v_item_name] as OpenWindowEmpSelectBingingModel;
                            // A Hashtable returns null for a missing key, and the as cast also
                            // gives null for another type. If a binding exists for this item name,
                            // its panel's children are cleared.
                            if (bingD != null)
                            {
                                var clear = TECustomerWindow.m_CurrentEmpModelBingingHashTable[prestoreItemModel.v_item_name] as OpenWindowEmpSelectBingingModel;
                                if (clear != null)
                                {
                                    clear.TZXBingCostItemPageVisibility.Children.Clear();
                                }

                            }
                            //上钟并存储安排钟;
                            AddEmpTechnicianItemInfo(prestoreItemModel);
                            //三个表的合并表中加载数据;
                            TECustomerWindow.m_CurrentEmpModelBingingHashTable[prestoreItemModel.v_item_name] = new OpenWindowEmpSelectBingingModel { i_item_pk = Convert.ToInt32(prestoreItemModel.i_item_list_type) };
                            // Within this method, only this route redraws the bill products and
                            // totals.
                            this.TemplateBillProduct();
                            this.RefreshConsumptionMoney();

                        }
                    }
                }
            }
            }

                } catch (Exception error)
                {
                   
                    // The rethrow keeps the original stack and lets the exception propagate out of
                    // the dispatcher callback.
                    throw;
                }
               


            });

        }
        #endregion

        #endregion

        /// <summary>
        /// 开单时排钟：本单未下单的服务项目改由该员工服务（写入不指定员工并保存）
        /// </summary>
        private void ResetPaikeItemInfo(int empPk, string empNo, string empName)
        {
            // Only lines with a prestore record, classify 0 and i_op_status 0 are changed. Each is
            // saved immediately through UpdatePrestoreItem, one call per line, and empPk is stored
            // as text (12 becomes "12").
            foreach (var item in PrestoreItemList.Where(p => p.BillPrestoreItem != null && p.BillPrestoreItem.i_item_classify == 0 && p.BillPrestoreItem.i_op_status == 0))
            {
                item.BillPrestoreItem.v_no_specify_guest_pk = empPk.ToString();
                item.BillPrestoreItem.v_no_specify_guest_no = empNo;
                item.BillPrestoreItem.v_no_specify_guest_name = empName;
                BillsManager.Instance.UpdatePrestoreItem(item.BillPrestoreItem);
            }
        }

        /// <summary>
        /// Opens the modal add dialog that matches the line's classify and hands it the line, the
        /// current member, and AddPrestoreItemInfo as its edit callback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddItemInfo(GarviTro.bill_prestore_item prestoreItemModel, base_server_item_info serverModel)
            {
                // Classify values other than 0, 1 and 2 open no dialog at all.
                if (prestoreItemModel.i_item_classify == 0)
                {
                    switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                    {
                        case SoftVersionType.TzxProVersion:
                        case SoftVersionType.TzxIntelligentVersion:
                        case SoftVersionType.TzxCalculateVersion:
                         // On these three versions, "是" chooses ServerUpdateWindow. Any other
                         // value, including null, chooses ConsumerSeverUpdateWindows.
                         var setting=   FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_Order);
                            if (setting != null && setting == "是")
                        {
                            //安排钟
                            ServerUpdateWindow dialog = new ServerUpdateWindow();
                            dialog.m_IsAdd = true;
                            dialog.m_PrestoreItem = prestoreItemModel;
                            dialog.m_CurrentMember = Other_MemberInfo;
                            dialog.editItemDataDalegate = new ServerUpdateWindow.EditItemDataDalegate(AddPrestoreItemInfo);
                            // ShowDialog is modal, so the add handler's SetRooomUsedtime and
                            // RefreshConsumptionMoney wait until this dialog closes.
                            dialog.ShowDialog();
                              }
                            else
                            {
                                //安排钟
                                ConsumerSeverUpdateWindows dialog = new ConsumerSeverUpdateWindows();
                                dialog.m_IsAdd = true;
                                dialog.m_PrestoreItem = prestoreItemModel;
                                dialog.m_CurrentMember = Other_MemberInfo;
                                dialog.editItemDataDalegate = new ConsumerSeverUpdateWindows.EditItemDataDalegate(AddPrestoreItemInfo);
                                dialog.ShowDialog();
                            }
                            break;
                        // Every other version uses ConsumerSeverUpdateWindow, whatever the order
                        // setting says.
                        default:
                            ConsumerSeverUpdateWindow dialog1 = new ConsumerSeverUpdateWindow();
                            dialog1.m_IsAdd = true;
                            dialog1.m_PrestoreItem = prestoreItemModel;
                            dialog1.m_CurrentMember = Other_MemberInfo;
                            dialog1.editItemDataDalegate = new ConsumerSeverUpdateWindow.EditItemDataDalegate(AddPrestoreItemInfo);
                            dialog1.ShowDialog();
                            break;

                    }
                }
                else if (prestoreItemModel.i_item_classify == 1)
                {
                // Unlike the service dialogs, the goods dialog gets no m_IsAdd flag.
                ConsumerGoodsUpdateWindow dialog = new ConsumerGoodsUpdateWindow();
                dialog.m_PrestoreItem = prestoreItemModel;
                dialog.m_CurrentMember = Other_MemberInfo;
                dialog.editItemDataDalegate = new ConsumerGoodsUpdateWindow.EditItemDataDalegate(AddPrestoreItemInfo);
                    dialog.ShowDialog();
                }
                else if (prestoreItemModel.i_item_classify == 2)
                {
                    ConsumerPackageUpdateWindow dialog = new ConsumerPackageUpdateWindow();
                    dialog.m_PrestoreItem = prestoreItemModel;
                    dialog.m_CurrentMember = Other_MemberInfo;
                    // The package dialog is opened with isUpate false and also receives the
                    // current selected employee.
                    dialog.isUpate = false;
                    dialog.m_CurrentSelectEmpModel = m_CurrentEmpModel;
                    dialog.editItemDataDalegate = new ConsumerPackageUpdateWindow.EditItemDataDalegate(AddPrestoreItemInfo);
                    dialog.ShowDialog();
                }

            }

    }
}
