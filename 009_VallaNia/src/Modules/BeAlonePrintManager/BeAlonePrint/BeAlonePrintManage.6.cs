/*
 * Checks the items of a transfer slip against their packages and prints the ones that remain.
 * Service items get their remaining use count added to the name, and items that fail a check are
 * marked by blanking v_dishes_key. All blank-key items are then removed, and the rest go with the
 * order number to BeAlonePrint.Page_Loaded. The class also keeps a static page and print type,
 * which Cancel clears. A helper sends a paginator to a PrintDialog and logs whether the job
 * succeeded or failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VallaNia.Modules.BeAlonePrintManager.BeAlonePrintView;
using VallaNia.Common;

namespace VallaNia.Modules.BeAlonePrintManager.BeAlonePrint
{
    /// <summary>
    /// 转让单打印工具类。
    /// </summary>
    public partial class BeAlonePrintManage
    {
       
        //打印转让单
        public static void Print(BeAlonePrintParam param)
        {
            // Stops with a message when the list is null or every item has an empty
            // v_relevance_key. Past this check the caller's list is changed in place: names are
            // rewritten and items are removed.
            if (param.prestoreItemList == null || param.prestoreItemList.FindAll(o => !o.v_relevance_key.Equals("")).Count == 0)
            {
                System.Windows.MessageBox.Show("没有转让项目！");
                return;
            }
            foreach (bill_prestore_item o in param.prestoreItemList)
            {
                // Items whose v_dishes_key is already empty skip every check, but the cleanup
                // below still removes them.
                if (!o.v_dishes_key.Equals(""))
                {
                    // Service items are checked against the package view; all other items are
                    // checked against sale_package_detail rows.
                    if (o.i_item_list_type.Equals(ServiceItemConst.FU_WU_XIANG_MU))
                    {
                        string tname = o.v_item_name;
                        Tech tech = new Tech();
                        // Single quotes are doubled so the keys fit inside the SQL string
                        // literals, and null keys become empty strings. Only the first matching
                        // row is used.
                        List<View_sale_package_pos> packageList = IEntityOperate<View_sale_package_pos>.CreateNewInstance().QueryEntity("v_package_no='" + (o.v_dishes_key ?? "").Replace("'", "''") + "' and v_item_no='" + (o.v_item_relevance_no ?? "").Replace("'", "''") + "'");
                        if (packageList != null && packageList.Count > 0)
                        {
                            View_sale_package_pos package = packageList[0];
                            // A zero count leaves the item as it is, with its original name.
                            if (package.i_package_times.Equals(0))
                            {

                            }
                            else
                            {
                                // The package must still be within its expiry window. For example,
                                // if it started 10 days ago and i_package_expiry_date is 30, then
                                // 10 <= 30 and the item is kept.
                                if ((DateTime.Now - package.dt_start_time).Days <= package.i_package_expiry_date)
                                {
                                    tname = package.v_package_name;
                                    // pk<> excludes the package's own related row, so only the
                                    // other active related items are counted.
                                    List<sale_package_related_item> packrelateList = IEntityOperate<sale_package_related_item>.CreateNewInstance().QueryEntity("v_item_no='" + (package.v_item_no ?? "").Replace("'", "''") + "' and v_package_info_no='" + (package.v_package_info_no ?? "").Replace("'", "''") + "' and i_package_state=1 and pk<>" + package.i_related_pk);
                                    // The item is kept when the set type is 0 or at least one
                                    // other related item exists. When related items exist, their
                                    // count replaces the stored times.
                                    if (package.i_package_set_type.Equals(0) || (packrelateList != null && packrelateList.Count > 0))
                                    {
                                        if (packrelateList != null && packrelateList.Count > 0)
                                        {
                                            package.i_package_times = packrelateList.Count;
                                        }
                                        // For example, three related rows give the name plus
                                        // "\n剩余3次", which shows on the printed slip.
                                        tname = tname + "\n剩余" + package.i_package_times + "次";
                                        o.v_item_name = tname;
                                    }
                                    else
                                    {
                                        // A nonzero set type with no other active related items
                                        // drops the item.
                                        o.v_dishes_key = "";

                                    }
                                }
                                else
                                {
                                    // An expired package drops the item.
                                    o.v_dishes_key = "";
                                }
                            }
                        }
                        else
                        {
                            // No matching package row drops the item.
                            o.v_dishes_key = "";   
                        }
                    }
                    else
                    {
                        // Only rows with usable count above zero are returned, and i_item_pk must
                        // be -1 or equal to the item's pk.
                        List<sale_package_detail> packageDtailList = IEntityOperate<sale_package_detail>.CreateNewInstance().QueryEntity("v_package_no='" + (o.v_dishes_key ?? "").Replace("'", "''") + "' and i_item_useable_count>0 and (i_item_pk=-1 or i_item_pk= " + o.i_item_pk + " )");
                        // The item is kept only if a row has v_package_no equal to the item's
                        // v_item_no, i_type equal to its classification, and i_good_pk equal to
                        // its pk.
                        if (packageDtailList != null && packageDtailList.FirstOrDefault(e => e.v_package_no == o.v_item_no && e.i_type == o.i_item_classify && e.i_good_pk == o.i_item_pk) != null)
                        {
                        }
                        else
                        {
                            o.v_dishes_key = "";

                        }
                    }
                }
            }
            // FindAll builds a separate list, so removing entries from prestoreItemList does not
            // change the list being walked.
            param.prestoreItemList.FindAll(o => o.v_dishes_key.Equals("")).ForEach(o => { param.prestoreItemList.Remove(o); });



            // Only items that passed every check reach the print page, together with the
            // consumption order number.
            BeAlonePrint.Page_Loaded(param.prestoreItemList, param.ddno);
        }

        public static System.Windows.Controls.Page GetPrintPage { get; set; }

        public static string CurrentPrintType { get; set; }


        /// <summary>
        /// 单张转让单打印取消。
        /// </summary>
        public static void Cancel()
        {
            // Resets both static properties to null so the next print starts without a leftover
            // page or type.
            if (GetPrintPage != null)
                GetPrintPage = null;

            if (CurrentPrintType != null)
                CurrentPrintType = null;
        }


        private delegate void del1(PrintDialog pdlg, DocumentPaginator paginator);

        //打印事件线程
        private static void Print(PrintDialog pdlg, DocumentPaginator paginator)
        {
            try
            {
                // Prints synchronously under the job name "转让单打印"; the completion log line is
                // written only if no exception is thrown.
                pdlg.PrintDocument(paginator, "转让单打印");
                VallaNia.Common.SystemLogger.InsertLoggerToSystem("BeAlone", "PrintOrderThread" + printName + "打印完成", 0);
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                //处理异常，和访问控制台
                QuaviNex.Log.LogHelper.WriteInfoLog(typeof(BeAlonePrintManage), "转让单打印线程异常：" + ex.Message);
                VallaNia.Common.SystemLogger.InsertLoggerToSystem("BeAlone", "PrintOrderThread" + printName + "打印失败", 0);
            }
            catch (AccessViolationException ex)
            {
                //处理异常，和访问控制台
                QuaviNex.Log.LogHelper.WriteInfoLog(typeof(BeAlonePrintManage), "转让单打印线程异常：" + ex.Message);
                VallaNia.Common.SystemLogger.InsertLoggerToSystem("BeAlone", "PrintOrderThread" + printName + "打印失败", 0);
            }
            catch (Exception ex)
            {
                //处理异常，和访问控制台
                QuaviNex.Log.LogHelper.WriteInfoLog(typeof(BeAlonePrintManage), "转让单打印线程异常：" + ex.Message);
                VallaNia.Common.SystemLogger.InsertLoggerToSystem("BeAlone", "PrintOrderThread" + printName + "打印失败", 0);
            }
            // Logged after both success and a caught failure.
            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(BeAlonePrintManage), "转让单打印线程结束");
        }
    }
}
