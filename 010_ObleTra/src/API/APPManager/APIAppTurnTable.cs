/*
 * Turns a record's JSON text (`v_info`) into a request body, posts it to an HTTP endpoint and logs
 * the reply. `AppTurnTable` checks the record and wraps it with the body in `HttpRequestParam`.
 * `BuildTurnTableParam` parses `v_info` into a dictionary and picks fields from it for the body.
 * `PostTurnTable` parses `v_info` again to build the URL, sends the request and logs the reply's
 * status and message. Every key, path segment and log label comes from `GetString` by numeric id.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Log;
using QuaviNex.Common;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.APPManager
{
    public partial class APIAppTurnTable
    {
        /// <summary>
        /// app配单
        /// </summary>
        /// <param name="jlModel"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void AppTurnTable(web_sjscjl jlModel)
        {
            // A null record sends nothing and logs nothing.
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = BuildTurnTableParam(jlModel);
            // `BuildTurnTableParam` returns the output of `ToJson`, so the post is skipped only
            // when serialization yields null.
            if (param.jsonParam == null)
            {
                return;
            }
            PostTurnTable(param);
        }

        /// <summary>
        /// 生成配单请求参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string BuildTurnTableParam(Object o)
        {
            // The cast means `o` must be a `web_sjscjl`, and its `v_info` must hold a JSON object
            // for the keyed lookups below to find anything.
            Dictionary<string, object> vJObject = JsonHelper.FromJson<System.Collections.Generic.Dictionary<string, object>>((string)((web_sjscjl)o).v_info);
            string jlId = WebSystemManager.getDicValue(vJObject, GetString(16922));
            Dictionary<string, object> paramter = new Dictionary<string, object>();
            // An empty `jlId`, or one not equal to `GetString(1856)`, gives a body of two fields
            // only. When `jlId` equals that value, the body gets the same two fields plus a third
            // entry holding a nested object of three values.
            if (String.IsNullOrEmpty(jlId) || jlId != GetString(1856))
            {
                paramter.Add(GetString(16922), jlId);
                paramter.Add(GetString(91860), WebSystemManager.getDicValue(vJObject, GetString(91860)));
                return JsonHelper.ToJson(paramter);
            }
            string APIUrl = WebSystemManager.getDicValue(vJObject, GetString(58028));
            string respValue = WebSystemManager.getDicValue(vJObject, GetString(95988));
            string scode = WebSystemManager.getDicValue(vJObject, GetString(6900));
            paramter.Add(GetString(16922), jlId);
            paramter.Add(GetString(91860), WebSystemManager.getDicValue(vJObject, GetString(91860)));
            // `respValue` was read under key id 95988 but is stored here under id 96010, so the
            // lookup key and the output key differ.
            Dictionary<string, object> requestHead = new System.Collections.Generic.Dictionary<string, object>();
            requestHead.Add(GetString(6900), scode);
            requestHead.Add(GetString(58028), APIUrl);
            requestHead.Add(GetString(96010), respValue);
            paramter.Add(GetString(6002), requestHead);
            return JsonHelper.ToJson(paramter);
        }

        /// <summary>
        /// 提交配单数据并记录返回结果
        /// </summary>
        /// <param name="o"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void PostTurnTable(Object o)
        {
            HttpRequestParam param = (HttpRequestParam)o;
            // `v_info` is parsed again because `param` carries only the original record and the
            // finished body, not the parsed dictionary.
            Dictionary<string, object> jlModel = JsonHelper.FromJson<System.Collections.Generic.Dictionary<string, object>>((string)((web_sjscjl)param.jlModel).v_info);
            var addr = WebSystemManager.getDicValue(jlModel, GetString(86056));
            var jsonParam = param.jsonParam;
            // The URL is protocol + address + a fixed segment + the shared instance's `scode` +
            // another segment + the `addr` value read from `v_info`.
            var url = ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + GetString(95782) + WebSystemManager.Instance.getScode() + GetString(22744) + addr;
            LogHelper.WriteDebugLog(typeof(APIAppTurnTable), GetString(95858) + url + GetString(5838) + jsonParam);

            // The whole `param` object is passed along, so the request can use both the record and
            // `jsonParam`.
            string result = ObleTra.Common.HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIAppTurnTable), GetString(95858) + url + GetString(7586) + result);
            Dictionary<string, object> model = JsonHelper.FromJson<System.Collections.Generic.Dictionary<string, object>>(result);
            // A null or empty reply ends the method without any log of a status.
            if (model == null)
            {
                return;
            }
            if (model.Count == 0)
            {
                return;
            }
            String status = WebSystemManager.getDicValue(model, GetString(5990));
            // A status equal to `GetString(1856)` returns silently; any other status, including a
            // missing one, is logged with its message.
            if (status == GetString(1856))
            {
                return;
            }
            String msg = WebSystemManager.getDicValue(model, GetString(6138));
            LogHelper.WriteDebugLog(typeof(APIAppTurnTable), GetString(95924) + status + GetString(6202) + msg);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public APIAppTurnTable()
        {
            COlA4ldex7LI11d3iwN.d1EMPTdUooodyWM1HMV.FytNRPszOceSD();
            DmTTIfNgngxYF6Hy1y5D(this);
        }

        /// <summary>
        /// Casts the lookup result to string, so any key or label in this class depends on this id
        /// mapping.
        /// </summary>
        private static string GetString(int id)
        {
            return (string)bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(id);
        }
    }
}
