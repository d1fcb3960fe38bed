/*
 * Builds the receipt model for printing one bill from its bill ID and a list of bill items. It
 * loads the order, narrows the items using parameter settings, and labels each item with its staff
 * roles and, optionally, per-staff commission text. It then files each item into a service, goods
 * or package list, totals money and counts through shared static fields on PublicInfoManager, and
 * attaches the shop header, QR image, protocol account bill and remaining member times. The method
 * returns null when the order is missing or when no item survives filtering. It writes cumulative
 * elapsed times to the info log at four points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using VallaNia.Common;
using GarviTro.BLL.BillsManagement;
using VallaNia.Models.Model;
using GarviTro.BLL.SystemManagement;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Xps.Packaging;
using System.Printing;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Drawing.Imaging;
using System.Drawing;
using Image = System.Drawing.Image;
using System.Data;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.BLL.MarketingProgramManagement;
using QuaviNex.Log;
using System.Drawing.Drawing2D;

namespace VallaNia.Modules.BeAlonePrintManager.BeAlonePrint
{
    public partial class BeAlonePrintManage
    {
        /// <summary>
        /// 获取账单数据
        /// </summary>
        /// <param name="ID">根据账单号获取</param>
        /// <returns></returns>
        private BillsReceiptModel getBillsReceiptModel(string ID, List<bill_prestore_item> items, bool isLog)
        {
            // Start time for every elapsed-millisecond figure logged in this method. Each figure
            // is measured from this moment, so the logged values are cumulative, not per stage.
            DateTime times = DateTime.Now;
            // Starts as null and then takes the caller's list. The filters below replace the
            // reference with new lists, so the caller's list keeps its length, but the item
            // objects inside stay shared with the caller.
            List<bill_prestore_item> printItems = null;

            //要打印的ID
            this.TempIdStr = ID;
            // The model is filled in step by step and handed back only at the end. The early exits
            // return null instead, so callers see either a filled model or null, never a
            // half-built one.
            BillsReceiptModel billM = new BillsReceiptModel();
            //账单信息
            var order = BillsManager.Instance.GetBillOrderDataModel(ID);
            // Cumulative time after the order lookup, logged before any filtering is done.
            double time_10 = (DateTime.Now - times).TotalMilliseconds;
            LogHelper.WriteInfoLog(typeof(BeAlonePrintManage), "获取账单信息1" + time_10.ToString() + "MS.");
            printItems = items;
            bool isShowNoGiftPrints;
            // A missing order ends the build before any setting is read or any item is filtered.
            if (order == null)
            {
                return null;
            }
            // When isLog is true, the show-no-gift setting is not read and every passed item stays
            // in play. Otherwise that setting decides whether items with no staff fields are
            // dropped.
            if (!isLog)
            {
                //标记是否需要按参数来搜索
                int showNoGift = 0;
                // The setting comes back as text. A null value, or text that int.TryParse rejects,
                // leaves showNoGift at 0, and a value of 0 turns the staff filter on.
                string _isNogift = PublicInfoManager.GetParamSettingValue(Param_VallaNia.k_IsShowNoGiftPrintsRemark, this.paramGroupName);
                if (_isNogift != null)
                    int.TryParse(_isNogift, out showNoGift);
                // With showNoGift at 0, only items carrying at least one of the twelve staff ID or
                // name fields survive (six roles, each with an ID list and a name list). A field
                // holding an empty string still counts as set. Any non-zero value keeps every
                // item. ToList makes a new list, leaving the caller's list as it was.
                if (showNoGift == 0)
                    printItems = printItems.Where(c => c.v_specify_guest_no != null || c.v_specify_guest_name != null || c.v_no_specify_guest_no != null || c.v_no_specify_guest_name != null || c.v_overtime_no != null || c.v_overtime_name != null || c.v_call_clock_no != null || c.v_call_clock_name != null || c.v_select_clock_no != null || c.v_select_clock_name != null || c.v_addbell_clock_no != null || c.v_addbell_clock_name != null).ToList();//只显示下单项目
            }

            // An empty list after the first filter returns null before staff, member or package
            // data is loaded.
            if (printItems == null || printItems.Count == 0)
            {
                return null;
            }

            //是否按指定的项目来搜索
            isShowNoGiftPrints = PublicInfoManager.GetParamSettingDefault(Param_VallaNia.k_IsShowPrintsAccordingTypes, this.paramGroupName);
            // The type list is a comma-separated string of item type numbers. It may also contain
            // the k_AccordingToType code, which picks VipRecharge and VipRenew items regardless of
            // their type number.
            string printTypes = PublicInfoManager.GetParamSettingValue(Param_VallaNia.k_AccordingPrintsTypesRemark, this.paramGroupName);
            // Type filtering needs both the switch on and a non-empty list. Otherwise printItems
            // passes through unchanged.
            if (!String.IsNullOrEmpty(printTypes) && isShowNoGiftPrints)
            {
                // Split does no trimming, so "01, 02" yields the code " 02" with a leading space.
                // That code must equal v_item_type_no exactly to match.
                string[] str = printTypes.Split(',');
                //通过指定的参数进行过滤  
                List<bill_prestore_item> printsItems = new List<bill_prestore_item>();
                // The outer loop walks the codes and the inner loop walks the items. The result is
                // therefore grouped by code order, not bill order. A code listed twice adds its
                // items twice, and a recharge or renew item can be added both by the special code
                // and by its own type number.
                for (int i = 0; i < str.Length; i++)
                {
                    foreach (var item in printItems)
                    {
                        //需要打印的是会员项目才进行处理，不是会员的跳过
                        if (str[i]==Param_VallaNia.k_AccordingToType && (item.i_item_list_type == FinanceItemListTypes.VipRecharge || item.i_item_list_type == FinanceItemListTypes.VipRenew))
                        {
                            // For the special code, only recharge and renew items are taken. Other
                            // items fall to the else branch and are compared by type number
                            // against that same code.
                            printsItems.Add(item);
                        }
                        else
                        {
                            if (item.v_item_type_no == str[i])
                            {
                                printsItems.Add(item);
                            }
                        }
                    }
                }
                // The filtered list replaces printItems. It is also the list later passed to
                // calcPackageStaffScale, so package commission sees only the filtered items.
                printItems = printsItems;
            }

            // A second null return, used when no item matches the configured types.
            if (printItems == null || printItems.Count == 0)
            {
                return null;
            }

            //会员卡档案
            var member = MemberProfileManager.Instance.getZLModelByCardNo(order.v_member_card);

            //员工列表
            List<emp_staff_info> listEmp = new List<emp_staff_info>();

            //插入一个实体
            emp_staff_info entity = new emp_staff_info();
            //赋值员工编号(为了区分会员)
            entity.v_no = "000";
            // A placeholder staff entry with number "000" is placed at the head of the list before
            // the real staff are appended. The combined list is handed to every
            // calcPackageStaffScale call below.
            listEmp.Add(entity);
            //获取职员列表
            listEmp.AddRange(EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0));
            time_10 = (DateTime.Now - times).TotalMilliseconds;
            LogHelper.WriteInfoLog(typeof(BeAlonePrintManage), "初始化员工档案信息2" + time_10.ToString() + "MS.");
            // Package details are loaded once here and reused by every package or material
            // commission call, rather than fetched per item.
            var packageDetailList = MarketingProgramManager.Instance.GetPackageDetailModelList();

            //是否显示员工业绩
            string showPerformance = PublicInfoManager.GetParamSettingValue(Param_VallaNia.k_IsShowEmpPerformance, Param_VallaNia.k_EmpPerformanceGroup);

            #region 按类型区分


            //商品功项目
            List<BillsReceiptItemModel> listGoodsOrderItems = new List<BillsReceiptItemModel>();

            //服务功能
            List<BillsReceiptItemModel> listServerOrderItems = new List<BillsReceiptItemModel>();

            //套餐功能
            List<BillsReceiptItemModel> listPackageOrderItems = new List<BillsReceiptItemModel>();

            if (printItems != null && printItems.Count > 0)
            {
                // Each surviving item becomes one receipt line. The line is labelled, given its
                // staff entries and performance text, then filed into one of the three lists, or
                // into none.
                foreach (var item in printItems)
                {
                    BillsReceiptItemModel itemM = new BillsReceiptItemModel();
                    // Status 2 and status 1 add the <退> and <赠> prefixes directly on the item
                    // object, which the caller also holds. Unlike <材>, these prefixes are not
                    // checked for first, so building twice from the same objects stacks them.
                    if (item.i_status == 2)
                    {
                        item.v_item_name = "<退>" + item.v_item_name;
                    }
                    if (item.i_status == 1)
                    {
                        item.v_item_name = "<赠>" + item.v_item_name;
                    }
                    // Material items get <材> only once, because the Contains check blocks repeats.
                    // The material prefix is added after the status prefix, so a status 2 material
                    // item reads "<材><退>name".
                    if (item.i_item_list_type == FinanceItemListTypes.Material && !item.v_item_name.Contains("<材>"))
                    {
                        item.v_item_name = "<材>" + item.v_item_name;
                    }
                    // The line keeps a reference to the same item, so the renamed v_item_name is
                    // what prints.
                    itemM.PrestoreItem = item;
                    itemM.GuestNames = "";
                    itemM.ItemRemark = item.v_mark;
                    // A new list per line, filled with one entry per non-empty staff ID across all
                    // six roles in role order.
                    itemM.EmpServiceStatusList = new List<EmpServiceStatus>();

                    EmpServiceStatus status = null;
                    // str gathers this item's performance text for all six roles in order:
                    // non-specified, specified, overtime, call, select, add-bell. It is reset only
                    // when the next item starts.
                    string str = "";
                    #region 非指定服务人

                    // Both the ID list and the name list must be non-null. The name is read at the
                    // same index as the ID, so the two comma lists must line up by position, and
                    // the name list needs at least as many entries as the ID list.
                    if (item.v_no_specify_guest_no != null && item.v_no_specify_guest_name != null)
                    {
                        string[] empIds = item.v_no_specify_guest_no.Split(',');
                        string[] empNames = item.v_no_specify_guest_name.Split(',');
                        for (int i = 0; i < empIds.Length; i++)
                        {
                            // Empty pieces, such as the last one from "12," after Split, are
                            // skipped, and the name at that index is skipped with them.
                            if (string.IsNullOrEmpty(empIds[i]))
                                continue;

                            status = new EmpServiceStatus();
                            status.EmpNo = empIds[i];
                            status.EmpName = empNames[i];
                            // This role is shown as 下轮 and passes role code 0 to the commission
                            // calls. The specified, overtime, call, select and add-bell sections
                            // pass 1 to 5.
                            status.EmpStatus = "下轮";
                            itemM.EmpServiceStatusList.Add(status);

                            // Each entry adds "Name(role):". When an amount is computed,
                            // ":amount;" is appended, so employee A with amount 15 reads
                            // "A(下轮)::15.00;". If display is off or the employee is not found,
                            // only "A(下轮):" is added.
                            str = str + status.EmpName + "(" + status.EmpStatus + "):";

                            // The lookup uses the raw ID text. A null result leaves the name and
                            // role in str but adds no amount.
                            var em = EmployeeManager.Instance.GetEmployeeInfoVNoModel(empIds[i]);
                            // Amounts appear only when the k_IsShowEmpPerformance setting equals
                            // k_EmpPerformanceShow. That setting was read once before the loop
                            // under its own group, not this.paramGroupName.
                            if (em != null && showPerformance == Param_VallaNia.k_EmpPerformanceShow)
                            {
                                ///服务项目
                                if (item.i_item_classify == 0 && item.i_item_list_type != FinanceItemListTypes.Material)
                                {
                                    ///获取服务项目                           
                                    base_server_item_info serv = GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                                    int miType = 0;
                                    decimal fixAmount = 0;
                                    // calMemberIntegral fills miType and fixAmount through ref.
                                    // Both start at 0, so if neither is changed the fixed-amount
                                    // path prints 0.00.
                                    CommissionManger.Instance.calMemberIntegral(em, serv, (int)item.i_item_classify.Value, 0, member, ref miType, ref fixAmount);
                                    // miType 0 multiplies fixAmount by f_amount: 5 with f_amount 3
                                    // gives 15.00. Any other value treats fixAmount as a percent
                                    // of f_total_money: 200 with 10 gives 200 * 10 / 100 = 20.00.
                                    if (miType == 0)
                                    {
                                        // Reading .Value on f_amount or f_total_money throws
                                        // InvalidOperationException when the field is null, so
                                        // these fields must be set on lines where amounts are
                                        // shown.
                                        decimal result = fixAmount * item.f_amount.Value;
                                        // "f2" formats with two decimals and the current culture's
                                        // decimal separator.
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        decimal result = item.f_total_money.Value * fixAmount / 100;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                }

                                else if (item.i_item_classify == 1 && item.i_item_list_type != FinanceItemListTypes.Material)
                                {
                                    ///获取商品                           
                                    base_goods_info serv = GoodsManagement.Instance.GetGoodsModel(item.i_item_pk.Value);
                                    int miType = 0;
                                    decimal fixAmount = 0;
                                    // Same calculation as the service branch, but it passes the
                                    // goods record and uses the same role code 0.
                                    CommissionManger.Instance.calMemberIntegral(em, serv, (int)item.i_item_classify.Value, 0, member, ref miType, ref fixAmount);
                                    if (miType == 0)
                                    {
                                        decimal result = fixAmount * item.f_amount.Value;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        decimal result = item.f_total_money.Value * fixAmount / 100;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                }
                                ///特殊处理
                                else if (item.i_item_classify == 2 || item.i_item_list_type == FinanceItemListTypes.Material)
                                {
                                    //需要判断提成类型按钱提成，按比例提成                                
                                    StaffCommissionModel mm = calcPackageStaffScale(item, int.Parse(empIds[i]),
                                        0, listEmp, printItems, packageDetailList);
                                    // commissionType 0 multiplies FixedMoney by f_amount, and any
                                    // other value takes Ratio as a percent of f_total_money, the
                                    // same two formulas as above. Here the ID goes through
                                    // int.Parse, so a non-numeric ID throws instead of being
                                    // skipped as the string lookup above would allow.
                                    if (mm.commissionType == 0)
                                    {
                                        //按金额
                                        decimal result = mm.FixedMoney * item.f_amount.Value;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        //按比例比率计算 需求要求为比率参与
                                        decimal result = item.f_total_money.Value * mm.Ratio / 100;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }

                                }

                            }
                        }
                    }
                    #endregion

                    #region 指定服务人
                    // Specified staff follow the same steps as the section above, shown as 指定 with
                    // role code 1. Their text is appended after any non-specified entries for this
                    // item.
                    if (item.v_specify_guest_no != null && item.v_specify_guest_name != null)
                    {
                        string[] empIds = item.v_specify_guest_no.Split(',');
                        string[] empNames = item.v_specify_guest_name.Split(',');
                        for (int i = 0; i < empIds.Length; i++)
                        {
                            if (string.IsNullOrEmpty(empIds[i]))
                                continue;
                            status = new EmpServiceStatus();
                            status.EmpNo = empIds[i];
                            status.EmpName = empNames[i];
                            status.EmpStatus = "指定";
                            itemM.EmpServiceStatusList.Add(status);

                            str = str + status.EmpName + "(" + status.EmpStatus + "):";

                            var em = EmployeeManager.Instance.GetEmployeeInfoVNoModel(empIds[i]);
                            if (em != null && showPerformance == Param_VallaNia.k_EmpPerformanceShow)
                            {
                                ///服务项目
                                if (item.i_item_classify == 0 && item.i_item_list_type != FinanceItemListTypes.Material)
                                {
                                    ///获取服务项目                           
                                    base_server_item_info serv = GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                                    int miType = 0;
                                    decimal fixAmount = 0;
                                    // Role code 1 is the only difference from the non-specified
                                    // service call.
                                    CommissionManger.Instance.calMemberIntegral(em, serv, (int)item.i_item_classify.Value, 1, member, ref miType, ref fixAmount);
                                    if (miType == 0)
                                    {
                                        decimal result = fixAmount * item.f_amount.Value;
                                        str = str  + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        decimal result = item.f_total_money.Value * fixAmount / 100;
                                        str = str  +  ":" + result.ToString("f2") + ";";
                                    }
                                }
                                else if (item.i_item_classify == 1 && item.i_item_list_type != FinanceItemListTypes.Material)
                                {
                                    ///获取商品                           
                                    base_goods_info serv = GoodsManagement.Instance.GetGoodsModel(item.i_item_pk.Value);
                                    int miType = 0;
                                    decimal fixAmount = 0;
                                    // Goods commission for the specified role, also with role code
                                    // 1.
                                    CommissionManger.Instance.calMemberIntegral(em, serv, (int)item.i_item_classify.Value, 1, member, ref miType, ref fixAmount);
                                    if (miType == 0)
                                    {
                                        decimal result = fixAmount * item.f_amount.Value;
                                        str = str  + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        decimal result = item.f_total_money.Value * fixAmount / 100;
                                        str = str+":" + result.ToString("f2") + ";";
                                    }
                                }
                                ///特殊处理
                                else if (item.i_item_classify == 2 || item.i_item_list_type == FinanceItemListTypes.Material)
                                {
                                    //需要判断提成类型按钱提成，按比例提成(内部需要判断是服务项目还是商品)
                                    StaffCommissionModel mm = calcPackageStaffScale(item, int.Parse(empIds[i]),
                                        1, listEmp, printItems, packageDetailList);
                                    // Package or material commission for the specified role passes
                                    // 1 to calcPackageStaffScale and uses the same two formulas.
                                    if (mm.commissionType == 0)
                                    {
                                        //按金额
                                        decimal result = mm.FixedMoney * item.f_amount.Value;
                                        str = str  + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        //需求变更的计算方式(不需要会员或者其他提成调节系数)
                                        decimal result = item.f_total_money.Value * mm.Ratio / 100;
                                        str = str  + ":" + result.ToString("f2") + ";";
                                    }
                                }

                            }
                        }
                    }
                    #endregion
                    #region 加钟

                    // Overtime staff are shown as 加钟 with role code 2. Their entries follow the
                    // earlier roles' text for this item.
                    if (item.v_overtime_no != null && item.v_overtime_name != null)
                    {
                        string[] empIds = item.v_overtime_no.Split(',');
                        string[] empNames = item.v_overtime_name.Split(',');
                        for (int i = 0; i < empIds.Length; i++)
                        {
                            if (string.IsNullOrEmpty(empIds[i]))
                                continue;
                            status = new EmpServiceStatus();
                            status.EmpNo = empIds[i];
                            status.EmpName = empNames[i];
                            status.EmpStatus = "加钟";
                            itemM.EmpServiceStatusList.Add(status);

                            str = str + status.EmpName + "(" + status.EmpStatus + "):";

                            var em = EmployeeManager.Instance.GetEmployeeInfoVNoModel(empIds[i]);
                            if (em != null && showPerformance == Param_VallaNia.k_EmpPerformanceShow)
                            {
                                ///服务项目
                                if (item.i_item_classify == 0 && item.i_item_list_type != FinanceItemListTypes.Material)
                                {
                                    ///获取服务项目
                                    base_server_item_info serv = GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                                    int miType = 0;
                                    decimal fixAmount = 0;
                                    // Role code 2 for the service calculation of overtime staff.
                                    CommissionManger.Instance.calMemberIntegral(em, serv, (int)item.i_item_classify.Value, 2, member, ref miType, ref fixAmount);
                                    if (miType == 0)
                                    {
                                        decimal result = fixAmount * item.f_amount.Value;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        decimal result = item.f_total_money.Value * fixAmount / 100;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                }
                                else if (item.i_item_classify == 1 && item.i_item_list_type != FinanceItemListTypes.Material)
                                {
                                    ///获取商品                           
                                    base_goods_info serv = GoodsManagement.Instance.GetGoodsModel(item.i_item_pk.Value);
                                    int miType = 0;
                                    decimal fixAmount = 0;
                                    CommissionManger.Instance.calMemberIntegral(em, serv, (int)item.i_item_classify.Value, 2, member, ref miType, ref fixAmount);
                                    if (miType == 0)
                                    {
                                        decimal result = fixAmount * item.f_amount.Value;
                                        str = str  + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        decimal result = item.f_total_money.Value * fixAmount / 100;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                }
                                ///特殊处理
                                else if (item.i_item_classify == 2 || item.i_item_list_type == FinanceItemListTypes.Material)
                                {
                                    //需要判断提成类型按钱提成，按比例提成
                                    StaffCommissionModel mm = calcPackageStaffScale(item, int.Parse(empIds[i]),
                                        2, listEmp, printItems, packageDetailList);
                                    // Package or material commission for overtime staff, with role
                                    // code 2 passed in.
                                    if (mm.commissionType == 0)
                                    {
                                        //按金额
                                        decimal result = mm.FixedMoney * item.f_amount.Value;
                                        str = str  + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        //按比例比率计算 需求要求为比率参与
                                        decimal result = item.f_total_money.Value * mm.Ratio / 100;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    #region 钟数1 召钟
                    // Call-clock staff are shown as 召钟 with role code 3. Apart from the label and
                    // code, the steps are the same as in the sections above.
                    if (item.v_call_clock_no != null && item.v_call_clock_name != null)
                    {
                        string[] empIds = item.v_call_clock_no.Split(',');
                        string[] empNames = item.v_call_clock_name.Split(',');
                        for (int i = 0; i < empIds.Length; i++)
                        {
                            if (string.IsNullOrEmpty(empIds[i]))
                                continue;
                            status = new EmpServiceStatus();
                            status.EmpNo = empIds[i];
                            status.EmpName = empNames[i];
                            status.EmpStatus = "召钟";
                            itemM.EmpServiceStatusList.Add(status);

                            str = str + status.EmpName + "(" + status.EmpStatus + "):";

                            var em = EmployeeManager.Instance.GetEmployeeInfoVNoModel(empIds[i]);
                            if (em != null && showPerformance == Param_VallaNia.k_EmpPerformanceShow)
                            {
                                ///服务项目
                                if (item.i_item_classify == 0 && item.i_item_list_type != FinanceItemListTypes.Material)
                                {
                                    ///获取服务项目
                                    base_server_item_info serv = GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                                    int miType = 0;
                                    decimal fixAmount = 0;
                                    // Role code 3 for the service calculation of call-clock staff.
                                    CommissionManger.Instance.calMemberIntegral(em, serv, (int)item.i_item_classify.Value, 3, member, ref miType, ref fixAmount);
                                    if (miType == 0)
                                    {
                                        decimal result = fixAmount * item.f_amount.Value;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        decimal result = item.f_total_money.Value * fixAmount / 100;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                }
                                else if (item.i_item_classify == 1 && item.i_item_list_type != FinanceItemListTypes.Material)
                                {
                                    ///获取商品                           
                                    base_goods_info serv = GoodsManagement.Instance.GetGoodsModel(item.i_item_pk.Value);
                                    int miType = 0;
                                    decimal fixAmount = 0;
                                    CommissionManger.Instance.calMemberIntegral(em, serv, (int)item.i_item_classify.Value, 3, member, ref miType, ref fixAmount);
                                    if (miType == 0)
                                    {
                                        decimal result = fixAmount * item.f_amount.Value;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        decimal result = item.f_total_money.Value * fixAmount / 100;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                }
                                ///特殊处理
                                else if (item.i_item_classify == 2 || item.i_item_list_type == FinanceItemListTypes.Material)
                                {
                                    //需要判断提成类型按钱提成，按比例提成
                                    StaffCommissionModel mm = calcPackageStaffScale(item, int.Parse(empIds[i]),
                                        3, listEmp, printItems, packageDetailList);
                                    // Package or material commission for call-clock staff, with
                                    // role code 3.
                                    if (mm.commissionType == 0)
                                    {
                                        //按金额
                                        decimal result = mm.FixedMoney * item.f_amount.Value;
                                        str = str  + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        //按比例比率计算 需求要求为比率参与
                                        decimal result = item.f_total_money.Value * mm.Ratio / 100;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                }
                            }
                        }

                    }
                    #endregion

                    #region 钟数2 选钟
                    // Select-clock staff are shown as 选钟 with role code 4.
                    if (item.v_select_clock_no != null && item.v_select_clock_name != null)
                    {
                        string[] empIds = item.v_select_clock_no.Split(',');
                        string[] empNames = item.v_select_clock_name.Split(',');
                        for (int i = 0; i < empIds.Length; i++)
                        {
                            if (string.IsNullOrEmpty(empIds[i]))
                                continue;
                            status = new EmpServiceStatus();
                            status.EmpNo = empIds[i];
                            status.EmpName = empNames[i];
                            status.EmpStatus = "选钟";
                            itemM.EmpServiceStatusList.Add(status);

                            str = str + status.EmpName + "(" + status.EmpStatus + "):";

                            var em = EmployeeManager.Instance.GetEmployeeInfoVNoModel(empIds[i]);
                            if (em != null && showPerformance == Param_VallaNia.k_EmpPerformanceShow)
                            {
                                ///服务项目
                                if (item.i_item_classify == 0 && item.i_item_list_type != FinanceItemListTypes.Material)
                                {
                                    ///获取服务项目
                                    base_server_item_info serv = GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                                    int miType = 0;
                                    decimal fixAmount = 0;
                                    // Role code 4 for the service calculation of select-clock
                                    // staff.
                                    CommissionManger.Instance.calMemberIntegral(em, serv, (int)item.i_item_classify.Value, 4, member, ref miType, ref fixAmount);
                                    if (miType == 0)
                                    {
                                        decimal result = fixAmount * item.f_amount.Value;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        decimal result = item.f_total_money.Value * fixAmount / 100;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                }

                                else if (item.i_item_classify == 1 && item.i_item_list_type != FinanceItemListTypes.Material)
                                {
                                    ///获取商品                           
                                    base_goods_info serv = GoodsManagement.Instance.GetGoodsModel(item.i_item_pk.Value);
                                    int miType = 0;
                                    decimal fixAmount = 0;
                                    CommissionManger.Instance.calMemberIntegral(em, serv, (int)item.i_item_classify.Value, 4, member, ref miType, ref fixAmount);
                                    if (miType == 0)
                                    {
                                        decimal result = fixAmount * item.f_amount.Value;
                                        str = str  + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        decimal result = item.f_total_money.Value * fixAmount / 100;
                                        str = str  + ":" + result.ToString("f2") + ";";
                                    }
                                }
                                ///特殊处理
                                else if (item.i_item_classify == 2 || item.i_item_list_type == FinanceItemListTypes.Material)
                                {
                                    //需要判断提成类型按钱提成，按比例提成
                                    StaffCommissionModel mm = calcPackageStaffScale(item, int.Parse(empIds[i]),
                                        4, listEmp, printItems, packageDetailList);
                                    // Package or material commission for select-clock staff, with
                                    // role code 4.
                                    if (mm.commissionType == 0)
                                    {
                                        //按金额
                                        decimal result = mm.FixedMoney * item.f_amount.Value;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        //按比例比率计算 需求要求为比率参与
                                        decimal result = item.f_total_money.Value * mm.Ratio / 100;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                }
                            }
                        }

                    }
                    #endregion

                    #region 钟数3 点钟
                    // Add-bell staff are shown as 点钟 with role code 5. This is the last role, so
                    // its text closes str before the salesman part is added.
                    if (item.v_addbell_clock_no != null && item.v_addbell_clock_name != null)
                    {
                        string[] empIds = item.v_addbell_clock_no.Split(',');
                        string[] empNames = item.v_addbell_clock_name.Split(',');
                        for (int i = 0; i < empIds.Length; i++)
                        {
                            if (string.IsNullOrEmpty(empIds[i]))
                                continue;
                            status = new EmpServiceStatus();
                            status.EmpNo = empIds[i];
                            status.EmpName = empNames[i];
                            status.EmpStatus = "点钟";
                            itemM.EmpServiceStatusList.Add(status);

                            str = str + status.EmpName + "(" + status.EmpStatus + "):";

                            var em = EmployeeManager.Instance.GetEmployeeInfoVNoModel(empIds[i]);
                            if (em != null && showPerformance == Param_VallaNia.k_EmpPerformanceShow)
                            {
                                ///服务项目
                                if (item.i_item_classify == 0 && item.i_item_list_type != FinanceItemListTypes.Material)
                                {
                                    ///获取服务项目
                                    base_server_item_info serv = GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                                    int miType = 0;
                                    decimal fixAmount = 0;
                                    // Role code 5 for the service calculation of add-bell staff.
                                    CommissionManger.Instance.calMemberIntegral(em, serv, (int)item.i_item_classify.Value, 5, member, ref miType, ref fixAmount);
                                    if (miType == 0)
                                    {
                                        decimal result = fixAmount * item.f_amount.Value;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        decimal result = item.f_total_money.Value * fixAmount / 100;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                }
                                else if (item.i_item_classify == 1 && item.i_item_list_type != FinanceItemListTypes.Material)
                                {
                                    ///获取商品                           
                                    base_goods_info serv = GoodsManagement.Instance.GetGoodsModel(item.i_item_pk.Value);
                                    int miType = 0;
                                    decimal fixAmount = 0;
                                    CommissionManger.Instance.calMemberIntegral(em, serv, (int)item.i_item_classify.Value, 5, member, ref miType, ref fixAmount);
                                    if (miType == 0)
                                    {
                                        decimal result = fixAmount * item.f_amount.Value;
                                        str = str + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        decimal result = item.f_total_money.Value * fixAmount / 100;
                                        str = str  + ":" + result.ToString("f2") + ";";
                                    }
                                }

                                ///特殊处理
                                else if (item.i_item_classify == 2 || item.i_item_list_type == FinanceItemListTypes.Material)
                                {
                                    //需要判断提成类型按钱提成，按比例提成
                                    StaffCommissionModel mm = calcPackageStaffScale(item, int.Parse(empIds[i]),
                                        5, listEmp, printItems, packageDetailList);
                                    // Package or material commission for add-bell staff, with role
                                    // code 5.
                                    if (mm.commissionType == 0)
                                    {
                                        //按金额
                                        decimal result = mm.FixedMoney * item.f_amount.Value;
                                        str = str  + ":" + result.ToString("f2") + ";";
                                    }
                                    else
                                    {
                                        //按比例比率计算 需求要求为比率参与
                                        decimal result = item.f_total_money.Value * mm.Ratio / 100;
                                        str = str  + ":" + result.ToString("f2") + ";";
                                    }

                                }

                            }
                        }

                    }
                    #endregion      
                    // A non-empty str means at least one staff entry was added, whether or not
                    // amounts were shown. The salesman name follows the last entry and the whole
                    // text gets the 员工业绩 heading, e.g. "员工业绩 A(指定)::20.00;推销员:B".
                    if (!string.IsNullOrEmpty(str))
                    {
                        if (!string.IsNullOrEmpty(item.v_salesman_name))
                        {
                            str = str + "推销员:" + item.v_salesman_name;
                        }
                        else
                        {
                            str = str.TrimEnd(',');
                        }
                        itemM.EmpServerSalesmanInfo = "员工业绩 " + str;
                    }
                    else
                    {

                        // With no staff entries, only "推销员:name" is shown, without the heading.
                        // With no staff and no salesman, EmpServerSalesmanInfo is set to an empty
                        // string, not null.
                        if (!string.IsNullOrEmpty(item.v_salesman_name))
                        {
                            str = str + "推销员:" + item.v_salesman_name;
                        }
                        itemM.EmpServerSalesmanInfo = str;
                    }

                    //服务人
                    if (item.v_no_specify_guest_name != null)
                    {
                        // Non-specified names are added as the raw comma list with a trailing
                        // comma and no role tag. Only null is checked, so an empty string still
                        // adds a lone comma, and that comma keeps the default below from applying.
                        itemM.GuestNames += item.v_no_specify_guest_name + ",";
                    }
                    //指定服务人
                    if (item.v_specify_guest_name != null && item.v_specify_guest_name.Length > 0)
                    {
                        // The other five roles need a non-empty name list and append it with their
                        // tag and a semicolon. For example, non-specified "A,B" and specified "C"
                        // give "A,B,C(指定);".
                        itemM.GuestNames += item.v_specify_guest_name + "(指定);";
                    }

                    //加钟
                    if (item.v_overtime_name != null && item.v_overtime_name.Length > 0)
                    {
                        itemM.GuestNames += item.v_overtime_name + "(加钟);";
                    }

                    //召钟
                    if (item.v_call_clock_name != null && item.v_call_clock_name.Length > 0)
                    {
                        itemM.GuestNames += item.v_call_clock_name + "(召钟);";
                    }

                    //选钟
                    if (item.v_select_clock_name != null && item.v_select_clock_name.Length > 0)
                    {
                        itemM.GuestNames += item.v_select_clock_name + "(选钟);";
                    }

                    //点钟
                    if (item.v_addbell_clock_name != null && item.v_addbell_clock_name.Length > 0)
                    {
                        itemM.GuestNames += item.v_addbell_clock_name + "(点钟);";
                    }


                    // GuestNames was set to "" when the line was created, so the default applies
                    // only when no role added any text.
                    if (string.IsNullOrEmpty(itemM.GuestNames))
                    {
                        itemM.GuestNames = "技师;";
                    }


                    // Filing uses the same tests as the commission branches: classify 0 goes to
                    // services, 1 to goods, and 2 or any material item to packages. A non-material
                    // item with any other classify value is built but added to no list, so it is
                    // neither printed nor counted.
                    if (item.i_item_classify == 0 && item.i_item_list_type != FinanceItemListTypes.Material)
                    {
                        listServerOrderItems.Add(itemM);
                    }
                    else if (item.i_item_classify == 1 && item.i_item_list_type != FinanceItemListTypes.Material)
                    {
                        listGoodsOrderItems.Add(itemM);
                    }
                    else if (item.i_item_classify == 2 || item.i_item_list_type == FinanceItemListTypes.Material)
                    {
                        listPackageOrderItems.Add(itemM);
                    }


                }
            }

            // The three lists are stored on the model, and the totals below are computed from
            // these same lists.
            billM.BillGoodsOrderItems = listGoodsOrderItems;
            billM.BillServerOrderItems = listServerOrderItems;
            billM.BillPackageOrderItems = listPackageOrderItems;

            // Cumulative time after all items are labelled and filed.
            time_10 = (DateTime.Now - times).TotalMilliseconds;
            LogHelper.WriteInfoLog(typeof(BeAlonePrintManage), "获取账单项目3" + time_10.ToString() + "MS.");

            #endregion

            #region  消费统计
            //消费统计
            //计算总金额
            PublicInfoManager.GoodsMoney = 0;
            // The money total lives in the shared static PublicInfoManager.GoodsMoney. It was
            // zeroed just before this line, each goods line with is_free_item 0 goes through
            // GoodsMoneyCount, and the field is then read and rounded to two places. Free lines
            // are left out of every total and count.
            listGoodsOrderItems.Where(c => c.PrestoreItem.is_free_item == 0).ToList().ForEach((c => GoodsMoneyCount(c)));
            billM.GoodsMoney = Math.Round(PublicInfoManager.GoodsMoney, 2);


            // The same static is zeroed again before the service pass. Each list's reset, pass and
            // read must stay together in this order, or one list's total would carry into the
            // next.
            PublicInfoManager.GoodsMoney = 0;
            listServerOrderItems.Where(c => c.PrestoreItem.is_free_item == 0).ToList().ForEach((c => ServerMoneyCount(c)));
            billM.ServerMoney = Math.Round(PublicInfoManager.GoodsMoney, 2);

            // The package total follows the same reset, PackageMoneyCount pass and rounded read.
            PublicInfoManager.GoodsMoney = 0;
            listPackageOrderItems.Where(c => c.PrestoreItem.is_free_item == 0).ToList().ForEach((c => PackageMoneyCount(c)));
            billM.PackageMoney = Math.Round(PublicInfoManager.GoodsMoney, 2);


            // Counts use a second shared static, GoodsNumber, with the same reset before each
            // list. Counts are copied as they are, without rounding.
            PublicInfoManager.GoodsNumber = 0;
            listGoodsOrderItems.Where(c => c.PrestoreItem.is_free_item == 0).ToList().ForEach((c => GoodsNumberCount(c)));            
            billM.GoodsNumber = PublicInfoManager.GoodsNumber;

            // Service count: reset, ServerNumberCount pass over non-free service lines, then read.
            PublicInfoManager.GoodsNumber = 0;
            listServerOrderItems.Where(c => c.PrestoreItem.is_free_item == 0).ToList().ForEach((c => ServerNumberCount(c)));
            billM.ServerNumber = PublicInfoManager.GoodsNumber;

            // Package count: reset, PackageNumberCount pass over non-free package lines, then
            // read.
            PublicInfoManager.GoodsNumber = 0;
            listPackageOrderItems.Where(c => c.PrestoreItem.is_free_item == 0).ToList().ForEach((c => PackageNumberCount(c)));
            billM.PackageNumber = PublicInfoManager.GoodsNumber;
            #endregion

            #region 公司信息
            //公司信息
            var compInfo = CompanyManager.Instance.getGsxxLBList();
            // Only the first company record is used. An empty list sets ComplanyInfo to null
            // through FirstOrDefault, and a null list leaves it unset.
            if (compInfo != null)
            {
                GarviTro.sys_comp_info currentHead = compInfo.FirstOrDefault();
                billM.ComplanyInfo = currentHead;
            }

            ///连锁经营情况下的单点情况
            var CSItem = SoftShopManagement.Instance.GetShopInfoModel();
            // Shop info, when present, overwrites the company name, phone and address. A new
            // sys_comp_info is created first if the company lookup gave nothing, so ComplanyInfo
            // is non-null whenever shop info exists. Other company fields keep their loaded
            // values.
            if (CSItem != null)
            {
                if (billM.ComplanyInfo == null)
                {
                    billM.ComplanyInfo = new sys_comp_info();
                }
                billM.ComplanyInfo.v_company = CSItem.v_shop_name;
                billM.ComplanyInfo.v_company_tel = CSItem.v_shop_telphone;
                billM.ComplanyInfo.v_company_address = CSItem.v_shop_address;
            }
            #endregion

            #region 账单预定编号
            //账单预定编号
            billM.BillOrder = order;
            #endregion

            //二维码
            if (PublicInfoManager.CurrentBillsORCodeImage == null)
            {
                // The QR image is cached in the static CurrentBillsORCodeImage. The URL setting is
                // read only while that field is null, and an empty URL leaves it null, so the
                // lookup repeats on the next build.
                string url = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(Param_VallaNia.k_OrCodeImageUrl, this.paramGroupName);
                if (!string.IsNullOrEmpty(url))
                {
                    PublicInfoManager.CurrentBillsORCodeImage = ImageSourceHelper.BitmapToBitmapImage(url);
                }
            }
            #region 协议挂账的账单编号
            // The protocol account bill is looked up by the same bill ID this method received.
            billM.ProtocolModel = ProtocolAccountManager.Instance.GetGuaZhangBill(ID);
            #endregion

            #region 续费剩余情况
            //续费剩余情况           
            if(billM.MemConsumption!=null)
            {
                // This block runs only when MemConsumption already holds a value. The list is
                // created fresh on each run and gets one entry per member time row with i_type 0,
                // in the order the rows are returned.
                billM.MemRemainingModelList = new List<RechargeTimeItemModel>();
                List<mem_items_time_data> listItemsTime = MemberProfileManager.Instance.GetMemModelListItemsTimeData(billM.MemConsumption.v_hy_no).Where(c => c.i_type == 0).ToList();
                foreach (var list in listItemsTime)
                {
                    RechargeTimeItemModel timeM = new RechargeTimeItemModel();
                    timeM.ItemName = list.v_good_name;
                    // Reading .Value requires every such row to have i_total_time set.
                    timeM.ItemTotalTime = list.i_total_time.Value;
                    billM.MemRemainingModelList.Add(timeM);
                }
            }
            #endregion
            // Final cumulative time, from the start of the method to the finished model.
            double time_30 = (DateTime.Now - times).TotalMilliseconds;
            LogHelper.WriteInfoLog(typeof(BeAlonePrintManage), "计算后30项" + time_30.ToString() + "MS.");
            // The model now holds the three item lists, their totals and counts, the header, the
            // order, the protocol bill and, when MemConsumption was set, the remaining times.
            return billM;
        }
    }
}
