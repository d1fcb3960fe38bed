using System.Data.Entity;
using System.Windows;
using GarviTro;

namespace ElmeVia.Modules.ItemsManager
{
    /// <summary>
    /// 结账管理
    /// </summary>
    public partial class ItemsComManager
    {
        /// <summary>
        /// 点菜的后台修改数据的调用
        /// </summary>
        public delegate void EditItemDataDalegate(bill_prestore_item m_PrestoreItem, bool isAdd);
    }
}
