namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 提成类
    /// </summary>
    public class CommissionParam
    {
        /// <summary>
        /// 提成标识(tcszid/prfmTcszid)
        /// </summary>
        public string modelNo;
        /// <summary>
        /// client端和version
        /// </summary>
        public DataClientIdParam dataClientIdParam;

        /// <summary>
        /// dataClientIdParam starts null and must be assigned before it is read. modelNo starts
        /// empty and holds either the tcszid or the prfmTcszid identifier, per its comment.
        /// </summary>
        public CommissionParam()
        {
            dataClientIdParam = null;
            modelNo = "";
        }
    }
}
