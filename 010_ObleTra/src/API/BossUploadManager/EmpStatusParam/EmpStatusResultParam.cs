/*
 * Holds plain data with public get/set properties and no logic: EmpStatusResultParam carries an
 * int pk, an empStatus, a schedulingMethod and a string. empStatus carries five string fields
 * describing an employee's state.
 */
namespace ObleTra.API.BossUploadManager.EmpStatusParam
{
    public class EmpStatusResultParam
    {
        public int pk { set; get; }
        /// <summary>
        /// 员工状态更新
        /// </summary>
        public empStatus updateEmpStatus { set; get; }
        /// <summary>
        /// 排班方法列表
        /// </summary>
        public schedulingMethod schedulingMethodList { set; get; }
        public string empBellList { set; get; }

    }
    public class empStatus
    {
        /// <summary>
        /// 服务状态
        /// </summary>
        public string serveState { set; get; }
        /// <summary>
        /// 执勤状态
        /// </summary>
        public string status { set; get; }

        public string attendanceStatus { set; get; }

        public string prestoreItemKey { set; get; }
        public string aloneTime { set; get; }
    }
}
