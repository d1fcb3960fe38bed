using System;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 手牌类型字典表参数类
    /// </summary>
    public class HandTypeParam
    {
        /// <summary>
        /// goodsNo names a goods record by its no, and goodsAmount is the fee charged for this tag
        /// type.
        /// </summary>
        public String id;                //Id
        public String no;                //手牌类型编号
        public String name;              //手牌类型名称
        public String version;           //版本信息
        public String goodsNo;           //手牌费编号
        public String goodsAmount;       //费用金额
        /// <summary>
        /// The cycle is counted in days.
        /// </summary>
        public String ticketsServerCycle; //优惠券服务周期（单位天）
        public String remark;           //备注
        public String handRoleNo;       //默认会员角色编码
        public String xfFlag;           //消费属性
        public String child;            //儿童类型
        public String goodsType;        //商品类型
    }
}
