using System;
using System.Collections.Generic;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 商品档案字典表参数类
    /// </summary>
    public class GoodsInfoParam
    {
        /// <summary>
        /// Prices, rates and flags are all strings; parse them before comparing or summing, and
        /// expect null for absent values.
        /// </summary>
        public String id;                   //Id
        public String no;                   //商品编号
        public String name;                //商品名称
        public String typeNo;               //商品类别编号
        public String typeName;             //商品类别名称
        public String shortCode;            //助记码
        public String unitNo;               //计量单位编码
        public String unitName;             //计量单位名称
        public String specis;               //商品规格
        public String retailPrice;          //零售价
        public String purchasePrice;        //采购价(近期采购价)
        public String memPrice1;            //会员价1
        public String memPrice2;            //会员价2
        public String memPrice3;            //会员价3
        /// <summary>
        /// The value is in seconds and 0 disables time-based deduction, for example 3600 bills one
        /// hour.
        /// </summary>
        public String duration;             //购买时长(秒数) 用于设置商品使用时间进行扣费(小时计费、包夜计费、包天计费），0表示不进行购买时长扣费
        public String barcode;              //条码
        public String supplierNo;           //供应商编号
        public String supplierName;         //供应商名称
        public String outputAddr;           //出产地
        public String dealStyle;            //交易类型1.代销 2.收购3.普通购销
        public String grossProfit;          //毛利率
        /// <summary>
        /// How brokerageParams is read depends on this code; with style 1 it holds a factor like
        /// 0.7, with style 2 digits separated by full-width commas.
        /// </summary>
        public String brokerageStyle;       //提成方式1.打折 2.取整3按金额4.按比列
        public String brokerageParams;      //提成参数如果提成类型是1 参数就存放0.7如果类型是 2参数保存的是个位数全角的逗号分开
        /// <summary>
        /// The value is passed one to one to the app backend, so no conversion may be applied here.
        /// </summary>
        public String txyTcMoney;           //技师预估提成，该值一比一传给APP后台用于直接添加子单据-提成
        public String pxxh;                 //排序序号
        public String inventoryUplimit;     //库存上限
        public String inventoryDownlimit;   //库存下限
        public String manageInv;            //是否检查库存(1是0否)
        public String txyTcModify;          //允许APP修改业绩提成
        public String editPriceSale;        //录单时允许修改售价
        public String rebateSale;           //的允许打折销售
        public String synchronousBzq;       //是否生产电子券(如果是则在POS+进行下单时生成商品对应的电子券同时同交易类型则发布电子券，当前版本废弃使用，统一使用POS+电子券规则进行发布)
        public String derateTicketsFlag;    //折让券标识
        public String zdxf;                 //套餐项目是否支持钟点房自动分钟结算
        public String deactivate;           //是否启用
        public String memZsmoney;           //会员赠送金额比例
        public String version;              //版本信息
        /// <summary>
        /// May be null when a good has no extra units; check before iterating.
        /// </summary>
        public List<GoodsInfoUnitsParam> units;      //计量单位列表
        public String showTouch;            //消费是否显示大类
    }


}
