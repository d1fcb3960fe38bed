using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 公共模块资源：把模块请求（如单据打印）交给前台登记的模块处理者
    /// </summary>
    public static class PublicResource
    {
        /// <summary>
        /// 前台登记的模块处理者；没有登记时请求不处理
        /// </summary>
        public static Action<Dictionary<string, object>> GenericModeHandler;

        /// <summary>
        /// 复制一份实体（字段值相同的新对象）
        /// </summary>
        public static T Cloden<T>(T entity)
        {
            if (entity == null)
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(entity));
        }

        public static void Generic_Mode(Dictionary<string, object> res)
        {
            if (GenericModeHandler != null)
            {
                GenericModeHandler(res);
            }
        }
    }
}
