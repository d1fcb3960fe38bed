namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// Every field starts as an empty string, so an unset field serializes as "" rather than null.
    /// </summary>
    public class EmpInfoParam
    {
        /// <summary>
        /// Because of the "" default, an empty id cannot be told apart from an id that was never
        /// set.
        /// </summary>
        public string id = "";
        /// <summary>
        /// optAccountId goes with optName and identifies who performed the operation.
        /// </summary>
        public string optAccountId = "";
        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string optName = "";
        /// <summary>
        /// 员工表中品牌
        /// </summary>
        public string ccode = "";
        /// <summary>
        ///员工表中门店
        /// </summary>
        public string scode = "";

        /// <summary>
        /// 员工姓名
        /// </summary>
        public string name = "";
        /// <summary>
        /// 员工工号
        /// </summary>
        public string no = "";
        /// <summary>
        /// 员工性别(0.女,1.男)
        /// </summary>
        public string sex = "";
        /// <summary>
        /// 员工状态(0.离职,1.在职)
        /// </summary>
        public string stateType = "";
        /// <summary>
        /// 员工出生日期
        /// </summary>
        public string datetimeBirth = "";
        /// <summary>
        /// 员工手机
        /// </summary>
        public string mobileTelephone = "";
        /// <summary>
        /// 员工证件号码
        /// </summary>
        public string idNumber = "";
        /// <summary>
        /// 员工工卡号 
        /// </summary>
        public string jobCard = "";
        /// <summary>
        /// 员工现住址
        /// </summary>
        public string dwellAddress = "";
        /// <summary>
        /// 员工入职日期
        /// </summary>
        public string datetimeEntry = "";
        /// <summary>
        /// 部门编号
        /// </summary>
        public string departmentNo = "";
        /// <summary>
        /// 职位编号(部门职务页签)
        /// </summary>
        public string dutyNo = "";
        /// <summary>
        /// 职位名称
        /// </summary>
        public string dutyName = "";
        /// <summary>
        /// 员工底薪 
        /// </summary>
        public string basePay = "";
        /// <summary>
        /// 版本号
        /// </summary>
        public string version = "";
        /// <summary>
        /// 员工排班标识(0.否,1.是)
        /// </summary>
        public string bzFlag = "";
        /// <summary>
        /// 员工计时标识(0.否,1.是)
        /// </summary>
        public string jsFlag = "";
        /// <summary>
        /// 员工推销员标识(0.否,1.是)
        /// </summary>
        public string txyFlag = "";
        /// <summary>
        /// 员工可见序号
        /// </summary>
        public string sortNumber = "";
        /// <summary>
        /// 移动端显示标识 0.禁用1.启用
        /// </summary>
        public string appEnable = "";
    }
}
