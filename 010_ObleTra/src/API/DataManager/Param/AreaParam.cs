using System;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 区域字典参数类
    /// </summary>
    public class AreaParam
    {
        /// <summary>
        /// Every field is a string, so numeric or flag values arrive as text and must be parsed by
        /// whoever reads them.
        /// </summary>
        public String id;             //id
        public String no;             //区域编码
        public String name;           //区域名称
        public String version;        //版本信息
    }
}
