namespace ElmeVia.Models.Model.APPManagerParameter
{
    /// <summary>
    /// Every field is a string, including saleCommission and people, so numeric values are carried
    /// as text and must be parsed by whoever reads them.
    /// </summary>
    public class UpdateTableModelClass
    {
        /// <summary>
        /// 房间
        /// </summary>
        public string roomNo;
        /// <summary>
        /// 房间名
        /// </summary>
        public string roomName;
        /// <summary>
        /// 员工号
        /// </summary>
        public string saleNo;
        /// <summary>
        /// 员工名
        /// </summary>
        public string saleName;
        /// <summary>
        /// 员工加点
        /// </summary>
        public string saleCommission;
        /// <summary>
        ///消费人数
        /// </summary>
        public string people;
        /// <summary>
        ///备注
        /// </summary>
        public string mark;
        /// <summary>
        ///规则
        /// </summary>
        public string rule;
        /// <summary>
        /// 会员号
        /// </summary>
        public string hyNo;
        /// <summary>
        /// 卡号
        /// </summary>
        public string cardNo;
        /// <summary>
        /// 业务号
        /// </summary>
        public string bizNo;

        /// <summary>
        /// All eleven fields start empty rather than null, so a field a caller never sets stays an
        /// empty string, not null.
        /// </summary>
        public UpdateTableModelClass()
        {
            bizNo = "";
            roomNo = "";
            roomName = "";
            saleNo = "";
            saleName = "";
            saleCommission = "";
            people = "";
            mark = "";
            rule = "";
            hyNo = "";
            cardNo = "";
        }
    }
}
