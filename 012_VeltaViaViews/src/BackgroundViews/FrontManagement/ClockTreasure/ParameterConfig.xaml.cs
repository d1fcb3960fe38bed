/*
 * Stores the clock-bell parameters chosen in this window through ClockTelegraphSetting and pushes
 * room, goods and bell data to the room devices. Most options are read from checkboxes as 0 or 1.
 * Many of them are compared with a cached int field and written only when they differ, while
 * several keys are written as a fixed "1" on every call. SetPaging_Click saves the commission and
 * serve-time options, pushes room and goods data, then closes the window. btnSubmit_Click saves
 * the bell texts and options and runs the room conversion on a background task while a modal
 * progress window is shown. After that window closes, it saves the dispatching start number and
 * writes a system log entry.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Xml.Schema;
using ElmeVia.Modules;
using ElmeVia.Modules.ParameterSetting;

using FenteTia.Template;
using VeltaVia.Modules;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    /// <summary>
    /// ParameterConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ParameterConfigWindow : WindowBase
    {
        #region 数据初始参数
        /// <summary>
        /// 外部参数配置
        /// </summary>

        private void OutsideParamConfig()
        {
            // Empties the static ClockTelegraphSetting.BzqParamsList before any key below is
            // written, so entries left from an earlier save are dropped before this round starts.
            ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.BzqParamsList.Clear();
            //客人手牌
            int id_requiresCard = cbxGuestsHaveCards.IsChecked.GetValueOrDefault() ? 1 : 0;
            // An unchecked or indeterminate checkbox counts as 0. The key is written only when the
            // value differs from the cached field. For example, with a cached 0 and the box
            // checked, 1 differs from 0 and "1" is written; with a cached 1 and the box checked,
            // nothing is written.
            if (id_requiresCard != requiresCard)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Guests_HaveCards, id_requiresCard.ToString());
            }


            //服务二级菜单
            int id_ServiceSecondaryMenu = cbxServiceSecondaryMenu.IsChecked.GetValueOrDefault() ? 1 : 0;
            // Same compare-then-write step as the guest-card option. Each option in this block has
            // its own cached field and its own key.
            if (id_ServiceSecondaryMenu != ServiceSecondaryMenu)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Service_Secondary_Menu, id_ServiceSecondaryMenu.ToString());
            }

            //商品二级菜单
            int id_GoodSecondaryMenu = cbxGoodSecondaryMenu.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (id_GoodSecondaryMenu != GoodSecondaryMenu)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Good_Secondary_Menu, id_GoodSecondaryMenu.ToString());
            }


            //自选钟模式
            int id_ChoiceClockMode = cbxChoiceClockMode.IsChecked.GetValueOrDefault() ? 1 : 0;
            // A cleared box stores "0" only if the cached ChoiceClockMode was 1. The same holds
            // for every option checked this way.
            if (id_ChoiceClockMode != ChoiceClockMode)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Choice_Clock_Mode, id_ChoiceClockMode.ToString());
            }

            //是否静音
            int id_MuteOrNot = cbxMuteOrNot.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (id_MuteOrNot != MuteOrNot)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Mute_Or_Not, id_MuteOrNot.ToString());
            }

            //开房密码查询
            int id_MemPwdRequiredQuery = cbxMemPwdRequiredQuery.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (id_MemPwdRequiredQuery != MemPwdRequiredQuery)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Mem_Pwd_Required_Query, id_MemPwdRequiredQuery.ToString());
            }

            //消费密码查询
            int id_MemBillPwdRequired = cbxMemBillPwdRequired.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (id_MemBillPwdRequired != MemBillPwdRequired)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Mem_Bill_Pwd_Required, id_MemBillPwdRequired.ToString());
            }


            //取消派钟卡
            int id_CancelDispatchCard = cbxCancelDispatchCard.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (id_CancelDispatchCard != CancelDispatchCard)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Cancel_Dispatch_Card, id_CancelDispatchCard.ToString());
            }


            //默认待机
            int id_DefaultStandby = cbxDefaultStandby.IsChecked.GetValueOrDefault() ? 1 : 0;
            // The default-standby value goes through the same comparison. A value equal to the
            // cache sends nothing for this key.
            if (id_DefaultStandby != DefaultStandby)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Default_Standby, id_DefaultStandby.ToString());
            }

            //显示房号或时间
            int id_DisplayRoomIdOrTime = cbxDisplayRoomIdOrTime.IsChecked.GetValueOrDefault() ? 1 : 0;
            // This key is also written again later in this method without any comparison, so it is
            // stored on every call whatever this check decides.
            if (id_DisplayRoomIdOrTime != DisplayRoomIdOrTime)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Display_RoomId_Or_Time, id_DisplayRoomIdOrTime.ToString());
            }

            //暂停结帐
            int id_StartCheckoutAine= cbxStartCheckout.IsChecked.GetValueOrDefault() ? 1 : 0;
            // The checkout checkbox is compared with StartCheckout and written to
            // i_Start_Checkout.
            if (id_StartCheckoutAine != StartCheckout)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Checkout, id_StartCheckoutAine.ToString());
            }


            //送水
            int id_StartFreeDrinks = cbxStartFreeDrinks.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (id_StartFreeDrinks != StartFreeDrinks)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Free_Drinks, id_StartFreeDrinks.ToString());
            }

            //送技师
            int id_StartDispatch = cbxStartDispatch.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (id_StartDispatch != StartDispatch)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Dispatch, id_StartDispatch.ToString());
            }


            //取消派钟
            int id_CancelDispatch = cbxCancelDispatch.IsChecked.GetValueOrDefault() ? 1 : 0;
            // Cancel dispatch uses its own field and key, separate from the cancel-dispatch-card
            // option above.
            if (id_CancelDispatch != CancelDispatch)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Cancel_Dispatch, id_CancelDispatch.ToString());
            }

            //暂停技师还原
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Technician_Rebound, "1");//去除技师还原功能,默认关闭

            //暂停技师评估
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Technician_Evaluation, "1");//去除技师评估功能,默认关闭


            //加快上钟
            int id_StartFastService = cbxStartFastService.IsChecked.GetValueOrDefault() ? 1 : 0;
            // Unlike the options above, fast service is written on every call with no comparison
            // against StartFastService.
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Fast_Service, id_StartFastService.ToString());


            // These three keys get a fixed "1" on every call, whatever the window shows.
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Tips, "1");//去除小费记录,默认关闭
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Beauty_Pager, "1");//去除美容传呼,默认关闭
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Check_Work_Attendance, "1");//去除考勤,默认关闭


            //打开房间--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Open_Room_Brush_Hand);
            //免费茶水--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Free_Drinks_Brush_Hand);
            //查询技师已上--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Query_Technicians_Assigned_Brush_Hand);
            //查询指定技师--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Query_Appointed_Technician_Brush_Hand);
            //派钟--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Dispatch_Clock_Brush_Hand);
            //选钟--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Clock_Selection_Brush_Hand);
            //排钟派单--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Scheduling_Dispatching_Brush_Hand);
            //取消派钟--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Cancel_Dispatch_Brush_Hand);
            //加钟--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Tighten_Clock_Brush_Hand);
            //加快服务--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Fast_Service_Brush_Hand);
            //更换物品--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Replacement_Items_Brush_Hand);
            //换房--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Changing_Rooms_Brush_Hand);
            //取消预约指定/轮钟--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Cancel_Subscribe_Technician_Brush_Hand);
            //退货--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Return_Goods_Brush_Hand);
            //退房--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Return_Room_Brush_Hand);
            //查询商品--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Query_Ordered_Goods_Brush_Hand);
            //订购商品--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Commodity_Order_Brush_Hand);
            //小费--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Tips_Brush_Hand);
            //加钟新增钟--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Add_Clock_Brush_Hand);
            //CALL钟--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_CALL_Clock_Brush_Hand);
            //关闭提示--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Closing_Notice_Brush_Hand);
            //消费详细--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Consumption_Info_Brush_Hand);
            //会员消费--手牌背景色/文字颜色
            SetOutsideParamConfigBackHexColorValue(cbxGuestsHaveCards.IsChecked.Value, ClockTelegraphSetting.i_Mem_Notice_Pay_Brush_Hand);


            //显示剩余时间--手牌背景色/文字颜色
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Display_RoomId_Or_Time, id_DisplayRoomIdOrTime.ToString());


            //再次确认区域颜色
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Bulk_Download_Parameter, "1");
            //房名为空颜色
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Room_Name_Empty, "1");
            //无人使用颜色
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Query_Technician, "1");
            //点钟提示颜色
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Query_NextBell_Technician, "1");


            //传呼语音二级菜单
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Paging, "1");//去除传呼语音二级菜单,默认关闭
        }


        #endregion



        /// <summary>
        /// 设置手牌背景色/文字颜色参数
        /// </summary>
        /// <param name="isCardOrHand">true: 手牌，false:有卡</param>
        /// <param name="backhandKey">字符key</param>
        void SetOutsideParamConfigBackHexColorValue(bool isCardOrHand, string backhandKey)
        {
            // A null key returns at once without writing anything, and the boolean is never read.
            if (backhandKey == null)
            {
                return;
            }
            // Both branches write "1" to the key, so the stored value is the same whether the flag
            // is true or false.
            if (isCardOrHand)
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(backhandKey, "1");
            }
            else
            {
                ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(backhandKey, "1");
            }
        }
        /// <summary>
        /// Values of the outside options as last loaded or saved (0 or 1), compared with the
        /// checkboxes before writing so unchanged options are not written again.
        /// </summary>
        int requiresCard;
        /// <summary>
        /// Each field pairs with the checkbox of the same option in OutsideParamConfig and is read
        /// there only for the comparison.
        /// </summary>
        int ServiceSecondaryMenu;
        int GoodSecondaryMenu;
        int ChoiceClockMode;
        int MuteOrNot;
        int MemPwdRequiredQuery;
        int MemBillPwdRequired;
        int CancelDispatchCard;
        int DefaultStandby;
        int DisplayRoomIdOrTime;
        int StartCheckout;
        int StartFreeDrinks;
        int StartDispatch;
        int StartTechnicianRebound;
        int StartTechnicianEvaluation;
        int StartFastService;
        int StartTips;
        int StartBeautyPager;
        int CancelDispatch;
        int StartCheckWorkAttendance;
        /// <summary>
        /// Cached values for the two commission options saved by SetPaging_Click. The salesman and
        /// the minister checkbox pairs are both compared against these same two fields.
        /// </summary>
        int MinisterSalesman_ServiceCom;
        int MinisterSalesman_GoodCom;
        /// <summary>
        /// Cached dispatching-start-number option. btnSubmit_Click refreshes it after each write,
        /// so the next submit compares against what was last stored.
        /// </summary>
        int DispatchingStartNumber;

        /// <summary>
        /// 1 = the bell has a light strip: the light-strip group is shown and its colours are saved.
        /// The code that set it is not in these sources, so it stays 0 and the group stays hidden.
        /// </summary>
        int lightStripEnabled;

        /// <summary>
        /// Holds 0 when salesman mode was last saved and 1 otherwise. SetPaging_Click writes the
        /// type key only when the mode changes and then keeps the new value here.
        /// </summary>
        int ministerSalesmanComType;

        /// <summary>
        /// Cached 0/1 for the arrival-time announcement. It is updated together with each write of
        /// its key.
        /// </summary>
        int enabledServeArrivalTimeTheClock;

        /// <summary>
        /// Cached number of minutes before the end of service for the announcement. It is compared
        /// with the numeric input before writing.
        /// </summary>
        int residueServeMinuteTheClock;
        /// <summary>
        /// Saves the commission mode and options and the arrival-time announcement settings. It
        /// then pushes room and goods data to the devices, shows a notice and closes the window.
        /// </summary>
        private void SetPaging_Click(object sender, RoutedEventArgs e)
        {
            #region
            // The radio button decides which checkbox pair is read: salesman mode reads the
            // cbxMinisterSalesman pair and the other mode reads the cbxMinister pair. Both pairs
            // store to the same two keys, so only the chosen mode's boxes take effect.
            if (ZenrarenRadioButtonMinisterSalesman.IsChecked.GetValueOrDefault())//营业员
            {
                //切换到营业员
                if (ministerSalesmanComType != 0)
                {
                    // The field is set before the write so the cache matches the stored type.
                    // Clicking again in the same mode writes nothing.
                    ministerSalesmanComType = 0;
                    ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Minister_Salesman_Com_Type, ministerSalesmanComType.ToString());
                }
                // Compared with the shared MinisterSalesman_ServiceCom cache. The field itself is
                // not changed here.
                int id_MinisterSalesman_ServiceCom = cbxMinisterSalesmanServiceCom.IsChecked.GetValueOrDefault() ? 1 : 0;
                if (id_MinisterSalesman_ServiceCom != MinisterSalesman_ServiceCom)
                {
                    ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Minister_Salesman_ServiceCom, id_MinisterSalesman_ServiceCom.ToString());
                }

                int id_MinisterSalesmanGoodCom = cbxMinisterSalesmanGoodCom.IsChecked.GetValueOrDefault() ? 1 : 0;
                if (id_MinisterSalesmanGoodCom != MinisterSalesman_GoodCom)
                {
                    ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Minister_Salesman_GoodCom, id_MinisterSalesmanGoodCom.ToString());
                }
            }
            else
            {
                // 切换为1
                if (ministerSalesmanComType != 1)
                {
                    // Switching to mode 1 follows the same pattern: set the cache, then store "1".
                    ministerSalesmanComType = 1;
                    ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Minister_Salesman_Com_Type, ministerSalesmanComType.ToString());
                }

                // Minister mode writes the same two keys as the salesman branch, with values read
                // from the other checkbox pair.
                int id_MinisterService = cbxMinisterServiceCom.IsChecked.GetValueOrDefault() ? 1 : 0;
                if (id_MinisterService != MinisterSalesman_ServiceCom)
                {
                    ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Minister_Salesman_ServiceCom, id_MinisterService.ToString());
                }

                int id_MinisterSalesmanGoodCom = cbxMinisterGoodCom.IsChecked.GetValueOrDefault() ? 1 : 0;
                if (id_MinisterSalesmanGoodCom != MinisterSalesman_GoodCom)
                {
                    ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Minister_Salesman_GoodCom, id_MinisterSalesmanGoodCom.ToString());
                }
            }



            //启用到钟时间报时

            int id_EnabledServeArrivalTimeTheClock = zenrarenCheckEnabledServeArrivalTimeTheClock.IsChecked.GetValueOrDefault() ? 1 : 0;
            // As with the mode type, the cache is refreshed after writing. Repeated clicks with
            // the same value send nothing for this key.
            if (id_EnabledServeArrivalTimeTheClock != enabledServeArrivalTimeTheClock)
            {
                enabledServeArrivalTimeTheClock = id_EnabledServeArrivalTimeTheClock;
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bzq_enabled_serve_arrival_time_the_clock, id_EnabledServeArrivalTimeTheClock.ToString());
            }

            //到钟前剩余服务报时时间
            int id_setServeArrivalTimeTheClockTime = (int)zenrarenCheckResidueServeMinuteTheClock.InputValue;
            // InputValue is cast to int before the comparison. For example, with a cached 5 and an
            // input of 10, "10" is written and 10 is cached; a second click with 10 writes
            // nothing.
            if (id_setServeArrivalTimeTheClockTime != residueServeMinuteTheClock)
            {
                residueServeMinuteTheClock = id_setServeArrivalTimeTheClockTime;
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bzq_residue_serve_minute_the_clock, id_setServeArrivalTimeTheClockTime.ToString());
            }


            //推送房间信息
            SetSynchronousRoomInfo();

            //推送商品信息
            SetSynchronousGoodsInfo();
            #endregion

            // The notice is shown after both pushes have been called on this thread. In
            // btnSubmit_Click, by contrast, the room push goes through a background task.
            MessageBoxHelper.ShowInfo("服务器正在处理数据，请勿操作商品", true);

            // Close runs only after the message call returns, so the window stays open while the
            // notice is shown.
            Close();
        }


        /// <summary>
        /// 推送房间信息：把房间数据（数据类别 4）下发到当前房间设备
        /// </summary>
        private void SetSynchronousRoomInfo()
        {
            // Sends the window's roomArray, which is also the array given to
            // SynchronizationProgressBarWindow in btnSubmit_Click.
            QuaviNex.Core.DataServerHelper.IServer.DownloadData(4, roomArray);
        }

        /// <summary>
        /// 推送商品信息：把项目数据（数据类别 0，含标记同步报钟器的服务与商品）下发到当前房间设备
        /// </summary>
        private void SetSynchronousGoodsInfo()
        {
            // Uses the same roomArray as the room push, so goods data goes to the same set of
            // rooms.
            QuaviNex.Core.DataServerHelper.IServer.DownloadData(0, roomArray);
        }

        /// <summary>
        /// 执行房间转化：先下发房间，再保存并下发钟表参数，进度由 SynchronizationProgressBarWindow 轮询
        /// </summary>
        private void HttpStartConvert()
        {
            // Rooms are sent before DownloadBellParams is called. Both calls run on the task's
            // thread when started from btnSubmit_Click.
            SetSynchronousRoomInfo();
            DownloadBellParams();
        }

        /// <summary>
        /// Saves the bell texts and options, starts the room conversion in the background, and
        /// waits on a modal progress window. Once that window closes, it saves the dispatching
        /// start number and logs the change.
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            #region             
            // With no rooms to convert, shows a notice and returns before any setting is written
            // or any task is started.
            if (roomArray == null || roomArray.Length == 0)
            {
                MessageBoxHelper.ShowInfo("项目房间已经全部同步", true);
                return;
            }
            // Text is trimmed before storing, so leading or trailing spaces typed in the box are
            // dropped. These three keys are written on every submit without a change check.
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Stany_Welcome_Speech, txtJXDWelcomeSpeecs.Text.Trim());
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Recommend_Project, txtJXDRecProject.Text.Trim());
            ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_contact_value, txtJXDContact.Text.Trim());

            // The guest hand-card value here comes from cbxGuestsHandCard and is written without
            // comparison. It goes to the same key that OutsideParamConfig fills from
            // cbxGuestsHaveCards.
            int guestsHaveCards = cbxGuestsHandCard.IsChecked.GetValueOrDefault() ? 1 : 0;
            bool cc1 = ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Guests_HaveCards, guestsHaveCards.ToString());

            // The bell type and server-item options are stored before the conversion task is
            // started.
            int selectBellType = cbxSelectBellType.IsChecked.GetValueOrDefault() ? 1 : 0;
            cc1 = ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_select_bell_type, selectBellType.ToString());
            int selectBellServerItem = cbxSelectBellServer.IsChecked.GetValueOrDefault() ? 1 : 0;
            cc1 = ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_select_bell_server_item, selectBellServerItem.ToString());
            //执行房间转化


            Task.Factory.StartNew(HttpStartConvert);
            //转换进度条
            SynchronizationProgressBarWindow syncPro = new SynchronizationProgressBarWindow(roomArray);
            // Setting Owner ties the progress window to this window. ShowDialog then blocks here
            // until that window closes, while HttpStartConvert keeps running on its task.
            syncPro.Owner = this;
            syncPro.ShowDialog();

            // Reached only after the progress window has closed. The cache is refreshed with the
            // written value so a later submit compares correctly.
            int id_DispatchingStartNumber = cbxDispatchingStartNumber.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (id_DispatchingStartNumber != DispatchingStartNumber)
            {
                DispatchingStartNumber = id_DispatchingStartNumber;
                ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.SetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Dispatching_Start_Number, DispatchingStartNumber.ToString());
            }

            // The detail text puts the current user's name first and their number in brackets
            // after it.
            string detailed = string.Format("{0}({1}) 修改了时钟宝座机参数\r\n", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            // Runs after the dialog, so each submit that passes the room check writes one log
            // entry, whether or not any option actually changed.
            SystemLogger.InsertLoggerToSystem("客部设置", detailed, 0);

            #endregion

        }

        /// <summary>
        /// Shows the on, off and clear light-strip panels together when the checkbox is checked.
        /// </summary>
        private void WpIsLightsStripSetting_Checked(object sender, RoutedEventArgs e)
        {
            wpOnLightStrip.Visibility = Visibility.Visible;
            wpOffLightStrip.Visibility = Visibility.Visible;
            wpClearLightStrip.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Collapsed rather than Hidden, so the three panels take no layout space while the
        /// checkbox is cleared.
        /// </summary>
        private void WpIsLightsStripSetting_Unchecked(object sender, RoutedEventArgs e)
        {
            wpOnLightStrip.Visibility = Visibility.Collapsed;
            wpOffLightStrip.Visibility = Visibility.Collapsed;
            wpClearLightStrip.Visibility = Visibility.Collapsed;
        }
    }
}
