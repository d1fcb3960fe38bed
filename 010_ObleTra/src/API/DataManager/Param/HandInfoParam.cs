using System;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 手牌档案字典表参数类
    /// </summary>
    public class HandInfoParam
    {
        /// <summary>
        /// typeNo refers to a hand type by its no, not by its id.
        /// </summary>
        public String id;                 //Id
        public String no;                 //手牌号
        public String name;               //手牌名称
        public String version;            //版本信息
        public String typeNo;             //手牌类型
        public String roomAreaNo;         //默认使用的房区编号
        public String handIsn;            //手牌条码
        public String cabinetLockIsn;     //存物柜钥匙串编码
        /// <summary>
        /// Holds the service-fee-free amount stored at checkout, so it changes with each
        /// settlement.
        /// </summary>
        public String mfjMoney;           //免服务费金额，结账时存储免服务费的金额，修改了服务费计算规则一并使用
        public String sortNum;            //排序码
        public String disable;            //是否禁用
        public String remark;             //备注
        public String zdxf;               //支持钟点房自动结算
        /// <summary>
        /// The three fields after zdxf only matter when zdxf enables automatic hourly-room
        /// settlement.
        /// </summary>
        public String zdxfMoney;          //钟点房自动结算金额门槛
        public String zdxfFreeMin;        //多少分免费
        public String zdxfDz;             //自动结算对照分钟区间对应金额
    }
}
