using System;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 计量单位
    /// </summary>
    public class GoodsInfoUnitsParam
    {
        /// <summary>
        /// Each entry describes one sale unit; conversionrate links it to the base unit flagged in
        /// baseUnit.
        /// </summary>
        public String barcode;               //条码
        public String unitName;              //计量单位名称
        public String conversionrate;        //换算比率
        public String purchasePrice;         //采购价
        public String retailPrice;           //零售价
        public String memPrice1;             //会员价
        public String baseUnit;              //基础计量单位
    }
}
