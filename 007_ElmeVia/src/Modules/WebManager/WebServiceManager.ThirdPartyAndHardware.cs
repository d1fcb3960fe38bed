/*
 * Part of the WebServiceManager singleton that connects the front-desk client to remote services:
 * it records collection uploads, forwards third-party platform and coupon calls, drives 4G
 * hardware, and queries server status. Almost every wrapper hands its arguments to a static API
 * method and gets a result back, with the callee's text in a ref message. The platform and server
 * wrappers let exceptions propagate. Five of them fill in a fallback message only when both the
 * result and the message come back blank. The hardware wrappers catch every exception and return
 * false, with the exception text appended to a fixed message.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.APPManager;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.StaticVariables;
using ObleTra.API.FourGHardware;
using ObleTra.EvsaNo;
using GarviTro.BLL.WebUploadRecordManagement;
using RCSynUploadEnum = ObleTra.Common.RCSynEnum.RCSynUploadEnum;

namespace ElmeVia.Modules.WebManager
{
    /// <summary>
    /// 门户服务管理
    /// </summary>
    public partial class WebServiceManager
    {
        /// <summary>
        /// The static constructor runs once, before the type is first used, and creates the shared
        /// instance. Every caller of the singleton therefore sees the same object, with no lazy
        /// check needed.
        /// </summary>
        static WebServiceManager()
        {
            _instance = new WebServiceManager();
        }

        /// <summary>
        /// 上传收集信息给服务器
        /// </summary>
        /// <param name="rCSynUploadEnum"></param>
        /// <param name="v_info"></param>
        /// <returns></returns>
        public web_sjscjl GetMemberInfoWebSjscj(int rCSynUploadEnum, string v_info = "")
        {
            // Declared outside the try so that it is still in scope when it is returned after the
            // record is stored.
            web_sjscjl sjscjlModle = null;
            try
            {
                sjscjlModle = new web_sjscjl();
                // The status starts at 0 and the way is fixed at 1 for every record built here,
                // whatever the type.
                sjscjlModle.i_status = 0;
                // DateTime.Now is local machine time, not UTC, so records from clients in
                // different time zones are not directly comparable.
                sjscjlModle.t_create_time = DateTime.Now;
                // The operator key and the operator name both come from
                // PublicVariables.CurrentUser.
                sjscjlModle.i_operator_pk = PublicVariables.CurrentUser.pk;
                sjscjlModle.v_operator_name = PublicVariables.CurrentUser.v_name;
                // The caller's int is stored unchecked. Any value, including one that is not an
                // upload-type constant, goes into i_type.
                sjscjlModle.i_type = rCSynUploadEnum;
                sjscjlModle.i_way = 1;
                // Defaults to an empty string, so a record stored without info has "" rather than
                // null in v_info.
                sjscjlModle.v_info = v_info;
                // The record is persisted before it is returned. If the add throws, the exception
                // reaches the caller and nothing is returned.
                WebUploadRecordManager.Instance.AddWebSjscjl(sjscjlModle);
            }
            catch (Exception ex)
            {
                // A bare throw rethrows the original exception with its stack trace intact. The
                // catch only passes the failure on.
                throw;
            }
            return sjscjlModle;
        }


        /// <summary>
        /// Passes the string straight to Process.Start with no validation, and does not catch any
        /// exception that Process.Start raises.
        /// </summary>
        public void OpenThirdPartyPlatform(string url)
        {
            System.Diagnostics.Process.Start(url);
        }

        
        /// <summary>
        /// 第三方美团平台绑定
        /// </summary>
        /// <param name="platformType"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public string ThirdPartyPlatformBind(string platformType, ref string message)
        {
            try
            {

                // The callee returns the bind URL and may also set message through the ref
                // parameter. Both are passed back to the caller as they are.
                string bindUrl = ObleTra.API.ThirdPartyPlatformManager.APIThirdPartyPlatform.APIThirdPartyPlatformManager(platformType, ref message);
                // The fallback is used only when neither a URL nor a message came back. For
                // example, bindUrl "" with message null gives the network-failure text. If the
                // callee supplied its own message, that message is kept even when the URL is
                // empty. The returned URL stays blank either way.
                if(string.IsNullOrWhiteSpace(bindUrl) && string.IsNullOrWhiteSpace(message))
                {
                    message = "由于网络原因绑定失败，请稍后再试";
                }
                return bindUrl;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 第三方美团平台解绑
        /// </summary>
        /// <param name="platformType"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public string GetThirdPartyPlatformUnBind(string platformType, ref string message)
        {
            try
            {

                // Follows the same pattern as binding: the unbind result and the ref message come
                // from the callee.
                string result = ObleTra.API.ThirdPartyPlatformManager.APIThirdPartyPlatform.GetUnbindThirdPartyPlatform(platformType, ref message);
                // An empty result with a message from the callee keeps that message. Only a fully
                // blank reply gets the unbind-failure text.
                if (string.IsNullOrWhiteSpace(result) && string.IsNullOrWhiteSpace(message))
                {
                    message = "由于网络原因解绑失败，请稍后再试";
                }
                return result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 第三方门户券检验准备
        /// </summary>
        /// <param name="platformType"></param>
        /// <param name="code"></param>
        /// <param name="cashierWayNo"></param>
        /// <param name="ddno"></param>
        /// <param name="couponType">1：团购券  2：美食券 </param>
        /// <param name="message"></param>
        /// <returns></returns>
        public string GetCouponVerificationPrepare(string platformType, string code,  string cashierWayNo, string ddno, int couponType, ref string message)
        {
            try
            {
                // Here couponType is an int, while GetCouponVerificationResult takes couponType as
                // a string, so callers must convert between the two steps.
                string prepareData = ObleTra.API.ThirdPartyPlatformManager.APIThirdPartyPlatform.GetCouponVerificationPrepare(platformType, code, cashierWayNo,ddno, couponType, ref message);
                // The operands are tested in the reverse order from the bind methods, but the
                // outcome is the same: the fallback text applies only if both are blank.
                if (string.IsNullOrWhiteSpace(message) && string.IsNullOrWhiteSpace(prepareData))
                {
                    message = "券检验失败";
                }
                return prepareData;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 第三方门户券检验
        /// </summary>
        /// <param name="platformType"></param>
        /// <param name="codeNo"></param>
        /// <param name="cashierWayNo"></param>
        /// <param name="optAccountId"></param>
        /// <param name="optName"></param>
        /// <param name="ddno"></param>
        /// <param name="tradeNo"></param>
        /// <param name="couponType"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public string GetCouponVerificationResult(string platformType, string codeNo, string cashierWayNo, string optAccountId, string optName,string ddno,
            string tradeNo, string couponType, ref string message)
        {

            try
            {
                // Every identifier is forwarded unchanged. The operator account and name come from
                // the caller, not from PublicVariables.
                string resultData = ObleTra.API.ThirdPartyPlatformManager.APIThirdPartyPlatform.GetCouponVerificationResult(platformType, codeNo, cashierWayNo, optAccountId, optName,ddno, tradeNo, couponType, ref message);
                // A blank result with a callee message keeps that message. A fully blank reply
                // gets the generic verification-failure text.
                if (string.IsNullOrWhiteSpace(message) && string.IsNullOrWhiteSpace(resultData))
                {
                    message = "券检验失败";
                }
                return resultData;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获得第三方门户绑定状态
        /// </summary>
        /// <param name="platformType"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public string GetBindThirdPartyPlatformStatus(string platformType, ref string message)
        {
            try
            {
                string status = ObleTra.API.ThirdPartyPlatformManager.APIThirdPartyPlatform.GetBindThirdPartyPlatformStatus(platformType, ref message);
                // The status is tested with IsNullOrEmpty rather than IsNullOrWhiteSpace. A status
                // of " " therefore counts as a reply: it is returned unchanged and no fallback
                // message is set.
                if(string.IsNullOrWhiteSpace(message) && string.IsNullOrEmpty(status))
                {
                    message = "检验第三方绑定失败请稍后再试";
                }
                return status;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 更新第三方团购券记录
        /// </summary>
        /// <param name="tradeNo"></param>
        /// <param name="ddno"></param>
        /// <param name="remark"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool UpdateThirdPartyCouponRecord(string tradeNo, string ddno, string remark, ref string message)
        {
            try
            {
                // Unlike the string-returning wrappers, this sets no fallback text. A false result
                // comes back with whatever message the callee left.
                bool update = ObleTra.API.ThirdPartyPlatformManager.APIThirdPartyPlatform.UpdateThirdPartyCouponRecord(tradeNo, ddno, remark, ref message);
                return update;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 获得第三方团购券记录
        /// </summary>
        /// <param name="tradeNoList"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool GetThirdPartyCouponRecord(List<string> tradeNoList, ref string message)
        {
            try
            {
                // Despite the name, only a bool and the ref message come back from the callee. No
                // record data is returned through this method.
                bool update = ObleTra.API.ThirdPartyPlatformManager.APIThirdPartyPlatform.GetThirdPartyCouponRecord(tradeNoList, ref message);
                return update;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 更新优惠券关联记录
        /// </summary>
        /// <param name="pk"></param>
        public void UpdateCouponRelation(int pk)
        {
            // The key is converted to its decimal text, for example 15 becomes "15", and sent
            // under the CouponRelationSave upload type with an empty third argument.
            GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_CouponRelationSave, pk.ToString(), "");
        }

        /// <summary>
        /// 删除优惠券关联记录
        /// </summary>
        /// <param name="pk"></param>
        public void DeleteCouponRelation(int pk)
        {
            // Mirrors UpdateCouponRelation but uses the CouponRelationDelete upload type. The key
            // is again sent as text.
            GetWebSjscj((int)RCSynUploadEnum.RCSynUploadEnum_CouponRelationDelete, pk.ToString(), "");
        }

        

        /// <summary>
        /// 获取4G可按执行列表
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool getHardwareFourDeviceList(ref string message)
        {
            // Starting at false means the exception path and any path that skips the assignment
            // both report failure.
            bool success = false;
            try
            {

                success = APIUpdateHardwareFourDeviceList.UpdateHardwareFourDeviceList(ref message);
                // The device-connection hint is added only when the callee failed without
                // explaining why. A callee message takes precedence.
                if (!success && string.IsNullOrWhiteSpace(message))
                {
                    message = "操作失败，请检查设备是否正确接通";
                }
            }
            catch (Exception ex)
            {
                // Any earlier message is replaced, and the exception text is appended directly
                // with no separator. The exception is not rethrown, so callers must check the
                // return value.
                message = "操作失败，请检查设备是否正确接通" + ex.Message;
                success = false;
            }
            return success;
        }


        /// <summary>
        /// 更新4G可按房间列表
        /// </summary>
        /// <param name="dksbModel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool UpdateHardwareFourRoomAssociation(base_four_lamp_association dksbModel, ref string message)
        {
            bool success = false;
            try
            {

                // The association model is passed as it is. A null model or a failure inside the
                // callee ends up in the catch below.
                success = APIUpdateHardwareFourRoomAssociation.UpdateHardwareFourRoomAssociation(dksbModel, ref message);
                if (!success && string.IsNullOrWhiteSpace(message))
                {
                    message = "操作失败，请检查设备是否正确接通";
                }
            }
            catch (Exception ex)
            {
                message = "操作失败，请检查设备是否正确接通" + ex.Message;
                success = false;
            }
            return success;
        }

        /// <summary>
        /// 删除4G设备
        /// </summary>
        /// <param name="dksbModel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool deleteHardwareFourRoom(base_four_lamp_association dksbModel, ref string message)
        {
            bool success = false;
            try
            {

                // The deletion outcome comes only from the callee's bool. This method does not
                // change dksbModel itself.
                success = APIDeleteHardwareFourRoom.deleteHardwareFourRoom(dksbModel, ref message);
                if (!success && string.IsNullOrWhiteSpace(message))
                {
                    message = "操作失败，请检查设备是否正确接通";
                }
            }
            catch (Exception ex)
            {
                message = "操作失败，请检查设备是否正确接通" + ex.Message;
                success = false;
            }
            return success;
        }


        /// <summary>
        ///获得4G设备参数
        /// </summary>
        /// <param name="dksbModel"></param>
        /// <param name="paramList"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool getHardwareFourDeviceGetSetting(base_four_lamp_association dksbModel,ref List<DeviceGetSettingParam> paramList ,ref string message)
        {
            bool success = false;
            try
            {

                // paramList is passed by ref, so the callee can replace the caller's list. If it
                // throws after doing so, the replacement remains visible to the caller.
                success = APIHardwareFourDeviceGetSetting.getHardwareFourDeviceGetSetting(dksbModel,ref paramList, ref message);
                if (!success && string.IsNullOrWhiteSpace(message))
                {
                    message = "操作失败，请检查设备是否正确接通";
                }
            }
            catch (Exception ex)
            {
                message = "操作失败，请检查设备是否正确接通" + ex.Message;
                success = false;
            }
            return success;
        }


        /// <summary>
        /// 保存设备参数
        /// </summary>
        /// <param name="dksbModel"></param>
        /// <param name="paramList"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool UpdateHardwareFourSaveSetting(base_four_lamp_association dksbModel, List<DeviceGetSettingParam> paramList, ref string message)
        {
            bool success = false;
            try
            {
                success = APIUpdateHardwareFourSaveSetting.UpdateHardwareFourSaveSetting(dksbModel, paramList, ref message);
                // IsNullOrEmpty is used here, so a message of only spaces is kept instead of being
                // replaced by the device-connection hint.
                if (!success && string.IsNullOrEmpty(message))
                {
                    message = "操作失败，请检查设备是否正确接通";
                }
            }
            catch (Exception ex)
            {
                message = "操作失败，请检查设备是否正确接通" + ex.Message;
                success = false;
            }
            return success;
        }

        /// <summary>
        /// 测试4G门锁相关操作
        /// </summary>
        /// <param name="dksbModel"></param>
        /// <param name="controlType"></param>
        /// <param name="delayTime"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool testHardwareFourControlDoor(base_four_lamp_association dksbModel, int controlType, int delayTime, ref string message)
        {
            bool success = false;
            try
            {
                // Device id, vendor number and type are read from dksbModel inside the try. A null
                // model or a failing int cast becomes a false return with a message, not an
                // exception.
                success = APITestHardwareFourControl.testHardwareFourControlDoor(dksbModel.v_device_id,dksbModel.v_vendor_no,(int)dksbModel.i_device_type, controlType, delayTime, ref message);
                if (!success && string.IsNullOrWhiteSpace(message))
                {
                    message = "操作失败，请检查设备是否正确接通";
                }
            }
            catch (Exception ex)
            {
                message = "操作失败，请检查设备是否正确接通" + ex.Message;
                success = false;
            }
            return success;
        }

        /// <summary>
        /// 测试4G控制继电器
        /// </summary>
        /// <param name="dksbModel"></param>
        /// <param name="controlType"></param>
        /// <param name="relayNo"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool testHardwareFourControlRelay(base_four_lamp_association dksbModel, int controlType, List<string> relayNo, ref string message)
        {
            bool success = false;
            try
            {
                // The relay numbers are forwarded as a list of strings. The emptiness test below
                // uses IsNullOrEmpty, so a whitespace-only message stays as it is.
                success = ObleTra.API.FourGHardware.APITestHardwareFourControl.testHardwareFourControlRelay(dksbModel.v_device_id,dksbModel.v_vendor_no,(int)dksbModel.i_device_type, controlType, relayNo, ref message);
                if (!success && string.IsNullOrEmpty(message))
                {
                    message = "操作失败，请检查设备是否正确接通";
                }
            }
            catch (Exception ex)
            {
                message = "操作失败，请检查设备是否正确接通" + ex.Message;
                success = false;
            }
            return success;
        }


        /// <summary>
        /// 测试语音播报
        /// </summary>
        /// <param name="dksbModel"></param>
        /// <param name="content"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool testHardwareFourControlPlayVoice(base_four_lamp_association dksbModel, string content, ref string message)
        {
            bool success = false;
            try
            {
                // The voice content is forwarded unchanged, and the device fields are read from
                // dksbModel just as in the other test calls.
                success = APITestHardwareFourControl.testHardwareFourControlPlayVoice(dksbModel.v_device_id, dksbModel.v_vendor_no, (int)dksbModel.i_device_type, content, ref message);
                if (!success && string.IsNullOrWhiteSpace(message))
                {
                    message = "操作失败，请检查设备是否正确接通";
                }
            }
            catch (Exception ex)
            {
                message = "操作失败，请检查设备是否正确接通" + ex.Message;
                success = false;
            }
            return success;
        }


        /// <summary>
        /// 测试4G灯控相关操作
        /// </summary>
        /// <param name="dksbModel"></param>
        /// <param name="controlType"></param>
        /// <param name="showType"></param>
        /// <param name="showTime"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool testHardwareFourControlLed(base_four_lamp_association dksbModel, int controlType, int showType, string showTime,ref string message)
        {
            bool success = false;
            try
            {
                // In this test call showTime is a string, whereas formalHardwareFourControl takes
                // it as an int.
                success = APITestHardwareFourControl.testHardwareFourControlLed(dksbModel.v_device_id,dksbModel.v_vendor_no,(int)dksbModel.i_device_type, controlType, showType, showTime,  ref message);
                if (!success && string.IsNullOrWhiteSpace(message))
                {
                    message = "操作失败，请检查设备是否正确接通";
                }
            }
            catch (Exception ex)
            {
                message = "操作失败，请检查设备是否正确接通" + ex.Message;
                success = false;
            }
            return success;
        }

        /// <summary>
        ///操作台管灯
        /// </summary>
        /// <param name="tableNo"></param>
        /// <param name="controlType">1表示通断电 2表示操作</param>
        /// <param name="ledControlType"></param>
        /// <param name="showType">操作类型：1 常亮 2 慢闪 3快闪</param>
        /// <param name="showTime">持续时间 (慢闪快闪类型填值）</param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool formalHardwareFourControl(string tableNo,  int controlType, int ledControlType, int showType, int showTime, ref string message)
        {
            bool success = false;
            try
            {
                // The device is identified by table number rather than by a lamp association
                // model. The other arguments pass straight through.
                success = ObleTra.API.FourGHardware.APITestHardwareFourControl.formalHardwareFourControl(tableNo, controlType, ledControlType, showType, showTime,  ref message);
                if (!success && string.IsNullOrWhiteSpace(message))
                {
                    message = "操作失败，请检查设备是否正确接通";
                }
            }
            catch (Exception ex)
            {
                // Same behaviour as the test wrappers: the exception is swallowed and reported
                // through message with a false return.
                message = "操作失败，请检查设备是否正确接通"+ex.Message;
                success = false;
            }
            return success;
        }

        /// <summary>
        /// 获得服务器情况（返回DES加械的结果）
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public string GetServerStatus(string serverName, ref string message)
        {
            // Holds the callee's returned string, not a flag. It is returned after the blank check
            // below.
            string success = "";
            try
            {
                // Per its summary, the callee's string comes back DES-encrypted. This method
                // passes it on without decrypting it.
                success = ObleTra.API.ShopInfoManager.APIGetServerInfoManager.GetServerInfo(serverName,  ref message);
                // The server-check failure text is set only when both the message and the returned
                // string are blank.
                if (string.IsNullOrWhiteSpace(message) && string.IsNullOrWhiteSpace(success))
                {
                    message = "检验服务器失败请稍后再试";
                }
            }
            catch (Exception)
            {
                // Exceptions propagate to the caller here. This differs from the hardware
                // wrappers, which turn exceptions into a false return and a message.
                throw;
            }
            return success;
        }

        /// <summary>
        /// 更新内存cacheScoade
        /// </summary>
        /// <returns></returns>
        public void updateCacheScode()
        {
            //调用后开全网的服务查询是否开通并返回服务器相关信息
            WebSystemManager.Instance.InitEnvirmentPlat();
        }
    }
}
