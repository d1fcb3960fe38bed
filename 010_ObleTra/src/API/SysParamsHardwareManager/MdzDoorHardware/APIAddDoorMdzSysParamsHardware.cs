/*
 * Turns a queued upload record into a door-gate device settings request and writes the server's
 * reply back to the local device row. The device row is found from the record's v_info key, and
 * its parent gate row is found from the device. If either row is missing, the record is deleted
 * and nothing is sent. Otherwise the JSON is posted to /api/doors/addSet and the raw reply goes to
 * WebSystemManager.parseResponseData. On code "0", the returned id and version are saved onto the
 * device row that the reply names.
 */
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using System.Runtime.CompilerServices;

namespace ObleTra.API.SysParamsHardwareManager.MdzDoorHardware
{
    public class APIAddDoorMdzSysParamsHardware
    {
        /// <summary>
        /// 添加门闸参数信息
        /// </summary>
        /// <param name="jlModel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddDoorMdzSysParamsHardware(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            //请求管理类
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // The JSON is stored on param because HttpPostRequest is handed the whole param, not
            // the string.
            param.jsonParam = getAddDoorMdzSysParamsHardwareParam(param);
            if (param.jsonParam == null)
            {
                // A null payload means the record, the device row or its gate row could not be
                // found, so the upload record is removed and no HTTP call is made.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            AddDoorMdzSysParamsHardwareDataThreadMethod(param);
        }

        /// <summary>
        /// 添加门闸参数信息 HTTP接口参数获取方法
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getAddDoorMdzSysParamsHardwareParam(HttpRequestParam param)
        {
            string result = null;

            //值为null
            base_mdz_device_info modelTemp = null;
            base_mdz_info mdzInfoModel = null;

            if (param == null || param.jlModel == null)
            {
                return result;
            }

            // v_info carries the device row's primary key as text and is converted to int before
            // the lookup.
            modelTemp = AccessGateManager.Instance.GetMdzInfoDeviceSetModel(DataExtensions.ConvertStringToInt(param.jlModel.v_info));
            if (modelTemp == null)
            {
                return null;
            }

            // The device must hold a parent gate key, because .Value on an empty nullable throws
            // InvalidOperationException.
            mdzInfoModel = AccessGateManager.Instance.GetMdzInfoSetModel(modelTemp.i_mdz_info_pk.Value);
            if (mdzInfoModel == null)
            {
                return null;
            }

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("scode", WebSystemManager.Instance.getScode());//webserviceid

            //设备主键
            dic.Add("mdzInfoDevSetId", modelTemp.pk);
            // The gate is identified by its server-side id, not by its local pk.
            dic.Add("mdzInfoPk", mdzInfoModel.i_web_id);

            //设备数据
            dic.Add("deviceNo", modelTemp.v_no);
            dic.Add("doorFlag", modelTemp.i_door_flag);

            //操作类型
            dic.Add("reason", "");
            dic.Add("remark", "");
            dic.Add("operatorPK", param.jlModel.i_operator_pk);//通知操作员id
            dic.Add("operatorName", param.jlModel.v_operator_name);//操作员

            result = JsonHelper.ToJson(dic);
            return result;
        }

        /// <summary>
        /// 接口请求方法
        /// </summary>
        /// <param name="param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddDoorMdzSysParamsHardwareDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }
            string url;
            string resultTemp;
            string jsonParam = param.jsonParam;
            url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/doors/addSet";
            LogHelper.WriteDebugLog(typeof(APIAddDoorMdzSysParamsHardware), "222添加抓拍工位参数设置" + url + ",参数:" + jsonParam);
            resultTemp = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIAddDoorMdzSysParamsHardware), "222添加抓拍工位参数设置" + url + ",返回:" + resultTemp);

            // A reply that parses to null or to an empty dictionary ends the call before any
            // response handling or local update.
            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(resultTemp);
            if (resultDic == null || resultDic.Count == 0)
            {
                return;
            }

            //保存数据
            WebSystemManager.Instance.parseResponseData(resultTemp, param);

            string code = WebSystemManager.getDicValue(resultDic, "code");
            // The code is compared as text, so only the exact string "0" counts as success.
            if (code == "0")
            {
                parseUpdateDataResult(WebSystemManager.getDicValue(resultDic, "data"));
            }
            else
            {
                string msg = WebSystemManager.getDicValue(resultDic, "msg");
                LogHelper.WriteDebugLog(typeof(APIAddDoorMdzSysParamsHardware), "添加门闸参数设置失败,code:" + code + ",msg:" + msg);
            }
        }

        /// <summary>
        /// 处理门闸设备接口返回的结果信息
        /// </summary>
        /// <param name="dataString"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResult(string dataString)
        {
            var resultList = JsonHelper.FromJson<Dictionary<string, object>>(dataString);
            // The pk comes from mdzInfoDevSetId in the reply's data, which is the local pk sent in
            // the request, so the update targets the same device row.
            int pk = DataExtensions.ConvertStringToInt(WebSystemManager.getDicValue(resultList, "mdzInfoDevSetId"));
            base_mdz_device_info saveBean = (base_mdz_device_info)AccessGateManager.Instance.GetMdzInfoDeviceSetModel(pk);

            if (saveBean != null)
            {
                //id
                saveBean.i_web_id = DataExtensions.ConvertStringToInt(WebSystemManager.getDicValue(resultList, "id"));

                //版本
                saveBean.i_version = DataExtensions.ConvertStringToInt(WebSystemManager.getDicValue(resultList, "version"));

                //保存数据
                AccessGateManager.Instance.UpdateMdzInfoDeviceSet(saveBean);
            }
        }
    }
}
