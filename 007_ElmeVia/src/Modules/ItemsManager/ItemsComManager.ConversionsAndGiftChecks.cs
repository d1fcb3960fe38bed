/*
 * Converts item lines between two bill forms and decides whether a prestored line may be changed.
 * getPrestoreItemTransitionOrderItem builds an order line from a prestore line. It copies amounts
 * and staff, stamps the logged-in user from PublicVariables.CurrentUser, and fills goods name,
 * number and type from the service, goods or package lookup picked by i_item_classify.
 * getOrderItemTransitionPrestoreItem goes the other way, turning an order line into a single-unit
 * prestore line with its total recomputed. IsGiveItemMessage and IsReplaceServer run ordered
 * checks on a prestore line and stop at the first failure, returning false with a message, or true
 * with an empty message.
 */
using System;
using System.Runtime.CompilerServices;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.ItemsManager
{
    /// <summary>
    /// 项目管理，点单相关接口
    /// </summary>
    public partial class ItemsComManager
    {
       
        /// <summary>
        /// 预存项目，套餐转正式项目
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static GarviTro.bill_order_item getPrestoreItemTransitionOrderItem(GarviTro.bill_prestore_item item)
        {
            GarviTro.bill_order_item newItem = new GarviTro.bill_order_item();
            newItem.i_delete = 0;
            newItem.f_amount = item.f_amount;
            newItem.i_status = item.i_status;
            // i_discount is read with .Value, so a prestore line with no discount throws
            // InvalidOperationException before any lookup runs.
            newItem.i_discount = item.i_discount.Value;
            newItem.f_total_money = item.f_total_money;
            newItem.f_modify_price = item.f_modify_price;
            newItem.f_integral = item.f_item_integral;
            newItem.v_mark = item.v_mark;
            // The return-operator fields are not copied from the prestore line; they take the
            // current time and the logged-in user read from PublicVariables.CurrentUser.
            newItem.t_return_operator_time = DateTime.Now;
            newItem.v_return_operator_name = PublicVariables.CurrentUser.v_name;
            newItem.i_return_operator_pk = PublicVariables.CurrentUser.pk;
            newItem.v_sp_name = item.v_sp_name;
            // The server number goes with the server name; the staff lists are built below.
            newItem.v_sp_no = item.v_sp_no;
            newItem.v_hand_no = item.v_hand_no;
            newItem.v_room_name = item.v_room_name;
            // The order line type is fixed at 0, whatever the prestore line held.
            newItem.i_order_item_type = 0;
            newItem.f_order_operator_money = item.f_salesman_money;
            newItem.i_ydc = item.i_ydc;
            newItem.t_order_operator_time = item.t_place_order_time;
            // Adding null to a string gives the other text, so non-specified keys "3" and specified
            // keys "5" give "3,5,". An empty specified list gives "3,,".
            newItem.v_commission_staff_pk = newItem.v_commission_staff_pk + item.v_no_specify_guest_pk + "," + item.v_specify_guest_pk + ",";
            newItem.v_commission_staff_name = newItem.v_commission_staff_name + item.v_no_specify_guest_name + "," + item.v_specify_guest_name + ",";
            // The list type is text on the prestore line ("普通", "之一" ... besides numbers); text
            // that is not a number gives 0 on the order line.
            newItem.i_item_list_type = GarviTro.Common.DataExtensions.ConvertStringToInt(item.i_item_list_type);
            newItem.v_unit_name = item.v_danwei_name;
            newItem.f_price = item.f_price;
            newItem.v_specs = item.v_specs;
            newItem.v_type_name = item.v_item_type_name;
            newItem.i_goods_type = item.i_item_classify;
            newItem.t_create_time = item.t_create_time;
            newItem.i_operator_pk = item.i_operator_pk;
            newItem.v_operator_name = item.v_operator_name;
            newItem.i_order_operator_name = item.v_operator_name;
            newItem.i_order_operator_pk = item.i_operator_pk;
            // Branch 0 asks GetServiceItemModel, 1 GetGoodsModel and 2 GetPackageDataModel, each
            // keyed by i_item_pk.Value, which throws if the key is missing. If the lookup returns
            // null, or the classify is any other value, the goods name, number and type key stay
            // unset.
            if (newItem.i_goods_type == 0)
            {
                GarviTro.base_server_item_info obj = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                if (obj != null)
                {
                    newItem.i_type_pk = obj.i_type_pk;
                    newItem.v_goods_name = obj.v_name;
                    newItem.v_goods_no = obj.v_no;
                }
            }
            else if (newItem.i_goods_type == 1)
            {
                GarviTro.base_goods_info goods = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModel(item.i_item_pk.Value);
                if (goods != null)
                {
                    newItem.i_type_pk = goods.i_type_pk;
                    newItem.v_goods_name = goods.v_name;
                    newItem.v_goods_no = goods.v_no;
                }
            }
            else if (newItem.i_goods_type == 2)
            {
                // A package record gives only a name and number, so i_type_pk stays unset for
                // classify 2.
                GarviTro.sale_package_data package = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDataModel(item.i_item_pk.Value);
                if (package != null)
                {
                    newItem.v_goods_name = package.v_name;
                    newItem.v_goods_no = package.v_no;
                }
            }
            // The dishes key becomes the order line's guid, and the bill number and relevance key
            // are carried over unchanged.
            newItem.v_guid = item.v_dishes_key;
            newItem.v_bill_no = item.v_bills_no;
            newItem.v_relevance_key = item.v_relevance_key;
            newItem.i_goods_pk = item.i_item_pk;
            // This overwrites the operator copied from the prestore line above, so the operator
            // ends as the current user, while i_order_operator_pk and i_order_operator_name keep
            // the prestore line's operator.
            newItem.i_operator_pk = PublicVariables.CurrentUser.pk;
            newItem.v_operator_name = PublicVariables.CurrentUser.v_name;
            return newItem;
        }

        /// <summary>
        /// 赠送项目的修改状态说明，说明是否允许修改
        /// </summary>
        /// <param name="prestoreItemModel"></param>
        /// <param name="message">修改提示内容</param>
        /// <param name="zsFlag">项目是否属于套餐的赠送项目</param>
        /// <returns></returns>
        public static bool IsGiveItemMessage(GarviTro.bill_prestore_item prestoreItemModel, out string message, bool zsFlag = false)
        {
            // Starting with an empty message means a true result always comes back with "". The
            // checks run in a fixed order: missing line, i_status 1, i_ydc 2, i_pay_status 1, list
            // type "2", a trade number present, then the gift-specific checks below.
            message = "";
            if (prestoreItemModel == null)
            {
                message = "项目不存在。";
                return false;
            }

            // i_status 2 is handled further down, so this chain only stops status 1; other
            // statuses fall through.
            if (prestoreItemModel.i_status == 1)
            {
                message = "项目已过期，无法进行退款。";
                return false;
            }
            else if (prestoreItemModel.i_ydc == 2)
            {
                message = "项目当前状态无法进行变更。";
                return false;
            }
            else if (prestoreItemModel.i_pay_status == 1)
            {
                message = "项目已退款，无法再次退款。";
                return false;
            }

            if (prestoreItemModel.i_item_list_type == "2")
            {
                message = "该项目类型无法进行变更。";
                return false;
            }

            if (!string.IsNullOrEmpty(prestoreItemModel.v_trade_no))
            {
                message = "项目已被使用，无法进行变更。";
                return false;
            }

            // Status 2 blocks only when zsFlag is true; with the default false, a status-2 line
            // passes this check.
            if (prestoreItemModel.i_status == 2)
            {
                if (zsFlag == true)
                {
                    message = "赠送已过期，无法进行变更。";
                    return false;
                }
            }

            // Only package lines do a lookup. A package that is not found fails with the deleted
            // message, and one whose i_zengsong_flag is 0 fails as not a gift. For example, a
            // package line that passed the earlier checks and whose package has flag 1 returns
            // true.
            if (prestoreItemModel.i_item_classify == 2)
            {
                GarviTro.sale_package_data sale = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDataModel(prestoreItemModel.i_item_pk.Value);
                if (sale != null)
                {
                    if (sale.i_zengsong_flag == 0)
                    {
                        message = "套餐不属于赠送项目，无法进行变更。";
                        return false;
                    }
                }
                else
                {
                    message = "套餐项目已删除，无法使用。";
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// 更换服务师的修改状态说明，说明是否允许修改
        /// </summary>
        /// <param name="prestoreItemModel"></param>
        /// <param name="message">修改提示内容</param>
        /// <returns></returns>
        public static bool IsReplaceServer(GarviTro.bill_prestore_item prestoreItemModel, out string message)
        {
            // The first test here is i_op_status 0, a check IsGiveItemMessage does not make. A
            // null line is handled in the else branch, so prestoreItemModel is non-null in the
            // checks after this block.
            if (prestoreItemModel != null)
            {
                if (prestoreItemModel.i_op_status == 0)
                {
                    message = "项目已取消，无法进行变更。";
                    return false;
                }
                else if (prestoreItemModel.i_ydc == 2)
                {
                    message = "项目当前状态无法进行变更。";
                    return false;
                }
                else if (prestoreItemModel.i_status == 1)
                {
                    message = "项目已过期，无法进行更换服务师。";
                    return false;
                }
                else if (prestoreItemModel.i_pay_status == 1)
                {
                    message = "项目已退款，无法更换服务师。";
                    return false;
                }
            }
            else
            {
                message = "项目不存在。";
                return false;
            }

            if (prestoreItemModel.i_item_list_type == "2")
            {
                message = "该项目类型无法进行变更。";
                return false;
            }

            // List type "2" and package lines (classify 2) are both refused here, so only other
            // lines reach the later checks.
            if (prestoreItemModel.i_item_classify == 2)
            {
                message = "套餐项目无法更换服务师。";
                return false;
            }

            if (!string.IsNullOrEmpty(prestoreItemModel.v_trade_no))
            {
                message = "项目已被使用，无法进行变更。";
                return false;
            }

            // Classify 2 was refused above, so only classify 0 passes; goods lines (1) and any
            // other value are refused. A true result needs op status not 0, i_ydc not 2, i_status
            // not 1, pay status not 1, list type not "2", no trade number, and classify 0.
            if (prestoreItemModel.i_item_classify != 0)
            {
                message = "服务项目不允许更换服务师。";
                return false;
            }
            message = "";
            return true;
        }

		#region 转换已结账的客户订单明细为预结账账单明细
		/// <summary>
		/// 转换已结账的客户订单明细到预结账账单明细中
		/// </summary>
		/// <param name="item">订单明细项</param>
		/// <returns>预结账账单明细</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GarviTro.bill_prestore_item getOrderItemTransitionPrestoreItem(GarviTro.bill_order_item item) {
			GarviTro.bill_prestore_item prestoreItem = null;
			prestoreItem = new GarviTro.bill_prestore_item();
			//1：退菜；2：赠送菜品不参与提成计算；
			if (item.f_amount > 0) {
				prestoreItem.f_amount = 1;
				if (item.i_status == 1)
					prestoreItem.f_amount = -1;
			} else {
				prestoreItem.f_amount = item.f_amount;
			}
			prestoreItem.i_ydc = item.i_ydc;
			//被修改的价格默认与商品的价格一致
			prestoreItem.f_modify_price = item.f_price;
			prestoreItem.f_price = item.f_price;
			prestoreItem.i_chuda = 1;
			// The modify price was just set equal to the price, so a positive price is used as is,
			// and a missing price counts as 0. The total is amount × price rounded to two places
			// with Math.Round's default to-even rounding. For example, amount -1 at price 38.5
			// gives -38.50.
			var currentprice = item.f_price.HasValue ? item.f_price.Value : 0;
			if (prestoreItem.f_modify_price.HasValue && prestoreItem.f_modify_price.Value > 0)
				currentprice = prestoreItem.f_modify_price.Value;
			prestoreItem.f_total_money = (Math.Round(prestoreItem.f_amount.Value * currentprice, 2));
			// A gift line (status 2) or list type 2 is zeroed whatever its price.
			if (item.i_status == 2 || item.i_item_list_type == 2)
				prestoreItem.f_total_money = 0;
			prestoreItem.i_delete = 0;
			prestoreItem.i_item_pk = item.i_goods_pk;
			prestoreItem.i_item_classify = item.i_goods_type;
			// The op status, discount 100, pay status, member price, service duration, i_chuda and
			// i_jfjz are fixed defaults here, not taken from the order line.
			prestoreItem.i_op_status = 1;
			prestoreItem.i_operator_pk = item.i_order_operator_pk;
			prestoreItem.i_status = item.i_status;
			prestoreItem.i_discount = 100;
			prestoreItem.t_create_time = item.t_create_time;
			prestoreItem.f_member_price = 0;
			// The dc time and the place-order time both take the order operator time; the create
			// time is the order line's own.
			prestoreItem.t_dc_time = item.t_order_operator_time;
			prestoreItem.t_place_order_time = item.t_order_operator_time;
			prestoreItem.i_pay_status = 0;
			prestoreItem.i_service_duration = 0;
			// The line carries no commission: in this model commission is recorded at checkout
			// (emp_commission_record), and InitialItemCommission (ItemsComManager.8) writes fields
			// no entity of this model holds.
			prestoreItem.i_tcry_pk = item.i_return_operator_pk;
			prestoreItem.i_jfjz = 0;
			// The list type is stored as text, so order list type 2 becomes "2", which both
			// IsGiveItemMessage and IsReplaceServer refuse. The reverse conversion turns it back
			// into a number with ConvertStringToInt.
			prestoreItem.i_item_list_type = item.i_item_list_type.ToString();
			prestoreItem.i_add_clock_flag = item.i_add_clock_flag;
			return prestoreItem;
		}
		#endregion
    }
}
