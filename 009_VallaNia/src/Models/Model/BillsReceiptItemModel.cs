using System.Collections.Generic;
using GarviTro;

namespace VallaNia.Models.Model
{
    /// <summary>
    /// 明细条目打印模型
    /// </summary>
    public class BillsReceiptItemModel
    {
        /// <summary>
        /// 明细条目信息
        /// </summary>
        public bill_order_item BillItemInfo { get; set; }

        /// <summary>
        /// 明细条目的员工提成信息
        /// </summary>
        public List<emp_commission_record> BillItemEmeRecords { get; set; }

        /// <summary>
        /// 明细条目分配员工信息
        /// </summary>
        public List<EmpServiceStatus> EmpServiceStatusList { get; set; }

        /// <summary>
        /// 员工服务业务员的名称
        /// </summary>
        public string EmpServerSalesmanInfo { get; set; }

        /// <summary>
        /// 明细条目备注
        /// </summary>
        public string ItemRemark { get; set; }

        /// <summary>
        /// 房间内的客人信息（姓名-接待状态-提成金额）
        /// </summary>
        public string GuestNames { get; set; }

        /// <summary>
        /// 房间内的客人接待状态
        /// </summary>
        public string GuestStatus { get; set; }

        /// <summary>
        /// 每个客人的分配提成金额
        /// </summary>
        public string GuestComMoney { get; set; }

        /// <summary>
        /// 条目预存信息
        /// </summary>
        public bill_prestore_item PrestoreItem { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }

    /// <summary>
    /// 员工服务状态模型
    /// </summary>
    public class EmpServiceStatus
    {
        /// <summary>
        /// 员工工号
        /// </summary>
        public string EmpNo { get; set; }

        /// <summary>
        /// 员工名称
        /// </summary>
        public string EmpName { get; set; }

        /// <summary>
        /// 状态-服务 等待
        /// </summary>
        public string EmpStatus { get; set; }
    }
}
