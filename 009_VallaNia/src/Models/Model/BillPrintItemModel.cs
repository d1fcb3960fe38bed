using System.Collections.Generic;
using GarviTro;

namespace VallaNia.Models.Model
{
    /// <summary>
    /// 主单件的打印信息(商品、服务、套餐)
    /// </summary>
    public class BillItemInfoModel
    {
        /// <summary>
        /// 出单的item信息
        /// </summary>
        public bill_order_item BillItemInfo { get; set; }
        /// <summary>
        /// 预存的item信息
        /// </summary>
        public bill_prestore_item BillPrestoreItem { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 商品数量
        /// </summary>
        public decimal ItemNumber { get; set; }
        /// <summary>
        /// 商品单价
        /// </summary>
        public decimal ItemPrice { get; set; }
        /// <summary>
        /// 商品总金额
        /// </summary>
        public decimal ItemTotalMoney { get; set; }

        /// <summary>
        /// 宾客  可以是多个空格隔开
        /// </summary>
        public string GuestNames { get; set; }

        /// <summary>
        /// 编号+上钟员或操作员
        /// </summary>
        public string EmpServerSalesmanInfo { get; set; }

        /// <summary>
        /// 服务信息 类表 可能是一个人，也有可能是一个，也可能是空
        /// </summary>
        public List<BillItemStaffInfoModel> ItemStaffInfoList { get; set; }

        /// <summary>
        /// 备注 主要用于：买套餐送工号
        /// </summary>
        public string ItemRemark { get; set; }
    }

    /// <summary>
    /// 单件的服务人员信息
    /// </summary>
    public class BillItemStaffInfoModel
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string StaffNo { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string StaffName { get; set; }

        /// <summary>
        /// 类型 0操作 1服务  ||  类型｛1:操作人 2:上台员 3:送单员 4:上钟员 5: 指定送单员 6:台位新员}
        /// </summary>
        public int ClockType { get; set; }

        /// <summary>
        /// 服务来源的工号名称
        /// </summary>
        public string ClockTypeName { get; set; }
    }
}
