using System;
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
        /// <summary>
        /// Waits until the current image switch finishes; the flag must be cleared by the switching
        /// code, since this method only reads it.
        /// </summary>
        private async Task WaitForSwitchingEnd()
        {
            // Returns at once when no switch is running, so callers can await this without
            // checking the flag first.
            while (isStillSwitching)
            {
                // Polls every 10 ms on the UI thread's context, so the switch can finish between
                // checks; the loop never ends if isStillSwitching stays true.
                await Task.Delay(10);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it and an exception thrown by SwitchChangeImage is
        /// not returned to them.
        /// </summary>
        private async void MoveTheSlider()
        {
            // The next step starts only after the image switch has completed.
            await SwitchChangeImage();
        }

        /// <summary>
        /// 赠送项信息显示
        /// </summary>
        public delegate void SellProductModelListDelegate(ObservableCollection<PrestoreItemModel> PrestoreItemList,
            ObservableCollection<SellProductInfoModel> SellProductInfoList = null);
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
