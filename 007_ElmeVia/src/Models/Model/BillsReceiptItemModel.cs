using System.Collections.Generic;
using GarviTro;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// Groups one receipt line with its commission records, staff service states and guest details.
    /// Guest fields and the salesman info are preformatted strings for display, not numbers to add
    /// up.
    /// </summary>
    public class BillsReceiptItemModel
    {
        /// <summary>
        /// 订单详情信息
        /// </summary>
        public bill_order_item BillItemInfo { get; set; }
       
        /// <summary>
        /// 订单提成信息
        /// </summary>
        public List<emp_commission_record> BillItemEmeRecords { get; set; }
        /// <summary>
        /// 员工服务状态
        /// </summary>
        public List<EmpServiceStatus> EmpServiceStatusList { get; set; }
        /// <summary>
        /// 销售人员信息
        /// </summary>
        public string EmpServerSalesmanInfo { get; set; }
        /// <summary>
        /// 收银员备注
        /// </summary>
        public string ItemRemark { get; set; }
        /// <summary>
        /// 客人姓名
        /// </summary>
        public string GuestNames { get; set; }
        /// <summary>
        /// 客人状态
        /// </summary>
        public string GuestStatus { get; set; }
        /// <summary>
        /// 客人消费金额
        /// </summary>
        public string GuestComMoney { get; set; }
        /// <summary>
        /// 预存项目
        /// </summary>
        public bill_prestore_item PrestoreItem { get; set; }
        /// <summary>
        /// 备注信息
        /// </summary>
        public string Remark { get; set; }
    }
    /// <summary>
    /// One staff member's service state on a receipt line. Every field is a display string, so an
    /// employee number is matched as text.
    /// </summary>
    public class EmpServiceStatus
    {
        /// <summary>
        /// 员工工号
        /// </summary>
        public string EmpNo { get; set; }
        /// <summary>
        /// 员工姓名
        /// </summary>
        public string EmpName { get; set; }
        /// <summary>
        /// 服务状态
        /// </summary>
        public string EmpStatus { get; set; }
    }
}
