/*
 * Builds and sends a hand card's grid model, and checks whether two hand cards can take part in a
 * transfer between their bills. SendHandDataModel resolves a group number and loads the card's
 * type. It attaches the linked service item, goods or package according to the type's item kind,
 * resets the money fields and passes the model on to SendOutHand. IsTransferAccountsHand looks up
 * both cards by number and runs the incoming check, then the outgoing check, then a same-card test
 * and, when the device setting allows, a same-group test. It stops at the first failure and leaves
 * that failure's text in message.
 */
using System;
using ElmeVia.Models.Model;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using QuaviNex.Log;

namespace ElmeVia.Modules.HandManagers
{
    /// <summary>
    /// 房卡信息管理操作类
    /// </summary>
    public partial class HandInfoManager
    {


        /// <summary>
        /// 发送房卡实体类
        /// </summary>
        /// <param name="handModel">房卡实体类</param>
        /// <param name="message">错误信息</param>
        /// <param name="handGropuNo">房卡组号</param>
        /// <param name="staffInfo">操作员信息</param>
        public static void SendHandDataModel(base_hand_info handModel,ref string message, string handGropuNo = "",emp_staff_info staffInfo=null)
        {
            // An empty or null group number is replaced by one from HandManager, so every card
            // sent here goes out with a group number.
            if (string.IsNullOrEmpty(handGropuNo))
            {
                handGropuNo = HandManager.Instance.GetHandGroup();
            }

            //数据库操作实体类
            base_hand_type handGoodsTypeInfo = HandManager.Instance.GetHandTypeModel(handModel.i_type_pk);

            //添加dategride集合
            ZenrarenDataGridModel useHand = new ZenrarenDataGridModel();

            // With no type found, the model is still sent with only the card, the staff and the
            // cleared money fields, and ServerItemAmount keeps its default.
            if (handGoodsTypeInfo != null)
            {
                //获取房卡价格
                useHand.ServerItemAmount = handGoodsTypeInfo.f_goods_amount ?? 1;

                // i_item_type picks which item field is filled: 0 fills a service item, 1 a goods
                // record and 2 a package, while any other value fills none. Each branch reads
                // i_goods_pk.Value, so the type must carry a goods key.
                if (handGoodsTypeInfo.i_item_type == 0)
                {
                    // The three branches differ only in which lookup fills which field. A log
                    // entry is written only when that lookup returns an item.
                    useHand.ServerItem = GoodsManagement.Instance.GetServiceItemModel(handGoodsTypeInfo.i_goods_pk.Value);
                    if (useHand.ServerItem != null)
                    {
                        string itemMsg = string.Format("操作工号:[{0}],操作人:[{1}],房卡流水号:[{2}],押金:[{3}],个人信息:[{4}]", PublicVariables.CurrentUser.pk, PublicVariables.CurrentUser.v_name, handModel.v_no, useHand.YajinMoney, useHand.MemData);
                        LogHelper.WriteInfoLog("SendHandDataModel", itemMsg, 0);
                    }
                }
                else if (handGoodsTypeInfo.i_item_type == 1)
                {
                    useHand.GoodsItem = GoodsManagement.Instance.GetGoodsModel(handGoodsTypeInfo.i_goods_pk.Value);
                    if (useHand.GoodsItem != null)
                    {
                        string goodsMsg = string.Format("操作工号:[{0}],操作人:[{1}],房卡流水号:[{2}],押金:[{3}],个人信息:[{4}]", PublicVariables.CurrentUser.pk, PublicVariables.CurrentUser.v_name, handModel.v_no, useHand.YajinMoney, useHand.MemData);
                        LogHelper.WriteInfoLog("SendHandDataModel", goodsMsg, 0);
                    }
                }
                else if (handGoodsTypeInfo.i_item_type == 2)
                {
                    useHand.PackageItem = MarketingProgramManager.Instance.GetPackageDataModel(handGoodsTypeInfo.i_goods_pk.Value);
                    if (useHand.PackageItem != null)
                    {
                        string packageMsg = string.Format("操作工号:[{0}],操作人:[{1}],房卡流水号:[{2}],押金:[{3}],个人信息:[{4}]", PublicVariables.CurrentUser.pk, PublicVariables.CurrentUser.v_name, handModel.v_no, useHand.YajinMoney, useHand.MemData);
                        LogHelper.WriteInfoLog("SendHandDataModel", packageMsg, 0);
                    }
                }
            }

            useHand.HandInfoData = handModel;
            // Deposit, payment way and commission are cleared on every send, whatever the card
            // type or linked item.
            useHand.YajinMoney = 0;
            useHand.CashierWay = null;
            useHand.BillCommissionMoney = 0;

            // The opening staff is filled only when a staff member is passed; the operator is
            // always the logged-in user.
            if (staffInfo != null)
            {
                useHand.KtEmpModel = staffInfo;
                useHand.OpenBillingStaffName = staffInfo.v_name;
            }

            #region 调用发送房卡数据方法

            // HandInfoData is the caller's own handModel object, so the caller's card now carries
            // the group number too, including one generated above.
            useHand.HandInfoData.v_zuhao_no = handGropuNo;

            // No bill number is passed, so SendOutHand takes a new one.
            SendOutHand(useHand, handGropuNo, ref message, null);

            #endregion

        }



        #region 房卡数据校验

        /// <summary>
        /// 是否为转账操作的房卡状态
        /// 此转账操作是指转账中的操作,在转账操作时判断房卡是否能用来进行转账操作
        /// 1.转入房卡不为空
        /// 
        /// </summary>
        /// <param name="useID">转入方房卡</param>
        /// <param name="selectID">转出房卡</param>
        /// <param name="useHandInfo">转入方房卡对象</param>
        /// <param name="selectHandInfo">转出方房卡对象</param>
        /// <param name="message">返回验证信息</param>
        /// <returns></returns>
        public static bool IsTransferAccountsHand(string useID, string selectID, ref base_hand_info useHandInfo, ref base_hand_info selectHandInfo, ref string message)
        {
            //获取转入方房卡对话的信息
            useHandInfo = HandManager.Instance.GetHandInfoModelByNo(useID);
            //验证信息的基本消息
            message = "";

            #region 报错内容

            // The incoming card is checked first. If it fails, the outgoing card is never looked
            // up and selectHandInfo keeps the value the caller passed in.
            if (!IsUseTransferAccountsHand(useHandInfo, ref message))
            {
                return false;
            }

            selectHandInfo = HandManager.Instance.GetHandInfoModelByNo(selectID);

            if (!IsSelectTransferAccountsHand(selectHandInfo, ref message))
            {
                return false;
            }

            // Both cards have passed their checks, so neither is null here; this rejects a
            // transfer between a card and itself.
            if (useHandInfo.pk == selectHandInfo.pk)
            {
                message = "转入方房卡流水号不能与转出方相同";
                return false;
            }

            // The setting is read only after the same-card test. With the rule on, cards in groups
            // A1 and A2 fail; with the setting "0", they pass.
            if (IsTransferBillOneGroup() && useHandInfo.v_zuhao_no != selectHandInfo.v_zuhao_no)
            {
                message = "转入方房卡与转出方房卡的组号不同";
                return false;
            }

            #endregion

            return true;
        }


        /// <summary>
        /// 判断转账选项是否为选项状态
        /// </summary>
        /// <returns></returns>
        private static bool IsTransferBillOneGroup()
        {
            //获取分按转账的设置信息
            string isTransferBillOneGroup = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_transfer_bill_one_group);

            // A null or empty setting counts as on. Only the value "0" (unchecked in the settings
            // window) turns off the same-group rule; any other value leaves it on.
            if (string.IsNullOrEmpty(isTransferBillOneGroup)) return true;

            if (isTransferBillOneGroup.Equals("0")) return false;

            return true;
        }

        /// <summary>
        /// 转出方新的验证方法
        /// </summary>
        /// <param name="handInfoModel"></param>
        /// <returns></returns>
        public static bool IsUseTransferAccountsHand(base_hand_info handInfoModel, ref string message)
        {
            //相关错误案信息的内容
            message = "";



            // The checks run in order, and the first failure sets message and returns false.
            // Because message is cleared first, a card that passes leaves it empty.
            if (handInfoModel == null)
            {
                message = "请选择转入房卡";
                return false;
            }
            // Only status 1 is accepted; any other status fails.
            if (handInfoModel.i_status != 1)
            {
                message = string.Format("请选择[卡状态-正常且为已操作]状态的房卡.y", handInfoModel.v_no);
                
                return false;
            }
            
            // A card's bill order is looked up by the bill number the card carries.
            bill_order_data billOrderInfo1 = BillsManager.Instance.GetBillOrderDataModel(handInfoModel.v_dd_no);

            if (billOrderInfo1 == null)
            {
                message = string.Format("房卡:[{0}]流水账为空", handInfoModel.v_no);
                return false;
            }


            decimal f_deposit_money = 0;


            // The floor is zero, so only a negative deposit fails; for example, 0 passes and -10
            // fails.
            if (billOrderInfo1.f_deposit_money < f_deposit_money)
            {
                message = string.Format("房卡:[{0}]所收押金不足请重新选择", handInfoModel.v_no);
                return false;
            }

            // A bill order found for the card must still carry its own number.
            if (string.IsNullOrEmpty(billOrderInfo1.v_no))
            {
                message = string.Format("房卡:[{0}]流水账单号为空", handInfoModel.v_no);
                return false;
            }


            return true;
        }

        /// <summary>
        /// 分单验证转出方房卡是不是可用的
        /// </summary>
        /// <param name="handInfo"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static bool IsSelectTransferAccountsHand(object handInfo, ref string message)
        {
            // The parameter is typed as object, so anything that is not a base_hand_info becomes
            // null and fails with the same empty-card message.
            base_hand_info selectHandInfo = handInfo as base_hand_info;

            if (selectHandInfo == null)
            {
                message = "转出方房卡不能为空";
                return false;
            }
            // The outgoing card must have the same status 1 that the incoming card needs.
            int i_status = 1;

            if (selectHandInfo.i_status != i_status)
            {
                message = "转出方房卡[卡状态-正常 且 闲置]的状态请重新选择";
                return false;
            }
            // Unlike the incoming check, the outgoing card's bill order is only checked for
            // existence, not for deposit or bill number.
            bill_order_data billOrderInfo1 = BillsManager.Instance.GetBillOrderDataModel(selectHandInfo.v_dd_no);

            if (billOrderInfo1 == null)
            {
                message = "转出方房卡的流水账为空";
                return false;
            }


            // message is cleared here only on success; each failure above overwrites it with its
            // own text.
            message = "";
            return true;
        }
        #endregion

    }
}
