/*
 * Chooses the web API and MQ addresses the client uses from EnvironmentHelper.CurrentEnvironment.
 * DEV, TEST and LOCAL get fixed values, while PRO reads an override from sys_basic_parameter
 * through getValue and falls back to a built-in address when none is stored. UpdateWebURLAddress
 * and UpdateMQURLAddress store those overrides through SystemParameterSettingManager, inserting or
 * updating the row for each key. ClearURLAddress deletes both rows, so PRO goes back to its
 * fallbacks. GetMQUrlAddress also sets the public static MQ fields as a side effect, so readers of
 * those fields see the current environment's values only after it has run.
 */
using System;
using System.Linq;
using GarviTro.Common;
using GarviTro.BLL.SystemManagement;
using System.Runtime.CompilerServices;
using System.Data;

namespace GarviTro.BLL.BaseDataManagement
{
    public class BaseWebManager
    {
        /// <summary>
        /// Mutable static; GetMQUrlAddress overwrites it for DEV, TEST and LOCAL, while under PRO
        /// it keeps whatever value it already holds.
        /// </summary>
        public static string MQHostPwd = "YOUR_MQ_PASSWORD";
        /// <summary>
        /// MQ的userName
        /// </summary>
        public static string MQHostUserName = "admin";
        /// <summary>
        /// MQ的virtualhost
        /// </summary>
        public static string MQVirtualHost = "data_exchange";

        /// <summary>
        /// Keys of the sys_basic_parameter rows holding the PRO overrides; the getters, the update
        /// methods and ClearURLAddress all look rows up by these same keys.
        /// </summary>
        private static string v_webapi_url_key = "web.api.url.address";
        private static string v_mq_url_key = "web.api.mq.url.address";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetWebURLAddress()
        { 
            string webAddress = "";

            // An environment value that matches no case leaves the result as the empty string.
            switch (EnvironmentHelper.CurrentEnvironment)
            {
                case EnvironmentType.DEV:
                    webAddress = "http://203.0.113.1:8381/";
                    break;
                case EnvironmentType.TEST:
                    webAddress = "http://203.0.113.2:8701/";
                    break;
                case EnvironmentType.PRO:

                    // getValue returns the empty string both for a missing row and for a failed
                    // query, and null for a stored null value, so all three fall through to the
                    // fallback below.
                    webAddress = getValue(v_webapi_url_key);

                    if (string.IsNullOrEmpty(webAddress))
                    {
                        webAddress = "http://203.0.113.3:1190/";
                    }
                    break;
                case EnvironmentType.LOCAL:
                    webAddress = "http://203.0.113.3:1190/";
                    break;
            }

            return webAddress;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMQUrlAddress()
        {
            string webAddress = "";

            switch (EnvironmentHelper.CurrentEnvironment)
            {
                case EnvironmentType.DEV:
                    webAddress = "mq-test.example";
                    MQHostPwd = "YOUR_MQ_PASSWORD";
                    MQVirtualHost = "data_exchange";
                    break;
                case EnvironmentType.TEST:
                    webAddress = "mq-test.example";
                    MQHostPwd = "YOUR_MQ_PASSWORD";
                    MQVirtualHost = "data_exchange";
                    break;
                case EnvironmentType.PRO:
                    webAddress = getValue(v_mq_url_key);

                    if (string.IsNullOrEmpty(webAddress))
                    {
                        webAddress = "mq-test.example";
                    }
                    else
                    {
                        // An address that already has a scheme (http, https) is kept as stored;
                        // the MQ connection takes host and port out of either form.
                        if(webAddress.Contains("://")==false)
                        {
                            webAddress = "http://" + webAddress;
                        }
                    }
                    // Only the virtual host is set here; MQHostPwd is not touched under PRO.
                    MQVirtualHost = "data_exchange";
                    break;
                case EnvironmentType.LOCAL:
                    webAddress = "mq-test.example";
                    MQHostPwd = "YOUR_MQ_PASSWORD";
                    MQVirtualHost = "data_exchange";
                    break;
            }


            return webAddress;
        }

        /// <summary>
        /// 更新接口地址
        /// </summary>
        /// <param name="urlAddress"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateWebURLAddress(string urlAddress)
        { 
            // A null result means no override is stored yet, so a new row is created with the key
            // and value.
            sys_basic_parameter model = SystemParameterSettingManager.Instance.jccsGetModel(v_webapi_url_key);

            if (model == null)
            { 
                model = new sys_basic_parameter();
                model.v_key = v_webapi_url_key;
                model.v_value = urlAddress;
                model.v_mac = "2";//客户端程序设置
                SystemParameterSettingManager.Instance.jccsAdd(model);
            }
            else
            { 
                // Only the value changes on an existing row; its v_mac is left as it was.
                model.v_value = urlAddress;
                SystemParameterSettingManager.Instance.jccsUpdate(model);
            }
        }

        /// <summary>
        /// 更新地址
        /// </summary>
        /// <param name="urlAddress"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateMQURLAddress(string urlAddress)
        {
            sys_basic_parameter model = SystemParameterSettingManager.Instance.jccsGetModel(v_mq_url_key);

            if (model == null)
            {
                model = new sys_basic_parameter();
                model.v_key = v_mq_url_key;
                model.v_value = urlAddress;
                model.v_mac = "2";//客户端程序设置
                SystemParameterSettingManager.Instance.jccsAdd(model);
            }
            else
            {
                model.v_value = urlAddress;
                SystemParameterSettingManager.Instance.jccsUpdate(model);
            }
        }

        /// <summary>
        /// Each key is removed independently and a missing row is simply skipped, so calling this
        /// when nothing is stored, or calling it twice, does nothing further.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearURLAddress()
        {
            sys_basic_parameter model = SystemParameterSettingManager.Instance.jccsGetModel(v_webapi_url_key);

            if (model != null)
            {
                SystemParameterSettingManager.Instance.jccsDelete(model.pk);
            }

            //清空推送URL 地址
            sys_basic_parameter model2 = SystemParameterSettingManager.Instance.jccsGetModel(v_mq_url_key);

            if (model2 != null)
            {
                SystemParameterSettingManager.Instance.jccsDelete(model2.pk);
            }
        }




        /// <summary>
        /// 获取Key对应值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string getValue(string key)
        {
            string vRet = "";

            sys_basic_parameter model = null;

            try
            {
                using (var v_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
                {
                    // If several rows share the key, FirstOrDefault takes one of them with no
                    // ordering applied, so which one is returned is not defined.
                    model = v_zenraren_vip_proEntitiesConn.sys_basic_parameter.Where(s => s.v_key == key).FirstOrDefault();
                }

                if (model != null)
                {
                    vRet = model.v_value;
                }
            }
            catch
            {

            }

            // The result is the empty string when no row matches or any exception occurs, and it
            // is null when the stored v_value is null.
            return vRet;
        }


    }
}
