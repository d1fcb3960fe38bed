using System.Windows;
using System.Windows.Controls;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// 物品修改信息
    /// </summary>
    public class GoodItemInfo : base_server_item_info
    {

        #region 属性

        /// <summary>
        /// 选择是否
        /// </summary>
        public bool IsSelect { get; set; }


        /// <summary>
        /// 成交次数
        /// </summary>
        public int i_recharge_count { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string v_mark { get; set; }

        #endregion


        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public GoodItemInfo() { }

        #endregion
    }
}
