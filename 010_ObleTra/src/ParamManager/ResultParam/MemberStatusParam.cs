namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 查询会员停充状态返回参数
    /// </summary>
    public class MemberStatusParam
    {
        /// <summary>
        /// 会员编号  1-15字符
        /// </summary>
        public string memNo;
        /// <summary>
        /// 状态 停用：1       允许储值：0
        /// </summary>
        public string status;
    }
}
