/*
 * Handles room (房台) prestore and deposit work. It looks up a room type's service item, turns the
 * prestore items picked for a room into bill prestore rows, and books the matching member
 * deduction. The path runs addRoomPrestoreInfoToBillItems, then
 * addMemberExpendInfoOutPrestoreArray, then sendRoomExpendInfoOutPrestoreToServer, and each
 * successful write is followed by WebServiceManager.Instance.isBossAllowUpload(). Operator, store
 * and member identity all come from the shared UserModel.getInstances() singleton. Two private
 * static helpers print an open/supplement record for one soft version and save a deposit record,
 * then pass it to RequestServer.
 */
using Newtonsoft.Json;
using WebSocketSharp;
using ElmeVia.Modules.StaticVariables;
using QuaviNex;
using System.Dynamic;
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Log;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.WebUploadRecordManagement;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.MemberManager;

namespace ElmeVia.Modules.RoomManager {
    /// <summary>
    /// 房台数据管理类
    /// </summary>
    public partial class TableInfoManager {

        /// <summary>
        /// 获取指定房台类型的服务项目
        /// </summary>
        /// <param name="la_item_info">服务项目列表</param>
        /// <param name="i_table_type_pk">房台类型</param>
        /// <param name="i_service_duration">半小时时长</param>
        /// <returns></returns>
        public base_server_item_info getRoomTypeServiceInfo(List<base_server_item_info> la_item_info, int i_table_type_pk, int i_service_duration) {

            // The match is on the item's pk equal to the table type pk, and only the first match
            // is returned.
            List<base_server_item_info> la_service = la_item_info.FindAll(e => e.pk == i_table_type_pk);

            // With no match the method returns null before the duration call, so the prestore
            // duration is changed only when an item is found.
            if (la_service.Count == 0)

                return null;

            ItemsComManager.modifyPrestoreItemServerDuration(i_service_duration);

            return la_service[0];
        }

        /// <summary>
        /// 为指定房台选中的预存项目添加到账单中
        /// </summary>
        /// <param name="la_prestore_info">指定房台选中的预存项目列表</param>
        /// <param name="v_bills_no">账单编号</param>
        /// <param name="la_dishes_key">指定房台开台前关联在一起的菜品KEY列表</param>
        public void addRoomPrestoreInfoToBillItems(base_room_Info i_room_info, List<base_server_item_info> la_prestore_info, string v_bills_no,List<string> la_dishes_key) {

            bill_prestore_item tModel;

            // Each selected prestore item becomes its own bill_prestore_item with quantity 1,
            // whether or not it was already billed.
            foreach(base_server_item_info eModel in la_prestore_info) {

                tModel = new bill_prestore_item();

                tModel.v_item_no = eModel.v_no;
                tModel.v_item_name = eModel.v_name;
                tModel.v_item_type_no = eModel.v_type_no;
                tModel.v_item_type_name = eModel.v_type_name;
                tModel.v_operator_name = UserModel.getInstances().staffName;
                tModel.v_barcode = eModel.v_barcode;
                tModel.v_assistant_code = eModel.v_short_code;
                tModel.v_short_code = eModel.v_short_code;
                tModel.v_pinyin_code = eModel.v_pinyin_code;
                tModel.v_dishes_key = eModel.v_dishes_key;
                tModel.v_dd_no = i_room_info.v_dd_no;
                tModel.v_bills_no = v_bills_no;
                tModel.v_room_no = i_room_info.v_no;
                tModel.v_room_name = i_room_info.v_name;
                tModel.v_sp_no = i_room_info.v_sp_no;
                tModel.v_sp_name = i_room_info.v_sp_name;
                tModel.v_hand_no = UserModel.getInstances().accountNumber;
                tModel.f_num = 1;
                tModel.f_price = eModel.f_item_price;
                // With f_num fixed at 1 the money equals the unit price, so an item priced 88 is
                // stored as 88.
                tModel.f_money = tModel.f_num * tModel.f_price;
                // Salesman, mark and order number are left as empty strings rather than null.
                tModel.v_salesman_no = "";
                tModel.v_salesman_name = "";
                tModel.v_mark = "";
                tModel.v_order_no = "";
                tModel.v_danwei_name = eModel.v_danwei_name;
                tModel.i_item_list_type = eModel.v_item_type;
                tModel.i_czqy_pk = eModel.i_czqy_pk.ToString();
                tModel.v_room_no = i_room_info.v_no;
                tModel.v_room_name = i_room_info.v_name;
                tModel.v_zz_dd_no = i_room_info.v_dd_no;
                tModel.v_zc_info = i_room_info.v_zc_info;
                tModel.v_zsyy = i_room_info.v_zsyy;
                tModel.v_tcry_name = UserModel.getInstances().staffName;
                // v_tcyy is filled from the room's v_zsyy, the same value as v_zsyy above.
                tModel.v_tcyy = i_room_info.v_zsyy;
                tModel.v_assistant_code = eModel.v_short_code;
                tModel.v_pinyin_code = eModel.v_pinyin_code;
                tModel.v_sp_no = i_room_info.v_sp_no; ;
                tModel.v_sp_name = i_room_info.v_sp_name;
                // i_is_have_bill is used as a 1-based index into la_dishes_key, so a value of 2
                // picks the second key. A value of 0, or one larger than the list count, throws.
                // Every item in this call gets the same relevance key.
                tModel.v_relevance_key = string.Concat(SysConstants.beHairpinConst, la_dishes_key[i_room_info.i_is_have_bill - 1].ToString());

                // The room bill money is recalculated once per item, before that item is inserted.
                ItemsComManager.Instance.calculateRoomBillMoeny(i_room_info);

                // The upload check runs only when the insert succeeds, and its result is ignored
                // here.
                if (BillsManager.Instance.AddPrestoreItem(tModel)) {

                    WebServiceManager.Instance.isBossAllowUpload();

                }

            }

            // The member deduction is booked once for the whole list after the loop, even if some
            // inserts failed.
            if (la_prestore_info.Count > 0) {

                addMemberExpendInfoOutPrestoreArray(la_prestore_info);
            }

        }

        /// <summary>
        /// 添加来源会员扣除的预存项目
        /// </summary>
        /// <param name="la_member_parameter_prestore"></param>
        public void addMemberExpendInfoOutPrestoreArray(List<base_server_item_info> la_member_parameter_prestore) {

            // One timestamp is taken so that the formatted time and the year/month/day suffix
            // cannot straddle a date change.
            DateTime consumerTime = DateTime.Now;

            string operator_time = consumerTime.ToString(SysConstants.DateTimeFormatstr);

            string month = consumerTime.Month.ToString();

            // The result is the formatted time followed by ",year,month,day", where month and day
            // go through StrAddLeftChar(2, '0').
            operator_time += "," + consumerTime.Year.ToString() + "," + month.StrAddLeftChar(2, '0') + "," + consumerTime.Day.ToString().StrAddLeftChar(2, '0');

            // The full item list is serialized to JSON and encrypted with SysConstants.DesKeyStr,
            // so the server receives the deducted items inside v_parameter.
            string v_parameter = EncryptInfo.Encrypt(JsonHelper.ToJson(la_member_parameter_prestore), SysConstants.DesKeyStr);

            base_se_member_label model = new base_se_member_label();

            model.v_member_card_no = UserModel.getInstances().accountNumber;
            model.v_bills_no = "";
            model.v_dd_no = "";
            model.v_type = "E4";
            model.v_operator_time = operator_time;
            model.f_num = la_member_parameter_prestore.Count;
            model.v_remarks = UserModel.getInstances().staffName + "-添加消费房台操作扣除会员对应的存储预存项目.";

            model.pk = 0;
            model.v_time_str = "";
            model.v_year = "";
            model.v_month = "";
            model.v_day = "";
            // The sale price sum is computed three times and stored negated as float, so items of
            // 30 and 50 give -80 in each of the three money fields.
            model.f_team_money = -(float)this.getMemberParametersSalePriceSum(la_member_parameter_prestore);
            model.v_ing_order_type = 1;
            model.f_money = -(float)this.getMemberParametersSalePriceSum(la_member_parameter_prestore);
            model.f_end_money = -(float)this.getMemberParametersSalePriceSum(la_member_parameter_prestore);
            model.v_oper_name = UserModel.getInstances().staffName;
            model.v_oper_no = UserModel.getInstances().staffNumber;
            model.v_orign_name = UserModel.getInstances().staffName;
            model.v_orign_no = UserModel.getInstances().staffNumber;
            model.v_befor_se = "";
            model.v_member_card_password = UserModel.getInstances().accountPassword;
            model.v_balance_type = 1;
            model.v_name = "";
            model.v_parameter = v_parameter;

            // The && short-circuits, so nothing is sent for an empty list. The upload check runs
            // only when the send reports success.
            if (model.f_num > 0 && this.sendRoomExpendInfoOutPrestoreToServer(model)) {

                WebServiceManager.Instance.isBossAllowUpload();
            }

        }

        /// <summary>
        /// 给会员扣除预存项目增加web_sjscjl数据并写入到日志中
        /// </summary>
        /// <param name="model">给会员扣除预存项目</param>
        /// <returns></returns>
        public bool sendRoomExpendInfoOutPrestoreToServer(base_se_member_label model) {

            // The member profile comes from capitalPoolPK. If it is null, reading v_name and
            // v_phone below throws.
            MemberProfileModel memberPM = MemberProfileManager.Instance.getZLModel(UserModel.getInstances().capitalPoolPK);

            web_sjscjl tModel;

            tModel = new web_sjscjl();

            tModel.v_operator_name = UserModel.getInstances().staffName;
            tModel.v_operator_number = UserModel.getInstances().staffNumber;
            tModel.v_balance_type = 1;
            tModel.v_store_number = UserModel.getInstances().StoreNumber;
            // v_info carries the whole label model as JSON, including its encrypted v_parameter
            // and the card password.
            tModel.v_info = JsonHelper.ToJson(model);
            tModel.v_machine_number = UserModel.getInstances().computerNumber;
            tModel.v_member_card_no = UserModel.getInstances().accountNumber;
            tModel.v_member_card_password = UserModel.getInstances().accountPassword;
            tModel.v_member_name = memberPM.v_name;
            tModel.v_member_phone = memberPM.v_phone;
            tModel.v_flag = 0;
            tModel.v_member_pk = UserModel.getInstances().capitalPoolPK;
            tModel.v_message_id = BossManager.Instance.getMessageID();
            // The key is the channel token, "_", the current time to the millisecond, the account
            // number and "00000". Two calls in the same millisecond for the same account would
            // produce the same value.
            tModel.v_pki = SysConstants.ZenrarenWebServices_Channel_Flow_Token + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + UserModel.getInstances().accountNumber + "00000";
            tModel.v_purchase_time = model.v_operator_time;

            //上传到服务器端的数据加载到日志记录文本中
            LogHelper.WriteInfoLog(typeof(TableInfoManager), "TableInfoManager.cs sendRoomExpendInfoOutPrestoreToServer() added to member pull-up cost data = " + tModel.v_pki);

            // Returns false when the upload record cannot be stored; otherwise returns whatever
            // isBossAllowUpload reports.
            if (WebUploadRecordManager.Instance.AddWebSjscjl(tModel)) {

                return WebServiceManager.Instance.isBossAllowUpload();
            }

            return false;
        }

        /// <summary>
        /// 将Web数据录入到pos端数据库中
        /// </summary>
        /// <returns></returns>
        public bool downloadOrderToPOSDB() {

            return true;
        }
    
        /// <summary>
        /// 打印补录记录
        /// </summary>
        /// <param name="e">房间实体</param>
        /// <param name="o">订单实体</param>
        /// <param name="isOpenTable">是否开台</param>
        private static void SupplementTheRecord(object e, object o, bool isOpenTable)
        {
            // Every exception, including a bad cast of e or o, is swallowed, so a failed print
            // never reaches the caller.
            try
            {
                // Only the CGJH soft version prints these records; every other version returns at
                // once.
                if (PublicVariables.CurrentVersion.CurrentSoftVersion != VersionManager.SoftVersionType.CGJH)
                {
                    return;
                }

                base_room_Info roomInfo = (base_room_Info)e;
                string m = "开台<br>";
                string title = "开台记录";
                // The same body serves both cases, and only the heading line and the title change
                // when isOpenTable is false.
                if (!isOpenTable)
                {
                    m = "补录<br>";
                    title = "补录记录";
                }

                int? recordType = roomInfo.i_czkz_type;
                // A room with no control type set prints nothing.
                if (!recordType.HasValue)
                {
                    return;
                }

                // Type 0 prints a no-control line, 1 prints card-control settings, and 2 prints
                // deposit-control settings. Any other value prints nothing.
                switch (recordType.GetValueOrDefault())
                {
                    case 0:
                        {
                            m += string.Format("房台:{0} 编号:{1} 设备:{2} 不控制<br>", roomInfo.room_name, roomInfo.room_no, roomInfo.mac_code);
                            PrinteHelper.PrintHelper.printSupplementRecord(title, m, 0);
                            break;
                        }

                    case 1:
                        {
                            m += string.Format("房台:{0} 编号:{1} 设备:{2} 插卡控制", roomInfo.room_name, roomInfo.room_no, roomInfo.mac_code);
                            // Unlike the deposit case, card control prints the stop-billing
                            // duration and labels the reminder minutes as a plain reminder.
                            m += "<br>停止计费时长:" + roomInfo.i_tzjfsc.ToString();
                            m += roomInfo.i_tzjf == 1 ? "<br>停止计费:是<br>" : "<br>停止计费:否<br>";
                            m += roomInfo.i_gbdk == 1 ? "关闭电控:是<br>" : "关闭电控:否<br>";
                            m += "提醒:" + roomInfo.i_remind.ToString() + "分钟<br>";
                            m += roomInfo.i_front_msg_tips == 1 ? "前台消息提示:是<br>" : "前台消息提示:否<br>";
                            m += roomInfo.i_room_flash_light_tips == 1 ? "房台闪亮：是<br>" : "房台闪亮：否<br>";
                            PrinteHelper.PrintHelper.printSupplementRecord(title, m, 0);
                            break;
                        }

                    case 2:
                        {
                            m += string.Format("房台:{0} 编号:{1} 设备:{2} 押金控制", roomInfo.room_name, roomInfo.room_no, roomInfo.mac_code);
                            // o is cast to bill_order_data only in this branch, so callers may
                            // pass any object for the other types.
                            m += "<br>预付:" + ((bill_order_data)o).f_deposit_money.ToString() + " 元";
                            m += roomInfo.i_tzjf == 1 ? "<br>停止计费:是<br>" : "<br>停止计费:否<br>";
                            m += roomInfo.i_gbdk == 1 ? "关闭电控:是<br>" : "关闭电控:否<br>";
                            m += "离店提醒:" + roomInfo.i_remind.ToString() + "分钟<br>";
                            m += roomInfo.i_front_msg_tips == 1 ? "前台消息提示:是<br>" : "前台消息提示:否<br>";
                            m += roomInfo.i_room_flash_light_tips == 1 ? "房台闪亮：是<br>" : "房台闪亮：否<br>";
                            PrinteHelper.PrintHelper.printSupplementRecord(title, m, 0);
                            break;
                        }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 保存预付款记录
        /// </summary>
        /// <param name="e">房间实体</param>
        /// <param name="depositMoney">预付款</param>
        /// <param name="s">支付方式</param>
        private static void SaveDepositRecord(object e, decimal depositMoney, object s)
        {
            // Nothing is saved for a null room, a null payment way or a zero deposit. A negative
            // amount passes this guard.
            if (e == null || depositMoney == decimal.Zero || s == null)
            {
                return;
            }

            try
            {
                base_room_Info roomInfo = (base_room_Info)e;
                base_cashier_way cashierWay = (base_cashier_way)s;
                bill_deposit_data depositData = new bill_deposit_data();
                depositData.mac_code = roomInfo.mac_code;
                depositData.f_deposit_money = depositMoney;
                depositData.i_operater_pk = roomInfo.i_operator_pk;
                // The record is stored with i_type 0 and the operator pk taken from the room, not
                // from the current user.
                depositData.i_type = 0;
                depositData.t_create_time = DateTime.Now;
                depositData.operater_name = PublicVariables.CurrentUser.user_name;
                depositData.deposit_payment_name = cashierWay.payment_name;
                depositData.i_deposit_payment_type = cashierWay.i_payment_type;
                depositData.i_cashier_way_pk = cashierWay.i_id;
                // Without an open shift the shift pk and number keep their defaults.
                if (PublicVariables.CurrentShiftModel != null)
                {
                    depositData.i_shift_pk = PublicVariables.CurrentShiftModel.i_id;
                    depositData.shift_no = PublicVariables.CurrentShiftModel.shift_no;
                }

                // The local insert happens before the server request. If the request throws, the
                // deposit row remains and only the error box is shown.
                BillDepositDataManager.GetInstance().Insert(depositData);
                sys_shop_reg_info shopRegInfo = ShopRegInfoManager.GetInstance().GetShopRegInfo();
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add("room_info", e);
                dictionary.Add("shop_info", shopRegInfo);
                dictionary.Add("money", depositMoney);
                dictionary.Add("i_deposit_payment_type", cashierWay.i_payment_type);
                // The request payload carries the room, shop registration, amount, payment type
                // and an empty p_itype, serialized with Json.NET.
                dictionary.Add("p_itype", "");
                RequestServer.ExecTableIntegrate(JsonConvert.SerializeObject(dictionary));
            }
            catch (Exception ex)
            {
                // The error box title comes from multilanguage entry 50, and the message includes
                // the full exception text.
                MessageBoxHelper.MessageBoxShow_error(PublicFunction.GetMultiLanguage(50), "开台补录记录出错" + ex.ToString());
            }
        }

}

}
