using System.Collections.Generic;
using FenteTia.Template;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GarviTro;
using System.Collections.ObjectModel;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using QuaviNex.Log;
using QuaviNex.Common;
using GarviTro.Common;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    /// <summary>
    /// 员工选择、员工设置、添加角色选择
    /// </summary>
    public partial class EmployeeCommissionCopy
    {
        /// <summary>
        /// 员工信息列表 
        /// </summary>
        public ObservableCollection<DataGridSelectModel> m_staffInfoList = new ObservableCollection<DataGridSelectModel>();

        /// <summary>
        /// 已选择员工PK
        /// </summary>
        List<int> m_SelectStaffList = new List<int>();

        /// <summary>
        /// 员工信息
        /// </summary>
        public emp_staff_info m_model = null;
        /// <summary>
        /// 0：服务提成，1：商品提成
        /// </summary>
        public int itemType = 0;

        /// <summary>
        /// Set to the selected department pk.
        /// </summary>
        int m_iDutyLevel;
        /// <summary>
        /// 启用员工管理
        /// </summary>
        private int m_enuParameter = 0;

        /// <summary>
        /// 等待时间
        /// </summary>
        private int m_iwaitforminute = 0;
        /// <summary>
        /// 只显示计件员工
        /// </summary>
        public bool IsTechnician = false;
        /// <summary>
        /// 员工工号（逗号分隔）
        /// </summary>
        public string m_strName;

        /// <summary>
        /// 员工名称
        /// </summary>
        public string m_strEmpName;

        /// <summary>
        /// 员工PK
        /// </summary>
        public string m_strEmpPk;

        /// <summary>
        /// 判断操作方式
        /// </summary>
        public comParameter m_comParameter = comParameter.GoodsCom;

        /// <summary>
        /// 套餐项目
        /// </summary>
        public bill_prestore_item m_PrestoreItem;

        /// <summary>
        /// Loaded from m_PrestoreItem. It decides whether staff status applies, based on
        /// i_item_in_bells.
        /// </summary>
        base_server_item_info m_serverInfoModel = null;
    }
}
