using System;

namespace ObleTra.API.DataManager.Param
{
    /// <summary>
    /// 商品类别字典表参数类
    /// </summary>
    public class GoodsTypeParam
    {
        /// <summary>
        /// parentNo points at another category's no, so a category tree is built by matching no
        /// values.
        /// </summary>
        public String id;                   //Id
        public String no;                   //商品类别编号
        public String name;                 //商品类别名称
        public String parentNo;             //父商品类别编码
        public String sortNum;              //排序码
        public String supportMemCard;       //是否允许会员卡打折
        public String version;              //版本信息
    }
}
