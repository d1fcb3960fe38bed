/*
 * Builds one commission row for a staff member from a prestore item, and sends a paginated
 * document to a configured printer. GeneratorStaffCommissionModel finds the staff member by id. It
 * then follows the item to its package line and package detail, and takes one of the detail's
 * commission amounts based on commissionState. StartPrint resolves a print queue from DyjUlLO0IG
 * and prints through the application dispatcher, or warns the user when no queue is found.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GarviTro;
using VallaNia.Models.Model;
using System.Windows;
using System.Windows.Controls;
using System.Printing;
using QuaviNex;
using System.Windows.Documents;

namespace VallaNia.Modules.BeAlonePrintManager.BeAlonePrint
{
    /// <summary>
    /// 单品直打或者打印管理
    /// </summary>
    public partial class BeAlonePrintManage
    {
        /// <summary>
        /// 生成提成行
        /// </summary>
        /// <param name="backinfo"></param>
        /// <returns></returns>
        private static StaffCommissionModel GeneratorStaffCommissionModel(object backinfo,int Ord,int commissionState, List<emp_staff_info> AllEmpStaffInfo, List<bill_prestore_item> PrestoreItems, List<sale_package_detail> Packages)
        {
            // backinfo must be a bill_prestore_item, or this cast throws.
            bill_prestore_item selectItem = (bill_prestore_item)backinfo;

            StaffCommissionModel _newRaw = new StaffCommissionModel();
            // The row gets its own collection built from the passed staff list, so SelectStaffInfo
            // below is taken from that collection.
            _newRaw.AllEmpStaffInfo = new ObservableCollection<emp_staff_info>(AllEmpStaffInfo);
            //提成状态
            _newRaw.CommissionState = commissionState;
            // Only state 1 sets IsAssignGuest; every other state clears it.
            if (commissionState == 1)
            {
                _newRaw.IsAssignGuest = true;
            }
            else
            {
                _newRaw.IsAssignGuest =false;
            }
            _newRaw.SelectStaffInfo = _newRaw.AllEmpStaffInfo.FirstOrDefault(x => x.i_staff_id == Ord);
            // When Ord matches no i_staff_id, no row is produced at all and the caller receives
            // null.
            if(_newRaw.SelectStaffInfo == null)
            {
                return null;
            }
            _newRaw.Position = _newRaw.SelectStaffInfo.v_duty_name;


            //分类ID
            int itemClassify = selectItem.i_item_classify.Value;

            decimal tc_money = 0;
            // Two lookups reach the detail: the item's i_package_uid names the package line in
            // PrestoreItems, and that line's i_package_detail_uid names the detail. Example:
            // i_package_uid 7 finds the line with i_uid 7, and its i_package_detail_uid 12 finds
            // the detail with i_uid 12.
            bill_prestore_item SelectedItem = PrestoreItems.FirstOrDefault(x => x.i_uid == selectItem.i_package_uid);
            if (SelectedItem != null && Packages != null)
            {
                //找到对应的套餐，在套餐中查找对应的项目
                sale_package_detail pdetail = Packages.FirstOrDefault(x => x.i_uid == SelectedItem.i_package_detail_uid);
                if (pdetail != null)
                {     
                    // States 0 to 5 each pick one detail field; any other state, or a missing line
                    // or detail, leaves tc_money at 0.
                    switch (commissionState)
                    {
                        case 0:
                            {
                                tc_money = pdetail.f_fzdk_tc.Value;
                            }
                            break;
                        case 1:
                            {
                                tc_money = pdetail.f_zdk_tc.Value;
                            }
                            break;
                        case 2:
                            {
                                tc_money = pdetail.f_jb_tc.Value;
                            }
                            break;
                        case 3:
                            {
                                tc_money =pdetail.f_call_tc.Value;
                            }
                            break;
                        case 4:
                            {
                                tc_money = pdetail.f_select_tc.Value;
                            }
                            break;
                        case 5:
                            {
                                tc_money = pdetail.f_addBell_tc.Value;
                            }
                            break;
                    }
                }
            }


            // The ratio is zeroed and the whole amount goes into FixedMoney.
            _newRaw.CommissionType = 0;
            _newRaw.Ratio =0;
            _newRaw.FixedMoney = tc_money;
            return _newRaw;
        }


        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="print"></param>
        /// <param name="paginatorSource"></param>
        private void StartPrint(PrintDialog print, DocumentPaginator paginatorSource)
        {
            // A null queue means no printer could be resolved for DyjUlLO0IG.
            System.Printing.PrintQueue queue = (System.Printing.PrintQueue)Printong_Check.GetPrinterQueue(DyjUlLO0IG);
            if (queue != null)
            {
                print.PrintQueue = queue;
                // Invoke runs PrintDocument on the application's dispatcher thread and blocks
                // until it returns.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    print.PrintDocument(paginatorSource, string.Empty);
                }), new object[0]);
            }
            else
            {
                // The caption carries DyjUlLO0IG, so the user sees which printer setting failed.
                MessageBox.Show("单据打印机启动失败，请联系管理员修改打印配置", string.Empty + DyjUlLO0IG, MessageBoxButton.OK);
            }
        }

    }
}
