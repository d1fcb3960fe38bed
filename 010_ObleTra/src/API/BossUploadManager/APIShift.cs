/*
 * Builds a shift-handover report from a stored upload record and posts it as JSON to a remote HTTP
 * endpoint. ShiftWork wraps the record in an HttpRequestParam and has CommitShiftJson build the
 * body from the record's v_info JSON plus the shift and its payment rows. If a body is built,
 * CommitShiftData sends it; otherwise the record is deleted through WebUploadRecordManager. The
 * body has a root with scode, timestamp and msg_id, and a data object with jiaoban, juan and money
 * sections. CommitShiftData logs the request and response and passes a non-empty parsed response
 * to WebSystemManager.parseResponseData.
 */
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;
using System.Collections.Generic;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.BLL.BossManagerment;

namespace ObleTra.API.BossUploadManager
{
    public class APIShift
    {
        /// <summary>
        /// A null record returns at once, so nothing is sent and nothing is deleted.
        /// </summary>
        public static void ShiftWork(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = CommitShiftJson(jlModel);

            // A null body means the record could not be turned into a request, so the record is
            // deleted instead of being sent. This happens when v_info does not parse, jiao_ban_no
            // is empty, or no shift matches it.
            if (param.jsonParam != null)
            {
                CommitShiftData(param);
            }
            else
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// Takes object but casts it to web_sjscjl, so any other non-null type throws. Returns null
        /// on every early exit, which is what makes ShiftWork delete the record.
        /// </summary>
        private static string CommitShiftJson(object o)
        {
            string resultStatus = null;

            if (o == null)
            {
                return null;
            }

            Dictionary<string, object> jsDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(((web_sjscjl)o).v_info);
            if (jsDic == null)
            {
                return null;
            }

            Dictionary<string, object> jsDicRoot = new Dictionary<string, object>();
            jsDicRoot.Add("scode", WebSystemManager.Instance.getScode());
            // The timestamp comes from the record's creation time, not the time of sending.
            jsDicRoot.Add("timestamp", QuaviNex.Common.TimeStampHelper.CurrentTimeStamp(((web_sjscjl)o).t_create_time, true).ToString());
            jsDicRoot.Add("msg_id", WebSystemManager.getMsgId(BossManager.Instance.getMessageID()));

            Dictionary<string, object> jsDicData = new Dictionary<string, object>();
            Dictionary<string, object> jsDicShift = new Dictionary<string, object>();

            //解析出对应班次
            string shiftPk = WebSystemManager.getDicValue(jsDic, "jiao_ban_no");
            if (string.IsNullOrEmpty(shiftPk))
            {
                return null;
            }

            // The same string key is converted again for the payment lookup and the later reload,
            // so all three lookups use one shift number.
            emp_shift shiftModel = ShiftManager.Instance.GetShiftModelJBPk(GarviTro.Common.DataExtensions.ConvertStringToInt(shiftPk));
            if (shiftModel == null)
            {
                return null;
            }

            jsDicShift.Add("jiao_ban_no", shiftModel.pk);
            jsDicShift.Add("jiaoban_uid", shiftModel.v_jiaoban_name);
            jsDicShift.Add("accounts", shiftModel.v_account);

            jsDicData.Add("jiaoban", jsDicShift);

            List<Dictionary<string, object>> jsDicJuan = new List<Dictionary<string, object>>();

            IList<emp_shift_payment> shiftPayList = ShiftManager.Instance.GetShiftPaymentModelList(GarviTro.Common.DataExtensions.ConvertStringToInt(shiftPk));

            // A null or empty payment list still produces a "juan" entry, as an empty array.
            if (shiftPayList != null && shiftPayList.Count > 0)
            {
                foreach (emp_shift_payment p in shiftPayList)
                {
                    Dictionary<string, object> jsDicSub = new Dictionary<string, object>();

                    // "{0:f2}" gives two decimals in the current culture, for example 12.5 becomes
                    // "12.50". Each .Value throws if that nullable amount has no value, which
                    // would abort the whole build.
                    jsDicSub.Add("juan_money", string.Format("{0:f2}", p.f_amount.Value));
                    jsDicSub.Add("juan_pjmoney", string.Format("{0:f2}", p.f_pj_amount.Value)); //平减金额
                    jsDicSub.Add("juan_dkmoney", string.Format("{0:f2}", p.f_djq_dk_money.Value));
                    jsDicSub.Add("juan_name", p.v_juan_name); //项目名称

                    // The juan_no key is added only when a voucher number is present. Otherwise
                    // the key is left out entirely, not sent as empty.
                    bool isYouHuiJuan = !string.IsNullOrEmpty(p.v_juan_no);

                    if (isYouHuiJuan)
                    {
                        jsDicSub.Add("juan_no", p.v_juan_no);
                    }

                    jsDicSub.Add("juan_youhui_money", string.Format("{0:f2}", p.f_djq_money.Value));
                    jsDicSub.Add("juan_jsq_name", p.v_shouyin_name);
                    // The cashier key is sent as its string form, matching the other values, which
                    // are all strings.
                    jsDicSub.Add("juan_jsq", p.i_shouyin_pk.ToString());
                    jsDicSub.Add("shishou_money", string.Format("{0:f2}", p.f_shishou_money.Value));
                    jsDicSub.Add("yingshou_money", string.Format("{0:f2}", p.f_yingshou_money.Value));
                    jsDicSub.Add("juan_type", p.v_zhifu_type);
                    jsDicSub.Add("zhaoling_money", string.Format("{0:f2}", p.f_zhaoling_money.Value)); //找零金额

                    jsDicJuan.Add(jsDicSub);
                }
            }

            jsDicData.Add("juan", jsDicJuan);

            Dictionary<string, object> jsDicMoney = new Dictionary<string, object>();

            // The shift is read again here. If this second lookup returns null, "money" is sent as
            // an empty object.
            shiftModel = ShiftManager.Instance.GetShiftModelJBPk(GarviTro.Common.DataExtensions.ConvertStringToInt(shiftPk));

            if (shiftModel != null)
            {
                jsDicMoney.Add("sy", string.Format("{0:f2}", shiftModel.f_sy_amount.Value));
                // djq_money, ms_no and m_s_money are always sent as the fixed string "0", whatever
                // the shift holds.
                jsDicMoney.Add("djq_money", "0");
                jsDicMoney.Add("ms_no", "0");
                jsDicMoney.Add("shishou_money", string.Format("{0:f2}", shiftModel.f_shishou_money.Value));
                jsDicMoney.Add("yingshou_money", string.Format("{0:f2}", shiftModel.f_yingshou_money.Value));
                jsDicMoney.Add("service_money", string.Format("{0:f2}", shiftModel.f_service_money.Value));
                jsDicMoney.Add("zhaoling_money", string.Format("{0:f2}", shiftModel.f_zhaoling_money.Value));
                jsDicMoney.Add("youhui_money", string.Format("{0:f2}", shiftModel.f_youhui_money.Value));
                jsDicMoney.Add("tuicai_money", string.Format("{0:f2}", shiftModel.f_tuicai_money.Value));
                jsDicMoney.Add("xianjin_money", string.Format("{0:f2}", shiftModel.f_xianjin_money.Value));
                jsDicMoney.Add("zhekou_money", string.Format("{0:f2}", shiftModel.f_zhekou_money.Value));
                jsDicMoney.Add("moling_money", string.Format("{0:f2}", shiftModel.f_moling_money.Value));
                jsDicMoney.Add("m_s_money", "0");
                jsDicMoney.Add("m_cz_money", string.Format("{0:f2}", shiftModel.f_m_cz_money.Value));
                jsDicMoney.Add("m_zs_money", string.Format("{0:f2}", shiftModel.f_m_zs_money.Value));
                jsDicMoney.Add("m_sc_money", string.Format("{0:f2}", shiftModel.f_m_sc_money.Value));
                // Start and end times go through HttpRequestManager.DateTimeToLongTimeStamp rather
                // than the "{0:f2}" money format.
                jsDicMoney.Add("t_end_time", HttpRequestManager.DateTimeToLongTimeStamp(shiftModel.t_end_time));
                jsDicMoney.Add("t_start_time", HttpRequestManager.DateTimeToLongTimeStamp(shiftModel.t_start_time));
                // service_money_kq carries the same f_service_money value as service_money.
                jsDicMoney.Add("service_money_kq", string.Format("{0:f2}", shiftModel.f_service_money.Value));
                jsDicMoney.Add("zengsong_money", string.Format("{0:f2}", shiftModel.f_zengsong_money.Value));
                jsDicMoney.Add("miandan_money", string.Format("{0:f2}", shiftModel.f_miandan_money.Value));
                jsDicMoney.Add("jm_kt_room_money", string.Format("{0:f2}", shiftModel.f_jm_kt_room_money.Value));
            }

            jsDicData.Add("money", jsDicMoney);

            jsDicRoot.Add("data", jsDicData);

            resultStatus = QuaviNex.Common.JsonHelper.ToJson(jsDicRoot);

            return resultStatus;
        }

        /// <summary>
        /// Expects an HttpRequestParam. The "as" casts give null for any other type, so jsonParam
        /// would fail at once.
        /// </summary>
        private static void CommitShiftData(object o)
        {
            string jsonParam = (o as HttpRequestParam).jsonParam;

            // Trailing slashes are trimmed from the address so the path joins with one slash. For
            // example "host/" plus "/Api/Bpc/faPi/faPi" gives "host/Api/Bpc/faPi/faPi", and the
            // protocol is put in front.
            string url = string.Concat(WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, WebSystemManager.ZENRAREN_HTTP_API_ADDRESS.TrimEnd('/'), "/Api/Bpc/faPi/faPi");
            // The full JSON body is written to the debug log before the request is sent.
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIShift), "url=" + url + ", json=" + jsonParam);

            string responseData = HttpRequestManager.HttpPostRequest(o as HttpRequestParam, url);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIShift), "url=" + url + ", response=" + responseData);

            Dictionary<string, object> jsDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(responseData);

            // An empty or unparsable response returns here, so parseResponseData is not called for
            // it.
            if (jsDic == null || jsDic.Count == 0)
            {
                return;
            }

            WebSystemManager.Instance.parseResponseData(responseData, o as HttpRequestParam);

            var Status = WebSystemManager.getDicValue(jsDic, "Status");

            // Status is compared as a string. "0" ends processing before a_faPi is read; any other
            // value, including a missing one, goes on to log it.
            if (Status == "0")
            {
                return;
            }

            var faPi = WebSystemManager.getDicValue(jsDic, "a_faPi");

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIShift), "status=" + Status + ", faPi=" + faPi);
        }
    }
}
