/*
 * Builds a JSON description of a time-card package and its items from an upload record, posts it
 * to the remote "run/synchspackag" endpoint, and, on a success code, writes the returned version
 * number back into the local package. AddTimePackage puts the record into an HttpRequestParam and
 * builds the JSON with GetPackageSynDataString. If no package is found it deletes the record;
 * otherwise SendPackageData posts the JSON. SendPackageData passes every non-empty response to
 * WebSystemManager.parseResponseData, and passes the data of a success response to
 * ParseResultData, which updates i_version. The HttpRequestParam object carries the record and the
 * JSON between these steps.
 */
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using System.Linq;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager;
using ObleTra.EvsaNo;

namespace ObleTra.API.PackageManager
{
    public class APIAddTimePackage
	{
        /// <summary>
        /// 同步时段卡套餐信息
        /// </summary>
		public static void AddTimePackage(web_sjscjl jlModel)
		{
            // A null record ends the call with no request sent and no record deleted.
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();

            #region 获取参数
            param.jlModel = jlModel;
            // SendPackageData reads jsonParam from this same object, so it has to be set before
            // the send.
            param.jsonParam = GetPackageSynDataString(param);
            #endregion

            // A null string means no package matched the record's v_info, so the record is deleted
            // instead of being sent.
            if (param.jsonParam != null)
            {
                SendPackageData(param);
            }
            else
            {
                //删除对应记录数据
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
		}

        /// <summary>
        /// 发送套餐同步数据
        /// </summary>
        private static void SendPackageData(object o)
        {
            if (o == null)
            {
                return;
            }

            // The argument is typed object but must be an HttpRequestParam, or the cast throws
            // InvalidCastException.
            HttpRequestParam param = (HttpRequestParam)o;
            string jsonParam = param.jsonParam;

			string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "run/synchspackag";

            LogHelper.WriteDebugLog(typeof(APIAddTimePackage), "url:" + url + " param:" + jsonParam);

            string result = Common.HttpRequestManager.HttpPostRequest(param, url);

            LogHelper.WriteDebugLog(typeof(APIAddTimePackage), "url:" + url + " result:" + result);

            // A null or empty dictionary ends the method here, before parseResponseData, the
            // version update or the code logging.
            Dictionary<string, object> obj = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(result);

            if (obj == null || obj.Count == 0)
            {
                return;
            }

            // This runs for any non-empty response, whether or not the code is the success code.
            WebSystemManager.Instance.parseResponseData(result, param);

            var code = WebSystemManager.getDicValue(obj, Common.DataNames.DataJsonDictionaryKeyNames.R_CODE);

            // Only a result code equal to ZENRAREN_API_RESULT_200 updates the stored package
            // version; any other code just logs the code and message, and the upload record is
            // neither deleted nor changed here.
            if( code == WebSystemManager.ZENRAREN_API_RESULT_200 )
            {
                ParseResultData(WebSystemManager.getDicValue(obj, Common.DataNames.DataJsonDictionaryKeyNames.R_DATA));
                return;
            }

            var msg = WebSystemManager.getDicValue(obj, Common.DataNames.DataJsonDictionaryKeyNames.R_MSG);

            LogHelper.WriteDebugLog(typeof(APIAddTimePackage), "code:" + code + " msg:" + msg);
        }

        /// <summary>
        /// 解析返回的版本信息并更新套餐
        /// </summary>
        private static void ParseResultData(object o)
        {
            // The R_DATA value is cast to string, so the success payload must be a JSON string
            // holding the package number and version.
            ParamManager.ResultParam.VersionParam version = QuaviNex.Common.JsonHelper.FromJson<ParamManager.ResultParam.VersionParam>((string)o);

            // The returned package number locates the local package. If none is found, nothing is
            // updated.
            sale_package_data sjmd = (sale_package_data)MarketingProgramManager.Instance.GetPackageDataModel(version.no);

            if (sjmd != null)
            {
                // The version arrives as a string and is stored as an int.
                sjmd.i_version = GarviTro.Common.DataExtensions.ConvertStringToInt(version.version);
                MarketingProgramManager.Instance.UpdatePackageData(sjmd);
            }
        }

        /// <summary>
        /// 取得套餐时段卡同步数据
        /// </summary>
		private static string GetPackageSynDataString(object o)
		{
			string resultString = null;

            sale_package_data pdModel = null;
            // The record's v_info is used as the package number. It is used again below to load
            // the package's detail items.
            pdModel = MarketingProgramManager.Instance.GetPackageDataModel( ((HttpRequestParam)o).jlModel.v_info );

            if (pdModel == null)
            {
                return resultString;
            }

			Dictionary<string, object> jsonDict = new Dictionary<string, object>();

            jsonDict.Add(Common.DataNames.DataJsonDictionaryKeyNames.USER_ID,
				((HttpRequestParam)o).jlModel.i_operator_pk);

            jsonDict.Add(Common.DataNames.DataJsonDictionaryKeyNames.OPERATOR_NAME,
                 ((HttpRequestParam)o).jlModel.v_operator_name);

            jsonDict.Add(Common.DataNames.DataJsonDictionaryKeyNames.SCODE,
				WebSystemManager.Instance.getScode());

            jsonDict.Add(Common.DataNames.DataJsonDictionaryKeyNames.NO, pdModel.v_no);

            jsonDict.Add(Common.DataNames.DataJsonDictionaryKeyNames.NAME, pdModel.v_name);

			jsonDict.Add(Common.DataNames.DataJsonDictionaryKeyNames.SHORT_CODES, pdModel.v_shortcodes);

			// The "0.##" format keeps at most two decimals and drops trailing zeros, so 12.50
			// becomes "12.5" and 3.0 becomes "3".
			jsonDict.Add(Common.DataNames.DataJsonDictionaryKeyNames.PRICE, pdModel.f_price.ToString("0.##"));

            jsonDict.Add(Common.DataNames.DataJsonDictionaryKeyNames.MEM_PRICE, pdModel.f_mem_price.ToString("0.##"));

            jsonDict.Add(Common.DataNames.DataJsonDictionaryKeyNames.COST_PRICE, pdModel.f_cost_price.ToString("0.##"));

            jsonDict.Add(Common.DataNames.DataJsonDictionaryKeyNames.INTEGRAL_NUMBER, pdModel.f_integral_number.ToString("0.##"));

            jsonDict.Add(Common.DataNames.DataJsonDictionaryKeyNames.ENABLE_INTEGRAL, pdModel.i_enable_integral);

			List<Dictionary<string, object>> arrayList = new List<Dictionary<string, object>>();

            List<sale_package_detail> pdList = null;
            pdList = MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo( ((HttpRequestParam)o).jlModel.v_info );

            // The goods type list is loaded once and searched for each detail item.
            List<base_goods_type> gtlist = GoodsManagement.Instance.GetGoodsTypeModelList();

            if (pdList != null && pdList.Count > 0)
			{
                foreach (sale_package_detail p1 in pdList)
				{
					Dictionary<string, object> tempDict1 = new Dictionary<string, object>();

                    tempDict1.Add( Common.DataNames.DataJsonDictionaryKeyNames.GOOD_NO,
						p1.v_good_no );

                    tempDict1.Add( Common.DataNames.DataJsonDictionaryKeyNames.GOOD_NAME,
						p1.v_good_name );

                    tempDict1.Add( Common.DataNames.DataJsonDictionaryKeyNames.COUNT, p1.i_count );

                    tempDict1.Add( Common.DataNames.DataJsonDictionaryKeyNames.GOOD_TYPE_NAME,
						p1.v_good_type_name );

					tempDict1.Add( Common.DataNames.DataJsonDictionaryKeyNames.GOOD_TYPE,
						p1.i_type);

                    // A detail item whose i_good_type_pk matches no goods type is skipped whole
                    // and left out of GOOD_LIST, even though its other fields were already filled
                    // in.
                    base_goods_type bgt = gtlist.FirstOrDefault(d => d.pk == p1.i_good_type_pk);

                    if (bgt == null)
                    {
                        continue;
                    }

                    tempDict1.Add(Common.DataNames.DataJsonDictionaryKeyNames.GOOD_TYPE_NO, bgt.v_no);

                    // The item price is nullable and read through .Value.
                    tempDict1.Add( Common.DataNames.DataJsonDictionaryKeyNames.PRICE,
						p1.f_price.Value.ToString("0.##"));

                    arrayList.Add(tempDict1);
                }
            }

            // GOOD_LIST is always present. It is an empty array when the package has no details or
            // every item was skipped.
            jsonDict.Add(Common.DataNames.DataJsonDictionaryKeyNames.GOOD_LIST, arrayList);

            resultString = QuaviNex.Common.JsonHelper.ToJson(jsonDict);

			return resultString;
		}
    }
}
