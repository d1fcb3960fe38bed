namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// Every field is a string, so numeric values such as tcRato and tcMoney are carried as text
    /// and must be parsed by the caller; unset fields stay null.
    /// </summary>
    public class EmpGoodsCommissionParam
    {
        /// <summary>
        /// 商品提成删除操作时必传
        /// </summary>
        public string id;
        /// <summary>
        /// itemNo, itemName and itemShortCode identify the goods the commission applies to.
        /// </summary>
        public string itemNo;
        public string itemName;
        public string itemShortCode;
        /// <summary>
        /// 提成比率
        /// </summary>
        public string tcRato;
        /// <summary>
        /// 提成金额
        /// </summary>
        public string tcMoney;
        /// <summary>
        /// 提成类型
        /// </summary>
        public string tcType;
        /// <summary>
        /// 商品型号
        /// </summary>
        public string modelNo;
        /// <summary>
        /// 商品型号类型
        /// </summary>
        public string modelType;
        /// <summary>
        /// 版本号
        /// </summary>
        public string version;
        /// <summary>
        /// Kept as a string, so any enabled flag arrives as text rather than a bool.
        /// </summary>
        public string enabled;
    }
}
