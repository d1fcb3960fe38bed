using System;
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
            // The new line starts empty, so the server key and name fields below are built only
            // from the prestore item.
            GarviTro.bill_order_item newItem = new GarviTro.bill_order_item();
            newItem.i_delete = 0;
            newItem.f_amount = item.f_amount;
            newItem.i_status = item.i_status;
            // Value throws InvalidOperationException when the prestore item has no discount, so
            // the item must carry one.
            newItem.i_discount = item.i_discount.Value;
            newItem.f_total_money = item.f_total_money;
            newItem.f_modify_price = item.f_modify_price;
            newItem.f_integral = item.f_item_integral;
            newItem.s_remark = item.s_remark;
            newItem.t_return_operator_time = DateTime.Now;
            newItem.s_return_operator_name = PublicVariables.CurrentUser.s_name;
            newItem.i_return_operator_pk = PublicVariables.CurrentUser.i_id;
            newItem.s_server_name = item.s_server_name;
            // The main server name copies the single server name, not the combined list built
            // below.
            newItem.s_main_server_name = item.s_server_name;
            newItem.s_card_no = item.s_card_no;
            newItem.s_member_name = item.s_member_name;
            newItem.i_order_item_type = 0;
            newItem.f_order_operator_money = item.f_salesman_money;
            newItem.i_ydc = item.i_ydc;
            newItem.t_order_operator_time = item.t_place_order_time;
            // Adding null to a string gives the other text, so server keys "3" and assist keys "5"
            // give "3,5,". An empty assist list gives "3,,".
            newItem.s_server_pks = newItem.s_server_pks + item.s_server_pks + "," + item.s_assist_server_pks + ",";
            newItem.s_server_names = newItem.s_server_names + item.s_server_names + "," + item.s_assist_server_names + ",";
            // Convert.ToInt32 turns a null list type into 0 and throws FormatException for text
            // that is not a number.
            newItem.i_item_list_type = Convert.ToInt32(item.s_item_list_type);
            newItem.s_unit = item.s_unit;
            newItem.f_price = item.f_price;
            newItem.s_spec = item.s_spec;
            newItem.s_image = item.s_image;
            newItem.i_goods_type = item.i_item_classify;
            newItem.t_create_time = item.t_create_time;
            // These operator fields are overwritten with the current user at the end of the
            // method. The prestore operator survives only in the order operator fields set next.
            newItem.i_operator_pk = item.i_operator_pk;
            newItem.s_operator_name = item.s_operator_name;
            newItem.s_order_operator_name = item.s_operator_name;
            newItem.i_order_operator_pk = item.i_operator_pk;
            // Goods type 0 is looked up as a server item, 1 as goods and 2 as a package. Any other
            // value, or a failed lookup, leaves the type, name and code unset. Packages never set
            // i_type_pk.
            if (newItem.i_goods_type == 0)
            {
                // Value throws when the item has no item key.
                GarviTro.base_server_item_info obj = GarviTro.ServerItemInfo.IBLL.IServerItemInfo.Desc(item.i_item_pk.Value);
                if (obj != null)
                {
                    newItem.i_type_pk = obj.i_type_pk;
                    newItem.s_goods_name = obj.s_name;
                    newItem.s_goods_code = obj.s_code;
                }
            }
            else if (newItem.i_goods_type == 1)
            {
                GarviTro.base_goods_info goods = GarviTro.GoodsInfo.IBLL.IGoodsInfo.Desc(item.i_item_pk.Value);
                if (goods != null)
                {
                    newItem.i_type_pk = goods.i_type_pk;
                    newItem.s_goods_name = goods.s_name;
                    newItem.s_goods_code = goods.s_code;
                }
            }
            else if (newItem.i_goods_type == 2)
            {
                GarviTro.sale_package_data package = GarviTro.Package.IBLL.IPackage.Desc(item.i_item_pk.Value);
                if (package != null)
                {
                    newItem.s_goods_name = package.s_name;
                    newItem.s_goods_code = package.s_code;
                }
            }
            newItem.s_goods_no = item.s_item_no;
            newItem.s_bill_code = item.s_bill_code;
            newItem.s_prestore_code = item.s_prestore_code;
            newItem.i_goods_pk = item.i_item_pk;
            // This must stay after the copy above, because the creator of the order line is the
            // current user, not the prestore operator.
            newItem.i_operator_pk = PublicVariables.CurrentUser.i_id;
            newItem.s_operator_name = PublicVariables.CurrentUser.s_name;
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
            // The out message must be set on every path; an allowed change returns an empty
            // message.
            message = "";
            if (prestoreItemModel == null)
            {
                message = "项目不存在。";
                return false;
            }

            // Checks run in this order, so an item failing several of them reports only the first
            // reason.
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

            if (prestoreItemModel.s_item_list_type == "2")
            {
                message = "该项目类型无法进行变更。";
                return false;
            }

            if (!string.IsNullOrEmpty(prestoreItemModel.s_bill_code))
            {
                message = "项目已被使用，无法进行变更。";
                return false;
            }

            // Status 2 refuses the change only when the item is a package gift.
            if (prestoreItemModel.i_status == 2)
            {
                if (zsFlag == true)
                {
                    message = "赠送已过期，无法进行变更。";
                    return false;
                }
            }

            // A package item must still exist and be marked as a gift to be changed. A missing
            // package refuses the change, and a null item key throws here.
            if (prestoreItemModel.s_item_list_type == "1")
            {
                GarviTro.sale_package_data sale = GarviTro.Package.IBLL.IPackage.Desc(prestoreItemModel.i_item_pk.Value);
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
            // The null check must come first, because every later check reads the item.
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

            if (prestoreItemModel.s_item_list_type == "2")
            {
                message = "该项目类型无法进行变更。";
                return false;
            }

            // List type "2" and package type "1" are both refused here, so only other list types
            // reach the later checks.
            if (prestoreItemModel.s_item_list_type == "1")
            {
                message = "套餐项目无法更换服务师。";
                return false;
            }

            if (!string.IsNullOrEmpty(prestoreItemModel.s_bill_code))
            {
                message = "项目已被使用，无法进行变更。";
                return false;
            }

            // Only items with classify 0 can have their server replaced.
            if (prestoreItemModel.i_item_classify != 0)
            {
                message = "服务项目不允许更换服务师。";
                return false;
            }
            message = "";
            return true;
        }
    }
}
