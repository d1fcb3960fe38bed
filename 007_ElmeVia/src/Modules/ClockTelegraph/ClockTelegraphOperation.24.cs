using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using GarviTro;
using System.CodeDom;
using Newtonsoft.Json;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;

using System.Data;

using VallaNia;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using GarviTro.Common;
using IxdaVio;
using BribeRo.Model;
using BribeRo;
using ObleTra;
using ElmeVia.Modules.BellDeviceMsgManager;

namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 修改房态钟显示信息
        /// </summary>
        /// <param name="fjxx_room_no"></param>
        /// <param name="fjxx_content"></param>
        public static void UpdateRoomClockContent(string fjxx_room_no, string fjxx_content)
        {
            // The whole update sits in one try, so any exception ends the method quietly and the
            // caller cannot tell whether the rule row or the in-memory model was changed.
            try
            {
                // Single quotes are doubled and double quotes become the ‘ character before
                // anything is stored, so the rule row and the in-memory model both receive this
                // altered text; for example it's becomes it''s.
                fjxx_content = fjxx_content.Replace("'", "''").Replace("\"", "‘");

                //更新到 数据库中的规则器表
                #region
                var ruleget = from c in DbSession.BaseDataService.GetIQueryable<base_time_rules>()
                              where c.pk == (from p in DbSession.BaseDataService.GetIQueryable<base_room_Info>()
                                             where p.v_guid == fjxx_room_no
                                             select p).FirstOrDefault().i_mr_jfgz_pk
                              select c;
                // The rule is found through the room: the room whose v_guid equals fjxx_room_no
                // supplies i_mr_jfgz_pk, and the time rule with that pk is taken. When nothing
                // matches, the database step is skipped but the in-memory update below still runs.
                if (ruleget != null && ruleget.Count() > 0)
                {
                    var base_rule = ruleget.FirstOrDefault();
                    // The first match's pk is used to read the rule again, and only its
                    // fast_server_content is changed before it goes to Update.
                    var base_time_rule = DbSession.BaseDataService.GetIQueryable<base_time_rules>().Where(x => x.pk == base_rule.pk).FirstOrDefault();
                    base_time_rule.fast_server_content = fjxx_content;

                    bool result_1 = DbSession.BaseDataService.Update<base_time_rules>(base_time_rule);
                }

                #endregion

                //获取本地内存映射全局变量 单例 获取该值
                ServerStaffWorkModel wMax = MemLocalService.hotelMemoryDataCollection.ServerStaffWorkModelList.Where(x => x.room_no == fjxx_room_no).FirstOrDefault();
                // The in-memory room model with the same room_no receives the content as well; a
                // room missing from the list is skipped without error.
                if (wMax != null)
                {
                    wMax.fast_server_content = fjxx_content;
                }
            }
            catch (Exception ex)
            {
                return;
            }


        }

        /// <summary>
        /// 修改房态钟显示信息
        /// </summary>
        /// <param name="clock_no"></param>
        /// <param name="set_content"></param>
        public static void UpdateClockSetContent(string clock_no, string set_content)
        {
            // Any exception, including the one thrown below when the update reports false, is
            // swallowed, so callers get no sign of failure.
            try
            {

                #region

                // Only v_guid and v_fast_server_content are set on the passed base_bzq_info;
                // set_content goes in as given, without the quote escaping that
                // UpdateRoomClockContent applies.
                bool result = DbSession.ClockTelegraphService.UpdateClockTreasure(new base_bzq_info
                {
                    v_guid = clock_no,
                    v_fast_server_content = set_content,
                });
                if (result == false)
                {
                    throw new Exception("唤醒钟设置显示更新失败！");
                }

                #endregion
            }
            catch (Exception ex)
            {
                return;
            }

        }

        /// <summary>
        /// 叫时钟--呼叫钟界面
        /// </summary>
        public static bool AddRoomClockData(string v_bz_no, string v_bz_name, string v_room_no, string v_room_name, string v_dd_no, string v_hand_no, string v_hand_name, string v_goods_no, string v_goods_name, string v_goods_guid)
        {
            // Writes one call record stamped with the current time and returns whether the service
            // accepted it; both clock-calling methods below run this first and do not check its
            // result.
            try
            {

                #region

                bool result = DbSession.ClockTelegraphService.AddClockTreasureEmpBzRecord(new base_bzq_emp_operation_record
                {
                    v_bz_no = v_bz_no,
                    v_bz_name = v_bz_name,
                    d_date = DateTime.Now,
                    v_room_no = v_room_no,
                    v_room_name = v_room_name,
                    v_dd_no = v_dd_no,
                    v_hand_no = v_hand_no,
                    v_hand_name = v_hand_name,

                    v_goods_no = v_goods_no,
                    v_goods_name = v_goods_name,
                    v_goods_guid = v_goods_guid,

                });

                return result;

                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into false, never rethrown, which lets callers
                // run this ahead of their own try blocks.
                LogManager.RunLog("呼叫钟界面数据处理异常", ex);
            }
            return false;
        }




        /// <summary>
        /// 添加钟（手动模式）
        /// </summary>
        /// <param name="dutyModel"></param>
        /// <param name="wModel"></param>
        public static void AddClockManuallyClockConfirmCheckOut(EmpStaffInfo dutyModel, base_new_operate_order wModel)
        {
            // A failure on any item, such as a room missing from the in-memory list or a failed
            // bill update, jumps to the catch below, and the remaining items in the list are not
            // processed.
            try
            {
                // itemNoList is a comma-separated list of item guids matched against
                // v_no_specify_guest_no; an empty string still yields one empty entry.
                var itemGuidList = wModel.itemNoList.Split(',').ToList();

                for (int i = 0; i < itemGuidList.Count; i++)
                {
                    string itemGuid = itemGuidList[i];
                    bill_prestore_item itemModel = DbSession.BaseDataService.GetIQueryable<bill_prestore_item>().Where(c => c.v_no_specify_guest_no == itemGuid).FirstOrDefault();
                    if (itemModel != null)
                    {
                        // item_no is the v_specify_guest_no key later used to append clock numbers
                        // to this same bill item.
                        var item_no = itemModel.v_specify_guest_no;

                        //该记录已经添加过呼叫钟
                        if (itemModel.v_call_clock_no != null && itemModel.v_select_clock_no != null)
                        {
                            // An item that already has both a call clock number and a select clock
                            // number is skipped, so running this twice does not call its clocks
                            // again; an item with only one of the two is processed.
                            continue;
                        }

                        #region 向物理钟添加呼叫数据
                        // The model is found by the item's v_rz_room_guid, and only room_name and
                        // the room type fields are read from it; the room number, staff and goods
                        // passed to both calls come from wModel and dutyModel. A null model throws
                        // and ends the whole loop.
                        ServerStaffWorkModel curr_room_model = MemLocalService.hotelMemoryDataCollection.ServerStaffWorkModelList.Where(x => x.room_no == itemModel.v_rz_room_guid).FirstOrDefault();
                        //记录下该房间添加的物理钟
                        List<string> clockList = new List<string>();
                        //呼物理钟
                        bool result_wl_clock = ClockTelegraphAddDataRoom(TelegraphType.查询, wModel.roomMate, wModel.roomMateName, wModel.roomNo, curr_room_model.room_name, "", dutyModel.v_guid, dutyModel.v_name, wModel.itemGoodsNo, wModel.itemGoodsName, wModel.itemGoodsGuid, out clockList);
                        // The wired call runs as a query-type call and fills clockList with the
                        // service numbers of the clocks that received a polling task.
                        bool result_wl_result = result_wl_clock;
                        //呼无线button钟
                        bool result_wx_clock = ClockTelegraphAddDataBzq(TelegraphType.查询, wModel.roomMate, wModel.roomMateName, wModel.roomNo, curr_room_model.room_name, "", dutyModel.v_guid, dutyModel.v_name, wModel.itemGoodsNo, wModel.itemGoodsName, wModel.itemGoodsGuid, curr_room_model.room_type_no, curr_room_model.room_type_name);
                        // The combined flag is true when either kind of clock was reached, but
                        // only wired clock numbers are written to the bill; a wireless-only
                        // success leaves clock_no_list empty and nothing is saved.
                        result_wl_result = result_wl_clock || result_wx_clock;

                        //如果添加了物理钟或者无线钟 则保存记录进账单
                        if (result_wl_result == true)
                        {

                            List<string> clock_no_list = new List<string>();

                            if (result_wl_clock == true && clockList.Count != 0)
                            {
                                clock_no_list.AddRange(clockList);
                            }


                            if (clock_no_list.Count > 0)
                            {
                                //处理按钟
                                string items = string.Join(",", clock_no_list);
                                // The numbers are joined with commas and appended to
                                // v_call_clock_no; for example clocks c1 and c2 add "c1,c2," to
                                // the field.
                                bool result = UpdatePreStoreItemCallAndAffirmCallNo(item_no, items);
                                if (result == false)
                                {
                                    // Throwing here lands in the catch below, which stops
                                    // processing of all later items.
                                    throw new Exception("保存记录进账单失败！");
                                }
                            }
                        }

                        #endregion
                    }
                }

            }
            catch (Exception ex)
            {
                return;
            }
        }



        /// <summary>
        /// 修改账单的呼叫物理钟记录数据
        /// </summary>
        /// <returns></returns>
        public static bool UpdatePreStoreItemCallAndAffirmCallNo(string specify_guest_no, string call_clock_no)
        {
            try
            {
                bill_prestore_item prestore = DbSession.BaseDataService.GetIQueryable<bill_prestore_item>().Where(c => c.v_specify_guest_no == specify_guest_no).FirstOrDefault();
                if (call_clock_no == null)
                {
                    // A null clock number counts as success and leaves the row untouched; an empty
                    // string still runs the update and appends a lone comma.
                    return true;
                }

                // The SQL appends call_clock_no plus a trailing comma to the existing
                // v_call_clock_no with the || string operator, so repeated calls accumulate: "A,"
                // then "c1" gives "A,c1,". Single quotes in both values are doubled, and a null
                // specify_guest_no becomes an empty string.
                bool result = DbSession.BaseDataService.ExecNonQuery("update bill_prestore_item set v_call_clock_no=v_call_clock_no||'" + call_clock_no.Replace("'", "''") + ",' where v_specify_guest_no='" + (specify_guest_no ?? "").Replace("'", "''") + "'");
                if (result == false)
                {
                    // A false result from ExecNonQuery is turned into an exception, which the
                    // catch below converts to a false return like any other error.
                    throw new Exception("保存记录进账单失败！");
                }

            }
            catch (Exception ex)
            {
                return false;
            }

            // Reaching this point means the update ran and reported success.
            return true;
        }


        /// <summary>
        /// 修改账单的呼叫物理钟记录数据
        /// </summary>
        /// <returns></returns>
        public static bool UpdatePreStoreItemAffirmCallNo(string specify_guest_no, string call_clock_no)
        {
            try
            {
                bill_prestore_item prestore = DbSession.BaseDataService.GetIQueryable<bill_prestore_item>().Where(c => c.v_specify_guest_no == specify_guest_no).FirstOrDefault();
                if (call_clock_no == null)
                {
                    // A null call_clock_no returns true without any update, as in
                    // UpdatePreStoreItemCallAndAffirmCallNo.
                    return true;
                }

                // Same append as in UpdatePreStoreItemCallAndAffirmCallNo, but on
                // v_select_clock_no; together the two columns decide whether
                // AddClockManuallyClockConfirmCheckOut skips an item.
                bool result = DbSession.BaseDataService.ExecNonQuery("update bill_prestore_item set v_select_clock_no=v_select_clock_no||'" + call_clock_no.Replace("'", "''") + ",' where v_specify_guest_no='" + (specify_guest_no ?? "").Replace("'", "''") + "'");
                if (result == false)
                {
                    throw new Exception("保存记录进账单失败！");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the exception thrown above, comes back as false.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 向硬钟触发数据--查询
        /// </summary>
        /// <param name="v_room_no">房间编号</param>
        /// <param name="v_room_name">房间名称</param>
        /// <param name="v_hand_no">操作人编号</param>
        /// <param name="v_hand_name">操作人名称</param>
        /// <param name="v_goods_no">扣费项目编号</param>
        /// <param name="v_goods_name">扣费项目名称</param>
        /// <param name="v_goods_guid">扣费项目的guid</param>
        /// <param name="i_room_type_pk">房间类型pk值</param>
        /// <param name="v_room_type">房间类型名称</param>
        /// <returns></returns>
        public static bool ClockTelegraphAddDataBzq(TelegraphType act_type, string v_bz_no, string v_bz_name, string v_room_no, string v_room_name, string v_dd_no, string v_hand_no, string v_hand_name, string v_goods_no, string v_goods_name, string v_goods_guid, string i_room_type_pk, string v_room_type)
        {
            // result starts false and becomes true once any wireless clock has a message queued;
            // an exception anywhere in the loop returns false even if earlier clocks were already
            // queued.
            bool result = false;

            //添加呼叫记录
            ClockTelegraphOperation.AddRoomClockData(v_bz_no, v_bz_name, v_room_no, v_room_name, v_dd_no, v_hand_no, v_hand_name, v_goods_no, v_goods_name, v_goods_guid);

            // The call record is written before this try, so it is stored even when the room
            // lookup or every clock below fails.
            try
            {
                // A room not in the in-memory list leaves curr_room_model null; reading
                // callBzqModel then throws and the method returns false.
                ServerStaffWorkModel curr_room_model = MemLocalService.hotelMemoryDataCollection.ServerStaffWorkModelList.Where(x => x.room_no == v_room_no).FirstOrDefault();
                #region 开始遍历钟列表

                List<string> data_list = new List<string>();
                for (int i = 0; i < curr_room_model.callBzqModel.Count; i++)
                {
                    #region

                    CallBzqModel model = curr_room_model.callBzqModel[i];
                    //开始向钟发送消息

                    #region

                    int v_call_type;
                    //获取是否允许呼叫
                    bool wClock_service;
                    string actTypeStr = "";
                    // 加钟 maps to the service-request call type and the clock's v_clock_service
                    // flag; every other TelegraphType, including 服务, is treated as a query and
                    // gated by v_call_query. A flag counts as on only when it equals "1".
                    if (act_type == TelegraphType.加钟)
                    {
                        actTypeStr = "呼服务钟：";
                        v_call_type = CallType.服务请求钟;
                        wClock_service = model.v_clock_service == "1";
                    }
                    else
                    {
                        actTypeStr = "呼查询钟：";
                        v_call_type = CallType.查询钟;
                        wClock_service = model.v_call_query == "1";
                    }


                    if (wClock_service)
                    {
                        //获取这种服务行为是否允许呼叫服务钟
                        string re_str;

                        // For an enabled clock the goods record is looked up by v_goods_guid and
                        // then its goods type by i_type_pk; if either lookup finds nothing, the
                        // flag from the clock is kept as it is.
                        base_goods_info goods_info_model = DbSession.BaseDataService.GetIQueryable<base_goods_info>().Where(c => c.v_guid == v_goods_guid).FirstOrDefault();
                        base_goods_type goods_type_model = null;
                        if (goods_info_model != null)
                        {
                            goods_type_model = DbSession.BaseDataService.GetIQueryable<base_goods_type>().Where(x => x.pk == goods_info_model.i_type_pk).FirstOrDefault();
                        }

                        //获取这种服务行为是否允许呼叫服务钟
                        if (goods_type_model != null)
                        {
                            // RemoteFunc.IsCallClock receives the goods type's v_guid and replaces
                            // the flag; query calls pass CloseClock and service calls pass
                            // OpenClock.
                            if (v_call_type == CallType.查询钟)
                            {
                                wClock_service = RemoteFunc.IsCallClock(v_call_type, VCallClock.服务类型, goods_type_model.v_guid, DevPublicOld.CloseClock, out re_str);
                            }
                            else
                            {
                                wClock_service = RemoteFunc.IsCallClock(v_call_type, VCallClock.服务类型, goods_type_model.v_guid, DevPublicOld.OpenClock, out re_str);
                            }
                        }
                    }

                    // A clock gets a message only when the flag is still on and v_display_content
                    // is not the empty string.
                    bool export_result = false;
                    //处理具体的显示内容和音乐通知播放内容,同时加入通讯线程-【语音通知和显示的实体内容转换】
                    if (wClock_service == true && model.v_display_content != "")

                    {

                        //进行语音的替换
                        string v_content = ExportContent(int.Parse(i_room_type_pk), v_room_name, v_hand_name, v_bz_name, v_goods_name, model.v_display_content, act_type);

                        // i_room_type_pk must parse as an int, otherwise int.Parse throws and the
                        // method returns false; the music template is filled the same way as the
                        // display template.
                        string v_music = ExportContent(int.Parse(i_room_type_pk), v_room_name, v_hand_name, v_bz_name, v_goods_name, model.v_call_music, act_type);

                        // An empty music result stays empty instead of being wrapped;
                        // ExportContentAddLab reads listSymbol, so AddSymbol must have run before
                        // this point.
                        if (string.IsNullOrWhiteSpace(v_music) == false)
                        {
                            v_music = ExportContentAddLab(v_music);
                        }

                        //添加口型
                        v_content = ExportContentAddLab(v_content);

                        //服务请求钟的模式
                        data_list.Add(actTypeStr + v_content);
                        //node,roomNo,0,content,music,timer,type,bzqName,roomName,bzqTime,service,isWhFlag,false

                        ClockBzqStateManager.ThreadPool(new Model.ClockBzqServiceOfSendMsg()
                        {
                            Node = model.v_clock_service_no,//addBZQToList 的 node
                            RoomNo = v_room_no,
                            _type = 0,
                            UserTel = "0",
                            timer = 0,
                            type = 0,
                            bzqName = model.v_bzq_name,
                            roomName = v_room_name,//当添加的类型为1的时候这个参数将没有用处
                            bzqTime = model.v_bzq_xf_time,
                            isWhFlag = false,
                            content = v_content,
                            music = v_music
                        });

                        // The message was queued with _type 0 and the clock's service number as
                        // Node; queuing counts as success for this clock.
                        export_result = true;

                    }
                    // result is combined with OR, so one successful clock is enough for a true
                    // return.
                    result = result || export_result;

                    #endregion

                    #endregion
                }

                // Only when at least one message was built is the list of labelled texts
                // serialized to JSON and stored as the remark of one operation record, with the
                // same fixed mode and type values as the wired variant.
                if (data_list.Count > 0)
                {
                    string remark = GarviTro.Common.SerializeHelper.ObjectToJSON(data_list);

                    //添加日志
                    OperationManager.AddOperationRecord(new base_operation_record
                    {
                        v_mode = 88,
                        v_type = 66666,
                        v_remark = "服务单设定呼叫钟过程",
                        v_duty_no = v_hand_no,
                        d_date = DateTime.Now,
                        v_shift_type = "9",
                        v_staff_no = v_bz_no,
                        v_bz_no = v_bz_no,
                        v_bz_name = v_bz_name,
                        v_act_remark = remark,
                        v_bbms_no = "",
                    });
                }


                #endregion
            }
            catch (Exception e1)
            {
                // Errors here are not logged, unlike in the wired variant, and come back as false.
                return false;
            }

            return result;
        }

        /// <summary>
        /// Shared lookup from a single character, or the bracketed token [占位], to a numeric code;
        /// it stays null until AddSymbol runs, and ExportContentAddLab depends on it.
        /// </summary>
        public static Dictionary<string, string> listSymbol;


        public static void AddSymbol()
        {
            // Each call replaces the whole dictionary with a new one, so calling AddSymbol again
            // resets it rather than failing on duplicate keys.
            listSymbol = new Dictionary<string, string>();

            // Digits map to codes in steps of ten, from "0" to 1000 up to "9" to 1090.
            listSymbol.Add("0", "1000");

            listSymbol.Add("1", "1010");

            listSymbol.Add("2", "1020");

            listSymbol.Add("3", "1030");

            listSymbol.Add("4", "1040");

            listSymbol.Add("5", "1050");

            listSymbol.Add("6", "1060");

            listSymbol.Add("7", "1070");

            listSymbol.Add("8", "1080");

            listSymbol.Add("9", "1090");

            // Several characters share a code; for example the full-width comma and the plain
            // space both map to 1024.
            listSymbol.Add("，", "1024");

            listSymbol.Add("。", "1052");

            listSymbol.Add("、", "1053");

            listSymbol.Add("！", "1084");

            listSymbol.Add("？", "1055");

            // [占位] is the only multi-character key and can be matched only by the bracket branch
            // of ExportContentAddLab.
            listSymbol.Add("[占位]", "1050");

            listSymbol.Add(" ", "1024");

            listSymbol.Add("“", "1052");

            listSymbol.Add("”", "1053");

            listSymbol.Add("（", "1084");

            listSymbol.Add("）", "1055");
        }



        //房间类型，房号，操作员，保障人员，汇报项目
        /// <summary>
        /// 获取本地钟触发语音
        /// </summary>
        /// <param name="type"></param>
        /// <param name="v_room_no"></param>
        /// <param name="wStaffName"></param>
        /// <param name="wBzName"></param>
        /// <param name="wGoodsName"></param>
        /// <returns></returns>
        public static string ExportContent(int type, string v_room_no, string wStaffName, string wBzName, string wGoodsName, string wContent, TelegraphType act_type)
        {
            // The result starts empty; an empty template returns "" without any database reads.
            string c_hf_type_content = "";
            if (wContent != "")
            {
                int num;
                // When type equals GoBackMainView.zyzthbh the list is built from base_position
                // rows through ExpertManager.ConvertModel; otherwise it is every base_room_type
                // row. It is loaded once per call and serves only the [房型] token.
                List<base_room_type> basePositionList = ((!(type == ElmeVia.App.GoBackMainView.zyzthbh)) ? DbSession.BaseDataService.GetIQueryable<base_room_type>().ToList() : ExpertManager.ConvertModel(DbSession.BaseDataService.GetIQueryable<base_position>().ToList()));
                // The index advances as i = num + 1, so each branch leaves num on the last index
                // it consumed. For "到[房号]了": "到" is copied and i lands on "[", the token is
                // replaced by the room name and num moves to "]", then the trailing text is copied
                // before the loop ends.
                for (int i = 0; i < wContent.Length; i = num + 1)
                {
                    if (wContent.Substring(i, 1) == "[")
                    {
                        // The token runs from "[" to the first "]" after it, brackets included;
                        // with no "]" its length is 0 and the token is the empty string, which the
                        // final else appends as nothing.
                        string c_hf_type = wContent.Substring(i, wContent.Substring(i).IndexOf("]") + 1);
                        // The room, room type and time rule are looked up again for every token,
                        // matching the second argument against v_guid; a token whose record is not
                        // found throws a NullReferenceException to the caller.
                        base_room_Info base_room_info = DbSession.BaseDataService.GetIQueryable<base_room_Info>().Where((base_room_Info x) => x.v_guid == v_room_no).FirstOrDefault();
                        base_room_type basePosition = basePositionList.Where((base_room_type x) => x.v_guid == wGoodsName).FirstOrDefault();
                        base_room_Info room_info = DbSession.BaseDataService.GetIQueryable<base_room_Info>().Where((base_room_Info x) => x.v_guid == v_room_no).FirstOrDefault();
                        base_time_rules ruleModel = BtnLogic.GetRuleModelByRoomNo(v_room_no);
                        if (c_hf_type == "[房号]")
                        {
                            c_hf_type_content += base_room_info.v_name;
                        }
                        else if (c_hf_type == "[操作员]")
                        {
                            c_hf_type_content += wStaffName;
                        }
                        else if (c_hf_type == "[保障人员]")
                        {
                            // An empty guard name makes the whole template fail with an exception;
                            // a null name passes this check and appends nothing.
                            if (!(wBzName != ""))
                            {
                                throw new Exception("保障人员没有被指定！");
                            }

                            c_hf_type_content += wBzName;
                        }
                        else if (c_hf_type == "[服务项目]")
                        {
                            c_hf_type_content += wGoodsName;
                        }
                        else if (c_hf_type == "[扣费项目]")
                        {
                            c_hf_type_content += wGoodsName;
                        }
                        else if (c_hf_type == "[查询内容]")
                        {
                            c_hf_type_content = c_hf_type_content + "" + wGoodsName + "";
                        }
                        else if (c_hf_type == "[续房时间]")
                        {
                            // Appends the rule's renewed hours and minutes, followed by
                            // wGoodsName.
                            c_hf_type_content = c_hf_type_content + "已续时长" + ruleModel.si_renew_hour.ToString() + "小时" + ruleModel.si_renew_minute.ToString() + "钟，此次续房" + wGoodsName + "";
                        }
                        else if (c_hf_type == "[钟点房续时]")
                        {
                            // i_click_prize_time is the block length in minutes, kept in minutes
                            // so it matches delayTime.
                            int colockRate = Convert.ToInt32((double)ruleModel.i_click_prize_time);
                            // The minutes come from wGoodsName through TONumber(2).
                            int delayTime = wGoodsName.TONumber(2);
                            // The charge is delayTime × f_renew_money ÷ colockRate, cut to an
                            // integer. For example, 30 minutes × 20 ÷ 60 gives 10.
                            c_hf_type_content = c_hf_type_content + "钟点房于" + DateTime.Now.ToString("t") + ",续时" + delayTime + "分钟,收费" + (int)((double)delayTime * (double)room_info.f_renew_money / (double)colockRate) + "元";
                        }
                        else if (c_hf_type == "[房型]")
                        {
                            // basePosition is the entry of the list from the start of the method
                            // whose v_guid equals wGoodsName.
                            c_hf_type_content += basePosition.v_name;
                        }
                        else if (c_hf_type == "[续房时间_汉语]")
                        {
                            // Same text as [续房时间], but both rule numbers pass through
                            // RemoteFunc.getChinaNumber.
                            c_hf_type_content = c_hf_type_content + "已续时长" + RemoteFunc.getChinaNumber(ruleModel.si_renew_hour) + "小时" + RemoteFunc.getChinaNumber(ruleModel.si_renew_minute) + "分钟，此次续房" + wGoodsName + "";
                        }
                        else if (c_hf_type == "[钟点房续时时间_汉语]")
                        {
                            // For 服务 calls the token becomes a fixed sentence; for any other type
                            // it gives the current minute of the hour (format "mm"), the added
                            // minutes and the charge, computed as for [钟点房续时] and each passed
                            // through getChinaNumber.
                            int colockRate2 = Convert.ToInt32((double)ruleModel.i_click_prize_time);
                            int delayTime2 = wGoodsName.TONumber(2);
                            c_hf_type_content = ((!(act_type == TelegraphType.服务)) ? (c_hf_type_content + "钟点房于" + RemoteFunc.getChinaNumber(DateTime.Now.ToString("mm")) + "分钟，续时" + RemoteFunc.getChinaNumber(delayTime2) + "分钟,收费" + RemoteFunc.getChinaNumber((int)((double)delayTime2 * (double)room_info.f_renew_money / (double)colockRate2)) + "元") : (c_hf_type_content + "该房间已临近规定的离房时间，请您的客人准备离开，谢谢合作！"));
                        }
                        else
                        {
                            // Unrecognised tokens, such as [占位], are copied unchanged so that
                            // ExportContentAddLab can map them later.
                            c_hf_type_content += c_hf_type;
                        }
                    }
                    else
                    {
                        num = wContent.IndexOf("[", i);
                        if (num == -1)
                        {
                            // With no further "[", the rest of the template is copied and the loop
                            // ends.
                            string textContent2 = wContent.Substring(i);
                            c_hf_type_content += textContent2;
                            break;
                        }

                        string textContent = wContent.Substring(i, num - i);
                        c_hf_type_content += textContent;
                        // num-- leaves num one before the "[", so the loop's num + 1 lands exactly
                        // on it.
                        num--;
                        continue;
                    }

                    // The index moves to the token's closing "]", or stays on "[" if there is none.
                    num = Math.Max(wContent.substringEx(i, wContent.Length - i).IndexOf("]") + i, i);
                }
            }

            // The filled text still holds any unknown bracketed tokens and all ordinary
            // characters.
            return c_hf_type_content;
        }


        /// <summary>
        /// Prefix and suffix put around every non-empty result of ExportContentAddLab; since they
        /// are public static fields, a change here affects every later message.
        /// </summary>
        public static string HeadSymbol = "<font size=10>";

        public static string EndSymbol = "</font>";

        /// <summary>
        /// 给合成的字符串添加口型信息
        /// </summary>
        /// <param name="orgStr">源字符串</param>
        /// <returns></returns>
        public static string ExportContentAddLab(string orgStr)
        {
            string str = "";
            if (orgStr == "")
            {
                // An empty input returns "" with no font wrapper; a null input is not handled here
                // and fails on Length.
                return "";
            }

            str = HeadSymbol;

            // Only characters found in listSymbol produce output, each as "<code>"; all other
            // characters, Chinese text included, are dropped. For example "8号，" gives <font
            // size=10><1080><1024></font>.
            for (int i = 0; i < orgStr.Length; i++)
            {
                string key = orgStr.Substring(i, 1);
                if (key == "[")
                {
                    int istart = i;
                    // A bracketed run is looked up as one key and then skipped whether or not it
                    // matched; "[占位]" becomes <1050> and any other bracketed token adds nothing.
                    int iend = orgStr.substringEx(i).IndexOf("]") + 1;
                    string key2 = orgStr.Substring(istart, iend);
                    if (listSymbol.ContainsKey(key2))
                    {
                        str = str + "<" + listSymbol[key2] + ">";
                    }

                    // Adding iend - 1 plus the loop's i++ moves i just past the "]" of the token.
                    i += iend - 1;
                    continue;
                }

                bool flag = listSymbol.ContainsKey(key);
                if (flag)
                {
                    str = str + "<" + listSymbol[key] + ">";
                }
            }

            return str + EndSymbol;
        }


        /// <summary>
        /// 对JXDBellMsg进行指示撤销
        /// </summary>
        /// <param name="guid">JXDBellMsg的会话标识</param>
        /// <returns>标识命令是否提交成功</returns>
        public static bool CancelMsg(string guid, string pc_name, string body)
        {
            // Passes the three values straight to BellDeviceMsgManagement.AddJXDBellMsg and
            // returns its result.
            return BellDeviceMsgManagement.AddJXDBellMsg(guid, pc_name, body);
        }

        /// <summary>
        /// 向JXDBell下发数据
        /// </summary>
        /// <param name="guid">JXDBellMsg的会话标识</param>
        /// <returns>标识命令是否提交成功</returns>
        public static bool SendJXDBellMsg(string guid, string pc_name, string body, string remark_log)
        {
            // A null, empty or whitespace guid throws here before anything is handed on; the
            // exception is not caught in this method.
            if (string.IsNullOrWhiteSpace(guid))
            {
                throw new Exception("绑定的ID不能为空！");
            }


            // Forwards all four values to AddDownloadDataToJXDBell and returns whether it was
            // accepted.
            return BellDeviceMsgManagement.AddDownloadDataToJXDBell(guid, pc_name, body, remark_log);
        }




        /// <summary>
        /// 钟与房间关联，用于连接钟，发送心跳指令和钟定时振铃
        /// </summary>
        private static List<ClockRoomLinkModel> ClockRoomLinks = new List<ClockRoomLinkModel>();




        /// <summary>
        /// 获取指令长度
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static int GetCmdLength(string data)
        {
            // Counts 4 for each character whose Encoding.Default byte count is 2 and 2 for any
            // other, stopping once the running total equals 152; for example "A中" gives 2 + 4 = 6
            // when 中 takes two bytes. Empty input returns 0.
            int length = 0;
            for (int i = 0; i < data.Length; i++)
            {
                if (length == 152)
                {
                    break;
                }
                Encoding encoding = Encoding.Default;
                // Each character is measured on its own, so the total depends on what
                // Encoding.Default is on the running platform.
                int byteCount = encoding.GetByteCount(data.Substring(i, 1));
                if (byteCount == 2)
                {
                    length += 4;
                }
                else
                {
                    length += 2;
                }
            }
            return length;
        }

        #region 一千五中继器消息盒

        /// <summary>
        /// 消息盒上线
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        public static bool XXH15Ex_ID01(string sid)
        {
            // Forwards sid to JXD_ID01 and returns its result unchanged.
            return JXD_ID01(sid);
        }

        /// <summary>
        /// 7踢出消息盒
        /// </summary>
        /// <param name="t">分机编号1~15</param>
        /// <param name="sid"></param>
        public static void Kick1500ExXxh(string t, string sid)
        {
            // Forwards t and sid to JXD_ID07 and returns nothing to the caller.
            JXD_ID07(t, sid);
        }

        //2013年9月5日钟定时和钟巡房报警接口

        /// <summary>
        /// 向听小本分机钟发送打开指令
        /// </summary>
        /// <param name="t_t">locallink池位置</param>
        /// <param name="t">钟脚位编号1~40</param>
        /// <param name="on">0:打开关闭1:闪烁2:打开12秒关闭</param>
        /// <param name="r">钟颜色PR模拟</param>
        /// <param name="g">钟颜色PG模拟</param>
        /// <param name="b">钟颜色PB模拟</param>
        /// <param name="pw">功率:0-255</param>
        /// <param name="t1">守候时间周期MS</param>
        /// <param name="t2">在守候周期中，最后多少MS亮灯 </param>
        /// <param name="i">闪烁时间间断10MS单位，暂时不用：10</param>
        /// <param name="onTime">警报灯亮时间5000MS单位</param>
        /// <param name="cdTime">警报灯休息时间2000MS单位</param>
        public static bool XXHRun_OnEx(int t_t, string t, int on, int r, int g, int b, int pw, int t1, int t2, int onTime, int cdTime, int i, string sid)
        {
            // Forwards every argument unchanged and in the same order to JXD_Fjsd and returns its
            // result.
            return JXD_Fjsd(t_t, t, on, r, g, b, pw, t1, t2, onTime, cdTime, i, sid);
        }

        #endregion
        private static bool ExecuteSql(List<string> listSql)
        {
            // Hands the whole list to ExecuteSqlTran in one call and returns its result as it is.
            bool result = DbSession.BaseDataService.ExecuteSqlTran(listSql);
            return result;
        }







        /// <summary>
        /// 根据服务订单编号获取物品实体
        /// </summary>
        /// <param name="item_no"></param>
        /// <returns></returns>
        public static base_goods_info GetBaseGoodsInfoModelByOrderNo(string item_no)
        {
            // Goes from the bill item with this v_specify_guest_no to its v_goods_guid and then to
            // the goods record. If no bill item matches, reading v_goods_guid on null throws and
            // nothing here catches it; a missing goods record just gives null.
            var box_no = DbSession.BaseDataService.GetIQueryable<bill_prestore_item>().Where(c => c.v_specify_guest_no == item_no).FirstOrDefault().v_goods_guid;
            return DbSession.BaseDataService.GetIQueryable<base_goods_info>().Where(c => c.v_guid == box_no).FirstOrDefault();
        }





        #region 呼叫房态钟 -- 发送呼叫房态钟消息方法(子类主导)

        /// <summary>
        /// 应用实体，呼服务钟的方法
        /// 只负责遍历钟发射service方法
        /// 新的规划是由业务方法调用本方法实现内容发布功能
        /// 需要业务传递待发射的钟的ID或实体
        /// </summary>
        /// <param name="type"></param>
        public static void ClockTelegraphAddDataRoom(TelegraphType type)
        {
        }
        #endregion


        #region 通知房态钟 -- 呼叫有线钟

        /// <summary>
        /// ClockTelegraphAddDataRoom
        /// </summary>
        /// <param name="act_type">查询/加钟</param>
        public static bool ClockTelegraphAddDataRoom(TelegraphType act_type, string v_bz_no, string v_bz_name, string v_room_no, string v_room_name, string v_dd_no, string v_hand_no, string v_hand_name, string v_goods_no, string v_goods_name, string v_goods_guid, out List<string> clockList)
        {
            // result turns true once any wired clock is pushed or gets a polling task.
            bool result = false;

            //添加呼叫记录
            ClockTelegraphOperation.AddRoomClockData(v_bz_no, v_bz_name, v_room_no, v_room_name, v_dd_no, v_hand_no, v_hand_name, v_goods_no, v_goods_name, v_goods_guid);


            // clockList is assigned before the try, so callers always get a non-null list, which
            // holds every clock added before any failure.
            clockList = new List<string>();

            try
            {
                ServerStaffWorkModel curr_room_model = MemLocalService.hotelMemoryDataCollection.ServerStaffWorkModelList.Where(x => x.room_no == v_room_no).FirstOrDefault();
                // A room missing from the in-memory list is turned into an exception that the
                // catch logs, returning false.
                if (curr_room_model == null)
                {
                    throw new Exception("没有相关房间信息！");
                }
                // The room's time rule is read once for the whole loop through the room's
                // i_mr_jfgz_pk; it may be null and matters only to clocks on the timed query path.
                base_time_rules time_rule_model = (from c in DbSession.BaseDataService.GetIQueryable<base_time_rules>()
                                                   where c.pk == (from p in DbSession.BaseDataService.GetIQueryable<base_room_Info>()
                                                                  where p.v_guid == v_room_no
                                                                  select p).FirstOrDefault().i_mr_jfgz_pk
                                                   select c).FirstOrDefault();

                #region 开始遍历钟列表

                List<string> data_list = new List<string>();
                string actTypeStr = "";
                for (int i = 0; i < curr_room_model.clockList.Count; i++)
                {

                    #region

                    ClockSetModel model = curr_room_model.clockList[i];
                    //开始向钟发送消息

                    #region
                    MbClockConfig clock_set_model = GetClockSetModelByNo(model.v_device_id);

                    // clock_set_model comes from GetClockSetModelByNo with the clock's
                    // v_device_id; its isHavaAnClick value picks the timed query path ("0") or the
                    // push path (anything else).
                    int v_call_type;
                    //获取是否允许呼叫
                    GarviTro.base_role_Info basePowerReocrd = null;
                    bool wClock_service;

                    // Call type and flag are chosen as in ClockTelegraphAddDataBzq: 加钟 uses
                    // v_clock_service, every other type uses v_call_query, and only "1" counts as
                    // on.
                    if (act_type == TelegraphType.加钟)
                    {
                        actTypeStr = "呼服务钟：";
                        v_call_type = CallType.服务请求钟;
                        wClock_service = model.v_clock_service == "1";
                    }
                    else
                    {
                        actTypeStr = "呼查询钟：";
                        v_call_type = CallType.查询钟;
                        wClock_service = model.v_call_query == "1";
                    }


                    //获取该行为服务是否允许呼叫 
                    if (wClock_service)
                    {
                        //如果允许呼叫钟，那么继续需要判断该服务是否允许呼叫钟
                        string re_str;
                        // Here IsCallClock receives v_goods_guid directly, not a goods type guid
                        // as in the wireless variant.
                        if (v_call_type == CallType.查询钟)
                        {
                            wClock_service = RemoteFunc.IsCallClock(v_call_type, VCallClock.服务类型, v_goods_guid, DevPublicOld.CloseClock, out re_str);
                        }
                        else if (v_call_type == CallType.服务请求钟)
                        {
                            wClock_service = RemoteFunc.IsCallClock(v_call_type, VCallClock.服务类型, v_goods_guid, DevPublicOld.OpenClock, out re_str);
                        }
                    }



                    // When isHavaAnClick is not "0", the clock is pushed with _type 1 and counts
                    // as a success regardless of the call flags or an empty display content.
                    bool export_result = false;

                    #region  对有线钟和无线钟进行不同状态处理

                    //有线钟的状态，带有判断启用呼叫服务和查询信息
                    //判断分支
                    //如果选择了按钟会导致 v_service_content 和 v_query_content 两个分级列无值
                    //暂时添加一个Else 对isHavaAnClick 进行判断

                    //判断是否该钟手动控制
                    if (clock_set_model.isHavaAnClick == "0")
                    {
                        //判断钟的启用呼叫查询信息
                        if (wClock_service == true)
                        {
                            //如果连接的主机对象是无线中继器
                            if (model.v_device_behind_clock_pk != null)
                            {
                                //如果允许查询，那么继续开启定时器
                                if (model.v_display_content != "" && model.v_display_content != null)
                                {

                                    //处理这个钟的定时呼叫

                                    int wSumValue = 0;
                                    //获取时间刻
                                    int wThick = 1;
                                    // A missing time rule throws only when a clock actually
                                    // reaches this point; the exception stops the remaining clocks
                                    // and the method returns false, while polling tasks already
                                    // started stay started.
                                    if (time_rule_model == null)
                                    {
                                        throw new Exception("房间没有规则，时间刻默认为1，请在计费规则中添加相应时间规则！");
                                    }
                                    else
                                    {
                                        // si_market_rotation_week is passed to GetTimes together
                                        // with the call type and the clock's v_query_time, and the
                                        // count it returns becomes wSum of the polling task.
                                        wThick = time_rule_model.si_market_rotation_week;
                                    }

                                    //获取定时次数
                                    wSumValue = RemoteFunc.GetTimes(v_call_type, model.v_query_time, wThick, VCallClock.查询时间);

                                    //获取保留次数
                                    if (wSumValue <= 0)
                                    {
                                        // A count of zero or less starts no task for this clock;
                                        // OR-ing a false export_result leaves result unchanged.
                                        result = result || export_result;
                                    }
                                    else
                                    {
                                        int reSumValue = 0;
                                        // With basePowerReocrd null the drop count equals
                                        // wSumValue; otherwise it is the smaller of wSumValue and
                                        // i_query_clock_times.
                                        if (basePowerReocrd == null || wSumValue < basePowerReocrd.i_query_clock_times)
                                        {
                                            //正常操作查询
                                            reSumValue = wSumValue;
                                        }
                                        else
                                        {
                                            //特殊服务查询
                                            reSumValue = basePowerReocrd.i_query_clock_times;
                                        }

                                        string wBzqName = model.v_clock_display_name;

                                        //进行语音的替换
                                        string v_content = ExportContent(curr_room_model.room_type_pk, v_room_name, v_hand_name, v_bz_name, v_goods_name, model.v_display_content, act_type);
                                        // ExportContent gets room_type_pk from the in-memory room
                                        // model here, so no string parsing is needed as in the
                                        // wireless variant.
                                        string v_music = ExportContent(curr_room_model.room_type_pk, v_room_name, v_hand_name, v_bz_name, v_goods_name, model.v_call_music, act_type);

                                        if (string.IsNullOrWhiteSpace(v_music) == false)
                                        {
                                            v_music = ExportContentAddLab(v_music);
                                        }

                                        //添加口型
                                        v_content = ExportContentAddLab(v_content);



                                        //查询钟的模式
                                        data_list.Add(actTypeStr + v_content);

                                        //添加呼叫任务
                                        ClockBzqOperationManager.StartClockPollTask(new ClockBzqQueryOfSendMsg()
                                        {
                                            wSum = wSumValue,
                                            wDropNum = reSumValue,
                                            wBzqName = wBzqName,
                                            wContent = v_content,
                                            wMusic = v_music,
                                            guid = model.v_clock_service_no,
                                            pollTime = model.v_query_time,
                                        });

                                        //添加已发送的查询钟列表
                                        clockList.Add(model.v_clock_service_no);
                                        // Each clock that gets a polling task adds its service
                                        // number to clockList, which
                                        // AddClockManuallyClockConfirmCheckOut writes back to the
                                        // bill item.
                                        export_result = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //如果是按钟，则对按钟声音进行处理
                        ClockBzqStateManager.ThreadPool(new Model.ClockBzqServiceOfSendMsg()
                        {
                            Node = model.v_clock_service_no,
                            RoomNo = v_room_no,
                            _type = 1,
                            UserTel = "0",
                            timer = 0,
                            type = 0,
                            bzqName = model.v_bzq_name,
                            roomName = v_room_name,//当添加的类型为1的时候这个参数将没有用
                            bzqTime = model.v_bzq_xf_time,
                            isWhFlag = false,
                            content = ExportContentAddLab(ExportContent(curr_room_model.room_type_pk, v_room_name, v_hand_name, v_bz_name, v_goods_name, model.v_display_content, act_type)),
                            music = ExportContentAddLab(ExportContent(curr_room_model.room_type_pk, v_room_name, v_hand_name, v_bz_name, v_goods_name, model.v_call_music, act_type)),
                        });


                        // On this path both content and music are always wrapped, even when empty
                        // templates give an empty string.
                        export_result = true;

                    }

                    //发射钟内容消息
                    result = result || export_result;
                    #endregion




                    #endregion

                    #endregion


                }

                // Only when a query-path message was built is an operation record written;
                // push-path clocks add nothing to data_list.
                if (data_list.Count > 0)
                {
                    string remark = GarviTro.Common.SerializeHelper.ObjectToJSON(data_list);

                    //添加日志
                    OperationManager.AddOperationRecord(new base_operation_record
                    {
                        v_mode = 88,
                        v_type = 66666,
                        v_remark = "服务单设定呼叫钟过程",
                        v_duty_no = v_hand_no,
                        d_date = DateTime.Now,
                        v_shift_type = "9",
                        v_staff_no = v_bz_no,
                        v_bz_no = v_bz_no,
                        v_bz_name = v_bz_name,
                        v_act_remark = remark,
                        v_bbms_no = "",
                    });
                }

                #endregion
            }
            catch (Exception e1)
            {
                // Errors, including a missing room or time rule, are logged and returned as false.
                LogManager.RunLog("呼叫听小本钟资料出错", e1);
                return false;
            }

            // True when at least one clock was pushed or given a polling task.
            return result;
        }
        #endregion





    }


    /// <summary>
    /// A separate public class in the same namespace with no members.
    /// </summary>
    public class ClockTelegraph
    {
    }
}
