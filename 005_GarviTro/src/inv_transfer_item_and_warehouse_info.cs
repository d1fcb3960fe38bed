using System;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 库存调拨订单商品关系表
    /// </summary>
    public class inv_transfer_item
    {
        /// <summary>
        /// Required on a non-nullable int never fails validation, since the value can't be null. A
        /// pk left at 0 passes, and so does any other number.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        /// <summary>
        /// 主键
        /// </summary>
        public int pk { get; set; }
        /// <summary>
        /// 库存调拨订单编号
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_transfer_no { get; set; }
        /// <summary>
        /// 库存调拨订单主键
        /// </summary>
        public int? i_transfer_pk { get; set; }
        /// <summary>
        /// 商品主键
        /// </summary>
        public int? i_goods { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_goods { get; set; }
        /// <summary>
        /// 商品条码
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_goods_barcode { get; set; }
        /// <summary>
        /// 货品编码
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_goods_guid { get; set; }
        /// <summary>
        /// 商品最小单位
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_goods_unit { get; set; }
        /// <summary>
        /// 商品单位
        /// </summary>
        public int? i_input_unit { get; set; }
        /// <summary>
        /// 商品单位
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_input_unit { get; set; }
        /// <summary>
        /// 商品换算率
        /// </summary>
        public decimal? f_unit_conversion { get; set; }
        /// <summary>
        /// 输入价格
        /// </summary>
        public decimal? f_input_price { get; set; }
        /// <summary>
        /// 输入换算后数量
        /// </summary>
        public decimal? f_input_conv_num { get; set; }
        /// <summary>
        /// 输入数量
        /// </summary>
        public decimal? f_input_number { get; set; }
        /// <summary>
        /// 输入总价
        /// </summary>
        public decimal? f_input_money { get; set; }
        /// <summary>
        /// 字符唯一标识
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_guid { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark { get; set; }
        /// <summary>
        /// 操作人主键
        /// </summary>
        public int? i_operate { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operate { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? t_create { get; set; }


        /// <summary>
        /// Text fields, v_guid and t_create are not set here and stay null until the caller fills
        /// them.
        /// </summary>
        public inv_transfer_item()
        {
            // Numeric fields start at 0 rather than null, so a new row that never sets them stores
            // zeros and nothing reading them has to handle null. Assigning null later is still
            // allowed, because every one of them is nullable.
            this.i_goods = 0;
            this.i_transfer_pk = 0;
            this.i_input_unit= 0;
            // One zero decimal feeds all five amounts, so price, quantities, conversion rate and
            // total begin equal at 0. A conversion rate of 0 means any later division by it fails
            // until a real rate is set.
            decimal tmp = default(decimal);
            this.f_unit_conversion = tmp;
            this.f_input_price = tmp;
            this.f_input_conv_num = tmp;
            this.f_input_number = tmp;
            this.f_input_money = tmp;
            this.i_operate = 0;
        }
    }


    /// <summary>
    /// 仓库信息表
    /// </summary>
    public class inv_warehouse_info
    {
        /// <summary>
        /// 主键
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { set; get; }
        /// <summary>
        /// 仓库编码
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no { set; get; }
        /// <summary>
        /// 仓库名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { set; get; }
        /// <summary>
        /// 仓库创建时间
        /// </summary>
        public DateTime? t_create_time { set; get; }
        /// <summary>
        /// 仓库创建人主键
        /// </summary>
        public int? i_operater_pk { set; get; }
        /// <summary>
        /// 父级编码
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_parent_no { set; get; }
        /// <summary>
        /// 操作人
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater { set; get; }
        /// <summary>
        /// 可用状态:1.可用 2.不可用
        /// </summary>
        public int? i_enable { set; get; }
        /// <summary>
        /// 联系人
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_contact { set; get; }
        /// <summary>
        /// 联系人电话
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_contact_telphone { set; get; }
        /// <summary>
        /// 地址
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_addr { set; get; }
        /// <summary>
        /// 备注
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark { set; get; }
        /// <summary>
        /// 默认状态：1.默认 2.不是默认
        /// </summary>
        public int? i_default { set; get; }
        /// <summary>
        /// Only the operator, enable and default fields get a value here, while text fields and
        /// t_create_time stay null.
        /// </summary>
        public inv_warehouse_info()
        {
            this.i_operater_pk = 0;
            // The summary lists 1 for enabled and 2 for disabled, so 0 is neither value. A new
            // warehouse therefore counts as neither enabled nor disabled until one of them is set.
            this.i_enable = 0;
            // This starts at 0, outside the 1 or 2 that the summary lists, so a new warehouse is
            // neither marked default nor marked not default.
            this.i_default = 0;
        }
    }
}
