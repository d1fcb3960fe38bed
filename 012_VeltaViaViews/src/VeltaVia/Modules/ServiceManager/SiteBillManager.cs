using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex;
using QuaviNex.Core;
using QuaviNex.Log;
using QuaviNex.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Common;
using GarviTro.BLL.EmployeeManagement;
using TzxMemLocalServiceProxy = QuaviNex.ZenrarenMemLocalServiceProxy;
namespace VeltaVia.Modules.ServiceManager
{
    public class SiteBillManager
    {

        /// <summary>
        /// 通知服务器操作单据状态
        /// </summary>
        /// <param name="billsNo">客房服务管家单据号</param>
        /// <param name="m_EBillStatus">单据操作状态</param>
        /// <returns>返回执行结果</returns>
        public static TzxMemLocalServiceProxy.EBillStatus NoticeServerBillStatus(string billsNo, TzxMemLocalServiceProxy.EBillStatus m_EBillStatus)
        {
            // This default value is returned when the lock is off, when billsNo is empty, or when
            // the server call throws.
            TzxMemLocalServiceProxy.EBillStatus eBillStatus = default(TzxMemLocalServiceProxy.EBillStatus);
            // With the lock off there is no bill to report, so the server is never contacted.
            if (!PublicVariables.BillSiteOperateLock)
            {
                LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "当前无需要操作的单据");
                return eBillStatus;
            }
            try
            {
                // A null or empty bill number sends nothing and returns the default status.
                if (!string.IsNullOrEmpty(billsNo))
                {
                    // Identifies this workstation by IP, MAC and name, so the server can tie the
                    // bill to it.
                    TzxMemLocalServiceProxy.SiteBillStateModel BillStateModel = new TzxMemLocalServiceProxy.SiteBillStateModel();
                    BillStateModel.SiteBillIP = Computer.IpAddress;
                    BillStateModel.SiteBillMac = Computer.MacAddress;
                    BillStateModel.SiteCumputerName= Computer.ComputerName;
                    BillStateModel.SiteBillNo = billsNo;
                    BillStateModel.SiteBillTime = DateTime.Now;
                    BillStateModel.SiteBillStatus = m_EBillStatus;
                    eBillStatus = DataServerHelper.IServer.NoticeSiteOperate(BillStateModel);
                }
            }
            catch
            {
            }
            return eBillStatus;
        }
        /// <summary>
        /// 删除服务器关联当前客户端工作站的单据
        /// </summary>
        public static void DeleteServerBill()
        {
            try
            {
                string macAddress = Computer.MacAddress;
                // The call is fire-and-forget, with no callback and no result. Only errors raised
                // while starting it are swallowed here.
                DataServerHelper.IServer.BeginDeleteSiteBill(macAddress, null, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 查询当前工作与指定客房服务管家单据关联的信息
        /// </summary>
        /// <param name="billsNo">客房服务管家单据号</param>
        /// <param name="eBillStatus">单据操作状态</param>
        /// <returns>返回执行结果</returns>
        public static TzxMemLocalServiceProxy.SiteBillStateModel GetOrderMonitorModel(string billsNo, TzxMemLocalServiceProxy.EBillStatus eBillStatus)
        {
            TzxMemLocalServiceProxy.SiteBillStateModel  result= new TzxMemLocalServiceProxy.SiteBillStateModel ();
            // Three empty outcomes are possible. The lock being off gives null, an empty server
            // list gives a blank model, and no match gives null.
            if (!PublicVariables.BillSiteOperateLock)
            {
                LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "当前无需要操作的单据");
                return null;
            }
            // Exceptions from the server call are not caught here and reach the caller.
            TzxMemLocalServiceProxy.SiteBillStateModel[] source = DataServerHelper.IServer.GetSiteBills();
            if (source == null || source.Count() == 0)
            {
                return result;
            }
            // Both status and bill number must match. If there are duplicates, the first entry
            // wins.
            result = source.FirstOrDefault((TzxMemLocalServiceProxy.SiteBillStateModel o) => o.SiteBillStatus == eBillStatus && o.SiteBillNo == billsNo);
            return result;
        }
        /// <summary>
        /// 查询当前工作站与指定客房服务管家
        /// </summary>
        /// <param name="billsNo">客房服务管家单据号</param>
        /// <param name="eBillStatus">单据操作状态</param>
        /// <returns>返回执行结果</returns>
        public static base_serve_station GetClientSite(string billsNo, TzxMemLocalServiceProxy.EBillStatus eBillStatus)
        {
            base_serve_station source2 = null;
            if (!PublicVariables.BillSiteOperateLock)
            {
                LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "当前无需要操作的单据");
                return null;
            }
            List<base_serve_station> source = ClientSiteManager.Instance.GetSiteInfoStationModelList();
            TzxMemLocalServiceProxy.SiteBillStateModel orderMonitorModel = GetOrderMonitorModel(billsNo, eBillStatus);
            // An empty server list yields a blank model rather than null, so the lookup below
            // still runs against its unset MAC and IP.
            if (orderMonitorModel != null)
            {
                // Either the MAC or the IP is enough to match. The first station in the list that
                // matches is returned.
                source2 = source.FirstOrDefault((base_serve_station o) => o.v_mac_address == orderMonitorModel.SiteBillMac || o.v_ip_address == orderMonitorModel.SiteBillIP);
            }
            return source2;
        }


    }
}
