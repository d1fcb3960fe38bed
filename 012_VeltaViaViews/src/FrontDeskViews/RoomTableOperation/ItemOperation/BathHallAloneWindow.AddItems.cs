/*
 * Adds consumption items to the open order and mirrors them into the bound item list. AddItemInfo
 * only chooses and opens a modal edit dialog. The choice depends on the item's classify code, the
 * software version, the reception pattern, the logged-in employee and a device setting. Each
 * dialog receives Update_List_Lisbox_Item as its callback. AddEmpTechnicianItemInfo skips any
 * dialog: it fills salesman, waiter and discount fields, runs hand, member-balance and stock
 * checks, saves through BillsManager, reloads the item, may start the staff member's clock, then
 * appends the row and selects the last entry. MapperPrestoreModel copies the stored item into the
 * display model that both paths use.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.ParamsSettingManagment;
using GarviTro.BLL.SystemManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.InventoryOperation;
using FenteTia.Template;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    public partial class BathHallAloneWindow
    {

        /// <summary>
        /// 增加消费小项
        /// </summary>
        /// <param name="prestoreItemModel"></param>
        public void AddItemInfo(bill_prestore_item prestoreItemModel)
        {

           

            // Device setting read once for the whole call; in the service branches "0" opens
            // ServerUpdateWindow and any other value opens ConsumerSeverUpdateWindows. Goods and
            // packages ignore it.
            string xinLaoYongType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_Order);

            

            // Classify 0 is a service item, 1 a goods item and 2 a package; any other value
            // matches no branch, so no dialog opens and nothing changes.
            if (prestoreItemModel.i_item_classify == 0)
            {
                // For services the dialog type depends on the running software version, so one
                // window serves several products.
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.OldBigBoss: //老大哥
                        if (xinLaoYongType == "0")
                        {
                            // m_IsAdd marks the dialog as adding a new item, and
                            // Update_List_Lisbox_Item is passed as the dialog's callback for the
                            // finished item. The selected member and the multi-select flag go
                            // along unchanged.
                            ServerUpdateWindow newAddOrEditTechnicianDataWindow = new ServerUpdateWindow
                            {
                                m_IsAdd = true,
                                m_PrestoreItem = prestoreItemModel,//选择的商品
                                m_CurrentMember = _memData,//当前的会员
                                editItemDataDalegate = new ServerUpdateWindow.EditItemDataDalegate(Update_List_Lisbox_Item),
                                bMultipleSelected = this.bMultipleSelected
                            };
                            // ShowDialog is modal, so AddItemInfo returns only after this window
                            // closes.
                            newAddOrEditTechnicianDataWindow.ShowDialog();
                        }
                        else
                        {
                            ConsumerSeverUpdateWindows newAddOrEditTechnicianDataWindow = new ConsumerSeverUpdateWindows
                            {
                                m_IsAdd = true,
                                m_PrestoreItem = prestoreItemModel,////选择的商品
                                m_CurrentMember = _memData,//当前的会员
                                editItemDataDalegate =
                                    new ConsumerSeverUpdateWindows.EditItemDataDalegate(
                                        Update_List_Lisbox_Item),
                                        bMultipleSelected = this.bMultipleSelected
                            };
                            newAddOrEditTechnicianDataWindow.ShowDialog();
                        }
                        break;
                    // Both foot-bath versions share the same rules: a special path for the
                    // self-service pattern, otherwise the same old/new choice used for OldBigBoss.
                    case SoftVersionType.GrailFootBath:
                    case SoftVersionType.FootBath360:
                        if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)//自助按摩
                        {
                            // With nobody logged in as an employee, the staff member picked in
                            // this window (if any) decides the dialog.
                            if (PublicVariables.CurrentLoginEmp == null)
                            {
                                // A staff member is already selected, so the hall dialog is opened
                                // with isSelectStaff set and that staff member passed as
                                // m_selectJISHI.
                                if (this._staffInfo != null)
                                {
                                    //选中服务员之后的下单方式
                                    HallAloneSeverUpdateWindow addServerWindow = new HallAloneSeverUpdateWindow()
                                    {
                                        m_IsAdd = true,
                                        isSelectStaff = true,
                                        m_PrestoreItem = prestoreItemModel,//选择的商品
                                        m_CurrentMember = _memData,//当前的会员
                                        editItemDataDalegate = new HallAloneSeverUpdateWindow.EditItemDataDalegate(this.Update_List_Lisbox_Item),
                                        bMultipleSelected = this.bMultipleSelected,
                                        m_selectJISHI=this._staffInfo,
                                    };
                                    addServerWindow.ShowDialog();
                                }
                                else
                                {
                                    // No staff selected: falls back to the same setting-based
                                    // choice between the two service dialogs.
                                    if (xinLaoYongType == "0")
                                    {
                                        ServerUpdateWindow newAddOrEditTechnicianDataWindow = new ServerUpdateWindow
                                        {
                                            m_IsAdd = true,
                                            m_PrestoreItem = prestoreItemModel,//选择的商品
                                            m_CurrentMember = _memData,//当前的会员
                                            editItemDataDalegate = new ServerUpdateWindow.EditItemDataDalegate(Update_List_Lisbox_Item),
                                            bMultipleSelected = this.bMultipleSelected
                                        };
                                        newAddOrEditTechnicianDataWindow.ShowDialog();
                                    }
                                    else
                                    {
                                        ConsumerSeverUpdateWindows newAddOrEditTechnicianDataWindow = new ConsumerSeverUpdateWindows
                                        {
                                            m_IsAdd = true,
                                            m_PrestoreItem = prestoreItemModel,////选择的商品
                                            m_CurrentMember = _memData,//当前的会员
                                            editItemDataDalegate =
                                                new ConsumerSeverUpdateWindows.EditItemDataDalegate(
                                                    Update_List_Lisbox_Item),
                                                    bMultipleSelected = this.bMultipleSelected
                                        };
                                        newAddOrEditTechnicianDataWindow.ShowDialog();
                                    }
                                }


                            }
                            else//如果是员工登录的情况下，直接输入计时员工的
                            {
                                // A logged-in employee becomes m_selectJISHI directly;
                                // isSelectStaff and bMultipleSelected are not set on this path, so
                                // the dialog keeps its own defaults for them.
                                HallAloneSeverUpdateWindow addServerWindow = new HallAloneSeverUpdateWindow()
                                {
                                    m_IsAdd = true,
                                    m_PrestoreItem = prestoreItemModel,//选择的商品
                                    m_CurrentMember = _memData,//当前的会员
                                    editItemDataDalegate = new HallAloneSeverUpdateWindow.EditItemDataDalegate(this.Update_List_Lisbox_Item),
                                    m_selectJISHI = PublicVariables.CurrentLoginEmp,
                                };
                                addServerWindow.ShowDialog();

                            }
                        }
                        else
                        {
                            if (xinLaoYongType == "0")
                            {
                                ServerUpdateWindow newAddOrEditTechnicianDataWindow = new ServerUpdateWindow
                                {
                                    m_IsAdd = true,
                                    m_PrestoreItem = prestoreItemModel,//选择的商品
                                    m_CurrentMember = _memData,//当前的会员
                                    editItemDataDalegate = new ServerUpdateWindow.EditItemDataDalegate(Update_List_Lisbox_Item),
                                    bMultipleSelected = this.bMultipleSelected
                                };
                                newAddOrEditTechnicianDataWindow.ShowDialog();
                            }
                            else
                            {
                                ConsumerSeverUpdateWindows newAddOrEditTechnicianDataWindow = new ConsumerSeverUpdateWindows
                                {
                                    m_IsAdd = true,
                                    m_PrestoreItem = prestoreItemModel,////选择的商品
                                    m_CurrentMember = _memData,//当前的会员
                                    editItemDataDalegate =
                                        new ConsumerSeverUpdateWindows.EditItemDataDalegate(
                                            Update_List_Lisbox_Item),
                                            bMultipleSelected = this.bMultipleSelected
                                };
                                newAddOrEditTechnicianDataWindow.ShowDialog();
                            }
                        }
                        break;
                    // The default label falls through to InternetCaffe, so every version not
                    // listed above gets ConsumerSeverUpdateWindow, whatever the device setting
                    // says.
                    default: //默认
                    case SoftVersionType.InternetCaffe:
                        ConsumerSeverUpdateWindow newAddOrEditTechnicianDataWindow1 = new ConsumerSeverUpdateWindow()
                        {
                            m_IsAdd = true,
                            m_PrestoreItem = prestoreItemModel,//选择的商品
                            m_CurrentMember = _memData,//当前的会员
                            editItemDataDalegate = new ConsumerSeverUpdateWindow.EditItemDataDalegate(this.Update_List_Lisbox_Item),
                            bMultipleSelected = this.bMultipleSelected
                        };
                        newAddOrEditTechnicianDataWindow1.ShowDialog();
                        break;
                }

            }
            else if (prestoreItemModel.i_item_classify == 1)
            {
                // Goods open their own dialog without m_IsAdd or the multi-select flag; the member
                // is still passed so member pricing can apply.
                ConsumerGoodsUpdateWindow addGoodsWindow = new ConsumerGoodsUpdateWindow
                {
                    m_PrestoreItem = prestoreItemModel, //商品资料信息
                    m_CurrentMember = _memData, //当前的会员
                    editItemDataDalegate = new ConsumerGoodsUpdateWindow.EditItemDataDalegate(this.Update_List_Lisbox_Item)
                };
                addGoodsWindow.ShowDialog();
            }
            else if (prestoreItemModel.i_item_classify == 2)//添加套餐
            {
                //传入选择的套餐、当前会员和选中的服务员
                ConsumerPackageUpdateWindow packageWindow = new ConsumerPackageUpdateWindow
                {
                    m_PrestoreItem = prestoreItemModel,
                    m_CurrentMember = _memData,
                    m_CurrentSelectEmpModel=this._staffInfo,
                    editItemDataDalegate = new ConsumerPackageUpdateWindow.EditItemDataDalegate(this.Update_List_Lisbox_Item)
                };
                // Packages also receive the selected staff member, which may be null when none is
                // chosen.
                packageWindow.ShowDialog();
            }
        }/// <summary>
         /// 添加开单购买项目
         /// </summary>
         /// <param name="prestoreItemModel"></param>
        public void AddEmpTechnicianItemInfo(bill_prestore_item prestoreItemModel)
        {
            // Member price is cleared first so only the member-discount step below can set it;
            // MapperPrestoreModel shows the modify price while it stays 0.
            prestoreItemModel.f_member_price = 0;
            string xinLaoYongType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_Order);
            // In new-order mode (any value but "0") the salesman fields are cleared; in old mode
            // whatever the caller put there is kept unless overwritten below.
            if (xinLaoYongType != "0")
            {
                prestoreItemModel.i_salesman_pk = 0;
                prestoreItemModel.v_salesman_no = null;
                prestoreItemModel.v_salesman_name = null;
                prestoreItemModel.f_salesman_money = 0;
            }
            // Same device-setting lookup used for the order mode, here for the default commission
            // person.
            string autoJiShi = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_commission_personnel);

            // When the default-commission setting is "0" and the selected staff has i_txy_flag 1,
            // that staff member becomes the salesman. No commission amount is set here; only the
            // goods branch below sets one.
            if (autoJiShi == "0" && _staffInfo != null)
            {
                if (_staffInfo.i_txy_flag == 1)
                {
                    prestoreItemModel.i_salesman_pk = _staffInfo.pk;
                    prestoreItemModel.v_salesman_name = _staffInfo.v_name;
                    prestoreItemModel.v_salesman_no = _staffInfo.v_no;
                }
            }
            // Integral is reset and discount set to 100, the same value MapperPrestoreModel uses
            // when the discount is null.
            prestoreItemModel.f_item_integral = 0;
            prestoreItemModel.i_discount = 100;
            // For a service item with a selected staff member, that person is recorded in the
            // no-specify waiter fields with status "点钟". The action is written to the system log
            // with the operator, order, item, room and SP number.
            if (prestoreItemModel.i_item_classify == 0 && _staffInfo != null)//服务项目
            {
                prestoreItemModel.v_no_specify_guest_pk = _staffInfo.pk.ToString();
                prestoreItemModel.v_no_specify_guest_no = _staffInfo.v_no;
                prestoreItemModel.v_no_specify_guest_name = _staffInfo.v_name;
                //提成计算
                prestoreItemModel.v_waiter_status = "点钟";
                var str = string.Format("操作员工号:{0} 操作员工姓名:{1} 订单号:{2} 商品名称:{3}, 服务员工号:{4}  服务员工姓名:{5}   订单类别:{6} 订单房间或桌台:{7} 订单SP:{8}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, prestoreItemModel.v_bills_no, prestoreItemModel.v_item_name, _staffInfo.v_name, _staffInfo.v_no, "点钟", prestoreItemModel.v_room_no, prestoreItemModel.v_sp_no);
                Modules.LogManager.SystemLogger.InsertLoggerToSystem("服务项目点钟操作", str, 0);
            }//商品选择提成人提成金额
            else if (prestoreItemModel.i_item_classify == 1 && _staffInfo != null && _staffInfo.i_txy_flag == 1)//商品
            {
                // Goods commission: the base goods record is found by item number. Only a positive
                // f_txy_tc_money is copied. For example, 5 sets f_salesman_money to 5. A missing
                // record or a zero amount leaves the earlier salesman fields as they were.
                var baseGoods = CommodityManger.AllGoodsModels.FirstOrDefault(e => e.v_no == prestoreItemModel.v_item_no);//基础商品数据
                if (baseGoods != null && baseGoods.f_txy_tc_money > 0)
                {
                    //获取的数据是用户的
                    if (_staffInfo.i_txy_flag == 1)
                    {
                        prestoreItemModel.i_salesman_pk = _staffInfo.pk;
                        prestoreItemModel.v_salesman_name = _staffInfo.v_name;
                        prestoreItemModel.v_salesman_no = _staffInfo.v_no;
                        prestoreItemModel.f_salesman_money = baseGoods.f_txy_tc_money;
                    }

                }
            }
            // The member discount runs after the salesman and waiter fields are filled, and the
            // returned object replaces the local reference for every later step.
            if (_memData != null)
            {
                prestoreItemModel = DiscountManager.Instance.SetMemberDiscount(_memData, prestoreItemModel);
            }
            string warningStr = "";
            // A false result stops the add with the warning shown, and nothing is saved. A true
            // result can still carry a warning, which is shown before the add continues.
            if (!HandInfoManager.Instance.judgeHnadConsumption(prestoreItemModel, out warningStr))
            {
                MessageBoxHelper.MyShow(warningStr, "提示", MessageType.Warning);
                return;
            }
            if (!string.IsNullOrEmpty(warningStr))
                MessageBoxHelper.MyShow(warningStr, "提示", MessageType.Warning);

            // A failed member-balance check returns without saving.
            if (!MemberManager.JudgeMemberMoney(_memData, prestoreItemModel))
            {
                return;
            }

            // The stock check runs only when parameter "isnotstockqty" exists with value "0". The
            // item must be goods, matched by pk to a catalog entry with i_manage_inv 1 and the
            // same item number. CalItemInventory returning false aborts before saving.
            var memParams = BaseParamManager.Instance.GetBaseParameterModel("isnotstockqty");//不限制库存
            var goodModel = CommodityManger.AllGoodsModels.FirstOrDefault(s => s.pk == prestoreItemModel.i_item_pk);

            if (memParams != null && memParams.v_value == "0" && prestoreItemModel != null && goodModel != null &&
                goodModel.i_manage_inv == 1 && prestoreItemModel.i_item_classify == 1
                && prestoreItemModel.v_item_no == goodModel.v_no)
            {
                var tfcount = InventoryHelper.CalItemInventory(prestoreItemModel, 0);
                if (!tfcount) return;
            }


            // Saved first, then reloaded by v_dishes_key, so the clock step and the list row use
            // the stored version of the item.
            BillsManager.Instance.AddPrestoreItem(prestoreItemModel);
            prestoreItemModel = BillsManager.Instance.GetPrestoreItemModel(prestoreItemModel.v_dishes_key);
            var serverModel = CommodityManger.AllServerModels.FirstOrDefault(s => s.pk == prestoreItemModel.i_item_pk);
            // The staff clock starts only for a service item with a selected staff member whose
            // catalog service has i_item_in_bells 1.
            if (prestoreItemModel != null && prestoreItemModel.i_item_classify == 0 && _staffInfo != null && serverModel != null && serverModel.i_item_in_bells == 1) //下钟
            {
                int sumTimes = 0;
                // When clock accumulation is enabled ("0"), sumTimes is the staff member's served
                // minutes so far; otherwise it stays 0.
                var addClock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_add_clock_accumulate_time); //是否允许点钟累加时间
                if (addClock == "0")
                {
                    sumTimes = EmpMcbManager.getEmployeeServeMinuteTime(_staffInfo);
                }
                _staffInfo.i_type = 1; //1添加 2下钟
                // Links the staff record to the saved item by its dishes key and copies the item's
                // service duration.
                _staffInfo.v_prestore_item_key = prestoreItemModel.v_dishes_key; //下钟的pk
                _staffInfo.i_service_time = prestoreItemModel.i_service_duration; //下钟的服务时间
                // Self-service only: the staff member is set to serving state 1 and the
                // accumulated minutes are added to both durations. For example, 60 minutes with
                // sumTimes 30 gives 90 on the staff record and on the item, which is saved again.
                if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)//自助按摩
                {
                    _staffInfo.i_serve_state = 1;
                    _staffInfo.i_service_time = _staffInfo.i_service_time + sumTimes;//员工已服务的时间
                    prestoreItemModel.i_service_duration = prestoreItemModel.i_service_duration + sumTimes; //商品的服务时间
                    BillsManager.Instance.UpdatePrestoreItem(prestoreItemModel);//修改商品的服务时间
                }
                // The staff update and the "点钟" log run in every pattern; outside self-service the
                // service time stays the plain item duration.
                EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(_staffInfo); //修改服务员的状态，如果是自助按摩消费服务员直接开始计时
                EmpMcbManager.EmpSystemLoggerMessage(_staffInfo, prestoreItemModel, "点钟"); //记录下点钟的日志
            }
            // The row is appended through the same callback the dialogs use, then counts and
            // totals are recalculated.
            Update_List_Lisbox_Item(prestoreItemModel, true);
            //从上到下选中 
            UpdateCountAndTotal();



            // Scrolls to the last row, which is the one just appended.
            if (listBoxsGood.Items != null && listBoxsGood.Items.Count > 0)
            {
                //拖动到最底部，然后选中这一项
                var itemContainer = listBoxsGood.Items[listBoxsGood.Items.Count - 1];
                listBoxsGood.ScrollIntoView(itemContainer);
            }
            // Selects the last model in PrestoreItemList so the new item becomes the current
            // selection.
            if (this.PrestoreItemList != null && this.PrestoreItemList.Count > 0)
            {
                this.PrestoreItemSelect = this.PrestoreItemList.LastOrDefault();
            }

        }

        /// <summary>
        /// 修改修改选中数据
        /// </summary>
        /// <param name="prestoreItemModel"></param>
        /// <param name="isAdd"></param>
        private void Update_List_Lisbox_Item(bill_prestore_item prestoreItemModel, bool isAdd)
        {
            // Null input is ignored, so a dialog may pass null without effect.
            if (prestoreItemModel == null) return;
            PrestoreItemModel itemModel;
            // Add creates and appends a new display model; edit maps the values into
            // PrestoreItemSelect in place, so a row must be selected on that path.
            if (isAdd)
            {
                itemModel = new PrestoreItemModel();
                // MapperPrestoreModel fills and returns the same instance, so the assignment keeps
                // the object just created.
                itemModel = MapperPrestoreModel(itemModel, prestoreItemModel);
                PrestoreItemList.Add(itemModel);
                listBoxsGood.ScrollIntoView(itemModel);
            }
            else//修改选中项
            {
                // The edited bill item replaces the selected row's BillPrestoreItem reference, and
                // bound properties are overwritten.
                MapperPrestoreModel(this.PrestoreItemSelect, prestoreItemModel);
            }
        }

        /// <summary>
        /// 把消费小项的数据填入绑定的显示模型
        /// </summary>
        /// <param name="itemModel"></param>
        /// <param name="prestoreItemModel"></param>
        /// <returns></returns>
        private PrestoreItemModel MapperPrestoreModel(PrestoreItemModel itemModel, bill_prestore_item prestoreItemModel)
        {
            // Keeps the stored bill item on the display model so later edits and saves can reach
            // it.
            itemModel.BillPrestoreItem = prestoreItemModel;
            itemModel.ItemName = prestoreItemModel.v_item_name;
            itemModel.HandNo = prestoreItemModel.v_hand_no;
            itemModel.ItemTypeName = prestoreItemModel.v_item_type_name;
            // f_modify_price, f_amount and f_total_money are read with .Value, so each must hold a
            // value or the mapping throws.
            itemModel.ItemModifyPrice = prestoreItemModel.f_modify_price.Value;
            // A positive member price replaces the modify price on display. For example, a modify
            // price of 100 and a member price of 80 show 80.
            if (prestoreItemModel.f_member_price.HasValue && prestoreItemModel.f_member_price > 0)//有会员价时显示会员价
            {
                itemModel.ItemModifyPrice = prestoreItemModel.f_member_price.Value;
            }
            itemModel.ItemAmount = prestoreItemModel.f_amount.Value;
            itemModel.ItemTotalPrice = prestoreItemModel.f_total_money.Value;
            // A null discount shows as 100 and a null integral as 0.
            itemModel.ItemDiscount = prestoreItemModel.i_discount ?? 100;
            itemModel.ItemIntegral = prestoreItemModel.f_item_integral ?? 0;
            // Salesman and remark are only overwritten when non-null, so refreshing an existing
            // row keeps its old text if the item's field became null.
            if (prestoreItemModel.v_salesman_name != null)
            {
                itemModel.ItemSalesman = prestoreItemModel.v_salesman_name;
            }
            if (prestoreItemModel.v_mark != null)
            {
                itemModel.ItemRemark = prestoreItemModel.v_mark;
            }
            itemModel.ItemWaiterStatus = prestoreItemModel.v_waiter_status;

            //拼接所有服务员的工号和姓名
            string waiterNo = "";
            // Waiter numbers and names are joined in a fixed order with no separator: no-specify,
            // specify, overtime, call clock, select clock, add bell. For example, number "01" plus
            // "07" gives "0107". A role counts only when both its name and number are non-null.
            string waiterName = "";
            if (prestoreItemModel.v_no_specify_guest_name != null && prestoreItemModel.v_no_specify_guest_no != null)
            {
                waiterName += prestoreItemModel.v_no_specify_guest_name;
                waiterNo += prestoreItemModel.v_no_specify_guest_no;
            }
            if (prestoreItemModel.v_specify_guest_name != null && prestoreItemModel.v_specify_guest_no != null)
            {
                waiterNo += prestoreItemModel.v_specify_guest_no;
                waiterName += prestoreItemModel.v_specify_guest_name;
            }
            if (prestoreItemModel.v_overtime_name != null && prestoreItemModel.v_overtime_no != null)
            {
                waiterNo += prestoreItemModel.v_overtime_no;
                waiterName += prestoreItemModel.v_overtime_name;
            }
            if (prestoreItemModel.v_call_clock_name != null && prestoreItemModel.v_call_clock_no != null)
            {
                waiterNo += prestoreItemModel.v_call_clock_no;
                waiterName += prestoreItemModel.v_call_clock_name;
            }
            if (prestoreItemModel.v_select_clock_name != null && prestoreItemModel.v_select_clock_no != null)
            {
                waiterNo += prestoreItemModel.v_select_clock_no;
                waiterName += prestoreItemModel.v_select_clock_name;
            }
            if (prestoreItemModel.v_addbell_clock_name != null && prestoreItemModel.v_addbell_clock_no != null)
            {
                waiterNo += prestoreItemModel.v_addbell_clock_no;
                waiterName += prestoreItemModel.v_addbell_clock_name;
            }
            // Empty strings result when no role pair is complete.
            itemModel.ItemWaiterNo = waiterNo;
            itemModel.ItemWaiter = waiterName;

            // The row counts as new when its op status is non-zero, or when it has no order time
            // (set below).
            itemModel.IsNewPreStorItem = prestoreItemModel.i_op_status != 0;
            if (!prestoreItemModel.t_place_order_time.HasValue)
            {
                itemModel.PlaceOrderTime = "";
                itemModel.IsNewPreStorItem = true;
            }
            else
            {
                // An empty format string gives the default general date/time text.
                itemModel.PlaceOrderTime = prestoreItemModel.t_place_order_time.Value.ToString("");
            }

            // Duration comes from the service catalog entry, not from the item's
            // i_service_duration, so minutes added in the clock step are not reflected here.
            if (prestoreItemModel.i_item_classify == 0 && prestoreItemModel.i_item_pk.HasValue)//服务项目显示服务时长
            {
                var serverModel = CommodityManger.AllServerModels.FirstOrDefault(s => s.pk == prestoreItemModel.i_item_pk);
                if (serverModel != null && serverModel.i_duration > 0)
                {
                    // Shown as the bare number of the catalog duration; zero, null or a missing
                    // service shows an empty string.
                    itemModel.ServicesDuration = serverModel.i_duration.Value.ToString() + "";
                }
                else
                {
                    itemModel.ServicesDuration = "";
                }
            }
            else
            {
                itemModel.ServicesDuration = "";
            }
            return itemModel;
        }
    }
}
