/*
 * Turns one upload record into a JSON delete request, posts it over HTTP and interprets the JSON
 * reply. DeleteMemberType drives the flow: it fills an HttpRequestParam, builds the body with
 * getDeleteMemberTypeParam, then sends it with DeleteMemberTypeDataThreadMethod on the calling
 * thread. If no body can be built, the local upload record is deleted instead of being sent.
 */
using System.Collections.Generic;

using QuaviNex.Common;
using QuaviNex.Log;

using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;

using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.MemberManager.MemberType
{	
	/// <summary>
	/// 删除会员信息，调用Http接口
	/// </summary>
	public partial class APIDeleteMemberType
	{
		/// <summary>
		/// 删除会员信息
		/// </summary>
		/// <param name="jlModel"></param>
		public static void DeleteMemberType(web_sjscjl jlModel)
		{
			if (jlModel == null)
			{
				return;
			}

			HttpRequestParam param = new HttpRequestParam();
			param.jlModel = jlModel;
			// jlModel must be set on param before this call, because the builder reads the record
			// from param and returns null without it.
			param.jsonParam = getDeleteMemberTypeParam(param);

			if (param.jsonParam != null)
			{
				DeleteMemberTypeDataThreadMethod(param);
			}
			else
			{
				//请求参数生成失败时，删除本地上传记录
				WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
			}
		}
		/// <summary>
		/// 删除会员信息请求接口的参数
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		public static string getDeleteMemberTypeParam(HttpRequestParam param)
		{
			string jsonParam = null;
			if ((param == null) || (param.jlModel == null))
			{
				return jsonParam;
			}

			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add(ParameterNames.password, WebSystemManager.Instance.getScode());

			string[] delInfos = null;
			List<string> veinDelInfoList = new List<string>();

			// The infos array always holds exactly one entry, this record's v_info, so each call
			// deletes one item.
			veinDelInfoList.Add(param.jlModel.v_info);
			
			delInfos = veinDelInfoList.ToArray();
			parameters.Add(ParameterNames.infos, delInfos);

			parameters.Add(ParameterNames.operatorPK, param.jlModel.i_operator_pk);
			parameters.Add(ParameterNames.operatorName, param.jlModel.v_operator_name);

			jsonParam = JsonHelper.ToJson(parameters);
			return jsonParam;
		}
		/// <summary>
		/// 发送删除请求，并解析服务器端返回的数据
		/// </summary>
		/// <param name="param"></param>
		public static void DeleteMemberTypeDataThreadMethod(HttpRequestParam param)
		{
			string url = null;
			string responseData = null;
			if (param == null)
			{
				return;
			}

			#region 获取接口调用必要参数
			url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL
				+ WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
				+ ZENRAREN_HTTP_API_URL_DeleteMemberType;
			#endregion

			LogHelper.WriteDebugLog(typeof(APIDeleteMemberType), "DeleteMemberType url: " + url + ", request sent");

			//调用方法，发送Http请求，并接收Http应答数据
			responseData = HttpRequestManager.HttpPostRequest(param, url);

			LogHelper.WriteDebugLog(typeof(APIDeleteMemberType), "DeleteMemberType url: " + url + ", response: " + responseData);

			//返回信息是json格式的字符串，解析成字典集合
			Dictionary<string, object> dicCode = JsonHelper.FromJson<Dictionary<string, object>>(responseData);

			// An empty or unparseable reply stops here, so neither the shared parser nor the
			// failure log runs.
			if ((dicCode == null) || (dicCode.Count == 0))
			{
				return;
			}

			// The whole reply and the request param go to the shared parser before the code is
			// checked, so this runs for both success and failure replies.
			WebSystemManager.Instance.parseResponseData(responseData, param);

			//根据接口数据表，解析返回的数据
			string code = WebSystemManager.getDicValue(dicCode, Code);
			// Only the success code returns quietly; any other code value falls through to logging
			// the reason.
			if (code == Code_Success)
			{
				return;
			}

			//接口数据返回失败后，记录失败原因
			string returnReason = WebSystemManager.getDicValue(dicCode, Return_reason);
			LogHelper.WriteDebugLog(typeof(APIDeleteMemberType), "DeleteMemberType failed, code: " + code + ", reason: " + returnReason);
		}
	}
}
