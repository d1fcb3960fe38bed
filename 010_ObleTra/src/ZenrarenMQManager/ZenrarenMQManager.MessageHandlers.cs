using System.Collections.Generic;
using JalneLio;
using GarviTro.BLL.EmployeeManagement;
using ObleTra.ParamManager.MQParam;
using ObleTra.ParamManager;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.API;
using ObleTra.API.SysParamsHardwareManager.HardwareSerial;
using ObleTra.Modules;
using ObleTra.Common;
using GarviTro;

namespace ObleTra.ZenrarenMQManager
{
    public partial class ZenrarenMQManager
    {
        #region 消息队列事件

        /// <summary>
        /// 消息更新结果委托
        /// </summary>
        /// <param name="dataMQMsg"></param>
        public delegate void DelegateMQMsgAPPResult(DelegateMQMsg dataMQMsg);

        /// <summary>
        /// 本地工作站消息队列委托
        /// </summary>
        /// <param name="result"></param>
        public delegate void DelegateMQMsgMACAPP(DelegateMQMsg result);

        /// <summary>
        /// WEB客户端消息队列委托
        /// </summary>
        /// <param name="result"></param>
        public delegate void DelegateMQMsgWebAPP(DelegateMQMsg result);

        #endregion

        #region 消息队列相关

        /// <summary>
        /// 删除数据消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleDeleteMemType(object o)
        {
            // Every handler in this region takes the queue payload as object and casts it with
            // "as". A payload that is not a string is passed on as null rather than rejected, and
            // the data manager decides what null means.
            MemberDataManager.DeleteMemType(o as string);
        }

        /// <summary>
        /// 启用禁用数据消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleModifyMemStatus(object o)
        {
            // The payload goes straight to modifyMemStatus. A non-string payload arrives there as
            // null.
            MemberDataManager.modifyMemStatus(o as string);
        }

        /// <summary>
        /// 会员解析回滚消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleMemberRollback(object o)
        {
            // The payload goes straight to the member rollback parser. A non-string payload
            // arrives there as null.
            MemberDataManager.parseDataResultMemberRollback(o as string);
        }

        #region 员工信息更新

        /// <summary>
        /// 员工预设参数更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateEmpParams(object o)
        {
            // The employee handlers below follow the same rule. The payload string is handed to
            // EmpDataManager unchanged, and a non-string payload becomes null.
            EmpDataManager.parseUpdateDataResultEmpParams(o as string);
        }

        /// <summary>
        /// 员工信息更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateEmpInfo(object o)
        {
            EmpDataManager.parseUpdateDataResultEmpInfo(o as string);
        }

        /// <summary>
        /// 员工信息删除消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleDeleteEmpInfo(object o)
        {
            // Deletions use a separate EmpDataManager method from updates, so a delete message
            // must be routed here and not to the update parser.
            EmpDataManager.deleteEmpInfo(o as string);
        }

        /// <summary>
        /// 其它收入更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateOtherSalary(object o)
        {
            EmpDataManager.parseUpdateDataResultOtherSalary(o as string);
        }

        /// <summary>
        /// 服务费更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateServiceCommission(object o)
        {
            EmpDataManager.parseUpdateDataResultServiceCommission(o as string);
        }

        /// <summary>
        /// 商品提成更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateGoodsCommission(object o)
        {
            EmpDataManager.parseUpdateDataResultGoodsCommission(o as string);
        }

        /// <summary>
        /// 业绩提成更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateAchievementCommission(object o)
        {
            EmpDataManager.parseUpdateDataResultAchievementCommission(o as string);
        }

        /// <summary>
        /// 业绩提成删除消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleDeleteAchievementCommission(object o)
        {
            // Achievement commission has its own delete path, separate from
            // HandleUpdateAchievementCommission.
            EmpDataManager.deleteEmpAchievementCommission(o as string);
        }

        /// <summary>
        /// 储值提成更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateCardRechargeCommission(object o)
        {
            EmpDataManager.parseUpdateDataResultCardRechargeCommission(o as string);
        }

        /// <summary>
        /// 储值提成删除消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleDeleteCardRechargeCommission(object o)
        {
            // Card recharge commission deletes go to their own method, separate from the update
            // parser.
            EmpDataManager.deleteEmpCardRechargeCommission(o as string);
        }

        #endregion

        #region 自助机套餐更新

        /// <summary>
        /// 自助机套餐更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdatePayZenraren(object o)
        {
            // The package payload is passed as a string to ZenrarenPayOtherDataManager. A
            // non-string payload becomes null.
            ZenrarenPayOtherDataManager.parseUpdateDataResultPayZenraren(o as string);
        }

        /// <summary>
        /// 自助机套餐删除消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleDeletePayZenraren(object o)
        {
            // Deletion of a package goes through deletePayZenraren, not the update parser.
            ZenrarenPayOtherDataManager.deletePayZenraren(o as string);
        }

        /// <summary>
        /// 自助机其它套餐更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdatePayOther(object o)
        {
            ZenrarenPayOtherDataManager.parseUpdateDataResultPayOther(o as string);
        }

        /// <summary>
        /// 自助机其它套餐删除消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleDeletePayOther(object o)
        {
            // Deletion of an other package goes through deletePayOtherZenraren.
            ZenrarenPayOtherDataManager.deletePayOtherZenraren(o as string);
        }

        #endregion

        #region 房间用时规则

        /// <summary>
        /// 房间用时规则更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateTimeRule(object o)
        {
            // The time rule payload is passed to RoomDataManager. A non-string payload becomes
            // null.
            RoomDataManager.parseUpdateDataResultTimeRule(o as string);
        }

        /// <summary>
        /// 房间用时规则删除消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleDeleteTimeRule(object o)
        {
            RoomDataManager.deleteTimeRule(o as string);
        }

        #endregion

        #region 基础数据更新

        /// <summary>
        /// 优惠券用时管制更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateCouponsAstrict(object o)
        {
            // The base data handlers below all pass the payload string to BaseDataManager. A
            // non-string payload becomes null.
            BaseDataManager.parseUpdateDataResultCouponsAstrict(o as string);
        }

        /// <summary>
        /// 优惠方式更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateDiscount(object o)
        {
            BaseDataManager.parseUpdateDataResultDiscount(o as string);
        }

        /// <summary>
        /// 优惠方式删除消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleDeleteDiscount(object o)
        {
            BaseDataManager.deleteDiscount(o as string);
        }

        /// <summary>
        /// 产品管理更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdatePackageTime(object o)
        {
            BaseDataManager.parseUpdateDataResultPackageTime(o as string);
        }

        /// <summary>
        /// 产品组合管理
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdatePackageCombination(object o)
        {
            // Package combination updates use their own parser, separate from
            // HandleUpdatePackageTime. Both kinds are removed through HandleDeletePackage.
            BaseDataManager.parseUpdateDataResultPackageCombination(o as string);
        }

        /// <summary>
        /// 产品管理删除消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleDeletePackage(object o)
        {
            BaseDataManager.deletePackage(o as string);
        }

        /// <summary>
        /// 营业部门更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateOperDepartment(object o)
        {
            BaseDataManager.parseUpdateDataResultOperDepartment(o as string);
        }

        /// <summary>
        /// 营业部门删除消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleDeleteOperDepartment(object o)
        {
            BaseDataManager.deleteOperDepartment(o as string);
        }

        /// <summary>
        /// 收银员更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateOper(object o)
        {
            BaseDataManager.parseUpdateDataResultOper(o as string);
        }

        /// <summary>
        /// 收银员删除消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleDeleteOper(object o)
        {
            BaseDataManager.deleteOper(o as string);
        }

        /// <summary>
        /// 产品联带更新消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateCouponRelation(object o)
        {
            BaseDataManager.parseUpdateDataResultCouponRelation(o as string);
        }

        /// <summary>
        /// 产品联带删除消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleDeleteCouponRelation(object o)
        {
            BaseDataManager.deleteCouponRelation(o as string);
        }

        #endregion

        /// <summary>
        /// 格式化字符串
        /// </summary>
        /// <param name="o"></param>
        internal static object FormatText(object o, object s)
        {
            // The format string comes from o and the single argument from s. If o is not a string,
            // the cast gives null and string.Format throws ArgumentNullException. A null s is
            // accepted and formats as an empty string.
            return string.Format(o as string, s);
        }

        /// <summary>
        /// 发送日志消息处理委托
        /// </summary>
        /// <param name="o"></param>
        internal static void InsertSystemLog(object o, object s, int bills_no)
        {
            // If the first two arguments are not strings, they reach the logger as null. bills_no
            // is passed through unchanged.
            SystemLogger.InsertLoggerToSystem(o as string, s as string, bills_no);
        }

        #region 系统初始化下载数据

        /// <summary>
        /// 系统初始化数据下载
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleInitializationSystemData(object o)
        {
            // The initialization payload is handed over as a string. A non-string payload becomes
            // null.
            ZenrarenMQDataManager.initializationSystemData(o as string);
        }

        #endregion

        #region 硬件参数相关

        /// <summary>
        /// 更新系统参数相关中串口的数据
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleUpdateSerialPort(object o)
        {
            // The serial port payload is parsed by APIUpdateDeviceParameter. A non-string payload
            // becomes null.
            APIUpdateDeviceParameter.parseUpdateDataResultSerialPort(o as string);
        }

        #endregion

        #region WEB修改版本相关

        /// <summary>
        /// 修改Web升级版本
        /// </summary>
        internal static bool UpdateWebFwVersion(object o, object s)
        {
            // Both casts use "as". If o is not a WebUploadRecordManager, the call runs on null and
            // throws NullReferenceException. If s is not a web_fw, the method receives null
            // instead.
            return (o as WebUploadRecordManager).UpdateWebFwModel(s as web_fw);
        }

        #endregion

        #endregion

        #region 本地MQ消息队列相关

        internal static void HandleSetUpdateMQMsgDictionary(object o)
        {
            // The message body is taken as a string. Any other type reaches
            // setUpdateMQMsgDictionary as null.
            setUpdateMQMsgDictionary(o as string);
        }

        /// <summary>
        /// 本地MAC消息队列返回结果
        /// </summary>
        /// <param name="o"></param>
        internal static void InvokeMacAppResult(object o, object s)
        {
            (o as DelegateMQMsgMACAPP).Invoke(s as DelegateMQMsg);
        }

        internal static int GetDictionaryListCount(object o)
        {
            // If o is null or not exactly List<Dictionary<string, object>>, the cast gives null
            // and Count throws. It does not return zero. An empty list returns 0.
            return (o as List<Dictionary<string, object>>).Count;
        }

        #region 员工方法相关

        /// <summary>
        /// 获取员工管理对象
        /// </summary>
        /// <returns></returns>
        internal static object GetEmployeeManager()
        {
            // This hands out the shared EmployeeManager instance as object, so callers can pass it
            // back into GetEmployeeInfo and UpdateEmployee.
            return EmployeeManager.Instance;
        }

        /// <summary>
        /// 获取员工信息
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        internal static object GetEmployeeInfo(object o, object s)
        {
            // If o is not the EmployeeManager, the call throws NullReferenceException. Pass in the
            // object returned by GetEmployeeManager. If s is not a string, the lookup key becomes
            // null.
            return (o as EmployeeManager).GetEmployeeInfoVNoModel(s as string);
        }

        /// <summary>
        /// 修改员工信息
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        internal static bool UpdateEmployee(object o, object s)
        {
            // This has the same contract as GetEmployeeInfo. o must be the EmployeeManager, or a
            // NullReferenceException is thrown. If s is not an emp_staff_info, null is passed on
            // to UpdateEmployeeInfo.
            return (o as EmployeeManager).UpdateEmployeeInfo(s as emp_staff_info);
        }

        #endregion

        #region WEB订单上报相关

        /// <summary>
        /// 上报WEB端平台订单
        /// </summary>
        /// <param name="o"></param>
        internal static void HandleSaveWebOrder(object o)
        {
            // The web order payload is saved by CheckoutDataManager. A non-string payload becomes
            // null.
            CheckoutDataManager.saveMQWebOrderData(o as string);
        }

        #endregion

        #region web消息队列相关

        /// <summary>
        /// WEBMQ消息队列返回结果
        /// </summary>
        /// <param name="o"></param>
        internal static void InvokeWebAppResult(object o, object s)
        {
            (o as DelegateMQMsgWebAPP).Invoke(s as DelegateMQMsg);
        }

        /// <summary>
        /// o must be the FWMQMsgManager, or the call throws NullReferenceException. If s or q is
        /// not a string, null is passed through as that name. mqType is passed on unchanged.
        /// </summary>
        internal static void CloseAndDeleteQueue(object o, object s, object q, TZXMQEnum mqType)
        {
            (o as FWMQMsgManager).CloseMQDeleteQueue(s as string, q as string, mqType);
        }

        internal static int GetUpdateMQMsgCount(object o)
        {
            // o must be a List<UpdateMQMsg>. Any other type, or null, throws
            // NullReferenceException instead of returning 0.
            return (o as List<UpdateMQMsg>).Count;
        }

        #endregion

        /// <summary>
        /// 获取更新消息字典的数量
        /// </summary>
        /// <param name="o"></param>
        internal static int GetUpdateMQMsgDictionaryCount(object o)
        {
            // This counts keys, not messages. A dictionary holding two keys with three messages
            // each returns 2. If o is not this dictionary type, a NullReferenceException is
            // thrown.
            return (o as Dictionary<string, List<UpdateMQMsg>>).Count;
        }

        #endregion
    }
}
