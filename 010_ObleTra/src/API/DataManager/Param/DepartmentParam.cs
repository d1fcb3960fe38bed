using System;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 部门字典表参数类
    /// </summary>
    public class DepartmentParam
    {
        /// <summary>
        /// parentNo refers to another department's no, not its id, so hierarchy lookups must match
        /// on no.
        /// </summary>
        public String id;           //Id
        public String no;           //部门编号
        public String name;         //部门名称
        public String sortNum;      //排序码
        public String parentNo;     //上级部门
        public String version;      //版本信息
    }
}
