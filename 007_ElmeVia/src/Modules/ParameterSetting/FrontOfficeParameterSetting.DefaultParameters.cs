/*
 * Fills the front-office parameter store with a default entry for each listed key that it does not
 * yet hold, and changes the owner of one existing entry. InitFrontParameter reads a client key
 * once. For each key it asks the manager from GetParameterManager whether the entry exists. Only
 * when it does not, it builds a new business_parameter_setting, sets key, value and owner through
 * the setter helpers, and passes it to AddParameter. Per-client entries are checked and owned by
 * the client key, while shared entries are checked with null and owned by the GetString(5610)
 * string; the add blocks only create entries and never change existing ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.FrontSettingManagement;
namespace ElmeVia.Modules.ParameterSetting
{
    public partial class FrontOfficeParameterSetting
    {
        /// <summary>
        /// 初始化系统参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitFrontParameter()
        {
            // The key is computed once and reused for every per-client check and owner below, so
            // all per-client entries added in one call share the same owner. The direct cast to
            // string throws InvalidCastException if GetClientKey returns an object of another
            // type.
            string clientKey = (string)GetClientKey(GetClientKeySource(), GetClientKeyName());
            // Declared once and reassigned in each block. Every block creates a new instance
            // before setting fields, so no key, value or owner carries over from one entry to the
            // next, and no object is handed to AddParameter twice.
            business_parameter_setting setting;

            // Per-client pattern: existence is tested with the client key, and the owner stored
            // below is that same client key. The check and the stored entry therefore refer to the
            // same owner, so each client key gets its own entry for this key.
            if (!ParameterExists(GetParameterManager(), i_print_page_size_index, clientKey))
            {
                // All three fields are set before AddParameter is called, so the manager only
                // receives a finished object. Any new key added here needs the same four steps in
                // this order.
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_print_page_size_index);
                // Two default values recur throughout the method, GetString(9648) and
                // GetString(1842). Each key's default is fixed by which call appears in its block,
                // with no lookup or computation.
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, clientKey);
                // GetParameterManager is called again here rather than held in a local. The check
                // and the add in each block therefore both use whatever that call returns at that
                // moment.
                AddParameter(GetParameterManager(), setting);
            }
            // Shared pattern: existence is tested with null instead of the client key, and the
            // owner stored is the GetString(5610) string. Every null-checked block in this method
            // uses this same pair, so all shared entries carry one owner value regardless of which
            // client runs the method.
            if (!ParameterExists(GetParameterManager(), i_money_xiaofei_check, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_money_xiaofei_check);
                // Every money check key, from this one through the cash-sum key, defaults to
                // GetString(1842).
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_money_zhekou_check, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_money_zhekou_check);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_money_zengsong_check, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_money_zengsong_check);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_money_moling_check, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_money_moling_check);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_money_youhui_check, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_money_youhui_check);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_money_paodan_check, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_money_paodan_check);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            // Like its neighbours, this block only adds when the key is missing. A value already
            // stored for it, whether changed by a user or written earlier, is kept as it is.
            if (!ParameterExists(GetParameterManager(), i_money_shishou_check, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_money_shishou_check);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_money_huiyuan_chongzhi_check, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_money_huiyuan_chongzhi_check);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_money_huiyuan_shichong_check, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_money_huiyuan_shichong_check);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_money_sum_xianjin_check, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_money_sum_xianjin_check);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            // The shift-handover keys from here through the not-checked-out money key switch to
            // GetString(9648) as their default.
            if (!ParameterExists(GetParameterManager(), i_jiaoban_auto_day_report, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_jiaoban_auto_day_report);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            // This shift key breaks the run of shared keys. It is checked and owned by the client
            // key, so its value can differ between clients while the keys on either side are
            // shared.
            if (!ParameterExists(GetParameterManager(), i_qiangzhi_jiaoban, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_qiangzhi_jiaoban);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            // Back to the shared pattern, with a null check and the GetString(5610) owner. The
            // display keys in this run all start at GetString(9648).
            if (!ParameterExists(GetParameterManager(), i_jiaoban_show_member_by_memberType, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_jiaoban_show_member_by_memberType);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_jiaoban_show_yj_total_money, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_jiaoban_show_yj_total_money);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_jiaoban_show_item_type, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_jiaoban_show_item_type);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_jiaoban_show_pay_combined, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_jiaoban_show_pay_combined);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_jiaoban_show_shift_chage_time, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_jiaoban_show_shift_chage_time);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_jiaoban_show_shift_reChage_time, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_jiaoban_show_shift_reChage_time);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_jiaoban_show_shift_KC_time, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_jiaoban_show_shift_KC_time);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_jiaoban_show_shift_handStatistical, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_jiaoban_show_shift_handStatistical);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_jiaoban_show_shift_ss_xs, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_jiaoban_show_shift_ss_xs);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_jiaoban_show_not_checkout_money, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_jiaoban_show_not_checkout_money);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            // The two bill print keys are shared but take different defaults. The hand-number key
            // gets GetString(1842) and the hand-name key, next, gets GetString(9648).
            if (!ParameterExists(GetParameterManager(), i_bills_print_handno, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_bills_print_handno);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_bills_print_handname, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_bills_print_handname);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
            // From here through the shift-over format type, every key is per-client: each is
            // checked with the client key and owned by it.
            if (!ParameterExists(GetParameterManager(), i_pai_zhong_pring, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_pai_zhong_pring);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            // Name keys such as this one get a null value instead of a GetString result. The entry
            // is still created, so a reader finds an existing entry whose value is null rather
            // than a missing key.
            if (!ParameterExists(GetParameterManager(), v_print_name, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, v_print_name);
                SetParameterValue(setting, null);
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_print_format, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_print_format);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            // Count keys default to GetString(1842) and format or type keys default to
            // GetString(9648). The next-bell, check-in, up-clock and shift-over groups below
            // repeat this split.
            if (!ParameterExists(GetParameterManager(), i_print_count, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_print_count);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            // The next-bell group adds a flag, a count, a null name and a format type, in that
            // order. The up-clock group further down has the same layout, and the shift-over group
            // has the same entries without the flag.
            if (!ParameterExists(GetParameterManager(), i_cbNextBellPrintBill, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_cbNextBellPrintBill);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_NextBell_print_count, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_NextBell_print_count);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            // This key follows the same null-value rule as the other name keys, even though its
            // constant uses a different prefix.
            if (!ParameterExists(GetParameterManager(), strNextBellPrintName, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, strNextBellPrintName);
                SetParameterValue(setting, null);
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_PrintformatType, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_PrintformatType);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            // This clock-bill flag is per-client and defaults to GetString(9648). It is
            // independent of the up-clock flag added further down.
            if (!ParameterExists(GetParameterManager(), i_all_emp_print_The_clock_bills, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_all_emp_print_The_clock_bills);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            // The printer name here is also added with a null value. Its page index, added next,
            // defaults to GetString(9648).
            if (!ParameterExists(GetParameterManager(), v_beonthescenehand_printer_name, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, v_beonthescenehand_printer_name);
                SetParameterValue(setting, null);
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_beonthescenehand_receipt_page_index, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_beonthescenehand_receipt_page_index);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            // The check-in flag defaults to GetString(9648). The next-bell and up-clock flags
            // default to GetString(1842), so the flags do not share one default.
            if (!ParameterExists(GetParameterManager(), i_check_in_print_bill, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_check_in_print_bill);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_checkin_printpage_count, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_checkin_printpage_count);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_check_in_format, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_check_in_format);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            // This null-valued name closes the check-in group. Unlike the other groups, the
            // check-in group adds its name after its format.
            if (!ParameterExists(GetParameterManager(), v_check_in_Name, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, v_check_in_Name);
                SetParameterValue(setting, null);
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            // The up-clock group repeats the next-bell layout: flag and count with
            // GetString(1842), a null name, then a format type with GetString(9648).
            if (!ParameterExists(GetParameterManager(), i_cbUpClockPrintBill, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_cbUpClockPrintBill);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_Up_clock_print_count, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_Up_clock_print_count);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), strUpClockPrintName, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, strUpClockPrintName);
                SetParameterValue(setting, null);
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), i_UpClockPrintformatType, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_UpClockPrintformatType);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            // The shift-over group has no flag entry. It adds only a count, a null name and a
            // format type, all per-client.
            if (!ParameterExists(GetParameterManager(), i_ShiftOver_print_count, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_ShiftOver_print_count);
                SetParameterValue(setting, GetString(1842));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            if (!ParameterExists(GetParameterManager(), strShiftOverPrintName, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, strShiftOverPrintName);
                SetParameterValue(setting, null);
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }
            // This is the last per-client entry. Only the staff owner correction and one shared
            // key remain after it.
            if (!ParameterExists(GetParameterManager(), i_ShiftOver_PrintformatType, clientKey))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_ShiftOver_PrintformatType);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, clientKey);
                AddParameter(GetParameterManager(), setting);
            }

            //员工标排序
            List<business_parameter_setting> params_list = ((FrontOfficeParameterSettingManager)GetParameterManager()).GetParamsListByKey(i_staff_autosort_staff_state);
            // Unlike every other key here, this one is never created. When the list is null or
            // empty nothing happens, so an entry must already exist for its owner to be corrected.
            // The cast on the preceding line throws InvalidCastException if the manager is not a
            // FrontOfficeParameterSettingManager.
            if (params_list != null && params_list.Count >= 1)
            {
                // Only the first entry in the list is examined and possibly updated; any further
                // entries under the same key keep their owner. Because the count is at least one,
                // FirstOrDefault returns the list's own first element here.
                var param_setting = params_list.FirstOrDefault();
                // The update runs only when the stored owner and the shared owner string differ,
                // so an entry already owned by that string causes no write and no refresh.
                if (IsDifferent(GetParameterOwner(param_setting), GetString(5610)))
                {
                    // Setting the owner to GetString(5610) gives this entry the same owner as the
                    // null-checked shared entries above.
                    SetParameterOwner(param_setting, GetString(5610));
                    // The changed object is written through UpdateParameter first.
                    // RefreshParameter is then called with the key, so the refresh runs after the
                    // owner change has been passed to the manager.
                    UpdateParameter(GetParameterManager(), param_setting);
                    RefreshParameter(GetParameterManager(), i_staff_autosort_staff_state);
                }
            }

            // This shared key is added after the staff section. It uses the same null check,
            // GetString(5610) owner and GetString(9648) default as the shift display keys, and
            // like them it is only added when missing.
            if (!ParameterExists(GetParameterManager(), i_mr_jm_hand_mp, null))
            {
                setting = new business_parameter_setting();
                SetParameterKey(setting, i_mr_jm_hand_mp);
                SetParameterValue(setting, GetString(9648));
                SetParameterOwner(setting, GetString(5610));
                AddParameter(GetParameterManager(), setting);
            }
        }
    }
}
