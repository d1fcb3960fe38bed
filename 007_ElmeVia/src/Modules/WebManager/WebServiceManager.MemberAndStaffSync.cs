/*
 * Forwards member and staff operations to API calls and returns whether each one succeeded. Most
 * member methods share one shape: start with result false, make one API call with the caller's
 * arguments and the ref message, sometimes rewrite message on failure, swallow any exception and
 * return the flag. The Boss variants and the staff methods return nothing. They pass a numeric
 * code and a key string to GetMemberInfoWebSjscj or GetWebSjscj, and the Boss variants first check
 * isBossAllowUpload and isAllowUpload. Some member methods call GetMemberInfoWebSjscj first and
 * hand the web_sjscjl it returns to the API call. Each member carries NoInlining, so the JIT keeps
 * it as a separate call.
 */
using System.Collections.Generic;
using GarviTro;
using ObleTra.API.MemberManager.MemberData;

namespace ElmeVia.Modules.WebManager
{
    public partial class WebServiceManager
    {
        #region 获取线上相关数据

        /// <summary>
        /// 根据会员信息搜索线上会员信息
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="type"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SelectWebMemberInfo(string keyword, int type, ref string message)
        {
            // Stays false unless the API call returns normally, so an exception thrown inside the
            // try makes the method return false.
            bool result = false;
            try
            {
                // keyword and type are passed through unchanged, and the API may write its own
                // text into message.
                result = APISelectMemberProfile.AddSelectMemProfileData(keyword, type, ref message);
                // The fixed not-found text replaces the API's message only when the call failed
                // and that message is non-empty. A failure with a null or empty message leaves
                // message as it was.
                if (!result && !string.IsNullOrEmpty(message))
                    message = "未找到会员信息";
            }
            catch
            {
            }
            // After a caught exception, message holds whatever it had before the call or whatever
            // the API wrote before throwing.
            return result;
        }

        #endregion

        #region 会员信息

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SelectWebMemberCheckoutInfo(string keyword, int type, ref string message)
        {
            bool result = false;
            try
            {
                // The same pattern as SelectWebMemberInfo, but with an empty string as the API's
                // third argument.
                result = APISelectMemeberCheckOut.AddSelectMemCheckOutData(keyword, type, "", ref message);
                if (!result && !string.IsNullOrEmpty(message))
                    message = "未找到会员信息";
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// 批量会员充值接口
        /// </summary>
        /// <param name="vInfo"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool BatchMemberProfileRechargeData(string vInfo, ref string message)
        {
            // Any exception from GetMemberInfoWebSjscj or the API call is caught, and false is
            // returned.
            bool result = false;
            try
            {
                // Builds a web_sjscjl from code 75 and vInfo before the API call. If this throws,
                // the recharge API is never reached.
                web_sjscjl entity = GetMemberInfoWebSjscj(75, vInfo);
                // The record from the previous line goes to the API in place of vInfo itself.
                result = APIBatchMemberProfileRecharge.BatchMemberProfileRechargeData(entity, ref message);
                if (!result && string.IsNullOrEmpty(message))
                    message = "";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool UpdateMemberProfileMoney(mem_data zlModel, mem_recharge_record czjlModel,
            List<mem_gift_item> GiftItemList, List<emp_commission_record> empCommissionRecordList, ref string message)
        {
            // The caller's model objects and both lists go to the API as they are. Nothing here
            // checks them for null or empty.
            bool result = false;
            try
            {
                // null is passed for the trailing parameter after ref message.
                result = APIUpdateMemberProfileMoney.UpdateMemProfileData(zlModel, czjlModel, GiftItemList,
                    empCommissionRecordList, ref message, null);
                if (!result && string.IsNullOrEmpty(message))
                    message = "";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool UpdateMemberProfileCoupon(mem_data zlModel, List<mem_discount_coupon> giveDiscountList, int type, ref string message)
        {
            // type is forwarded without checks, together with the coupon list to give.
            bool result = false;
            try
            {
                // Here the extra null argument comes before ref message rather than after it.
                result = APIUpdateMemberProfileCoupon.UpdateMemberProfileCoupon(zlModel, giveDiscountList, type, null, ref message);
                if (!result && string.IsNullOrEmpty(message))
                    message = "";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateBossMemberProfileMoney(int pk)
        {
            //判断是否允许上传
            if (!isBossAllowUpload())
                return;
            // Together with the check above, GetMemberInfoWebSjscj runs only when
            // isBossAllowUpload is true and isAllowUpload is false. In every other case the method
            // returns without doing anything.
            if (isAllowUpload())
                return;
            // pk is turned into its decimal string form, so pk 42 becomes "42". The record that
            // comes back is not used.
            GetMemberInfoWebSjscj(74, pk.ToString());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool UpdateMemberProfileTransfer(mem_data zlModel, mem_recharge_record czjlModel, string intoCardNo, ref string message)
        {
            bool result = false;
            try
            {
                // intoCardNo names the card taking the transfer. It goes to the API alongside both
                // models.
                result = APIUpdateMemberProfileTransfer.UpdateMemProfileTransfer(zlModel, czjlModel, intoCardNo, ref message, null);
                // A failure that comes with an API message is reported with a fixed
                // transfer-failure text instead.
                if (!result && !string.IsNullOrEmpty(message))
                    message = "更新会员转账信息至web服务器失败";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool UpdateMemberProfilePassword(string no, string oldPassword, int type, string newPassword, ref string message)
        {
            bool result = false;
            try
            {
                // The record is built from code 76 and the member number before the password call.
                // The same no value then goes to the API as well.
                web_sjscjl entity = GetMemberInfoWebSjscj(76, no);
                // The old password, new password and type are passed through as they are. No
                // comparison or check happens here.
                result = APIUpdateMemberProfilePassword.UpdateMemberProfilePasswordData(no, oldPassword, type, newPassword, entity, ref message);
                if (!result && !string.IsNullOrEmpty(message))
                    message = "更新会员密码至web服务器失败";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool UpdateMemberProfileType(string no, string hyLxNo, ref string message)
        {
            bool result = false;
            try
            {
                // Sends the member number and the type number hyLxNo. A failure with a message is
                // then reported with a fixed type-update text.
                result = APIUpdateMemberProfileType.UpdateMemberProfileTypeData(no, hyLxNo, ref message);
                if (!result && !string.IsNullOrEmpty(message))
                    message = "更新会员类型信息至web服务器失败";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool UpdateWebMemberInfoCardStatus(mem_data zlModel, mem_auxiliary_information auxiliaryInformationModel, ref string message)
        {
            bool result = false;
            try
            {
                // The auxiliary information model goes in as the last argument, after ref message.
                result = APIUpdateMemberProfileCardStatus.UpdateMemProfileData(zlModel, ref message, auxiliaryInformationModel);
                if (!result)
                {
                    // From here on, message is null or empty before it is formatted into the texts
                    // below.
                    if (!string.IsNullOrEmpty(message))
                        message = "";
                    // With no model, the result is the fixed missing-record text with message in
                    // {0}. A null message is formatted as empty.
                    if (zlModel == null)
                        message = string.Format("web端{0}操作的会员zl资料表不存在", message);
                    else
                    {
                        // A positive i_status selects the wording for a member in use on a
                        // grid. Zero or a negative value selects the plain wording.
                        if (zlModel.i_status > 0)
                            message = string.Format("当前{0}改变状态为{1}在当前表格上使用无法添加至云平台，{2}", zlModel.v_no, zlModel.i_card_status, message);
                        else
                            message = string.Format("当前{0}改变状态为{1}的会员资料，{2}", zlModel.v_no, zlModel.i_card_status, message);
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool UpdateMemberProfileTime(mem_data zlModel, mem_recharge_time_record memRechargeTimeRecordModel,
            List<mem_recharge_time_detail_record> detailModelList, int timeCount, ref string message, string pastDdNo = "")
        {
            bool result = false;
            try
            {
                // pastDdNo defaults to "" when the caller leaves it out, and it is forwarded after
                // the extra null argument.
                result = APIUpdateMemberProfileTime.UpdateMemberProfileTimeData(zlModel, memRechargeTimeRecordModel, detailModelList, timeCount, ref message, null, pastDdNo);
                if (!result && string.IsNullOrEmpty(message))
                    message = "";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateBossMemberProfileTime(int pk)
        {
            //判断是否允许上传
            if (!isBossAllowUpload())
                return;
            // Same gate as UpdateBossMemberProfileMoney. Only the code sent changes, 79 here.
            if (isAllowUpload())
                return;
            GetMemberInfoWebSjscj(79, pk.ToString());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool MemSignIn(string memNo, ref string message)
        {
            bool result = false;
            try
            {
                // Only the member number is sent. result is whatever the sign-in API returns.
                result = APIMemberSignIn.UpdateMemberProfileSignInData(memNo, ref message);
                if (!result && !string.IsNullOrEmpty(message))
                    message = "";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool BatchUpdateMemberProfileTime(mem_type zlModel, mem_recharge_time_record memRechargeTimeRecordModel,
            List<mem_recharge_time_detail_record> detailModelList, int timeCount, ref string message)
        {
            bool result = false;
            try
            {
                // Unlike UpdateMemberProfileTime, the first argument is a mem_type, and no extra
                // null is passed.
                result = APIBatchMemberProfileTime.BatchMemberProfileTime(zlModel, memRechargeTimeRecordModel, detailModelList, timeCount,
                    ref message);
                if (!result && string.IsNullOrEmpty(message))
                    message = "";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool UpdateMemberProfileStatus(mem_data zlModel, int status, string remark, string newNo, string newCard, string inlayNo,
            int oldCardDeposit, ref string message)
        {
            bool result = false;
            try
            {
                // The status change, replacement number and card, inlay number and old card
                // deposit all go to the API unchanged.
                result = APIUpdateMemberProfileStatus.UpdateMemberProfileStatus(zlModel, status, remark, newNo, newCard,
                    inlayNo, oldCardDeposit, ref message);
                if (!result && !string.IsNullOrEmpty(message))
                    message = "";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ReverseMemberProfileReviceTime(mem_data zlModel, mem_recharge_time_record memRechargeTimeRecordModel,
            List<mem_recharge_time_detail_record> detailModelList, int timeCount, ref string message)
        {
            bool result = false;
            try
            {
                // Takes the same argument set as UpdateMemberProfileTime, minus pastDdNo, and
                // sends it to the reverse-time API.
                result = APIMemberProfileReverseTime.UpdateMemberProfileReverseTimeData(zlModel, memRechargeTimeRecordModel,
                    detailModelList, timeCount, ref message, null);
                if (!result && string.IsNullOrEmpty(message))
                    message = "";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReverseBossMemberProfileReviceTime(int pk)
        {
            //判断是否允许上传
            if (!isBossAllowUpload())
                return;
            // Same two-check gate as the other Boss methods. This one sends code 80.
            if (isAllowUpload())
                return;
            GetMemberInfoWebSjscj(80, pk.ToString());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool UpdateMemberIntegral(mem_data zlModel, mem_integral jfModel, ref string message)
        {
            bool result = false;
            try
            {
                // Sends the member model and the points record, with null for the trailing
                // parameter.
                result = APIUpdateMemberIntegral.UpdateMemberIntegralData(zlModel, jfModel, ref message, null);
                if (!result && !string.IsNullOrEmpty(message))
                    message = "";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateBossMemberIntegral(int pk)
        {
            //判断是否允许上传
            if (!isBossAllowUpload())
                return;
            if (isAllowUpload())
                return;
            // Runs only after both upload checks above pass the same way as in the other Boss
            // methods.
            GetMemberInfoWebSjscj(83, pk.ToString());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool BatchMemberProfileClearType(string hylxNo, int type, ref string message)
        {
            bool result = false;
            try
            {
                // hylxNo and type go to the API as they are.
                result = APIBatchMemberProfileClearType.BatchMemberProfileClearTypeData(hylxNo, type, ref message);
                if (!result && string.IsNullOrEmpty(message))
                    message = "";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DeleteMemberProfile(string v_no, ref string message)
        {
            bool result = false;
            try
            {
                // The member is picked by v_no alone, with null after ref message.
                result = APIDeleteMemberProfile.DeleteMemberProfile(v_no, ref message, null);
                // On failure, the API's non-empty message goes into {0} of a fixed text. For
                // example, a message "X" becomes "此会员在X中处理数据表有相关记录".
                if (!result && !string.IsNullOrEmpty(message))
                    message = string.Format("此会员在{0}中处理数据表有相关记录", message);
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteBossMemberProfile(string v_no)
        {
            //判断是否允许上传
            if (!isBossAllowUpload())
                return;
            if (isAllowUpload())
                return;
            // Unlike the other Boss methods, the key is the member number string itself rather
            // than a converted pk.
            GetMemberInfoWebSjscj(91, v_no);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool MemberCheckoutRequest(string data, mem_data memData, string ddno, ref string message)
        {
            bool result = false;
            try
            {
                // data, the member model and the order number ddno go to the checkout API
                // together.
                result = ApiMemberCheckout.MemberCheckout(data, memData, ddno, ref message);
                if (!result && !string.IsNullOrEmpty(message))
                    message = "";
            }
            catch
            {
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool MemberCheckoutRollbackRequest(List<string> requests, ref string message)
        {
            bool result = false;
            try
            {
                // The whole list of request strings is sent in one call, and a single result
                // covers all of them.
                result = APICheckoutRequest.CheckoutRequest(requests, ref message);
                if (!result && string.IsNullOrEmpty(message))
                    message = "";
            }
            catch
            {
            }
            return result;
        }
        #endregion

        #region 员工基础参数

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddBaseEmpParams(string key)
        {
            // Code 86 with the key. No result comes back, and this method catches no exceptions,
            // so any exception from GetWebSjscj reaches the caller.
            GetWebSjscj(86, key);
        }

        #endregion

        #region 员工基础信息操作

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddBusinessEmpInfo(string vNo)
        {
            // Same call shape as AddBaseEmpParams, with code 87 and the staff number.
            GetWebSjscj(87, vNo);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateBusinessEmpInfo(string vNo)
        {
            GetWebSjscj(88, vNo);
        }

        /// <summary>
        /// 更新员工上钟状态
        /// </summary>
        /// <param name="pk"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateEmpTechnicianClockIn(string pk)
        {
            // Code 111 with pk as given. pk is already a string here, so no conversion is done.
            GetWebSjscj(111, pk);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteBusinessEmpInfo(string vNo)
        {
            GetWebSjscj(89, vNo);
        }

        /// <summary>
        /// 更新员工匹钟状态
        /// </summary>
        /// <param name="vNo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateBusinessEmpInfoStateType(string vNo)
        {
            // Code 90 with the staff number. Like the other staff methods, there is no upload
            // gate.
            GetWebSjscj(90, vNo);
        }
        #endregion
    }
}
