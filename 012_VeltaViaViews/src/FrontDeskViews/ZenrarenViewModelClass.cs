using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// 钟房共用的数据：技师级别列表（技师的级别即其职位 base_duty_info，与提成界面显示的职位同一数据）
    /// </summary>
    public class ZenrarenViewModelClass
    {
        private static ZenrarenViewModelClass _instance = new ZenrarenViewModelClass();

        public static ZenrarenViewModelClass Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 技师级别（职位）列表，钟房加载时读取
        /// </summary>
        public List<base_duty_info> EmpLevelList { get; private set; } = new List<base_duty_info>();

        /// <summary>
        /// 从数据库读取全部职位作为技师级别列表
        /// </summary>
        public void GetEmpLevelListModel()
        {
            EmpLevelList = DutyManager.Instance.GetDutyInfoModelList() ?? new List<base_duty_info>();
        }
    }
}
