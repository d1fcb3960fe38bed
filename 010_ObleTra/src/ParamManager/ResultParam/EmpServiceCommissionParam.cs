/*
 * Carries one item's service commission settings as strings: brand and store codes, item identity,
 * and commission fields grouped in Money, Rato and Type triples, with each triple repeated under
 * an hk prefix. No field has an initializer, so any value that is not assigned stays null rather
 * than empty.
 */
namespace ObleTra.ParamManager.ResultParam
{
    public class EmpServiceCommissionParam
    {
        /// <summary>
        /// 品牌编号
        /// </summary>
        public string ccode;
        /// <summary>
        /// 门店编号
        /// </summary>
        public string scode;
        /// <summary>
        /// createTime and updateTime are plain strings, so their date format is left to whoever
        /// fills or reads them.
        /// </summary>
        public string createTime;
        /// <summary>
        /// 启用标示
        /// </summary>
        public string enabled;
        public string updateTime;
        /// <summary>
        /// 提成商品表写入版本号
        /// </summary>
        public string version;
        public string modelNo;
        public string modelType;
        public string itemName;
        public string itemNo;
        public string itemShortCode;
        public string itemType;
        public string id;
        /// <summary>
        /// Each prefix below has a Money, Rato and Type field. The seven prefixes addbell, call,
        /// cbqtc, fzdktc, zdktc, select and jbtc appear again further down with hk in front, which
        /// gives fourteen triples in all.
        /// </summary>
        public string addbellMoney;
        public string addbellRato;
        public string addbellType;
        public string callMoney;
        public string callRato;
        public string callType;
        public string cbqtcMoney;
        public string cbqtcRato;
        public string cbqtcType;
        public string fzdktcMoney;
        public string fzdktcRato;
        public string fzdktcType;
        public string zdktcMoney;
        public string zdktcRato;
        public string zdktcType;
        public string selectMoney;
        public string selectRato;
        public string selectType;
        public string jbtcMoney;
        public string jbtcRato;
        public string jbtcType;
        public string hkAddbellMoney;
        public string hkAddbellRato;
        public string hkAddbellType;
        public string hkCallMoney;
        public string hkCallRato;
        public string hkCallType;
        public string hkCbqtcMoney;
        public string hkCbqtcRato;
        public string hkCbqtcType;
        public string hkFzdktcMoney;
        public string hkFzdktcRato;
        public string hkFzdktcType;
        public string hkZdktcMoney;
        public string hkZdktcRato;
        public string hkZdktcType;
        public string hkSelectMoney;
        public string hkSelectRato;
        public string hkSelectType;
        public string hkJbtcMoney;
        public string hkJbtcRato;
        public string hkJbtcType;
    }
}
