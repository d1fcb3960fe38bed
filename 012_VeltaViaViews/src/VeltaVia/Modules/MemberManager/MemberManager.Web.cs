using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.WebManager;
using FenteTia.MessageBoxs;
using QuaviNex.Log;

namespace VeltaVia.Modules.MemberManager
{
    /// <summary>
    /// 线上会员：开启上传（isAllowUpload）时会员资料、余额、次数、积分和状态先同步到线上，
    /// 线上失败则提示并返回 false，调用方不再保存本地；未开启上传时直接返回 true。
    /// </summary>
    public partial class MemberManager
    {
        private static bool isWebMember()
        {
            return WebServiceManager.Instance.isAllowUpload();
        }

        private static void showWebMessage(string message, string defaultMessage)
        {
            ZenrarenMessageBox.ShowWarning(string.IsNullOrEmpty(message) ? defaultMessage : message, "温馨提示");
        }

        /// <summary>
        /// 从线上取会员资料到本地（type 1 按卡号）。未开启上传时不取，返回 true。
        /// </summary>
        public static bool SelectWebMemberInfo(string keyword, int type, bool isShowMessage)
        {
            if (!isWebMember())
            {
                return true;
            }
            string message = "";
            bool result = WebServiceManager.Instance.SelectWebMemberInfo(keyword, type, ref message);
            if (!result && isShowMessage)
            {
                showWebMessage(message, "未找到线上会员信息！");
            }
            return result;
        }

        /// <summary>
        /// 线上会员：按卡号从线上刷新会员资料，并把本地最新资料放回 memData。
        /// </summary>
        public static bool IsWebMemberInfo(ref mem_data memData)
        {
            if (memData == null)
            {
                return false;
            }
            if (!isWebMember())
            {
                return true;
            }
            if (!SelectWebMemberInfo(memData.v_card_no, (int)ConditionalSale.cardNo, true))
            {
                return false;
            }
            mem_data newData = MemberProfileManager.Instance.getZLModel(memData.pk);
            if (newData != null)
            {
                memData = newData;
            }
            return true;
        }

        public static bool IsUpdateWebMemberInfo(mem_data zlModel, bool isCheckOut)
        {
            if (!isWebMember())
            {
                return true;
            }
            string message = "";
            mem_auxiliary_information auxiliaryInformation = MemberProfileManager.Instance.GetAuxiliaryInformationModel(zlModel.v_card_no);
            bool result = WebServiceManager.Instance.UpdateWebMemberInfo(zlModel, auxiliaryInformation, ref message, isCheckOut);
            if (!result)
            {
                showWebMessage(message, "线上会员资料更新失败！");
            }
            return result;
        }

        public static bool IsUpdateMemberProfileMoney(mem_data zlModel, mem_recharge_record czjlModel, List<mem_gift_item> giftItemList = null, List<emp_commission_record> empCommissionRecordList = null)
        {
            if (!isWebMember())
            {
                return true;
            }
            string message = "";
            bool result = WebServiceManager.Instance.UpdateMemberProfileMoney(zlModel, czjlModel, giftItemList, empCommissionRecordList, ref message);
            if (!result)
            {
                showWebMessage(message, "线上会员余额更新失败！");
            }
            return result;
        }

        public static bool IsUpdateMemberProfileTime(mem_data zlModel, mem_recharge_time_record memRechargeTimeRecordModel, List<mem_recharge_time_detail_record> detailModelList, int timeCount, string pastDdNo = "")
        {
            if (!isWebMember())
            {
                return true;
            }
            string message = "";
            bool result = WebServiceManager.Instance.UpdateMemberProfileTime(zlModel, memRechargeTimeRecordModel, detailModelList, timeCount, ref message, pastDdNo);
            if (!result)
            {
                LogHelper.WriteDebugLog(typeof(MemberManager), "会员计次 webservice 异常" + message);
                showWebMessage(message, "线上会员次数更新失败！");
            }
            return result;
        }

        public static bool IsReverseUpdateMemberProfileTime(mem_data zlModel, mem_recharge_time_record memRechargeTimeRecordModel, List<mem_recharge_time_detail_record> detailModelList, int timeCount)
        {
            if (!isWebMember())
            {
                return true;
            }
            string message = "";
            bool result = WebServiceManager.Instance.ReverseMemberProfileReviceTime(zlModel, memRechargeTimeRecordModel, detailModelList, timeCount, ref message);
            if (!result)
            {
                showWebMessage(message, "线上会员反充次失败！");
            }
            return result;
        }

        public static bool IsUpdateMemberProfileStatus(mem_data zlModel, int status, string remark, string newNo, string newCard, string inlayNo, int oldCardDeposit = 0)
        {
            if (!isWebMember())
            {
                return true;
            }
            string message = "";
            bool result = WebServiceManager.Instance.UpdateMemberProfileStatus(zlModel, status, remark, newNo, newCard, inlayNo, oldCardDeposit, ref message);
            if (!result)
            {
                showWebMessage(message, "线上会员状态更新失败！");
            }
            return result;
        }

        public static bool IsUpdateMemberIntegral(mem_data zlModel, mem_integral jfModel)
        {
            if (!isWebMember())
            {
                return true;
            }
            string message = "";
            bool result = WebServiceManager.Instance.UpdateMemberIntegral(zlModel, jfModel, ref message);
            if (!result)
            {
                showWebMessage(message, "线上会员积分更新失败！");
            }
            return result;
        }

        public static bool IsUpdateMemberProfileCoupon(mem_data zlModel, List<mem_discount_coupon> giveDiscountList, int type)
        {
            if (!isWebMember())
            {
                return true;
            }
            string message = "";
            bool result = WebServiceManager.Instance.UpdateMemberProfileCoupon(zlModel, giveDiscountList, type, ref message);
            if (!result)
            {
                showWebMessage(message, "线上会员优惠券更新失败！");
            }
            return result;
        }

        public static bool IsUpdateMemberProfileTransfer(mem_data zlModel, mem_recharge_record czjlModel, string intoCardNo)
        {
            if (!isWebMember())
            {
                return true;
            }
            string message = "";
            bool result = WebServiceManager.Instance.UpdateMemberProfileTransfer(zlModel, czjlModel, intoCardNo, ref message);
            if (!result)
            {
                showWebMessage(message, "线上会员转账失败！");
            }
            return result;
        }

        /// <summary>
        /// 批量清除某会员类型会员的余额/积分/次数（type 0/1/2）。
        /// </summary>
        public static bool IsBatchMemberProfileClearType(string hylxNo, int type)
        {
            if (!isWebMember())
            {
                return true;
            }
            string message = "";
            bool result = WebServiceManager.Instance.BatchMemberProfileClearType(hylxNo, type, ref message);
            if (!result)
            {
                showWebMessage(message, "线上会员批量清除失败！");
            }
            return result;
        }

        public static bool IsMemSignIn(string memNo)
        {
            if (!isWebMember())
            {
                return true;
            }
            string message = "";
            bool result = WebServiceManager.Instance.MemSignIn(memNo, ref message);
            if (!result)
            {
                showWebMessage(message, "线上会员签到失败！");
            }
            return result;
        }

        /// <summary>
        /// 会员结账请求：线上会员按订单扣款。
        /// </summary>
        public static bool IsMemberCheckoutRequest(string data, mem_data memData, string ddno)
        {
            if (!isWebMember())
            {
                return true;
            }
            string message = "";
            bool result = WebServiceManager.Instance.MemberCheckoutRequest(data, memData, ddno, ref message);
            if (!result)
            {
                showWebMessage(message, "线上会员结账失败！");
            }
            return result;
        }

        /// <summary>
        /// 把本地留下的未完成会员结账请求（bill_checkout_request）发给线上回滚。
        /// </summary>
        public static bool IsMemberCheckoutRollbackRequest()
        {
            if (!isWebMember())
            {
                return true;
            }
            List<bill_checkout_request> requestList = BillsManager.Instance.GetBillRequestList();
            if (requestList == null || requestList.Count == 0)
            {
                return true;
            }
            string message = "";
            bool result = WebServiceManager.Instance.MemberCheckoutRollbackRequest(requestList.Select(p => p.v_request_id).ToList(), ref message);
            if (!result)
            {
                LogHelper.WriteDebugLog(typeof(MemberManager), "会员结账回滚请求失败" + message);
            }
            return result;
        }
    }
}
