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

            // Items are matched on pk against the room type key; if several match, only the first
            // is used.
            List<base_server_item_info> la_service = la_item_info.FindAll(e => e.pk == i_table_type_pk);

            if (la_service.Count == 0)

                return null;

            // The half-hour duration is passed on only when a matching item is found; with no
            // match the call is skipped and null is returned.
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
                // Quantity is always 1, so the line amount equals the item price, e.g. a price of
                // 88 gives a money of 88.
                tModel.f_money = tModel.f_num * tModel.f_price;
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
                tModel.v_tcyy = i_room_info.v_zsyy;
                tModel.v_assistant_code = eModel.v_short_code;
                tModel.v_pinyin_code = eModel.v_pinyin_code;
                tModel.v_sp_no = i_room_info.v_sp_no; ;
                tModel.v_sp_name = i_room_info.v_sp_name;
                // The index is i_is_have_bill minus one, so i_is_have_bill must be at least 1 and
                // no greater than la_dishes_key.Count; a room with no bill (0) throws
                // ArgumentOutOfRangeException here.
                tModel.v_relevance_key = string.Concat(SysConstants.beHairpinConst, la_dishes_key[i_room_info.i_is_have_bill - 1].ToString());

                // This runs once per prestore item, inside the loop, before that item is saved.
                ItemsComManager.Instance.calculateRoomBillMoeny(i_room_info);

                // The upload check runs only when the prestore line is saved; a failed save is
                // skipped silently and the loop carries on with the next item.
                if (BillsManager.Instance.AddPrestoreItem(tModel)) {

                    WebServiceManager.Instance.isBossAllowUpload();

                }

            }

            // The member deduction is recorded once for the whole list, after every line has been
            // tried, whether or not each save succeeded; an empty list records nothing.
            if (la_prestore_info.Count > 0) {

                addMemberExpendInfoOutPrestoreArray(la_prestore_info);
            }

        }

        /// <summary>
        /// 添加来源会员扣除的预存项目
        /// </summary>
        /// <param name="la_member_parameter_prestore"></param>
        public void addMemberExpendInfoOutPrestoreArray(List<base_server_item_info> la_member_parameter_prestore) {

            DateTime consumerTime = DateTime.Now;

            string operator_time = consumerTime.ToString(SysConstants.DateTimeFormatstr);

            string month = consumerTime.Month.ToString();

            // The time string gets the year, two-digit month and two-digit day appended after
            // commas, e.g. a time on 5 March of year 2024 ends in ",2024,03,05".
            operator_time += "," + consumerTime.Year.ToString() + "," + month.StrAddLeftChar(2, '0') + "," + consumerTime.Day.ToString().StrAddLeftChar(2, '0');

            // The whole prestore list is serialised to JSON and encrypted with the shared DES key
            // before it is stored in v_parameter.
            string v_parameter = EncryptInfo.Encrypt(JsonHelper.ToJson(la_member_parameter_prestore), SysConstants.DesKeyStr);

            base_se_member_label model = new base_se_member_label();

            model.v_member_card_no = UserModel.getInstances().accountNumber;
            model.v_bills_no = "";
            model.v_dd_no = "";
            model.v_type = "E4";
            model.v_operator_time = operator_time;
            // The count is the number of prestore items, not the sum of their quantities.
            model.f_num = la_member_parameter_prestore.Count;
            model.v_remarks = UserModel.getInstances().staffName + "-添加消费房台操作扣除会员对应的存储预存项目.";

            model.pk = 0;
            model.v_time_str = "";
            model.v_year = "";
            model.v_month = "";
            model.v_day = "";
            // The three money fields hold the same negative total of sale prices, so the record
            // reads as a deduction; the sum is worked out again for each field.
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

            // The short-circuit means nothing is sent when the list is empty, and the upload check
            // runs only after the record was queued.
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

            MemberProfileModel memberPM = MemberProfileManager.Instance.getZLModel(UserModel.getInstances().capitalPoolPK);

            web_sjscjl tModel;

            tModel = new web_sjscjl();

            tModel.v_operator_name = UserModel.getInstances().staffName;
            tModel.v_operator_number = UserModel.getInstances().staffNumber;
            tModel.v_balance_type = 1;
            tModel.v_store_number = UserModel.getInstances().StoreNumber;
            tModel.v_info = JsonHelper.ToJson(model);
            tModel.v_machine_number = UserModel.getInstances().computerNumber;
            tModel.v_member_card_no = UserModel.getInstances().accountNumber;
            tModel.v_member_card_password = UserModel.getInstances().accountPassword;
            // memberPM is read without a null check, so a missing profile for the capital pool key
            // throws here.
            tModel.v_member_name = memberPM.v_name;
            tModel.v_member_phone = memberPM.v_phone;
            // A flag of 0 marks the record as not yet uploaded.
            tModel.v_flag = 0;
            tModel.v_member_pk = UserModel.getInstances().capitalPoolPK;
            tModel.v_message_id = BossManager.Instance.getMessageID();
            // The key joins the channel token, a timestamp to the millisecond and the member card
            // number, then a fixed "00000" suffix; two calls in the same millisecond for the same
            // card give the same key.
            tModel.v_pki = SysConstants.ZenrarenWebServices_Channel_Flow_Token + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + UserModel.getInstances().accountNumber + "00000";
            tModel.v_purchase_time = model.v_operator_time;

            //上传到服务器端的数据加载到日志记录文本中
            LogHelper.WriteInfoLog(typeof(TableInfoManager), "TableInfoManager.cs sendRoomExpendInfoOutPrestoreToServer() added to member pull-up cost data = " + tModel.v_pki);

            // The record is queued locally first; the result is true only when it is stored and
            // the upload check also returns true.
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
    }

}
