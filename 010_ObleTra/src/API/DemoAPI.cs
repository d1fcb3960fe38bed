/*
 * Makes no network call. It fills a dictionary with type 134, an apikey entry and a fixed data
 * JSON string, sets message to "Successful." and serializes the dictionary into a local string. It
 * returns false on every path and does not write result.
 */
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;

namespace ObleTra.API
{
    public class DemoAPI
    {
        /// <summary>
        /// 测试API，无实际用途
        /// </summary>
        /// <param name="message"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool getDemoAPIResult(ref string message, ref string result)
        {
            ///返回结果
            bool RecvResult = false;
            ///事务数据
            Dictionary<string, object> dic;
            ///返回结果
            Dictionary<string, object> resultDic = null;
            string RecvResultStr;
            string RecvResultApiInfo;
            
            ///更新获取司磅数据状态
            ///最后做数据处理
            RecvResult = false;

            #region 记录数据任务表
            // The do/while(false) runs its body exactly once.
            do
            {
                ///记录默认数据
                dic = new Dictionary<string, object>();
                dic.Add("type", 134);
                dic.Add("apikey", "YOUR_API_KEY");
            } while (false);
            #endregion

            #region 调用接口
            dic.Add("data", "{\"message\": \"Successful.\",\"demoTip\": \"欢迎您数据对接TZXDemoAPI\",\"type\": 134}");
            message = "Successful.";
            RecvResultStr = JsonHelper.ToJson(dic);
            #endregion

            return RecvResult;
        }
    }
}
