/*
 * Holds one row of stock-change data for a warehouse and an item. It is a plain data object with
 * no behaviour: each property reads and writes its own private field. The DataAnnotations rules
 * apply only when a caller runs a validator on an instance, so setting a property never checks
 * anything. Nullable numbers start at zero, while dates and strings start null.
 */
using System;
using MySql.Data.MySqlClient;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    #region ##
    /// <summary>
    /// inv_warehouse_num_records
    /// </summary> 
    public class inv_warehouse_num_records
    {
        #region Model
        
        
			/// <summary>
			/// 主键
			/// </summary>  
			[Required(ErrorMessage = "您需要填写{0}！")]
			public int pk
			{
				// Because pk is a non-nullable int, it always has a value (0 on a new instance),
				// so the Required rule on it passes even when no key was assigned.
				get{ return _pk; }
				set { _pk = value; }
			}
			private int _pk;	
							
							
			/// <summary>
			/// 单号
			/// </summary>  
		    [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
			public string v_no
			{
				// StringLength limits v_no to 255 characters when validated; a null value passes
				// that check.
				get{ return _v_no; }
				set { _v_no = value; }
			}
			private string _v_no;	
									
			/// <summary>
			/// 仓库
			/// </summary>  
			public  int? i_warehouse
			{
				get{ return _i_warehouse; }
				set { _i_warehouse = value; }
			}
			/// <summary>
			/// Set to 0 rather than null, so an unset warehouse reads as 0 and cannot be told apart
			/// from an explicit 0 by a null test.
			/// </summary>
			private  int? _i_warehouse=0;	
							
							
			/// <summary>
			/// 仓库名称
			/// </summary>  
		    [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
			public string v_warehouse
			{
				get{ return _v_warehouse; }
				set { _v_warehouse = value; }
			}
			private string _v_warehouse;	
							
							
			/// <summary>
			/// 物品
			/// </summary>  
			public  int? i_goods
			{
				get{ return _i_goods; }
				set { _i_goods = value; }
			}
			private  int? _i_goods=0;	
							
							
			/// <summary>
			/// 物品名称
			/// </summary>  
		    [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
			public string v_goods
			{
				get{ return _v_goods; }
				set { _v_goods = value; }
			}
			private string _v_goods;	
							
							
			/// <summary>
			/// 物品GUID
			/// </summary>  
		    [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
			public string v_goods_guid
			{
				get{ return _v_goods_guid; }
				set { _v_goods_guid = value; }
			}
			private string _v_goods_guid;	
							
			/// <summary>
			/// 单位
			/// </summary>  
			public  int? i_unit
			{
				get{ return _i_unit; }
				set { _i_unit = value; }
			}
			private  int? _i_unit=0;	
							
							
			/// <summary>
			/// 单位名称
			/// </summary>  
		    [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
			public string v_unit
			{
				get{ return _v_unit; }
				set { _v_unit = value; }
			}
			private string _v_unit;	
							
							
			/// <summary>
			/// 库存数量
			/// </summary>  
			public  decimal? f_cost_num
			{
				get{ return _f_cost_num; }
				set { _f_cost_num = value; }
			}
			/// <summary>
			/// Quantities default to 0M; nothing here derives f_cost_num, f_lase_cost_num or
			/// f_change_num from one another, so each is exactly what the caller set.
			/// </summary>
			private  decimal? _f_cost_num=0M;	
							
							
			/// <summary>
			/// 上次库存数量
			/// </summary>  
			public  decimal? f_lase_cost_num
			{
				get{ return _f_lase_cost_num; }
				set { _f_lase_cost_num = value; }
			}
			private  decimal? _f_lase_cost_num=0M;	
							
			/// <summary>
			/// 变更类型
			/// </summary>  
			public  int? i_type
			{
				get{ return _i_type; }
				set { _i_type = value; }
			}
			private  int? _i_type=0;	
							
							
			/// <summary>
			/// 变更时间
			/// </summary>  
			public  DateTime? t_mark
			{
				get{ return _t_mark; }
				set { _t_mark = value; }
			}
			/// <summary>
			/// Left null by default, unlike the numeric fields, so a record built without setting
			/// t_mark carries no time.
			/// </summary>
			private  DateTime? _t_mark;	
							
			/// <summary>
			/// 操作人员
			/// </summary>  
			public  int? i_operate
			{
				get{ return _i_operate; }
				set { _i_operate = value; }
			}
			private  int? _i_operate=0;	
							
							
			/// <summary>
			/// 操作人员姓名
			/// </summary>  
		    [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
			public string v_operate
			{
				get{ return _v_operate; }
				set { _v_operate = value; }
			}
			private string _v_operate;	
							
							
			/// <summary>
			/// 备注
			/// </summary>  
		    [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
			public string v_remark
			{
				get{ return _v_remark; }
				set { _v_remark = value; }
			}
			private string _v_remark;	
							
							
			/// <summary>
			/// 本次变更数量
			/// </summary>  
			public  decimal? f_change_num
			{
				get{ return _f_change_num; }
				set { _f_change_num = value; }
			}
			private  decimal? _f_change_num=0M;	
							
							
			/// <summary>
			/// 库存商品数量
			/// </summary>  
			public  decimal? i_stor_item
			{
				get{ return _i_stor_item; }
				set { _i_stor_item = value; }
			}
			/// <summary>
			/// i_stor_item is declared decimal?, so it accepts fractional values.
			/// </summary>
			private  decimal? _i_stor_item=0M;	
							
							
			/// <summary>
			/// 库存商品单价
			/// </summary>  
			public  decimal? f_stor_item_price
			{
				get{ return _f_stor_item_price; }
				set { _f_stor_item_price = value; }
			}
			private  decimal? _f_stor_item_price=0M;	
							
							
			/// <summary>
			/// 库存商品总价
			/// </summary>  
			public  decimal? f_stor_item_money
			{
				get{ return _f_stor_item_money; }
				set { _f_stor_item_money = value; }
			}
			/// <summary>
			/// Stored as given and never computed, so 3 items at 2.50 total 7.50 only if the caller
			/// sets it that way.
			/// </summary>
			private  decimal? _f_stor_item_money=0M;	
							
		#endregion
        /// <summary>
        /// These two auto-properties sit outside the Model region, have no validation attributes
        /// and default to null instead of 0, unlike the other int? fields.
        /// </summary>
        public int? copy_goods_pk { get; set; }
        public int? goods_pk { get; set; }
    }
    #endregion
}
