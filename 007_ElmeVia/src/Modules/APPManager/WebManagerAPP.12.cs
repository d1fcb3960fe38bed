/*
 * Pushes front-desk changes to the web management side and serves that side's requests for member,
 * dish, printing and base-data operations. Each static DataSync method returns at once on an empty
 * list. Otherwise it starts a background thread through ThreadManager, which serializes each
 * model, or a smaller entity built from it, to JSON and passes it to a WebAppServiceManager sync
 * call. The instance methods check member records against the Redis member cache and edit or
 * recalculate reservation (dish) records, room bills and use-table money. They also build print
 * plans for kitchen or bill printers and return lists of remarks, pay methods, banks and time
 * rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.MemberManagement;
using QuaviNex.Common;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.ReserveManagement;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Modules.RoomManager;
using System.Windows;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.WebManager;
using ElmeVia.Models.Model.APPManagerParameter;

namespace ElmeVia.Modules.APPManager
{
    /// <summary>
    /// web管理系统接口类,提供给web管理系统请求交互
    /// </summary>
    public partial class WebManagerAPP
    {
        #region 同步开台,转台,并台,撤台,清台,维修，挂单

        /// <summary>
        /// 同步开台
        /// </summary>
        /// <param name="modelList"></param>
        /// <returns></returns>
        public static void DataSyncOpenTable(List<OpenTableModelClass> modelList)
        {
            // Returns before any thread is created when there is nothing to send. A null list
            // throws NullReferenceException here on the caller's thread.
            if (modelList.Count <= 0)
            {
                return;
            }

			// The caller returns before any sync call is made. The lambda captures the list
			// reference, so the caller must not change the list afterwards or the thread may send
			// different data.
			ThreadManager.CreateThread(delegate
			{
				// Repeats the outer guard. The list is known to be non-empty when captured, so
				// this branch is taken only if the list was emptied before the thread ran.
				if (modelList.Count <= 0)
				{

				}
				else
				{
					foreach (OpenTableModelClass model in modelList)
				{
					// Sends one call per model, in list order, with the whole model serialized as
					// it stands.
					WebAppServiceManager.Instance.SyncMerchantAppOpenTable(JsonHelper.ToJson(model));
				}
				
				}
				}).Start();



        }

        /// <summary>
        /// 同步更新台位信息
        /// </summary>
        /// <param name="modelList"></param>
        public static void DataSyncUpdateTable(List<UpdateTableModelClass> modelList)
        {
            if (modelList.Count <= 0)
            {
                return;
            }
			
			// Same background pattern as the open-table sync, but each serialized model goes to
			// the update-data call.
			ThreadManager.CreateThread(delegate
			{
				if (modelList.Count <= 0)
				{

				}
				else
				{
					foreach (UpdateTableModelClass model in modelList)
				{
					WebAppServiceManager.Instance.SyncMerchantAppUpdateData(JsonHelper.ToJson(model));
				}
				
				}
				}).Start();
        }


        /// <summary>
        /// 同步转台信息
        /// </summary>
        /// <param name="modelList"></param>
        public static void DataSyncChangeTable(List<ChangeRoomModelClassList> modelList)
        {
            if (modelList.Count <= 0)
            {
                return;
            }

			ThreadManager.CreateThread(delegate
			{
				if (modelList.Count <= 0)
				{

				}
				else
				{
					// Each element pairs an old and a new room model, and only their numbers are
					// sent.
					foreach (ChangeRoomModelClassList model in modelList)
				{
					// Builds a reduced entity so the JSON carries just the two room numbers
					// (v_no), not the full room models. A null room model in an element throws on
					// the background thread and stops the remaining sends.
					ChangeRoomModelClass entity = new ChangeRoomModelClass();
					entity.newRoomNo = model.newRoomModel.v_no;
					entity.oldRoomNo = model.oldRoomModel.v_no;
					WebAppServiceManager.Instance.SyncMerchantAppTurnTable(JsonHelper.ToJson(entity));
				}
				}
				}).Start();

        }


        /// <summary>
        /// 同步并台
        /// </summary>
        /// <param name="modelList"></param>
        public static void DataSyncMergeTable(List<MergeRoomModelClassList> modelList)
        {
            if (modelList.Count <= 0)
            {
                return;
            }

			ThreadManager.CreateThread(delegate
			{
				if (modelList.Count <= 0)
				{

				}
				else
				{
					foreach (MergeRoomModelClassList model in modelList)
				{
					MergeRoomModelClass entity = new MergeRoomModelClass();
					// The main room's number becomes rooNo.
					entity.rooNo = model.mainRoomModel.v_no;
					List<string> dataList = new List<string>();
					// Starts at index 1, so the first entry of roomModelList is left out of the
					// joined list. Example: entries A01, A02, A03 give consistsBoardno "A02,A03".
					// One or zero entries give an empty string.
					for (int i = 1; i < model.roomModelList.Count; i++)
					{
						dataList.Add(model.roomModelList[i].v_no);
					}
					entity.consistsBoardno = string.Join(",", dataList);
					WebAppServiceManager.Instance.SyncMerchantAppCombineTable(JsonHelper.ToJson(entity));
				}
				

				}
				}).Start();
        }

        /// <summary>
        /// 同步撤台
        /// </summary>
        /// <param name="modelList"></param>
        public static void DataSyncRemoveTable(List<CancelRoomModelClass> modelList)
        {
            if (modelList.Count <= 0)
            {
                return;
            }

			ThreadManager.CreateThread(delegate
			{
				if (modelList.Count <= 0)
				{

				}
				else
				{
					foreach (CancelRoomModelClass model in modelList)
				{
					// entity is the same object as model, not a copy, so the element itself is
					// serialized unchanged.
					CancelRoomModelClass entity = model;
					WebAppServiceManager.Instance.SyncMerchantAppRemoveTable(JsonHelper.ToJson(entity));
				}
				
				}
				}).Start();
        }


        /// <summary>
        /// 同步挂单
        /// </summary>
        /// <param name="modelList"></param>
        public static void DataSyncCancelTable(List<CancelRoomModelClass> modelList)
        {
            if (modelList.Count <= 0)
            {
                return;
            }
			// Same list type and pattern as the remove-table sync, but each model goes to the
			// cancel-table call.
			ThreadManager.CreateThread(delegate
			{if (modelList.Count <= 0)
			{

			}
			else
			{
				foreach (CancelRoomModelClass model in modelList)
			{
				CancelRoomModelClass entity = model;
				WebAppServiceManager.Instance.SyncMerchantAppCancelTable(JsonHelper.ToJson(entity));
			}
			}

			}).Start();

        }


        /// <summary>
        /// 同步维护台位
        /// </summary>
        /// <param name="modelList"></param>
        public static void DataSyncMaintenanceRoom(List<MaintenanceRoomModelClass> modelList)
        {
            if (modelList.Count <= 0)
            {
                return;
            }


			// Each maintenance model is sent unchanged to the maintain-table call.
			ThreadManager.CreateThread(delegate
			{if (modelList.Count <= 0)
			{

			}
			else
			{
				foreach (MaintenanceRoomModelClass model in modelList)
			{
				MaintenanceRoomModelClass entity = model;
				WebAppServiceManager.Instance.SyncMerchantAppMaintainTable(JsonHelper.ToJson(entity));
			}
			}

			}).Start();

        }


        /// <summary>
        /// 同步清台操作
        /// </summary>
        /// <param name="modelList"></param>
        public static void DataSyncClearRoom(List<StripSweepRoomModelClass> modelList)
        {
            if (modelList.Count <= 0)
            {
                return;
            }

			// Each clear-room model is sent unchanged to the clear-table call.
			ThreadManager.CreateThread(delegate
			{
				if (modelList.Count <= 0)
				{

				}
				else
				{
					foreach (StripSweepRoomModelClass model in modelList)
				{
					StripSweepRoomModelClass entity = model;
					WebAppServiceManager.Instance.SyncMerchantAppClearTable(JsonHelper.ToJson(entity));
				}
				
				}

				}).Start();
        }

        #endregion

        #region 同步手牌,开牌,转手,并手,关联台位,撤手

        /// <summary>
        /// 同步关联台位
        /// </summary>
        /// <param name="modelList"></param>
        public static void DataSyncRelatedHand(List<RoomAndHandModelClassList> modelList)
        {
            if (modelList.Count <= 0)
            {
                return;
            }

			ThreadManager.CreateThread(delegate
			{
				if (modelList.Count <= 0)
				{

				}
				else
				{
					foreach (RoomAndHandModelClassList model in modelList)
				{
					// Only the room number (boardno) and hand number (handNo) are sent. They come
					// from the pair's roomModel and handModel.
					RoomAndHandModelClass entity = new RoomAndHandModelClass();
					entity.boardno = model.roomModel.v_no;
					entity.handNo = model.handModel.v_no;
					WebAppServiceManager.Instance.SyncMerchantAppRelatedHand(JsonHelper.ToJson(entity));
				}
				
				}

				}).Start();
        }


        /// <summary>
        /// 同步撤销关联手牌
        /// </summary>
        /// <param name="modelList"></param>
        public static void DataSyncCancelRelatedHand(List<RoomAndHandModelClassList> modelList)
        {
            if (modelList.Count <= 0)
            {
                return;
            }

			ThreadManager.CreateThread(delegate
			{
				if (modelList.Count <= 0)
				{

				}
				else
				{
					foreach (RoomAndHandModelClassList model in modelList)
				{
					// Builds the same entity shape as the relate-hand sync, so both calls receive
					// identical JSON for the same pair.
					RoomAndHandModelClass entity = new RoomAndHandModelClass();
					entity.boardno = model.roomModel.v_no;
					entity.handNo = model.handModel.v_no;
					WebAppServiceManager.Instance.SyncMerchantAppCancelRelatedHand(JsonHelper.ToJson(entity));
				}
				
				}
				}).Start();
        }

        #endregion

        #region 挂失接口

        /// <summary>
        /// 根据挂失会员卡查找会员资料
        /// </summary>
        /// <returns></returns>
        public MemberProfileModel QueryMemberProfileByCardNoAndPassworld(base_zl zlModel)
        {
            // Only v_hykh is read from the argument, and an empty card number gives null. A null
            // argument throws here.
            if (string.IsNullOrEmpty(zlModel.v_hykh))
            {
                return null;
            }

            // The profile is built from the stored record before the cache check, so the database
            // lookup runs even when null is returned.
            MemberProfileModel profileModel =
                new MemberProfileModel(MemberProfileManager.Instance.getZLModelByCardNo(zlModel.v_hykh));

            // The profile is returned only when the Redis member cache holds an entry for the card
            // number. Otherwise the result is null.
            return RedisCacheManager.getMemberCache(zlModel.v_hykh) == null ? null : profileModel;
        }

        #endregion

        #region 会员资料充值,消费

        /// <summary>
        /// 修改会员资料
        /// </summary>
        /// <param name="zlModel"></param>
        /// <returns></returns>
        public base_zl changeMemberProfile(base_zl zlModel)
        {
            if (string.IsNullOrEmpty(zlModel.v_hykh))
            {
                return null;
            }

            // Edits are applied only when the card has a member cache entry. Otherwise null is
            // returned, as for an empty card number.
            if (RedisCacheManager.getMemberCache(zlModel.v_hykh) != null)
            {
                // Eight contact and identity fields are copied onto the stored record fetched by
                // card number, and that edited object is returned. This method itself makes no
                // update call, so the caller decides whether to persist it.
                base_zl model = MemberProfileManager.Instance.getZLModelByCardNo(zlModel.v_hykh);

                model.v_name = zlModel.v_name;
                model.v_sex = zlModel.v_sex;
                model.v_phone = zlModel.v_phone;
                model.v_id1 = zlModel.v_id1;
                model.v_address1 = zlModel.v_address1;
                model.v_post = zlModel.v_post;
                model.v_mail = zlModel.v_mail;
                model.d_birthday = zlModel.d_birthday;
                return model;
            }

            return null;
        }

        #endregion

        #region 会员资料充值,消费

        /// <summary>
        /// 会员资料充值
        /// </summary>
        /// <returns></returns>
        public ReturnResult memberProfileRechange(RechargeClass rechangeModel)
        {
            // The result keeps its constructed values unless a branch below sets them. When the
            // card has no cache entry, it comes back without a message and without tag being set.
            ReturnResult result = new ReturnResult();

            if (string.IsNullOrEmpty(rechangeModel.mzlModel.v_hykh))
            {
                result.message = "系统操作失败！";
                return result;
            }

            if (RedisCacheManager.getMemberCache(rechangeModel.mzlModel.v_hykh) != null)
            {
                #region 会员资料充值

                // Charges the member with the request's chargeData, then marks success. The card's
                // cache entry is refreshed after the charge call.
                ChargeManager.Instance.ChargeVip(rechangeModel.mzlModel, rechangeModel.chargeData, null, true, false);
                result.tag = true;
                RedisCacheManager.updateMemberCache(rechangeModel.mzlModel.v_hykh);

                #endregion
            }

            return result;
        }

        #endregion


        #region 菜品项维护接口

        #region 预订接口

        /// <summary>
        /// 修改菜品预订接口
        /// </summary>
        /// <param name="reservationmodel"></param>
        /// <returns></returns>
        public int ChangeItemsReservationMehtod(base_reservation_info reservationmodel)
        {
            // Returns -1 for a missing order number or an unknown reservation. Returns 1 only when
            // UpdateReservationInfo succeeds.
            if (string.IsNullOrEmpty(reservationmodel.v_order_sn))
            {
                return -1;
            }

            base_reservation_info db_model =
                ReserveManager.Instance.GetReservationInfoModel(reservationmodel.v_order_sn);

            if (db_model == null)
            {
                return -1;
            }

            // This group of fields is copied only when the incoming value is non-empty, so null or
            // empty values keep what is stored.
            if (!string.IsNullOrEmpty(reservationmodel.v_room_no))
            {
                db_model.v_room_no = reservationmodel.v_room_no;
            }

            if (!string.IsNullOrEmpty(reservationmodel.v_mess))
            {
                db_model.v_mess = reservationmodel.v_mess;
            }

            if (!string.IsNullOrEmpty(reservationmodel.v_reservation_type))
            {
                db_model.v_reservation_type = reservationmodel.v_reservation_type;
            }

            if (!string.IsNullOrEmpty(reservationmodel.v_price))
            {
                db_model.v_price = reservationmodel.v_price;
            }

            if (!string.IsNullOrEmpty(reservationmodel.v_prefential_way))
            {
                db_model.v_prefential_way = reservationmodel.v_prefential_way;
            }

            // The two counts arrive as strings and are converted with ConvertStringToInt before
            // being stored.
            if (!string.IsNullOrEmpty(reservationmodel.v_count))
            {
                db_model.v_count = reservationmodel.v_count.ConvertStringToInt();
            }

            if (!string.IsNullOrEmpty(reservationmodel.v_subsist_count))
            {
                db_model.v_subsist_count = reservationmodel.v_subsist_count.ConvertStringToInt();
            }

            if (!string.IsNullOrEmpty(reservationmodel.v_karat))
            {
                db_model.v_karat = reservationmodel.v_karat;
            }
            if (!string.IsNullOrEmpty(reservationmodel.v_karat_money))
            {
                db_model.v_karat_money = reservationmodel.v_karat_money;
            }
            if (!string.IsNullOrEmpty(reservationmodel.v_discount))
            {
                db_model.v_discount = reservationmodel.v_discount;
            }
            if (!string.IsNullOrEmpty(reservationmodel.v_discount_reason))
            {
                db_model.v_discount_reason = reservationmodel.v_discount_reason;
            }
            if (!string.IsNullOrEmpty(reservationmodel.v_discount_money))
            {
                db_model.v_discount_money = reservationmodel.v_discount_money;
            }
            if (!string.IsNullOrEmpty(reservationmodel.v_present_reason))
            {
                db_model.v_present_reason = reservationmodel.v_present_reason;
            }
            if (!string.IsNullOrEmpty(reservationmodel.v_time_rules))
            {
                db_model.v_time_rules = reservationmodel.v_time_rules;
            }
            // The add-money way is set to "3" on every edit, whatever the request holds.
            db_model.v_add_money_way = "3";

            // From here the fields are copied without guards, so null or empty incoming values
            // overwrite stored ones.
            db_model.v_callup = reservationmodel.v_callup;
            db_model.v_contacter = reservationmodel.v_contacter;
            db_model.v_end_time = reservationmodel.v_end_time;
            db_model.v_link_phone = reservationmodel.v_link_phone;
            // v_mess is assigned again here without the non-empty guard, so the incoming value
            // always ends up stored, even when empty.
            db_model.v_mess = reservationmodel.v_mess;
            // The replenish design time takes the incoming end time.
            db_model.v_replenish_design_time = reservationmodel.v_end_time;
            db_model.v_start_time = reservationmodel.v_start_time;
            db_model.v_state = reservationmodel.v_state;
            db_model.v_total = reservationmodel.v_total;
            db_model.v_type = reservationmodel.v_type;
            db_model.v_is_single_print = reservationmodel.v_is_single_print;
            db_model.v_cancel_reason = reservationmodel.v_cancel_reason;
            // Stores free money as the sum of free and present money. Convert.ToDecimal returns 0
            // for a null string and throws FormatException for non-numeric text. Example: "10" and
            // "5.5" give "15.5".
            db_model.v_free_money = (Convert.ToDecimal(reservationmodel.v_free_money) +
                                     Convert.ToDecimal(reservationmodel.v_present_money)).ToString();
            db_model.v_print_number = reservationmodel.v_print_number;
            db_model.v_work_time = reservationmodel.v_work_time;
            db_model.v_bl_empno = reservationmodel.v_bl_empno;
            db_model.d_bl_date = reservationmodel.d_bl_date;
            db_model.v_yj_money = reservationmodel.v_yj_money;
            db_model.v_motor_no = reservationmodel.v_motor_no;
            db_model.v_callup = reservationmodel.v_callup;
            db_model.v_is_callup = reservationmodel.v_is_callup;
            db_model.v_web_order_sn = reservationmodel.v_web_order_sn;

            if (ReserveManager.Instance.UpdateReservationInfo(db_model))
            {
                return 1;
            }

            return -1;
        }

        #endregion

        #region 点菜接口

        /// <summary>
        /// 点菜接口()
        /// </summary>
        /// <returns></returns>
        public string DishesItems(base_room_Info roomModel, base_reservation_info reservationInfoModel)
        {
            // The reservation takes the order number of the room's unbilled order before its
            // dishes are added to the table.
            reservationInfoModel.v_dd_no =
                ReservationOrderManager.Instance.Get_UnBilled_Order_ByroomNo(roomModel.v_no).v_dd_no;
            ReserveTableManager.addDishesOfTable(JsonHelper.ToJson(roomModel), reservationInfoModel, roomModel);

            #region 修改构台信息,应该由前台 web 添加,这里是临时修改

            // Any value other than "1" refreshes the room for consumption and adds to its
            // use-table money. A null value counts as other than "1".
            if (reservationInfoModel.v_is_new_room != "1")
            {
                roomModel =
                    BaseFunc.refreshRoomInfo(RoomOperation.jiesuanConsumption, roomModel, reservationInfoModel, null);

                RoomMgrCom.UpdateRoomUseTableMoney(roomModel, UIOperation.ADD);
            }

            #endregion

            // The return value is always "1" once the calls above complete.
            return "1";
        }

        #endregion

        #region 退菜接口

        /// <summary>
        /// 退菜接口
        /// </summary>
        /// <param name="itemRefundModel"></param>
        /// <param name="isRefund"></param>
        /// <returns></returns>
        public string ItemsBacking(ItemRefundModelClass itemRefundModel, bool isRefund)
        {
            // The reservation is looked up by bill number (v_dd_no). When none is found, a message
            // string is returned instead of "1".
            base_reservation_info reservationModel =
                       ReserveManager.Instance.GetReservationInfoModelByBillSn(itemRefundModel.v_dd_no);
            if (null == reservationModel)
            {
                return "没有找到计数的菜品";
            }


            //判断退菜的数量余计数量的大小区分退菜还是优惠
            if (isRefund)
            {
                //点菜管理
                ItemsManager.ItemsComManager.adjustBackingFoodCount(reservationModel, itemRefundModel.backCount);
            }
            //重新刷新房台信息
            base_room_Info roomModel =
                RoomInfoManager.Instance.getModelByNo(reservationModel.v_room_no);

            // The room bill is recalculated and use-table money reduced (MINUS) whether or not
            // isRefund adjusted the count.
            ItemsComManager.calculateRoomBillMoeny(roomModel);

            RoomMgrCom.UpdateRoomUseTableMoney(roomModel, UIOperation.MINUS);

            return "1";
        }

        #endregion

        #region 换菜接口

        public string ItemsSkippingDish(ItemChangeModelClass itemChange)
        {
            base_reservation_info reservationModel = ReserveManager.Instance.GetReservationInfoModelByBillSn(itemChange.v_dd_no);
            if (null == reservationModel)
            {
                return "没有找到计数的菜品";
            }

            double count = Convert.ToDouble(itemChange.v_count);

            // A double's ToString is never empty, so only count > 0 decides. Example: a count of
            // "0" skips the adjustment but the bill is still recalculated.
            if (!string.IsNullOrEmpty(count.ToString()) && count > 0)
            {
                ItemsManager.ItemsComManager.adjustModifyFoodCount(reservationModel, count);
            }

            base_room_Info roomModel =
                RoomInfoManager.Instance.getModelByNo(reservationModel.v_room_no);

            ItemsComManager.calculateRoomBillMoeny(roomModel);

            // Unlike the refund path, use-table money here is updated with ADD.
            RoomMgrCom.UpdateRoomUseTableMoney(roomModel, UIOperation.ADD);

            return "1";
        }

        #endregion

        #region 厨打(菜品催菜,菜品打印),厨打原单

        /// <summary>
        /// 下单沽清
        /// </summary>
        /// <param name="itemTransferOrder"></param>
        /// <returns></returns>

        public string ItemsOrderFinish(ItemTransferOrderModelClass itemTransferOrder)
        {
            // A null request gives a message, and an unknown bill number gives an empty string.
            // "沽清成功" marks success.
            if (null == itemTransferOrder)
            {
                return "没有此菜品";
            }

            base_reservation_info db_reservationModel =
                   ReserveManager.Instance.GetReservationInfoModelByBillSn(itemTransferOrder.v_dd_no);

            if (null == db_reservationModel)
            {
                return "";
            }



            //退菜
            ItemsManager.ItemsComManager.adjustBackingFoodCount(db_reservationModel, db_reservationModel.v_count.ConvertIntToDouble());

            List<base_printplan> planListModel =
                PrintPlanManager.Instance.GetPlanInfoByOrderSnAndItemNo(db_reservationModel.v_dd_no,
                    db_reservationModel.v_item_no);

            // Print plans for this order and item are updated only when any exist.
            if (planListModel.ListNotEmpty())
            {
                PrintPlanManager.Instance.UpdateState(planListModel);
            }

            //菜品停售之后菜品数量是0所以要重新给菜品数量赋值
            db_reservationModel.v_count = itemTransferOrder.v_count.ConvertStringToInt();

            return "沽清成功";
        }

        public string RecoverRestaurantPrint(base_reservation_info reservationModel)
        {
            #region 厨房打印

            // Reservations in CANCEL, DEL or FINISH state are refused with a message. Any other
            // state is reprinted.
            if (reservationModel.v_state.Equals(RESERVATION_STATE.CANCEL.ToInt()) ||
                reservationModel.v_state.Equals(RESERVATION_STATE.DEL.ToInt()) ||
                reservationModel.v_state.Equals(RESERVATION_STATE.FINISH.ToInt()))
            {
                return "菜品状态不符合打印条件";
            }

            // Reprint is set before the printer is chosen, so both printer selection and kitchen
            // printing see the flag.
            reservationModel.Reprint = true;

            base_client_configModel client =
                ItemsComManager.RestaurantPrinterModelMethod(reservationModel,
                    reservationModel.v_room_no);

            ItemsComManager.KitchenPrinterMethodCondition(reservationModel, client);

            #endregion

            // An empty string signals that printing was started.
            return string.Empty;

        }

        /// <summary>
        /// 菜品催菜
        /// </summary>
        /// <param name="itemTransferOrder"></param>
        /// <returns></returns>
        public string ItemsMultipleCooking(ItemTransferOrderModelClass itemTransferOrder)
        {
            // The room is looked up by number. A missing room or one with an empty number returns
            // a message naming the room label from UiHelper.
            base_room_Info roomModel =
                RoomInfoManager.Instance.getModelByNo(itemTransferOrder.v_room_no);

            if (null == roomModel || string.IsNullOrEmpty(roomModel.v_no))
            {
                return "没有此" + UiHelper.GetUiString(BasicInfoName.Room) + "的菜品";
            }

            base_reservation_info billModel =
                ReserveManager.Instance.GetReservationInfoModelByBillSn(itemTransferOrder.v_dd_no);

            if (null == billModel || string.IsNullOrEmpty(billModel.v_dd_no))
            {
                return "没有此菜品";
            }
            else
            {
                //更换厨打菜品各字段信息

                PrintPlanManager.Instance.setReservationInfoModelTransferForPrintPlanModel(billModel);

                // The kitchen print task is inserted only when the requested printer IP matches
                // this machine's IP (EqualEx). Otherwise the method returns the same empty string
                // without printing.
                if (itemTransferOrder.PrinterIp.EqualEx(CURRENT_ENVIRMENT.IP))
                {
                    ItemsComManager.insertKitchenPrintTask(roomModel,
                        billModel.v_room_no,// v_ysm
                        billModel.v_remark,// v_psbz
                        UiHelper.GetUiString(BasicInfoName.OrderingFoodAgain),// v_pdr
                        false,
                        billModel);
                }

                return string.Empty;
            }
        }

        #endregion


        #endregion







        #region 获取各种基础的资料

        /// <summary>
        /// 获取备注集合
        /// </summary>
        /// <param name="flag">flag区分是菜品基础备注(true),还是结算时的备注(false)</param>
        /// <returns></returns>
        public List<base_user_config> getRemarkByFlag(bool flag)
        {
            // true selects the dish remark list ("ItemsBillRemark"), false selects the checkout
            // remark list ("CheckRemark").
            return flag
                ? base_user_configManager.auditList("ItemsBillRemark")
                : base_user_configManager.auditList("CheckRemark");
        }

        /// <summary>
        /// 获取菜品历史资料
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<object> getReservationHistoryByType(int type)
        {
            // type is an int, so the interpolated filter can only hold a number.
            return ReserveManager.Instance.GetReservationHistoryInfoList($"v_type = {type}");
        }

        /// <summary>
        /// 获取结算方式(支付方式)
        /// </summary>
        /// <returns></returns>
        public List<base_pay_sort> getBasePaySet()
        {
            return PaySortManager.Instance.GetPaySortModelList(null);
        }

        /// <summary>
        /// 获取账号银行信息
        /// </summary>
        /// <returns></returns>
        public List<base_bank> getBankInfoSet()
        {
            return BankManager.GetBankModelList(null, null);
        }


        /// <summary>
        /// 返回时间规则名字集合
        /// </summary>
        /// <returns></returns>
        public List<string> GetTimeRuleSet()
        {
            // Collects every time rule name, then puts the configured default rule name first. The
            // list always has at least that one entry and may repeat the default if a rule has the
            // same name.
            List<string> nameList = TimeRulesManager.Instance.timeRulesList().Select(p => p.v_name).ToList();
            nameList.Insert(0, base_user_configManager.InitWebConfigvalue(BasicWebInfoName.DefaultTimeRule));
            return nameList;
        }

        /// <summary>
        /// 根据时间规则名称找相应数据
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public base_time_rules GetTimeRuleByName(string name)
        {
            // Exact name match. The first match is returned, or null when no rule has that name.
            List<base_time_rules> nameList =
                TimeRulesManager.Instance.timeRulesList().Where(p => p.v_name == name).ToList();
            return nameList.Count > 0 ? nameList[0] : null;
        }


        /// <summary>
        /// 菜品赠送接口
        /// </summary>
        /// <param name="itemGiveAwayModel"></param>
        /// <returns></returns>
        public string ItemsGiveAway(ItemGiveAwayModelClass itemGiveAwayModel)
        {
            // A give-away backs the given count off the reservation, the same adjustment a refund
            // uses. The method always returns an empty string.
            base_reservation_info reservationModel = ReserveManager.Instance.GetReservationInfoModelByBillSn(itemGiveAwayModel.v_dd_no);
            ItemsComManager.adjustBackingFoodCount(reservationModel, itemGiveAwayModel.v_count.ConvertIntToDouble());
            return string.Empty;
        }

        #endregion

        #region 催菜批打

        /// <summary>
        /// 下单催菜
        /// </summary>
        /// <param name="reservationModel"></param>
        /// <param name="client_ip"></param>
        /// <param name="isKitchenPrinter"></param>
        /// <param name="roomModel"></param>
        public void Reminder_Dish_BatchPrinter(
            base_reservation_info reservationModel, string client_ip, bool isKitchenPrinter, base_room_Info roomModel = null)
        {
            // Sets the item method type, then stores the selected user's employee name, not an id,
            // in v_operator_id before the print plan is built from the reservation.
            ItemsComManager.setBillInfoItemMethodType(reservationModel);

            base_user_account userModel = UserManager.Instance.getSelectedUserModel();

            reservationModel.v_operator_id =
                EmployeeManager.Instance.GetNoEmployeeInfoModel(userModel.v_employee_id).v_name;

            // The print plan list always holds exactly the one plan converted from this
            // reservation.
            List<base_printplan> planListModel = new List<base_printplan>
            {
                (base_printplan)PrintPlanManager.Instance.setReservationInfoModelTransferForPrintPlanModel(
                    reservationModel)
            };

            // In the non-kitchen branch the method returns without starting a print.
            if (!isKitchenPrinter)
            {
                List<CancelPlanModelClass> cancelList = new List<CancelPlanModelClass>()
                {
                    new CancelPlanModelClass
                    {
                        planInfo = planListModel[0],
                        roomModel = roomModel,
                        clientModelList = base_client_configManager.GetClientModelListByType(CHANGEORDERTYPE),

                    },
                };

                return;
            }
            else
            {
                // Kitchen printing goes to the FOODMANAGERTYPE clients on a new thread, so the
                // caller does not wait for the printers.
                List<base_client_configModel> clientModelList =
                     base_client_configManager.GetClientModelListByType(FOODMANAGERTYPE);
                new Thread(() =>
                {
                    ItemsComManager.immediatelyPrintMethod(planListModel, clientModelList, client_ip);
                }).Start();
            }
        }

        #endregion

        #region 不接受UI菜品打印

        /// <summary>
        /// 不接受UI菜品打印
        /// </summary>
        /// <param name="reservationModel"></param>
        /// <param name="client_ip"></param>
        /// <param name="isPrinter"></param>
        /// <param name="isKitchenPrinter"></param>
        /// <param name="autoPrinter"></param>
        /// <param name="roomModel"></param>
        public void ItemsPrinter(
           base_reservation_info reservationModel, string client_ip, bool isPrinter, bool isKitchenPrinter,bool autoPrinter, base_room_Info roomModel = null)
        {


            // Same preparation as the reminder print: method type, operator name and a single-plan
            // list.
            ItemsComManager.setBillInfoItemMethodType(reservationModel);

            base_user_account userModel = UserManager.Instance.getSelectedUserModel();

            reservationModel.v_operator_id =
                EmployeeManager.Instance.GetNoEmployeeInfoModel(userModel.v_employee_id).v_name;

            List<base_printplan> planListModel = new List<base_printplan>
            {
                (base_printplan)PrintPlanManager.Instance.setReservationInfoModelTransferForPrintPlanModel(
                    reservationModel)
            };


            List<PrintStruct> structList = new List<PrintStruct>();

            // With printer templates enabled, the template rows for this bill are loaded,
            // excluding v_level 1. Single quotes in the bill number are doubled before it goes
            // into the filter text.
            if (SettingHelper.getValueBool(SettingHelper.allSettingParams.restaurant.UsePrinterTemplate))
            { 
                base_structPrintManager.Instance.changeModelListAttribute(new[]{
                    planListModel[0].v_dd_no}, "v_dd_no");
                structList =
                    base_structPrintManager.Instance.GetModelListCont(false," and v_level!=1  and v_bill_sn='" + (planListModel[0].v_dd_no ?? string.Empty).Replace("'", "''") + "'");
            }
            else {
                // Without templates, a fixed list of nine captions from zh_China.menu.item is
                // used, and the first gets "(1)" appended through ToCombineStr.
                structList.Add(new PrintStruct { v_name= zh_China.menu.item[0].ToCombineStr("(1)")});
                structList.Add(new PrintStruct { v_name = zh_China.menu.item[1] });
                structList.Add(new PrintStruct { v_name =  zh_China.menu.item[4]});
                structList.Add(new PrintStruct { v_name =  zh_China.menu.item[5]});
                structList.Add(new PrintStruct { v_name =  zh_China.menu.item[6]});
                structList.Add(new PrintStruct { v_name = zh_China.menu.item[7]});
                structList.Add(new PrintStruct { v_name =  zh_China.menu.item[14]});
                structList.Add(new PrintStruct { v_name =  zh_China.menu.item[15]});
                structList.Add(new PrintStruct { v_name =  zh_China.menu.item[20]});
            }
            // A bill print goes only to the client registered for client_ip. If isPrinter and
            // isKitchenPrinter are both false, nothing is printed, though the operator name has
            // already been set on the reservation.
            if (!isKitchenPrinter && isPrinter)
            {
                
                List<CancelPlanModelClass> cancelList = new List<CancelPlanModelClass>()
                {
                    new CancelPlanModelClass
                    {
                        planInfo = planListModel[0],
                        roomModel = roomModel,
                        structList=structList,
                        clientModelList =new List<base_client_configModel>
                        {
                            base_client_configManager.GetModelByIP(client_ip)
                        },

                    },
                };

                // The plan, room, captions and client travel together in one CancelPlanModelClass
                // entry.
                ItemsComManager.quDanOfItemsWarn(true, cancelList, autoPrinter, 1);




                return;
            }
            else if(isKitchenPrinter)
            {
                // Kitchen printing sends the plan and captions with client_ip as the printer
                // address and runs on its own thread.
                List<base_client_configModel> clientModelList =
                     base_client_configManager.GetClientModelListByType(FOODMANAGERTYPE);
                List<KitchenPrintModelClass> kplList = new List<KitchenPrintModelClass>();
                kplList.Add(new KitchenPrintModelClass
                {
                    planModel = planListModel[0],
                    StructPrintModelList = structList,
                    printer_ip = client_ip
                }) ;


                new Thread(() =>
                {
                    ItemsComManager.immediatelyPrintMethod(kplList, client_ip);
                }).Start();
            }
        }

        #endregion

        #region 【web管理系统同步提供的接口】

        /// <summary>
        /// 获取酒席结算定金的账号(银行账号)
        /// </summary>
        /// <returns></returns>
        public List<base_bank> SetGetAccountByBank()
        {
            // Returns the same bank list as getBankInfoSet.
            return BankManager.GetBankModelList(null, null);
        }

        /// <summary>
        /// 获取酒席结算定金的支付方式
        /// </summary>
        /// <returns></returns>
        public List<base_pay_sort> SetRechargeMethod()
        {
            // The configured pre-booking cashier id is read so it can be excluded. A null value
            // becomes an empty string, and quotes are doubled.
            string value = base_user_configManager.InitWebConfigvalue(BasicWebInfoName.PreBookingCashierID);
            // Keeps only pay methods 00, 02 and 04 minus the configured one. Example: a configured
            // "02" leaves 00 and 04.
            string where = " (v_no = '00' or v_no = '02' or v_no = '04') and v_no != '" + (value ?? string.Empty).Replace("'", "''") + "'";

            return PaySortManager.Instance.GetPaySortModelList(where);
        }

        /// <summary>
        /// 获取会员资料充值的支付方式
        /// </summary>
        /// <returns></returns>
        public List<base_pay_sort> GetUserSortByVip()
        {
            // Returns the same unfiltered list as getBasePaySet.
            return PaySortManager.Instance.GetPaySortModelList(null);
        }

        #endregion

        #region 【挂失相关】

        public ReturnResult acceptMemberProfileDevoluation(base_zl zlModel)
        {
            ReturnResult result = new ReturnResult();
            // The stored member is fetched by card number. When none exists, a failure result is
            // returned with tag left unset.
            base_zl db_zlModel = MemberProfileManager.Instance.getZLModelByCardNo(zlModel.v_hykh);

            if (null == db_zlModel)
            {
                result.message = "操作失败";
                return result;
            }

            // The card number written back is the one used for the lookup, so only d_date changes
            // in value. No update call follows in this method.
            db_zlModel.v_hykh = zlModel.v_hykh;
            db_zlModel.d_date = zlModel.d_date;

            result.tag = true;
            return result;
        }

        #endregion

        #region 【会员资料充值，消费】

        /// <summary>
        /// 会员资料充值 
        /// </summary>
        /// <param name="zlModel"></param>
        /// <param name="money"></param>
        /// <param name="employee_id"></param>
        /// <param name="description"></param>
        /// <param name="userModel"></param>
        /// <returns></returns>
        public ReturnResult rechargeMemberProfile(base_zl zlModel, double money, string employee_id, string description, base_user_account userModel)
        {
            // A null member gives the same not-found message as an unknown card number.
            if (null == zlModel)
            {
                return new ReturnResult { message = "没有找到该会员卡" };
            }

            zlModel.v_remark1 = employee_id;
            base_zl db_zlModel =
                       MemberProfileManager.Instance.getZLModelByCardNo(zlModel.v_hykh);

            // The operator's employee id is carried in v_remark1 onto the stored member before
            // charging. A card number with no stored member returns a failure result.
            if (null == db_zlModel)
            {
                return new ReturnResult { message = "没有找到该会员卡" };
            }
            db_zlModel.v_remark1 = zlModel.v_remark1;
            // This ChargeVip overload takes the money amount, description and operating user. Each
            // exit builds a new ReturnResult rather than sharing one.
            ChargeManager.Instance.ChargeVip(db_zlModel, money, description, true, userModel);
            return new
            ReturnResult
            { tag = true, message = "充值成功！" };
        }

        /// <summary>
        /// 会员资料消费
        /// </summary>
        /// <param name="zlModel"></param>
        /// <param name="employeeId"></param>
        /// <param name="payMethodModelList"></param>
        /// <param name="paymentValueList"></param>
        /// <returns></returns>
        public ReturnResult consumptionMemberProfile(base_zl zlModel, string employeeId, List<base_wxcodingRexModel> payMethodModelList, List<decimal> paymentValueList)
        {
            ReturnResult result = new ReturnResult();
            // An empty card number returns a not-found result before any lookup.
            if (String.IsNullOrEmpty(zlModel.v_hykh))
            {
                result.message = "没有找到该会员卡";
                return result;
            }


            base_zl db_zlModel =
            MemberProfileManager.Instance.getZLModelByCardNo(zlModel.v_hykh);

            List<base_reservation_info> reservationList
                = new List<base_reservation_info> { };

            // Pairs payMethodModelList[i] with paymentValueList[i], so the value list needs at
            // least as many entries or ArgumentOutOfRangeException is thrown. Each pay method
            // yields one reservation record. Example: two methods with values 30 and 20 give two
            // records.
            for (int i = 0; i < payMethodModelList.Count; i++)
            {
                base_reservation_info model =
                                       db_zlModel.mkInfo(payMethodModelList[i]);

                // Each record gets its serial number before money is added.
                // handlerBillInfoAddMoney takes it by ref, so the object stored in the list is
                // whatever it leaves in tmpModel.
                base_reservation_info tmpModel = BillManager.setBillInfoSN(model);

                BillManager.handlerBillInfoAddMoney(ref tmpModel, payMethodModelList[i], paymentValueList[i]);
                tmpModel.v_operator_id = employeeId;
                reservationList.Add(tmpModel);
            }

            consumptionProcess(reservationList, BaseFunc.getZF_DD(), db_zlModel);
            // Success is signalled by setting tag to true after the consumption is processed.
            result.tag = true;
            return result;
        }

        /// <summary>
        /// 会员资料消费逻辑处理
        /// </summary>
        /// <param name="reservationList"></param>
        /// <param name="ddBh"></param>
        /// <param name="zlModel"></param>
        protected void consumptionProcess(List<base_reservation_info> reservationList, string ddBh,  base_zl zlModel)
        {
            // The card id is set to the card number before the member data is processed, then all
            // records are added in one list call.
            zlModel.v_card_id = zlModel.v_hykh;

	        MemberProfileManager.Instance.setMemberDataProcess(zlModel);

            BillManager.Instance.AddBaseReservationInfoListDataOfSelfData(reservationList);
        }

        #endregion
    }
}
