/*
 * Sends room, room-type and room-area data for one pending update record to the remote
 * uploadTable.do endpoint. uploadAllTableData checks the record and whether uploads are allowed,
 * then builds an HttpRequestParam whose JSON body comes from createParam. If there is no body, the
 * record is deleted; otherwise the body is posted through uploadAllTableDataThreadMethod.
 * createParam fills one TableInfoParam from three helpers that each branch on i_type: 7 sends
 * every room, type and area, while 8 sends only the room numbered v_dd_no with its own type and
 * area. The post result is reduced to a success flag and handed to
 * BossManager.fixedUploadBossDataResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using JalvaRex.API.Common;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BossManagerment;

namespace JalvaRex.API.UploadTable
{
    /// <summary>
    /// APIUploadTable
    /// </summary>
    public class APIUploadTable
    {
        /// <summary>
        /// 请求上传报表数据
        /// </summary>
        /// <param name="jlModel"></param>
        public static void uploadAllTableData(boss_data_update_records jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            // Both early returns leave the record untouched: nothing is deleted, posted or
            // reported.
            if (!BossManager.Instance.isAllowUpload())
            {
                return;
            }

            LogHelper.WriteDebugLog(typeof(APIUploadTable), "Upload的数据:");

            // The msgId is resolved before the body is built because createParam writes the same
            // id into the JSON; uploadDataType reads i_type.Value, which throws
            // InvalidOperationException when the record has no type.
            HttpRequestParam httpParam = new HttpRequestParam();
            //设置消息ID
            httpParam.msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id);
            //jlModel修改上传类型

            httpParam.uploadDataType = jlModel.i_type.Value;

            httpParam.jlModel = jlModel;

            httpParam.jsonParam = createParam(jlModel, httpParam.msgId);

            // createParam returns null here when i_op_type is 1 and no room profile could be
            // built, so such a record is removed instead of uploaded.
            if (httpParam.jsonParam == null)
            {
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(jlModel.pk);
            }
            else
            {
                // Called directly rather than on a new thread, so the post runs on the caller's
                // thread and this method returns only after the response has been handled.
                uploadAllTableDataThreadMethod(httpParam);
            }

            LogHelper.WriteDebugLog(typeof(APIUploadTable), "Upload的数据end:");
        }

        /// <summary>
        /// 线程进行HTTP请求方法
        /// </summary>
        /// <param name="obj"></param>
        public static void uploadAllTableDataThreadMethod(Object obj)
        {
            LogHelper.WriteDebugLog(typeof(APIUploadTable), "线程进行HTTP请求方法:");

            // The cast throws InvalidCastException for an object of another type; only a null
            // argument reaches the check below.
            HttpRequestParam httpParam = (HttpRequestParam)obj;

            if (httpParam == null)
            {
                LogHelper.WriteDebugLog(typeof(APIUploadTable), "HTTP请求参数为空");
                return;
            }

            string httpParamStr = httpParam.jsonParam;

            // An empty body is handled like a rejected record: the record is deleted and no
            // request is sent or reported.
            if (string.IsNullOrEmpty(httpParamStr))
            {
                LogHelper.WriteDebugLog(typeof(APIUploadTable), "上传数据为空");
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(httpParam.jlModel.pk);
                return;
            }

            // The endpoint URL is protocol, address and path from BossManager followed by the
            // fixed action name.
            string str = BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + "uploadTable.do";

            string getResult = HttpHelper.PostDataGetHtml(str, httpParamStr, true, null);

            bool isSuccess = false;

            // Success needs a non-empty reply, a JSON object with at least one entry, and a status
            // value accepted by isHttpResponseSuccess; anything else, an empty reply included,
            // counts as failure.
            if (!string.IsNullOrEmpty(getResult))//没有返回数据也就是请求失败
            {
                Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(getResult);

                if (dic != null && dic.Count > 0)
                {
                    if (BossManager.isHttpResponseSuccess(BossManager.getDicValue(dic, "status")))
                    {
                        isSuccess = true;
                    }
                }
            }

            // Called for both outcomes, so what happens to the record after the attempt is decided
            // by BossManager from isSuccess.
            BossManager.fixedUploadBossDataResponse(httpParam, isSuccess);

            LogHelper.WriteDebugLog(typeof(APIUploadTable), "HttpHelper.PostDataGetHtml end");
        }

        /// <summary>
        /// Builds the JSON body for one record; msgid is cast to String, so it must be a string or
        /// null, and sortNum is the record's creation time turned into a timestamp string.
        /// </summary>
        private static string createParam(Object o, Object msgid)
        {
            if (o == null)
            {
                return null;
            }

            boss_data_update_records jlModel = (boss_data_update_records)o;

            UploadTableParam param = new UploadTableParam();

            param.sessionId = BossManager.Instance.getSessionId();

            param.msgId = (String)msgid;

            param.sortNum = QuaviNex.Common.TimeStampHelper.CurrentTimeStamp(jlModel.t_create_time, true).ToString();

            TableInfoParam tableInfo = new TableInfoParam();

            // tableInfo is attached before its lists are filled; because param holds the same
            // object, the assignments below still reach the serialized JSON.
            param.tableInfo = tableInfo;

            // For an i_type other than 7 or 8, type stays unset and all three helpers return empty
            // lists.
            if (jlModel.i_type == 7)
            {
                param.type = "profileNoList";
            }
            else if (jlModel.i_type == 8)
            {
                param.type = "profileNo";
            }

            tableInfo.profile = getCzjlParam(o);

            tableInfo.type = getCzlxParam(o);

            tableInfo.area = getCzqyParam(o);

            // Only for op type 1 does an empty profile list drop the record; for example, type 8
            // whose room number no longer resolves gives an empty list and a null body, and the
            // caller deletes the record, while other op types still send the empty table.
            if (jlModel.i_op_type == 1)
            {
                if (tableInfo.profile == null || tableInfo.profile.Count <= 0)
                {
                    return null;
                }
            }

            return JsonHelper.ToJson(param);
        }

        /// <summary>
        /// Room types for the record: every type for i_type 7, the single type of the room numbered
        /// v_dd_no for 8; an unknown room, an unknown type or another i_type gives an empty list,
        /// never null.
        /// </summary>
        private static List<TableTypeParam> getCzlxParam(object o)
        {
            List<TableTypeParam> list = new List<TableTypeParam>();

            List<base_room_type> types = null;
            int? type = ((boss_data_update_records)o).i_type;
            switch (type)
            {
                case 7: //7：全部房间类型
                    types = RoomInfoManager.Instance.GetRoomTypeModelList();
                    break;
                case 8: //8：单个房间的类型
                    String czlx_No = ((boss_data_update_records)o).v_dd_no;
                    // Each helper looks the room up by v_dd_no on its own, so for type 8 the same
                    // lookup runs three times per record.
                    base_room_Info roomInfo = RoomInfoManager.Instance.getCzzlLbModelByNo(czlx_No);
                    if (roomInfo != null)
                    {
                        types = new List<base_room_type>();
                        // The room's type key is cast to int; if the type lookup returns null the
                        // list stays empty.
                        base_room_type brt = RoomInfoManager.Instance.GetRoomTypeModel((int)roomInfo.i_czlx_pk);
                        if (brt != null)
                        {
                            types.Add(brt);
                        }
                    }
                    break;
                default:
                    break;
            }

            if (types != null && types.Count > 0)
            {
                TableTypeParam czqyParam = null;
                foreach (base_room_type brt in types)
                {
                    czqyParam = new TableTypeParam();
                    czqyParam.name = brt.v_name;
                    czqyParam.no = brt.v_no;

                    list.Add(czqyParam);

                }
            }


            return list;
        }

        /// <summary>
        /// Room areas for the record, built the same way as getCzlxParam but from the room's area
        /// key i_czqy_pk.
        /// </summary>
        private static List<TableAreaParam> getCzqyParam(object o)
        {
            List<TableAreaParam> list = new List<TableAreaParam>();

            List<base_room_area> areas = null;
            int? type = ((boss_data_update_records)o).i_type;
            switch (type)
            {
                case 7: //7：全部区域信息
                    areas = RoomInfoManager.Instance.GetRoomAreaModelList();
                    break;
                case 8: //8：单个房间的区域
                    String czqy_No = ((boss_data_update_records)o).v_dd_no;
                    base_room_Info roomInfo = RoomInfoManager.Instance.getCzzlLbModelByNo(czqy_No);
                    if (roomInfo != null)
                    {
                        areas = new List<base_room_area>();
                        base_room_area bra = RoomInfoManager.Instance.GetRoomAreaModel((int)roomInfo.i_czqy_pk);
                        if (bra != null)
                        {
                            areas.Add(bra);
                        }
                    }
                    break;
                default:
                    break;
            }

            if (areas != null && areas.Count > 0)
            {
                TableAreaParam czqyParam = null;
                foreach (base_room_area bra in areas)
                {
                    czqyParam = new TableAreaParam();
                    czqyParam.name = bra.v_name;
                    czqyParam.no = bra.v_no;

                    list.Add(czqyParam);

                }
            }


            return list;
        }

        /// <summary>
        /// Flattens one room into a profile entry by looking up its type and area; if either lookup
        /// returns null, that pair of name and number stays unset while the room's own fields are
        /// still copied.
        /// </summary>
        private static TableProfileParam RoomModelToParam(object o)
        {
            TableProfileParam paramModel = new TableProfileParam();

            base_room_type brt = RoomInfoManager.Instance.GetRoomTypeModel((int)((base_room_Info)o).i_czlx_pk);
            if (brt != null)
            {
                paramModel.czlxName = brt.v_name;
                paramModel.czlxNo = brt.v_no;
            }

            base_room_area bra = RoomInfoManager.Instance.GetRoomAreaModel((int)((base_room_Info)o).i_czqy_pk);

            if (bra != null)
            {
                paramModel.czqyName = bra.v_name;
                paramModel.czqyNo = bra.v_no;
            }

            // disable and numPeople are sent as strings built by concatenating with an empty
            // string.
            paramModel.disable = "" + ((base_room_Info)o).i_disable;
            paramModel.name = ((base_room_Info)o).v_name;
            paramModel.numPeople = "" + ((base_room_Info)o).i_number_people;
            paramModel.no = ((base_room_Info)o).v_no;



            return paramModel;
        }

        /// <summary>
        /// 获取开房参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static List<TableProfileParam> getCzjlParam(Object o)
        {
            // Room profiles: every room for i_type 7, the one room numbered v_dd_no for 8; another
            // type or an unknown room number gives an empty list, which createParam checks for op
            // type 1.
            List<TableProfileParam> list = new List<TableProfileParam>();


            List<base_room_Info> roomInfos = null;

            int? type = ((boss_data_update_records)o).i_type;

            switch (type)
            {
                
                case 7://7：全部房间信息
                    roomInfos = RoomInfoManager.Instance.GetRoomInfoModelList();
                    break;
                
                case 8://8：单个房间信息
                    String czqy_No = ((boss_data_update_records)o).v_dd_no;
                    base_room_Info roomInfo = RoomInfoManager.Instance.getCzzlLbModelByNo(czqy_No);
                    if (roomInfo != null)
                    {
                        roomInfos = new List<base_room_Info>();
                        roomInfos.Add(roomInfo);
                    }
                    break;
                default:
                    break;
            }



            if (roomInfos != null)
            {
                TableProfileParam profileParam = null;
                foreach (base_room_Info roomInfo in roomInfos)
                {
                    // Each room yields exactly one entry, so the list is as long as the room list.
                    profileParam = RoomModelToParam(roomInfo);

                    list.Add(profileParam);
                }

            }

            return list;
        }
    }
}
