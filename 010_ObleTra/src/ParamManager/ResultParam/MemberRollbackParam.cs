/*
 * Reports a rollback result for a brand and store code: the ids that failed, the ids that
 * succeeded and the detail for each error. Each list is null until it is assigned.
 */
using System.Collections.Generic;

namespace ObleTra.ParamManager.ResultParam
{
    public class MemberRollbackParam
    {
        public string ccode { get; set; }
        public string scode { get; set; }
        /// <summary>
        /// 回滚错误的ids
        /// </summary>
        public List<string> errorIds { get; set; }
        /// <summary>
        /// 成功的ids
        /// </summary>
        public List<string> successIds { get; set; }
        /// <summary>
        /// 错误的详细信息
        /// </summary>
        public List<ErrorData> errorData { get; set; }
    }
}
