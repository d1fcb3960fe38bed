/*
 * Switches the second-screen order image for the current product one switch at a time, and turns
 * server stock results into per-item inventory info. SwitchChangeImage polls the shared
 * isStillSwitching flag until any earlier switch clears it. It then sets the flag, pushes
 * ProductInfoModel to the second-screen window, and clears the flag in finally. FromStocks looks
 * up an order item's primary key in a stock dictionary and, for classification 1, copies the goods
 * record's inventory-management setting. The remaining types only hold data: a static binding
 * table, a panel-and-item binding, and a pre-order record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Speech.Synthesis;
using System.Speech.AudioFormat;
using NPOI.SS.Formula.Functions;
using GarviTro;
using System.Security.Cryptography;
using FenteTia.Template;
using FenteTia.Controls;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// RoomTableConsumptionWindow.xaml 的交互逻辑--客台消费窗口
    /// </summary>
    public partial class RoomTableConsumptionWindow : WindowBase
    {
        private async Task WaitForSwitchingEnd()
        {
            // Polls every 10 ms without blocking the caller's thread, and returns at once when no
            // switch is running.
            while (isStillSwitching)
            {
                await Task.Delay(10);
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await the switch or catch its exceptions; the
        /// switch simply queues behind any switch already running.
        /// </summary>
        private async void MoveTheSlider()
        {
            await SwitchChangeImage();
        }

        /// <summary>
        /// 副屏点单图片正在切换
        /// </summary>
        private bool isStillSwitching = false;

        /// <summary>
        /// 副屏切换为当前商品的点单图片；上一次切换结束后才开始
        /// </summary>
        private async Task SwitchChangeImage()
        {
            await WaitForSwitchingEnd();
            // The flag is set only after the wait, so any later call waits until this switch
            // finishes.
            isStillSwitching = true;
            try
            {
                // Reads ProductInfoModel once the wait ends, so the image shown is the product
                // current at that moment.
                VeltaVia.Views.FrontDeskViews.DoubleScreen.BeAloneWindow.InitializeOrderImageSource(ProductInfoModel);
            }
            finally
            {
                // Clearing the flag in finally matters: if initialization threw and the flag
                // stayed true, every later WaitForSwitchingEnd would loop forever.
                isStillSwitching = false;
            }
        }

        /// <summary>
        /// 赠送项信息显示
        /// </summary>
        public delegate void SellProductModelListDelegate(ObservableCollection<PrestoreItemModel> PrestoreItemList,
            ObservableCollection<SellProductInfoModel> SellProductInfoList = null);
    }

    /// <summary>
    /// 点单项目的库存查询结果（服务端按项目主键返回库存，限制信息取自项目与商品资料）
    /// </summary>
    public class BackGoodsOrServerInventory
    {
        /// <summary>
        /// 服务端返回了结果
        /// </summary>
        public bool ExecutionStatus { get; set; }

        /// <summary>
        /// 0 为查到了项目的库存
        /// </summary>
        public int ExecutionInventoryStatus { get; set; }

        /// <summary>
        /// 项目的库存与限制信息
        /// </summary>
        public GoodsOrServerInventoryInfo Opreationinfo { get; set; }

        /// <summary>
        /// 由服务端返回的库存（项目主键 -> 库存）与点单项目组成结果
        /// </summary>
        public static BackGoodsOrServerInventory FromStocks(Dictionary<int, decimal> stocks, bill_prestore_item prestoreItem)
        {
            BackGoodsOrServerInventory result = new BackGoodsOrServerInventory();
            // ExecutionStatus is true whenever a dictionary came back, even if the item is missing
            // from it.
            result.ExecutionStatus = stocks != null;
            // For example, with stocks {5: 12.5} and an item with key 7 or a null key, the result
            // has ExecutionInventoryStatus 1 and a null Opreationinfo. Callers must check the
            // status before reading Opreationinfo.
            if (stocks == null || prestoreItem == null || prestoreItem.i_item_pk == null || !stocks.ContainsKey(prestoreItem.i_item_pk.Value))
            {
                result.ExecutionInventoryStatus = 1;
                return result;
            }
            // For example, with stocks {5: 12.5} and item key 5, store is 12.5. Both f_store_num
            // and f_current_unused_count get 12.5, and ExecutionInventoryStatus keeps its default
            // of 0.
            decimal store = stocks[prestoreItem.i_item_pk.Value];
            GoodsOrServerInventoryInfo info = new GoodsOrServerInventoryInfo();
            info.i_item_classify = prestoreItem.i_item_classify;
            info.f_store_num = store;
            info.f_current_unused_count = store;
            // Only classification 1 reads the goods record. For other classifications, or when no
            // goods record is found, i_is_restrict stays null. The catering and floating fields
            // are never set here.
            if (prestoreItem.i_item_classify == 1)
            {
                base_goods_info goods = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModel(prestoreItem.i_item_pk.Value);
                if (goods != null)
                {
                    info.i_is_restrict = goods.i_manage_inv;
                }
            }
            result.Opreationinfo = info;
            return result;
        }
    }

    /// <summary>
    /// 项目的库存与限制信息
    /// </summary>
    public class GoodsOrServerInventoryInfo
    {
        /// <summary>
        /// 1 为管理库存（受库存限制）
        /// </summary>
        public int? i_is_restrict { get; set; }

        /// <summary>
        /// 1 为餐饮出品（不受库存限制）
        /// </summary>
        public int? i_is_catering { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal? f_store_num { get; set; }

        /// <summary>
        /// 项目类别（同 bill_prestore_item.i_item_classify）
        /// </summary>
        public int? i_item_classify { get; set; }

        /// <summary>
        /// 当前可用数量
        /// </summary>
        public decimal? f_current_unused_count { get; set; }

        /// <summary>
        /// 1 为加收浮动金额
        /// </summary>
        public int? i_add_floatling_money { get; set; }

        /// <summary>
        /// 浮动比例（百分数）
        /// </summary>
        public decimal? f_floating_ratio { get; set; }
    }

    /// <summary>
    /// 管客排钟的绑定记录（按项目名称记下绑定面板与项目）
    /// </summary>
    public static class TECustomerWindow
    {
        /// <summary>
        /// The table is static, so all windows share it for the life of the process. Keys and
        /// values are untyped, so readers must cast them.
        /// </summary>
        public static System.Collections.Hashtable m_CurrentEmpModelBingingHashTable = new System.Collections.Hashtable();
    }

    /// <summary>
    /// 管客排钟的绑定：绑定项目的面板与项目主键
    /// </summary>
    public class OpenWindowEmpSelectBingingModel
    {
        /// <summary>
        /// Starts as an empty WrapPanel, so it is non-null unless a caller assigns null.
        /// </summary>
        public Panel TZXBingCostItemPageVisibility { get; set; } = new WrapPanel();

        public int i_item_pk { get; set; }
    }

    /// <summary>
    /// 用于前台客户端选择时间与服务员绑定后操作
    /// 表中记录 v_relevance_key=base_goods_info.pk v_dishes_key=bill_prestore_item.pk
    /// </summary>
    public class PreOrderItemInfo
    {
        /// <summary>
        /// 写内存,前台客户端服务iteminfo
        /// </summary>
        public bill_prestore_item PrestoreItemModel { get; set; }

        /// <summary>
        /// 供前台用服务员查找绑定商品信息
        /// </summary>
        public base_server_item_info ServerModel { get; set; }

        /// <summary>
        /// 打开服务员选择窗口
        /// </summary>
        public bool OpenSelectEmpWindow { get; set; }
    }
}
