/*
 * Finds the room for a hand record only when that room has exactly one hand, saves a copy of a
 * hand record merged with bill order amounts as a new hand row for a re-checkout, and turns second
 * counts into hour and minute text. The re-checkout method writes a log line before and after the
 * insert, so if AddHand throws, the success line is never written. Each formatting method builds a
 * TimeSpan from seconds, truncates TotalHours to whole hours and joins the numbers with labels
 * from UserControlLanguageFunction.ToLanguage; they differ in the label keys used and in when
 * hours appear.
 */
using QuaviNex.Log;
namespace ElmeVia.Modules.HandManagers
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using GarviTro;
    using ElmeVia.Modules.StaticVariables;
    using GarviTro.BLL.BaseDataManagement;

    public partial class HandInfoManager
    {
        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public base_room_Info getHandOfRoomInfo(base_hand_info model)
        {
            base_room_Info info = null;
            // i_room_pk is nullable, and a null compared with 0 is false, so a null or
            // non-positive key returns null with no lookup.
            if (model.i_room_pk > 0)
            {
                List<base_hand_info> list = new HandManager().GetRoomPkHandInfoModelList(model.i_room_pk.Value);
                // A room is returned only when exactly one hand points at it; no hands, several
                // hands or a null list all return null.
                if ((list != null) && (list.Count == 1))
                {
                    info = RoomInfoManager.Instance.GetRoomInfoModel(model.i_room_pk.Value);
                }
            }
            return info;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void createReCheckoutTable(base_hand_info czzlModel, bill_order_data ddModel, int nOperateType = 1)
        {
            // A null on either side returns silently, with no log and no insert.
            if ((czzlModel == null) || (ddModel == null))
            {
                return;
            }
            string text = string.Format("-- 记录重结台账 --;{0},{1},{2}", czzlModel.v_no, ddModel.v_no, nOperateType);
            LogHelper.GetLogger(typeof(HandInfoManager)).Info(text);
            // Hand numbers, times, deposit and minimum-spend settings come from czzlModel; bill
            // amounts, the accounting rule and the order number come from ddModel. Temp, status
            // and ztjf are fixed at 1, and the operator is the current user.
            base_hand_info _hand_info = new base_hand_info();
            _hand_info.i_op_type = new int?(nOperateType);
            _hand_info.i_fwf_ztsc = czzlModel.i_fwf_ztsc;
            _hand_info.i_disable = czzlModel.i_disable;
            _hand_info.i_temp = 1;
            _hand_info.i_zhuanzhang = czzlModel.i_zhuanzhang;
            _hand_info.i_jfgz_pk = ddModel.i_accounting_rules_pk;
            _hand_info.i_jfsc = ddModel.i_jfsc;
            _hand_info.i_operater_pk = new int?(PublicVariables.CurrentUser.pk);
            _hand_info.i_status = 1;
            _hand_info.i_room_pk = czzlModel.i_room_pk;
            _hand_info.i_sort_num = czzlModel.i_sort_num;
            _hand_info.i_ztjf = 1;
            _hand_info.t_zanting_time = czzlModel.t_zanting_time;
            _hand_info.t_deal_time = czzlModel.t_deal_time;
            _hand_info.t_create_time = new DateTime?(DateTime.Now);
            _hand_info.v_dd_no = ddModel.v_no;
            _hand_info.v_no = czzlModel.v_no;
            _hand_info.f_deposit = czzlModel.f_deposit;
            _hand_info.v_remark = czzlModel.v_remark;
            _hand_info.f_dd_money = ddModel.f_money;
            _hand_info.f_room_money = ddModel.f_room_money;
            _hand_info.f_sp_money = ddModel.f_items_money;
            _hand_info.f_fwf_money = ddModel.f_fwf_money;
            // The guest room key comes from the bill order, while i_room_pk above comes from the
            // hand record.
            _hand_info.i_guest_room_pk = ddModel.i_room_pk;
            _hand_info.i_zdxf = czzlModel.i_zdxf;
            _hand_info.f_zdxf_money = czzlModel.f_zdxf_money;
            _hand_info.i_zdxf_dz = czzlModel.i_zdxf_dz;
            _hand_info.i_zdxf_free_min = czzlModel.i_zdxf_free_min;
            new HandManager().AddHand(_hand_info);
            text = string.Format("-- 记录重结台账成功！ --;{0},{1},{2}", czzlModel.v_no, ddModel.v_no, nOperateType);
            LogHelper.GetLogger(typeof(HandInfoManager)).Info(text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SecondToHour(int second)
        {
            TimeSpan span = new TimeSpan(0, 0, second);
            string str = "";
            // Only hours below 10 get a leading zero, and minutes are never padded: 3725 seconds
            // gives 1.03 total hours, so "01", hour label, "2", min label.
            if (span.TotalHours < 10.0)
            {
                str = "0" + ((int) span.TotalHours) + UserControlLanguageFunction.ToLanguage("hour") + span.Minutes + UserControlLanguageFunction.ToLanguage("min");
            }
            else
            {
                int num = (int) span.TotalHours;
                str = num + UserControlLanguageFunction.ToLanguage("hour") + span.Minutes + UserControlLanguageFunction.ToLanguage("min");
            }
            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SecondToHourMinute(int second)
        {
            int hours = 0;
            string str = "";
            TimeSpan span = new TimeSpan(0, 0, second);
            if (span.TotalHours < 1.0)
            {
                // Under one hour only minutes show: 1500 seconds gives "25" and the min label, and
                // leftover seconds are dropped.
                str = span.Minutes + UserControlLanguageFunction.ToLanguage("min");
            }
            else
            {
                hours = (int) span.TotalHours;
                str = hours + UserControlLanguageFunction.ToLanguage("hour") + span.Minutes;
            }
            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SecondToHourMinuteSecondString(int second)
        {
            TimeSpan span = new TimeSpan(0, 0, second);
            string str = "";
            // Hours are not wrapped at 24 because TotalHours is used: 90061 seconds gives 25
            // hours, 1 minute and 1 second.
            str = ((int) span.TotalHours) + UserControlLanguageFunction.ToLanguage("hour") + span.Minutes.ToString() + UserControlLanguageFunction.ToLanguage("minute") + span.Seconds.ToString() + UserControlLanguageFunction.ToLanguage("second");
            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SecondToHourString(int second)
        {
            TimeSpan span = new TimeSpan(0, 0, second);
            string str = "";
            // The min2 and hour2 label keys differ from the other methods; 59 seconds is under an
            // hour and gives "0" followed by the min2 label.
            if (span.TotalHours < 1.0)
            {
                str = span.Minutes + UserControlLanguageFunction.ToLanguage("min2");
            }
            else
            {
                str = ((int) span.TotalHours) + UserControlLanguageFunction.ToLanguage("hour2") + span.Minutes + UserControlLanguageFunction.ToLanguage("min2");
            }
            return str;
        }
    }
}
