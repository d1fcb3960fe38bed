using System;
using System.Collections.Generic;
using System.IO;
using QuaviNex.Common;

namespace ObleTra.Common
{
    /// <summary>
    /// Request codes exchanged with the cloud sync service. The codes are numbered implicitly from
    /// 1, so inserting or reordering a member renumbers everything after it; append new codes at
    /// the end to keep values matching the other side.
    /// </summary>
    public class RCSynEnum
    {
        /// <summary>
        /// 云端同步上来的数据.
        /// </summary>
        public enum RCSynUploadEnum
        {
            /// <summary>
            /// 刷新商家信息.
            /// </summary>
            RCSynUploadEnum_UpdateMerchantInfo = 1,
            /// <summary>
            /// 刷新门店信息.
            /// </summary>
            RCSynUploadEnum_UpdateShopInfo,
            /// <summary>
            /// 获取服务信息.
            /// </summary>
            RCSynUploadEnum_GetServiceInfo,
            /// <summary>
            /// 获取服务器版本.
            /// </summary>
            RCSynUploadEnum_GetVersion,
            /// <summary>
            /// 获取对应请求信息.
            /// </summary>
            RCSynUploadEnum_GetData,
            /// <summary>
            /// UploadData 中使用通用上传.
            /// </summary>
            RCSynUploadEnum_SyncBatchUpload,
            /// <summary>
            /// 基本信息同步上传 个人菜品权限
            /// </summary>
            RCSynUploadEnum_SyncBasedataPayBatchUpload,
            /// <summary>
            /// 业务信息同步上传
            /// </summary>
            RCSynUploadEnum_SyncBusinessBatchUpload,
            /// <summary>
            /// 总部信息同步上传
            /// </summary>
            RCSynUploadEnum_SyncPublicBatchUpload,
            /// <summary>
            /// 会员信息同步上传
            /// </summary>
            RCSynUploadEnum_SyncMemberBatchUpload,
            /// <summary>
            /// 删除收银员信息.
            /// </summary>
            RCSynUploadEnum_DeleteCashier,
            /// <summary>
            /// 新增收银员信息.
            /// </summary>
            RCSynUploadEnum_ADD_Cashier,
            /// <summary>
            /// 更新收银员信息.
            /// </summary>
            RCSynUploadEnum_UpdateCashier,
            /// <summary>
            /// 删除所属单位信息.
            /// </summary>
            RCSynUploadEnum_DeleteUnit,
            /// <summary>
            /// 新增所属单位信息.
            /// </summary>
            RCSynUploadEnum_ADD_Unit,
            /// <summary>
            /// 更新所属单位信息.
            /// </summary>
            RCSynUploadEnum_UpdateUnit,
            /// <summary>
            /// 删除部门.
            /// </summary>
            RCSynUploadEnum_DeleteDepartment,
            /// <summary>
            /// 添加部门.
            /// </summary>
            RCSynUploadEnum_ADD_Department,
            /// <summary>
            /// 更新部门.
            /// </summary>
            RCSynUploadEnum_UpdateDepartment,
            /// <summary>
            /// 删除岗位.
            /// </summary>
            RCSynUploadEnum_DeleteDuty,
            /// <summary>
            /// 添加岗位.
            /// </summary>
            RCSynUploadEnum_ADD_Duty,
            /// <summary>
            /// 更新岗位.
            /// </summary>
            RCSynUploadEnum_UpdateDuty,
            /// <summary>
            /// 删除区域信息.
            /// </summary>
            RCSynUploadEnum_DeleteArea,
            /// <summary>
            /// 增加区域信息.
            /// </summary>
            RCSynUploadEnum_ADD_Area,
            /// <summary>
            /// 更新区域信息.
            /// </summary>
            RCSynUploadEnum_UpdateArea,
            /// <summary>
            /// 删除服务类型.
            /// </summary>
            RCSynUploadEnum_DeleteServiceType,
            /// <summary>
            /// 增加服务类型.
            /// </summary>
            RCSynUploadEnum_ADD_ServiceType,
            /// <summary>
            /// 更新服务类型.
            /// </summary>
            RCSynUploadEnum_UpdateServiceType,
            /// <summary>
            /// 删除服务信息.
            /// </summary>
            RCSynUploadEnum_DeleteServiceInfo,
            /// <summary>
            /// 增加服务信息.
            /// </summary>
            RCSynUploadEnum_ADD_ServiceInfo,
            /// <summary>
            /// 更新服务信息.
            /// </summary>
            RCSynUploadEnum_UpdateServiceInfo,
            /// <summary>
            /// 批量更新服务信息.
            /// </summary>
            RCSynUploadEnum_BatchUpdateServiceInfo,
            /// <summary>
            /// 删除商品类型.
            /// </summary>
            RCSynUploadEnum_DeleteGoodType,
            /// <summary>
            /// 增加商品类型.
            /// </summary>
            RCSynUploadEnum_ADD_GoodType,
            /// <summary>
            /// 更新商品类型.
            /// </summary>
            RCSynUploadEnum_UpdateGoodType,
            /// <summary>
            /// 删除商品信息.
            /// </summary>
            RCSynUploadEnum_DeleteGoodInfo,
            /// <summary>
            /// 增加商品信息.
            /// </summary>
            RCSynUploadEnum_ADD_GoodInfo,
            /// <summary>
            /// 更新商品信息.
            /// </summary>
            RCSynUploadEnum_UpdateGoodInfo,
            /// <summary>
            /// 批量更新商品信息.
            /// </summary>
            RCSynUploadEnum_BatchUpdateGoodInfo,
            /// <summary>
            /// 删除房台类型.
            /// </summary>
            RCSynUploadEnum_DeleteRoomType,
            /// <summary>
            /// 增加房台类型.
            /// </summary>
            RCSynUploadEnum_ADD_RoomType,
            /// <summary>
            /// 更新房台类型.
            /// </summary>
            RCSynUploadEnum_UpdateRoomType,
            /// <summary>
            /// 删除房台信息.
            /// </summary>
            RCSynUploadEnum_DeleteRoomInfo,
            /// <summary>
            /// 增加房台信息.
            /// </summary>
            RCSynUploadEnum_ADD_RoomInfo,
            /// <summary>
            /// 更新房台信息.
            /// </summary>
            RCSynUploadEnum_UpdateRoomInfo,
            /// <summary>
            /// 删除房台规则信息.
            /// </summary>
            RCSynUploadEnum_DeleteRoomRule,
            /// <summary>
            /// 增加房台规则信息.
            /// </summary>
            RCSynUploadEnum_ADD_RoomRule,
            /// <summary>
            /// 更新房台规则信息.
            /// </summary>
            RCSynUploadEnum_UpdateRoomRule,
            /// <summary>
            /// 删除手牌类型.
            /// </summary>
            RCSynUploadEnum_DeleteHandType,
            /// <summary>
            /// 增加手牌类型.
            /// </summary>
            RCSynUploadEnum_ADD_HandType,
            /// <summary>
            /// 更新手牌类型.
            /// </summary>
            RCSynUploadEnum_UpdateHandType,
            /// <summary>
            /// 删除手牌信息.
            /// </summary>
            RCSynUploadEnum_DeleteHandInfo,
            /// <summary>
            /// 增加手牌信息.
            /// </summary>
            RCSynUploadEnum_ADD_HandInfo,
            /// <summary>
            /// 更新手牌信息.
            /// </summary>
            RCSynUploadEnum_UpdateHandInfo,
            /// <summary>
            /// 删除手牌规则信息.
            /// </summary>
            RCSynUploadEnum_DeleteHandRule,
            /// <summary>
            /// 增加手牌规则信息.
            /// </summary>
            RCSynUploadEnum_ADD_HandRule,
            /// <summary>
            /// 更新手牌规则信息.
            /// </summary>
            RCSynUploadEnum_UpdateHandRule,
            /// <summary>
            /// System parameter save request.
            /// </summary>
            RCSynUploadEnum_Add_SysParams,

            /// <summary>
            /// 短信配置
            /// </summary>
            RCSynUploadEnum_sms_save,

            /// <summary>
            /// 硬件配置
            /// </summary>
            RCSynUploadEnum_Add_SysParamsHardware,

            /// <summary>
            /// 门店灯箱配置升级
            /// </summary>
            RCSynUploadEnum_Add_MdzSysParamsHardware,
            /// <summary>
            /// Update and delete for the store light box configuration follow the add code above.
            /// </summary>
            RCSynUploadEnum_MdzSysParamsHardwareUpdate,
            RCSynUploadEnum_MdzSysParamsHardwareDelete,

            /// <summary>
            /// 门店门口屏配置
            /// </summary>
            RCSynUploadEnum_Add_DoorMdzSysParamsHardware,
            /// <summary>
            /// Update and delete for the store door screen configuration follow the add code above.
            /// </summary>
            RCSynUploadEnum_DoorMdzSysParamsHardwareUpdate,
            RCSynUploadEnum_DoorMdzSysParamsHardwareDelete,
            /// <summary>
            /// 会员参数.
            /// </summary>
            RCSynUploadEnum_MemberParamsUpdate,
            /// <summary>
            /// 会员类型.
            /// </summary>
            RCSynUploadEnum_MemberTypeUpdate,
            /// <summary>
            /// Add and delete for member types.
            /// </summary>
            RCSynUploadEnum_MemberTypeAdd,
            RCSynUploadEnum_MemberTypeDelete,
            /// <summary>
            /// 会员信息
            /// </summary>
            RCSynUploadEnum_MemberProfileAdd,
            /// <summary>
            /// Further member profile operations on money, password, card status, time, integral
            /// and batch changes. Their numeric values depend on this exact order.
            /// </summary>
            RCSynUploadEnum_MemberProfileUpdate,
            RCSynUploadEnum_MemberProfileSelect,
            RCSynUploadEnum_MemberProfileMoneyUpdate,
            RCSynUploadEnum_MemberProfileBatchRecharge,
            RCSynUploadEnum_MemberProfilePasswordUpdate,
            RCSynUploadEnum_MemberProfileTypeUpdate,
            RCSynUploadEnum_MemberProfileCardStatusUpdate,
            RCSynUploadEnum_MemberProfileTimeUpdate,
            RCSynUploadEnum_MemberProfileReverseTimeUpdate,
            RCSynUploadEnum_MemberProfileTimeBatch,
            RCSynUploadEnum_MemberProfileStatusUpdate,
            RCSynUploadEnum_MemberIntegralUpdate,
            RCSynUploadEnum_MemberProfileClearBatchType,
            RCSynUploadEnum_MemberProfileBatchAdd,
            /// <summary>
            /// 基础人事薪资表
            /// </summary>
            RCSynUploadEnum_BaseEmpParamsAdd,
            /// <summary>
            /// 员工信息
            /// </summary>
            RCSynUploadEnum_BusinessEmpInfoAdd,
            /// <summary>
            /// Employee info update, delete and state change. The member profile delete and
            /// other-salary codes below are grouped here, and their values depend on staying in
            /// place.
            /// </summary>
            RCSynUploadEnum_BusinessEmpInfoUpdate,
            RCSynUploadEnum_BusinessEmpInfoDelete,
            RCSynUploadEnum_BusinessEmpInfoStateTypeUpdate,
            RCSynUploadEnum_MemberProfileDelete,
            RCSynUploadEnum_BusinessEmpOtherSalaryUpdate,
            /// <summary>
            /// 服务业绩提成.
            /// </summary>
            RCSynUploadEnum_UpdateServerCommission,
            /// <summary>
            /// 自动储存 服务业绩提成
            /// </summary>
            RCSynUploadEnum_AutoUpdateServerCommission,
            /// <summary>
            /// 批量更新业绩
            /// </summary>
            RCSynUploadEnum_BatchUpdateServerCommission,
            /// <summary>
            /// 服务提点复制.
            /// </summary>
            RCSynUploadEnum_ServerCommissionCopy,
            /// <summary>
            /// 商品提成.
            /// </summary>
            RCSynUploadEnum_UpdateGoodCommission,
            /// <summary>
            /// 商品提点复制.
            /// </summary>
            RCSynUploadEnum_GoodCommissionCopy,
            /// <summary>
            /// 自定义业绩提点.
            /// </summary>
            RCSynUploadEnum_ADDPerformanceCommission,
            /// <summary>
            /// Update and delete for custom performance commission.
            /// </summary>
            RCSynUploadEnum_UpdatePerformanceCommission,
            RCSynUploadEnum_DeletePerformanceCommission,
            /// <summary>
            /// 自定义业绩提点复制.
            /// </summary>
            RCSynUploadEnum_PerformanceCommissionCopy,
            /// <summary>
            /// 会员卡充值业绩提点.
            /// </summary>
            RCSynUploadEnum_ADDMemCardRechargeCommission,
            /// <summary>
            /// Update and delete for member card recharge commission.
            /// </summary>
            RCSynUploadEnum_UpdateMemCardRechargeCommission,
            RCSynUploadEnum_DeleteMemCardRechargeCommission,
            /// <summary>
            /// 会员卡充值业绩提点复制.
            /// </summary>
            RCSynUploadEnum_MemCardRechargeCommissionCopy,
            /// <summary>
            /// 服务提点状态.
            /// </summary>
            RCSynUploadEnum_EmpBatchUpdateEnabledServerCommission,
            /// <summary>
            /// 商品提点状态.
            /// </summary>
            RCSynUploadEnum_EmpBatchUpdateEnabledGoodsCommission,
            /// <summary>
            /// 相舟方结单支付.
            /// </summary>
            RCSynUploadEnum_ZenrarenPayXzfUpdate,
            /// <summary>
            /// 樃舟方结单支付.
            /// </summary>
            RCSynUploadEnum_ZenrarenPayOtherUpdate,
            /// <summary>
            /// 技师打卡表.
            /// </summary>
            RCSynUploadEnum_EmpTechnicianClockIn,
            /// <summary>
            /// 添加员工提点记录.
            /// </summary>
            RCSynUploadEnum_AddEmpCommissionRecord,
            /// <summary>
            /// 删除员工提点记录表.
            /// </summary>
            RCSynUploadEnum_DeleteEmpCommissionRecord,
            /// <summary>
            /// 老板结单
            /// </summary>
            RCSynUploadEnum_BossCheckOutBill,
            /// <summary>
            /// 老板反结单
            /// </summary>
            RCSynUploadEnum_BossReCheckOutBill,
            /// <summary>
            /// 老板开台
            /// </summary>
            RCSynUploadEnum_BossOpenTable,
            /// <summary>
            /// 老板反交班
            /// </summary>
            RCSynUploadEnum_BossShift,
            /// <summary>
            /// 老板修改订单信息
            /// </summary>
            RCSynUploadEnum_BossUpdateOrderInfo,
            /// <summary>
            /// 老板修改房台  换台
            /// </summary>
            RCSynUploadEnum_BossUpdateRoomInfo,
            /// <summary>
            /// 老板保存预约单
            /// </summary>
            RCSynUploadEnum_BossReservationInfo,
            /// <summary>
            /// 老板回收信息
            /// </summary>
            RCSynUploadEnum_BossRoomClearInfo,
            /// <summary>
            /// Codes from here to the web order update have no summaries, and each takes its value
            /// from its position.
            /// </summary>
            RCSynUploadEnum_MemberProfileMoneyTransfer,
            RCSynUploadEnum_BaseDataRuleAdd,
            RCSynUploadEnum_BaseDataRuleUpdate,
            RCSynUploadEnum_BaseDataRuleDelete,
            RCSynUploadEnum_UpdateCouponsAstrict,
            RCSynUploadEnum_AddDiscountPackage,
            RCSynUploadEnum_DeleteDiscountPackage,
            RCSynUploadEnum_UpdateDiscountPackage,
            RCSynUploadEnum_AddTimePackage,
            RCSynUploadEnum_DeleteTimePackage,
            RCSynUploadEnum_UpdateTimePackage,
            RCSynUploadEnum_AddCombinationPackage,
            RCSynUploadEnum_DeleteCombinationPackage,
            RCSynUploadEnum_UpdateCombinationPackage,
            RCSynUploadEnum_MemberProfileSignInUpdate,
            RCSynUploadEnum_AddOperDepartment,
            RCSynUploadEnum_UpdateOperDepartment,
            RCSynUploadEnum_DeleteOperDepartment,
            RCSynUploadEnum_AddOper,
            RCSynUploadEnum_UpdateOper,
            RCSynUploadEnum_DeleteOper,
            RCSynUploadEnum_GetAPPBeAloneOrderInfo,
            RCSynUploadEnum_UpdateMemberCoupon,
            RCSynUploadEnum_UpdateOpenOrderInfo,
            RCSynUploadEnum_UpdateEmpStaffStatus,
            RCSynUploadEnum_UpdateWebOrderInfo,
            /// <summary>
            /// 老板结账
            /// </summary>
            RCSynUploadEnum_CheckoutProtocolBill,
            /// <summary>
            /// 终端数据同步
            /// </summary>
            RCSynUploadEnum_InitDataSync,
            /// <summary>
            /// 终端数据同步 业务数据
            /// </summary>
            RCSynUploadEnum_InitOrderDataSync,
            /// <summary>
            /// 终端数据同步 会员数据
            /// </summary>
            RCSynUploadEnum_InitMemDataSync,

            /// <summary>
            /// 第三方平台绑定
            /// </summary>
            RCSynUploadEnum_ThirdPartyPlatformBind,
            /// <summary>
            /// 第三方平台解除绑定
            /// </summary>
            RCSynUploadEnum_ThirdPartyPlatformUnBind,
            /// <summary>
            /// 优惠券预核销
            /// </summary>
            RCSynUploadEnum_CouponVerificationPrepare,
            /// <summary>
            /// Coupon verification result and record update follow the prepare code.
            /// </summary>
            RCSynUploadEnum_CouponVerificationResult,
            RCSynUploadEnum_UnpateCouponVerificationRecord,
            /// <summary>
            /// 获取优惠券核销记录
            /// </summary>
            RCSynUploadEnum_GetCouponVerificationRecord,
            /// <summary>
            /// 商品活动赠券关联
            /// </summary>
            RCSynUploadEnum_CouponRelationSave,
            /// <summary>
            /// 删除优惠券和商品活动关联
            /// </summary>
            RCSynUploadEnum_CouponRelationDelete,
            /// <summary>
            /// 助教添加
            /// </summary>
            RCSynUploadEnum_ADDTeachingAssistant,
            /// <summary>
            /// 助教删除
            /// </summary>
            RCSynUploadEnum_DeleteTeachingAssistant,
            /// <summary>
            /// 助教编辑
            /// </summary>
            RCSynUploadEnum_UpdateTeachingAssistant,
            /// <summary>
            /// 修改人事考勤
            /// </summary>
            RCSynUploadEnum_UpdateEmpWorkClock,
            /// <summary>
            /// 删除人事考勤
            /// </summary>
            RCSynUploadEnum_DeleteEmpWorkClock,
            /// <summary>
            /// 修改语音卡序列
            /// </summary>
            RCSynUploadEnum_Add_SysParamsHardwareSerial,
            /// <summary>
            /// 修改串联老板端支付切换
            /// </summary>
            RCSynUploadEnum_BossUpdatePaymentInfo,
            /// <summary>
            /// 老板端会员账户消费
            /// </summary>
            RCSynUploadEnum_MemeberCheckOutBill,
            /// <summary>
            /// 技能
            /// </summary>
            RCSynUploadEnum_UpdateEmpServerSkill,
            /// <summary>
            /// 清理十个月前的上传记录
            /// </summary>
            RCSynUploadEnum_ClearWebTenMonthBefore,
            /// <summary>
            /// 清理之前的订单上传记录
            /// </summary>
            RCSynUploadEnum_ClearWebOrderBefore,
        }
    }

    /// <summary>
    /// 服务信息
    /// </summary>
    public class ServiceInfo
    {
        /// <summary>
        /// Every field starts as an empty string rather than null, so callers can compare or
        /// concatenate without a null check.
        /// </summary>
        public string serviceCode; //服务编码
        /// <summary>
        /// Holds "1" for enabled and "0" for disabled as text, not as a number or bool.
        /// </summary>
        public string status; //状态:启用1 停用0
        public string expireTime; //有效期
        /// <summary>
        /// Not assigned anywhere in this class apart from the constructor's empty default.
        /// </summary>
        public string ztsc;
        public ServiceInfo()
        {
            serviceCode = "";
            status = "";
            expireTime = "";
            ztsc = "";
        }
    }

    public class SystemLogger
    {
        /// <summary>
        /// Writes one system log entry for the operation f_no with the given content and bill
        /// number.
        /// </summary>
        public static void InsertLoggerToSystem(string f_no, string content, int bills_no = 0)
        {
            // The user key is read at call time, so the log entry is attributed to whoever is
            // logged in when it is written, not when the action began.
            int userPk = GarviTro.BLL.Login.LoginManager.Instance.getLoginerUserPK();
            int logType = 1;
            // Function numbers starting with "C" are logged as type 2, all others as type 1.
            // StartsWith is culture-sensitive and case-sensitive, and a null f_no throws before
            // anything is written.
            if (f_no.StartsWith("C"))
            {
                logType = 2;
            }
            GarviTro.BLL.SystemManagement.LoggerAndDataBackupManager.Instance.AddSystemLog(logType, userPk, f_no, content, bills_no);
        }
    }
    /// <summary>
    /// 预约时间工具类
    /// </summary>
    public class TimeHepler
    {
        /// <summary>
        /// 传入一个 预约时间返回与当前时间戳的差值
        /// </summary>
        /// <param name="ztDateTime"></param>
        /// <returns></returns>
        public static int GetZtjfsc(DateTime ztDateTime)
        {
            // DateTime.Now is local time; ztDateTime must also be local time, or the difference
            // shifts by the UTC offset.
            string date1 = ToolsFunction.timeToTimeStamp(DateTime.Now);
            string date2 = ToolsFunction.timeToTimeStamp(ztDateTime);
            // The difference is current time minus the given time, so a future reservation gives a
            // negative value and a past one a positive value. Both stamps come from the same
            // helper, so the unit of the result is whatever that helper emits; long.Parse throws
            // if it returns anything that is not an integer string.
            long s = long.Parse(date1) - long.Parse(date2); //预约大于当前时间 负数
            // The narrowing cast is unchecked, so a difference outside the int range wraps
            // silently instead of throwing.
            int ztsc = (int)s;
            return ztsc;
        }
    }

    /// <summary>
    /// token参数
    /// </summary>
    public class TokenParam
    {
        /// <summary>
        /// Fields default to empty strings so an unfilled token has no null fields.
        /// </summary>
        public string token; //token
        public string expireTime; //有效时间
        /// <summary>
        /// Set only for third-party app tokens, where it keeps their cache entries apart; it is
        /// empty otherwise.
        /// </summary>
        public string ccode;//仅第三方 app Token，是缓存区分开的唯一标识 判断
        public TokenParam()
        {
            token = "";
            expireTime = "";
            ccode = "";
        }
    }

    public class VersionHelperManager
    {
        /// <summary>
        /// Static and shared by all callers for the life of the AppDomain.
        /// </summary>
        private static IniFileManager VersionIni;

        /// <summary>
        /// Read once when the type is initialised.
        /// </summary>
        private static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Returns the client and server version strings from version.ini.
        /// </summary>
        public static Dictionary<string, string> GetClientVersionModel()
        {
            // The ini manager is created lazily on first call and then reused. The check is not
            // locked, so two threads on the first call may each create one; the last assignment
            // wins.
            if (VersionIni == null)
            {
                // The file is looked up beside the application base directory, not the current
                // working directory, so it moves with the executable folder.
                string iniPath = Path.Combine(AppPath, "version.ini");
                VersionIni = new IniFileManager(iniPath);
            }

            // A new dictionary is returned each time, so callers may change it freely. It always
            // holds exactly the keys Client and Server.
            var dics = new Dictionary<string, string>();
            // Both keys are read from the class_version section on every call, so edits to
            // version.ini show up without a restart. What comes back for a missing file or key
            // depends on IniFileManager.
            dics.Add("Client", VersionIni.iniReadValue("class_version", "Client"));
            dics.Add("Server", VersionIni.iniReadValue("class_version", "Server"));
            return dics;
        }
    }
}
