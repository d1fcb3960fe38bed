using System;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 职务字典表参数类
    /// </summary>
    public class DutyParam
    {
        /// <summary>
        /// Fields are strings, so sortNum orders lexically unless parsed, for example "10" sorts
        /// before "9".
        /// </summary>
        public String id;       //Id
        public String no;       //职务编码
        public String name;     //职务名称
        public String sortNum;  //排序码
        public String version;  //版本信息
    }
}
