/*
 * Checks a swiped member card at an access gate and, depending on the gate's member type, either
 * charges a fixed consumption price or deducts usage counts. The card is looked up by serial
 * number and turned away if it is missing, if the card or member status is abnormal, or if the
 * balance is null or negative. Consumption gates build an order with its checkout, points, item
 * and payment records and store them. Time gates add up the remaining counts from two item-time
 * records, deduct the gate's count, print a ticket and may send an SMS.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using IxdaVio.Model;
using ElmeVia.Modules.SMSFunction;

namespace ElmeVia.Modules.AccessGate
{
    public partial class AccessGateOperation
    {
        /// <summary>
        /// Returns true to let the member pass and false to refuse. Text is only ever appended to
        /// message, never reset, so the caller receives the full trail of checks.
        /// </summary>
        public static Boolean judgeMemberCardInfo(SwipeCardModelInfo gateModel, base_mdz_device_info deviceInfo, ref String message)
        {
            Int32? iCardStatus;
            Decimal? decTotalMoney;
            Boolean isValid = false;
            mem_type memconsumptionType, memPeriodType;
            base_mdz_device_info_mem gatePriceModel, gatePeriodModel;

            message += string.Format("\r\n刷卡卡号: {0}", gateModel.CardSerialNo);

            mem_data memberInfo = MemberDAL.Instance.GetMemberInfoBySerialNo(gateModel.CardSerialNo);
            if (memberInfo == null)
            {
                message += "\r\n未找到该卡信息";
                return isValid;
            }

            iCardStatus = memberInfo.i_card_status;
            if (iCardStatus.HasValue == false || iCardStatus.Value != (int)MemCardStatus.MemCardStatusNormal)
            {
                message += "\r\n该卡状态异常";
                return isValid;
            }

            if (memberInfo.i_status != 0)
            {
                message += "\r\n该会员状态异常";
                return isValid;
            }

            decTotalMoney = memberInfo.f_total_money;
            if (decTotalMoney.HasValue == false || decTotalMoney.Value < 0)
            {
                message += "\r\n该卡余额异常";
                return isValid;
            }

            message += string.Format("\r\n会员卡号: {0}", memberInfo.v_card_no);

            if (deviceInfo.i_member_type == (int)DeviceMemberType.MemberTypeConsumption)
            {
                memconsumptionType = MemberDAL.Instance.GetMemberType(memberInfo.i_mem_type_pk);
                if (memconsumptionType == null)
                {
                    message += "\r\n该卡类型不存在";
                    return isValid;
                }

                // If no price row exists for this gate and member type, the price stays 0 and an
                // order for zero yuan is still created.
                Decimal decFoodPrice = 0;
                gatePriceModel = DeviceDAL.Instance.GetDeviceMemberModel(deviceInfo.pk_id, memconsumptionType.pk_id);
                if (gatePriceModel != null)
                {
                    decFoodPrice = gatePriceModel.f_member_money.Value;
                }
                message += string.Format("\r\n本次消费 {0} 元", decFoodPrice);

                Decimal availableMoney = 0;
                String usableMessage = "";
                // memberCheckoutUsable fills availableMoney. On failure its own explanation is
                // added to message. The amount it returns is then compared with the price below.
                if (memberCheckoutUsable(memconsumptionType, memberInfo,
                    decFoodPrice, false, decFoodPrice, ref availableMoney, out usableMessage) == false)
                {
                    message += usableMessage;
                    return isValid;
                }

                if (availableMoney < decFoodPrice)
                {
                    message += "\r\n卡内余额不足";
                    return isValid;
                }

                bill_order_data orderData = BillOrderData.createOrderData();
                message += string.Format("\r\n订单号: {0}", orderData.v_order_no);

                // decFoodPrice and orderData are passed by ref, so the checkout and order item
                // built next use whatever values these helpers leave behind.
                List<bill_payment> paymentList = createMemberPaymentList(ref orderData, memberInfo, ref decFoodPrice, 0);

                bill_order_data_jfzd memberOrderData = null;
                bill_checkout_info memberCheckout = memberCheckoutInfoInsertWith(ref orderData,
                    decFoodPrice, memberInfo, ref memberOrderData, 0);

                bill_order_item itemCheckout = BillOrderItem.createOrderItemInfo(decFoodPrice);

                orderData.v_member_char_no = memberInfo.v_member_char_no;
                orderData.v_member_name = memberInfo.v_real_name;
                orderData.v_card_no = memberInfo.v_card_no;

                PayingOptionsOperation.OpeSetPaying(decimal.Zero, decimal.Zero, decFoodPrice, memberInfo);

                // The order, checkout, points and item records are inserted first, then each
                // payment row.
                BillDAL.Instance.insertOrderDataInfo(orderData);
                BillDAL.Instance.insertCheckoutInfo(memberCheckout);
                BillDAL.Instance.insertOrderDataJfzdInfo(memberOrderData);
                BillDAL.Instance.insertOrderItemInfo(itemCheckout);

                if (paymentList != null && paymentList.Count > 0)
                {
                    foreach (bill_payment payItem in paymentList)
                    {
                        BillDAL.Instance.insertBillPaymentInfo(payItem);
                    }
                }

                return true;
            }

            // A gate whose member type is neither consumption nor time lets the member through
            // without any charge.
            if (deviceInfo.i_member_type != (int)DeviceMemberType.MemberTypeTime)
            {
                return true;
            }

            memPeriodType = MemberDAL.Instance.GetMemberType(memberInfo.i_mem_type_pk);
            if (memPeriodType == null)
            {
                message += "\r\n该卡类型不存在";
                return isValid;
            }

            gatePeriodModel = DeviceDAL.Instance.GetDeviceMemberModel(deviceInfo.pk_id, memPeriodType.pk_id);
            // With no per-type setting for this gate, nothing is deducted and entry is allowed.
            if (gatePeriodModel == null)
            {
                return true;
            }

            if (gatePeriodModel.f_member_time <= 0)
            {
                message += string.Format("\r\n{0} 无需扣除次数", memPeriodType.v_type_name);
                return true;
            }

            if (gatePeriodModel.i_server_item_pk == 0)
            {
                message += string.Format("\r\n{0} 未设置计次项目", memPeriodType.v_type_name);
                return true;
            }

            base_server_item_info serverItemInfo = ServerItemDAL.Instance.GetServerItemInfo(gatePeriodModel.i_server_item_pk.Value);
            if (serverItemInfo == null)
            {
                message += string.Format("\r\n{0} 的计次项目不存在", memPeriodType.v_type_name);
                return isValid;
            }

            int iTotalTime = 0;
            List<mem_items_time_data> itemTimeList = new List<mem_items_time_data>();
            // Two count sources are read: one keyed by the service item's own key with flag 0, and
            // one keyed by the item's time-type key with flag 2. Only records with a positive
            // count join the list that is passed to deduction.
            mem_items_time_data itemTimeModel = MemberDAL.Instance.GetItemTimeData(serverItemInfo.pk_id,
                memberInfo.v_member_char_no, 0);
            mem_items_time_data itemTimeRecall = MemberDAL.Instance.GetItemTimeData(serverItemInfo.i_server_item_time_type_pk,
                memberInfo.v_member_char_no, 2);

            if (itemTimeModel != null && itemTimeModel.i_total_time > 0)
            {
                itemTimeList.Add(itemTimeModel);
                iTotalTime = itemTimeModel.i_total_time.Value;
            }

            if (itemTimeRecall != null && itemTimeRecall.i_total_time > 0)
            {
                itemTimeList.Add(itemTimeRecall);
                iTotalTime += itemTimeRecall.i_total_time.Value;
            }

            // For example, counts of 3 and 2 give a total of 5. A gate cost of 4 passes, while a
            // cost of 6 or a total of 0 is refused.
            if (iTotalTime == 0 || (decimal)iTotalTime < gatePeriodModel.f_member_time)
            {
                message += string.Format("\r\n会员 {0} 的 {1} 剩余次数不足",
                    memberInfo.v_member_char_no, serverItemInfo.v_server_item_name);
                return isValid;
            }

            // Convert.ToInt32 rounds a fractional count to the nearest integer, with halves going
            // to the even number, so a cost of 2.5 deducts 2.
            Boolean isDeduction = deductRecallTimeItemData(memberInfo, itemTimeList, serverItemInfo,
                Convert.ToInt32(gatePeriodModel.f_member_time));
            // A failed deduction still returns true, so the gate opens but no ticket is printed
            // and no SMS is sent.
            if (isDeduction == false)
            {
                return true;
            }

            // The ticket data comes from the class-level _currRechargeTimeModel, not from a local
            // value, so it reflects whatever that shared field holds after the deduction.
            PrintOperation.PrintRechargeTimeTicket(PrintOperation.GetRechargeTimePrintData(_currRechargeTimeModel));

            // An SMS is sent only when i_send_sms is 0 and a phone number is present.
            if (memberInfo.i_send_sms == 0 && string.IsNullOrEmpty(memberInfo.v_phone) == false)
            {
                SMSFunctionManager.SendSMSNofityForDeductionTimes(new List<mem_data> { memberInfo }, "", _record);
            }

            return true;
        }
    }
}
