/*
 * Builds a JSON body from a web_sjscjl record and posts it to a remote HTTP API to unbind table
 * numbers, then logs the reply. AppRemoveTable calls doParam to build the body and calls doRequest
 * only when that body is non-null, so a record that yields no body sends nothing. Both doParam and
 * doRequest parse the record's v_info JSON separately: doParam takes the status, user and table
 * numbers from it, and doRequest takes a route value for the URL. The call runs synchronously on
 * the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using ObleTra.Common;
using GarviTro.BLL.BaseDataManagement;
using ObleTra.EvsaNo;
using QuaviNex;
using QuaviNex.Common;
using QuaviNex.Log;
using System.Security.Cryptography;
namespace ObleTra.API.APPManager
{
    public class APIAppRemoveTable
    {
        /// <summary>
        /// 解绑台号
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AppRemoveTable(web_sjscjl jlModel)
        {
            if (jlModel != null)
            {
                HttpRequestParam curHttopRequest = new HttpRequestParam();
                curHttopRequest.jlModel = jlModel;
                curHttopRequest.jsonParam = doParam(jlModel);
                // doParam returns null when no matching room rows are found, and in that case no
                // HTTP call is made.
                if (curHttopRequest.jsonParam != null)
                {
                    doRequest(curHttopRequest);
                }
            }
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="o"></param>
        private static void doRequest(object o)
        {
            HttpRequestParam curHttopRequest = (HttpRequestParam)o;
            // v_info is parsed again here because only the record and the finished body are kept
            // on the request object, not the dictionary doParam parsed.
            Dictionary<String, Object> rvJobj = JsonHelper.FromJson<Dictionary<String, Object>>(curHttopRequest.jlModel.v_info);
            string routeValue = WebSystemManager.getDicValue(rvJobj, "");
            string param = curHttopRequest.jsonParam;
            // The URL is the configured protocol and address, followed by the scode from
            // WebSystemManager, and ends with the route value read from v_info.
            string url = string.Concat(new string[] { WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, WebSystemManager.ZENRAREN_HTTP_API_ADDRESS, "", WebSystemManager.Instance.getScode(), "", routeValue });
            LogHelper.WriteDebugLog(typeof(APIAppRemoveTable), "APIAppRemoveTable Curl=" + url + "" + param);
            // The whole request object is passed, so the body sent is the jsonParam that doParam
            // filled in.
            string res = HttpRequestManager.HttpPostRequest(curHttopRequest, url);
            LogHelper.WriteDebugLog(typeof(APIAppRemoveTable), "APIAppRemoveTable Curl=" + url + " res=" + res);
            Dictionary<String, Object> rsJobj = JsonHelper.FromJson<Dictionary<String, Object>>(res);
            // A null or empty reply ends the call silently, with nothing logged beyond the raw
            // response above.
            if (rsJobj == null || rsJobj.Count == 0) return;
            string code = WebSystemManager.getDicValue(rsJobj, "");
            // A code of "1" returns without further logging; any other code is logged together
            // with its message.
            if (code == "1") return;
            string msg = WebSystemManager.getDicValue(rsJobj, "");
            LogHelper.WriteDebugLog(typeof(APIAppRemoveTable), "" + code + "" + msg);
        }

        #region 解绑台号
        /// <summary>
        /// 解绑台号
        /// </summary>
        /// <param name="o"></param>
        private static string doParam(object o)
        {
            web_sjscjl jlModel = (web_sjscjl)o;
            string rvJson;
            //构造请求
            Dictionary<String, Object> rvJobj = JsonHelper.FromJson<Dictionary<String, Object>>(jlModel.v_info);
            string i_place_status = WebSystemManager.getDicValue(rvJobj,"i_place_status");
            //创建返回数据
            Dictionary<String, Object> rsJobj = new Dictionary<String, Object>();
            // Only the exact status "1" takes the room-lookup branch; any other value, including a
            // missing one, takes the simple branch.
            bool isRevcOrder = !string.IsNullOrEmpty(i_place_status) && i_place_status == "1";
            //创建返回订单
            if (isRevcOrder)
            {
                String g_place = WebSystemManager.getDicValue(rvJobj, "v_no");
                if (string.IsNullOrEmpty(g_place)) return null;
                // Table numbers arrive comma-separated: v_no "A1,B2,X9" gives three entries to
                // look up.
                String[] vNoArr = g_place.Split(',');
                if (vNoArr.Length == 0) return null;
                rsJobj.Add("i_place_status", i_place_status);
                rsJobj.Add("createuid", WebSystemManager.getDicValue(rvJobj, "createuid"));
                //加载台号
                List<base_room_Info> m_roomInfos = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList();
                if (m_roomInfos == null || m_roomInfos.Count == 0)
                {
                    rvJson = null;
                }
                 else
                {
                    List<Dictionary<String, Object>> m_roomList = new List<Dictionary<String, Object>>();
                    // Each number is matched to the first room with the same v_no; numbers with no
                    // room are skipped, and repeated numbers give repeated entries. With rooms A1
                    // and B2 loaded, "A1,B2,X9" yields two m_room entries.
                    for(int i=0;i< vNoArr.Length; i++)
                    {
                        String vNo = vNoArr[i];
                        base_room_Info roomModel = m_roomInfos.FirstOrDefault(r =>
                        {
                            return r.v_no == vNo;
                        });
                        if (roomModel == null) continue;
                        Dictionary<String, Object> roomDic = new Dictionary<String, Object>();
                        roomDic.Add("v_no", roomModel.v_no);
                        roomDic.Add("v_name", roomModel.v_name);
                        roomDic.Add("i_op_status", roomModel.i_op_status);
                        roomDic.Add("i_op_type", roomModel.i_op_type);
                        roomDic.Add("v_gl_no", roomModel.v_gl_no);
                        m_roomList.Add(roomDic);
                    }
                    // When no number matches a room, null is returned so no request is sent.
                    if(m_roomList.Count == 0)
                    {
                        rvJson = null;
                    }else
                    {
                        rsJobj.Add("m_room", m_roomList);
                        rvJson = JsonHelper.ToJson(rsJobj);
                    }
                }
            }else
            {
                // This branch sends only the status and createuid, with no room list and no room
                // lookup.
                rsJobj.Add("i_place_status", i_place_status);
                rsJobj.Add("createuid", WebSystemManager.getDicValue(rvJobj, "createuid"));
                rvJson = JsonHelper.ToJson(rsJobj);
            }
            return rvJson;
        }
        #endregion
    }
}
