/*
 * Handles hang bills (挂账) and related checkout checks. HangBillOperation saves a status-4 bill
 * header, the current order's items and one commission record per selected staff member in a
 * single transaction. GetHangBillOperation passes a stored hang bill to a callback and then
 * deletes it through DeleteHangBillInfo. The other methods build staff commission models with
 * fixed amounts taken from package details, check that a room or hand and its bill are still valid
 * before a clock is continued, inspect or expire prestore items, and draw QR code images or text
 * into a StackPanel. They rely on shared static state: OrderBillManager.CurrentBillsNo,
 * CommodityManger.CurrentCommodityList, PublicVariables.CurrentUser, CurrentShiftModel and
 * DicHandShoeQRcode, whose entries are removed once drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Models.Model;
using GarviTro;
using ElmeVia.Modules.HandManagers;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.EmployeeManagerMCB;
using System.Windows.Controls;
using VeltaVia.Modules.Common;
using QuaviNex.Common;
using System.Windows;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {

      /// <summary>
      /// 获取员工佣金类型
      /// </summary>
      /// <param name="item"></param>
      /// <param name="staffPk"></param>
      /// <param name="commissionState"></param>
      /// <param name="staffList"></param>
      /// <returns></returns>
      private static StaffCommissionModel GetSelectEmployeeType(bill_prestore_item item, int staffPk, int commissionState, List<emp_staff_info> staffList)
      {
          // The model offers every staff member in staffList and stores the commission state. It
          // returns null when staffPk matches none of them, so callers must handle a null result.
          StaffCommissionModel m_selectEmployeeComModel = new StaffCommissionModel();
          m_selectEmployeeComModel.AllEmpStaffInfo = new System.Collections.ObjectModel.ObservableCollection<emp_staff_info>(staffList);
          m_selectEmployeeComModel.CommissionState = commissionState;
          // Only commission state 1 sets IsAssignGuest. Every other value, including states
          // outside 0..5, clears it. CreateBaseReservationListData later turns this flag into
          // i_type 1 or 0.
          if (commissionState == 1)
          {
              m_selectEmployeeComModel.IsAssignGuest = true;
          }
          else
          {
              m_selectEmployeeComModel.IsAssignGuest = false;
          }
          // FirstOrDefault takes the first staff member with this pk if the list holds duplicates.
          m_selectEmployeeComModel.SelectStaffInfo = m_selectEmployeeComModel.AllEmpStaffInfo.FirstOrDefault(x => x.pk == staffPk);
          if (m_selectEmployeeComModel.SelectStaffInfo == null)
          {
              return null;
          }
          m_selectEmployeeComModel.Position = m_selectEmployeeComModel.SelectStaffInfo.v_duty_name;
          // Reading .Value throws if i_item_classify has no value, and this happens before any
          // fixed amount is looked up.
          int sType = item.i_item_classify.Value;
          decimal fixedMoney = 0;

          //贴纸员工的员工佣金取贴纸对应的计算规则
          var itemModel = m_itemModelList.FirstOrDefault(x => x.pk == item.pk);

          //计算贴纸的提成选择规则
          if (itemModel != null && m_packageDetail != null)
          {
              // A detail row must match both the package number and this item's pk.
              sale_package_detail package = m_packageDetail.FirstOrDefault(x => x.v_package_no == itemModel.v_item_no && x.i_good_pk == item.i_item_pk);
              // With no matching package detail row, the fixed amount stays 0.
              if (package != null)
              {
                  // Each commission state 0..5 reads its own fixed-commission field from the
                  // package row. Any other state leaves 0. For example, state 2 with f_jb_tc = 30
                  // gives FixedMoney 30. .Value throws if the chosen field is null.
                  switch (commissionState)
                  {
                      case 0: fixedMoney = package.f_fzdk_tc.Value; break;
                      case 1: fixedMoney = package.f_zdk_tc.Value; break;
                      case 2: fixedMoney = package.f_jb_tc.Value; break;
                      case 3: fixedMoney = package.f_call_tc.Value; break;
                      case 4: fixedMoney = package.f_select_tc.Value; break;
                      case 5: fixedMoney = package.f_addBell_tc.Value; break;
                  }
              }
          }
          // Commission type and ratio are always 0, so the model carries only the fixed amount.
          m_selectEmployeeComModel.CommissionType = 0;
          m_selectEmployeeComModel.Ratio = 0;
          m_selectEmployeeComModel.FixedMoney = fixedMoney;
          return m_selectEmployeeComModel;

      }


      /// <summary>
      /// 挂账表头生成操作
      /// </summary>
      /// <param name="handworkNo">手牌号</param>
      /// <param name="money">金额</param>
      /// <param name="remark">备注</param>
      /// <returns></returns>
      public static bool HangBillOperation(string handworkNo,decimal money,string remark)
      {
          // Starts true, and only the catch block sets it to false.
          bool handFlag = true;
          //生成需要的底单数据
          bill_order_data m_billOrderData = CreateBillOrderData(handworkNo, money);
          //填加备注
          m_billOrderData.v_mark = remark;
          //导购员
          List<base_reservation_com> base_reservation_com_List = CreateBaseReservationListData();

          // One context and one transaction hold the header, the items and the commission rows, so
          // they are committed together or not at all.
          using (var session = new GarviTro.zenraren_vip_proEntitiesConn())
          {
              using (System.Data.Entity.DbContextTransaction trans = session.Database.BeginTransaction())
              {
                  try
                  {
                      session.bill_order_data.Add(m_billOrderData);
                      // The items are built with the same session, so they are added within this
                      // transaction.
                      session.bill_order_item.AddRange(GetOrderBilItems(session));
                      //底单与导购员钟点佣金绑定状态
                      if (base_reservation_com_List != null)
                          session.base_reservation_com.AddRange(base_reservation_com_List);
                      // An exception here, in Commit, or earlier while building items is
                      // swallowed. The transaction is rolled back and false is returned.
                      session.SaveChanges();
                      trans.Commit();
                  }
                  catch
                  {
                      trans.Rollback();
                      handFlag = false;
                  }
              }
          }
          return handFlag;
      }

        /// <summary>
        /// 生成表头数据
        /// </summary>
        /// <param name="handworkNo">手牌号</param>
        /// <param name="money">金额</param>
        /// <returns></returns>
        private static bill_order_data CreateBillOrderData(string handworkNo,decimal money)
        {
            // Each timestamp calls DateTime.Now separately, so the values can differ slightly.
            bill_order_data m_billOrderData = new bill_order_data();
            m_billOrderData.v_no = OrderBillManager.CurrentBillsNo;
            m_billOrderData.t_start_time = DateTime.Now;
            m_billOrderData.t_open_room_time = DateTime.Now;
            m_billOrderData.t_pay_time = DateTime.Now;
            m_billOrderData.t_return_back_time = DateTime.Now;
            m_billOrderData.i_operator_pk = PublicVariables.CurrentUser.pk;
            m_billOrderData.v_operator_name = PublicVariables.CurrentUser.v_name;
            // Status 4 marks the record as a hang bill. GetHangBillOperation accepts only this
            // status. The room name is the fixed text 挂账.
            m_billOrderData.i_status = 4;
            m_billOrderData.v_room_name = "挂账";
            m_billOrderData.v_handwork_no = handworkNo;
            // Needs PublicVariables.CurrentUser and CurrentShiftModel to be set; if either is
            // null, a NullReferenceException is thrown.
            m_billOrderData.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
            m_billOrderData.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            m_billOrderData.f_money = money;
            // A member card number is stored only when member data is currently loaded.
            if (VeltaVia.Modules.MemberManager.MemberManager.MemberData != null)
            {
                m_billOrderData.v_entryorders_mem_no = VeltaVia.Modules.MemberManager.MemberManager.MemberData.v_card_no;
            }

            return m_billOrderData;
        }
        /// <summary>
        /// 关联底单明细
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        private static List<bill_order_item> GetOrderBilItems(zenraren_vip_proEntitiesConn session)
        {
            // Builds the bill items from the class instance within the caller's session; the
            // second argument is passed as 0.
            List<bill_order_item> billItems = Instance().orderBillsProduct(session, 0);
            return billItems;
        }
        /// <summary>
        /// 生成导购员员工余额记录
        /// </summary>
        /// <returns></returns>
        private static List<base_reservation_com> CreateBaseReservationListData()
        {
            // A null or empty commodity list returns null. A non-empty list with no selected staff
            // returns an empty list instead.
            List<SellProductInfoModel> m_commodityList = CommodityManger.CurrentCommodityList;
            if (m_commodityList == null || m_commodityList.Count == 0)
                return null;
            List<base_reservation_com> reservationList = new List<base_reservation_com>();
            base_reservation_com base_reservation_com_model = null;
            // Writes one record per selected staff member per commodity. Each record is linked to
            // the commodity by v_guid and to the current bill number by v_yyh_no.
            foreach (SellProductInfoModel SellModel in m_commodityList)
            {
                // Commodities without a commission staff list are skipped.
                if (SellModel.CommissionStaffList == null)
                {
                    continue;
                }
                //导购员列表
                foreach (StaffCommissionModel StaffCommission in SellModel.CommissionStaffList)
                {
                    // Entries with no selected staff are skipped.
                    if (StaffCommission.SelectStaffInfo == null)
                    {
                        continue;
                    }
                    base_reservation_com_model = new base_reservation_com();
                    base_reservation_com_model.i_commission_type = StaffCommission.CommissionType;
                    // FixedMoney is cast explicitly to decimal for the f_fixed_money column.
                    base_reservation_com_model.f_fixed_money = (decimal)StaffCommission.FixedMoney;                
                    base_reservation_com_model.f_ratio = StaffCommission.Ratio;
                    base_reservation_com_model.i_operator_pk = PublicVariables.CurrentUser.pk;
                    base_reservation_com_model.v_operator_name = PublicVariables.CurrentUser.v_name;
                    base_reservation_com_model.v_guid = SellModel.Guid;
                    base_reservation_com_model.t_create_time = DateTime.Now;
                    base_reservation_com_model.i_staff_pk = StaffCommission.SelectStaffInfo.pk;
                    base_reservation_com_model.v_staff_name = StaffCommission.SelectStaffInfo.v_name;
                    base_reservation_com_model.v_yyh_no = OrderBillManager.CurrentBillsNo;
                    base_reservation_com_model.v_position = StaffCommission.Position;
                    // IsAssignGuest is set by GetSelectEmployeeType only for commission state 1.
                    if (StaffCommission.IsAssignGuest)
                    {
                        base_reservation_com_model.i_type = 1;//1：指定
                    }
                    else
                    {
                        base_reservation_com_model.i_type = 0;//0：开钟
                    }
                    reservationList.Add(base_reservation_com_model);
                }
            }
            return reservationList;
        }

        /// <summary>
        /// 挂账提取接口
        /// 自动生成表头
        /// </summary>
        /// <param name="GetHangBillMethod">外接接口</param>
        /// <param name="billOrderData">底单对象</param>
        /// <param name="billOrderItemList">底单商品列表</param>
        /// <returns>返回生成成功或者失败，失败则弹出提取挂账处进行提取业务</returns>
        public static bool GetHangBillOperation(Action<bill_order_data, List<bill_order_item>> GetHangBillMethod, bill_order_data billOrderData, List<bill_order_item> billOrderItemList)
        {
            // Every guard returns false without calling the callback. The bill must exist and have
            // hang-bill status 4.
            if (billOrderData == null || billOrderData.i_status!=4)
                return false;
            // An empty or missing item list is refused as well.
            if (billOrderItemList == null || billOrderItemList.Count == 0)
                return false;
            if (GetHangBillMethod == null)
                return false;
            // The callback runs before the deletion. If it throws, the exception propagates and
            // the hang bill stays in the database.
            GetHangBillMethod(billOrderData, billOrderItemList);
            #region 删除挂账底单
            // The result is that of the deletion, so a successful callback followed by a failed
            // delete still returns false.
            return DeleteHangBillInfo(billOrderData.v_no);
            #endregion
        }
        /// <summary>
        /// 删除挂账底单
        /// </summary>
        /// <returns></returns>
        public static bool DeleteHangBillInfo(string ddNo)
        {
            // Starts true and is cleared only in the catch block.
            bool getHandFlag = true;

            using (var session = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // The header and items are deleted in one transaction, so neither is removed
                // without the other.
                using (System.Data.Entity.DbContextTransaction trans = session.Database.BeginTransaction())
                {
                    try
                    {
                        // When no bill has this number, FirstOrDefault gives null. Passing null to
                        // Remove throws, which lands in the catch and returns false.
                        session.bill_order_data.Remove(session.bill_order_data.FirstOrDefault(e=>e.v_no==ddNo));
                        // Items are matched on v_bill_no against the same number used for the
                        // header.
                        List<bill_order_item> BillOrderItems = session.bill_order_item.Where(e => e.v_bill_no == ddNo).ToList();
                        session.bill_order_item.RemoveRange(BillOrderItems);
                        session.SaveChanges();
                        // Any failure in saving or committing rolls back the deletion and is
                        // reported only through the false result.
                        trans.Commit();

                    }
                    catch
                    {
                        trans.Rollback();
                        getHandFlag = false;
                    }
                }
            }

            return getHandFlag;
        }

        /// <summary>
        /// 判定续钟业务有效性
        /// </summary>
        /// <param name="RoomInfo">房间信息</param>
        /// <param name="HandInfo">手牌信息</param>
        /// <param name="m_PatternType">消费模式</param>
        /// <returns></returns>
        public static bool judgeConsumptionContinue(base_room_Info RoomInfo, base_hand_info HandInfo, PatternType m_PatternType)
        {
            // Every early exit returns this false value. Passing all checks reaches the literal
            // true at the end, and pattern values other than these two skip straight to it.
            bool Flag = false;
            switch (m_PatternType)
            {
                case PatternType.RoomPattern://续钟前检测-房间模式（UOP）
                    // In the combined room-and-hand reception pattern, the room checks are skipped
                    // and the method returns true at once.
                    if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomHandPattern)
                    {
                        Flag = true;
                        return Flag;
                    }
                    // A null room returns false without showing a message.
                    if (RoomInfo == null)
                    {
                        return Flag;//验证房间实时信息
                    }
                    // The room is reloaded by pk so that the stored record can be compared with
                    // the passed one.
                    base_room_Info R_roomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(RoomInfo.pk);
                    //1.房间状态
                    if (R_roomInfo == null)
                    {
                        MessageBoxHelper.ErrorBox("房间不存在", "系统提示");
                        return Flag;
                    }
                    // Only room status 1 or 2 passes. Any other status shows an error and returns
                    // false.
                    if (R_roomInfo.i_status == 1 || R_roomInfo.i_status == 2)
                    {
                    }
                    else
                    {
                        MessageBoxHelper.ErrorBox("房间异常", "系统提示");
                        return Flag;
                    }
                    //2.关联底单状态
                    if (R_roomInfo.v_dd_no != RoomInfo.v_dd_no)
                    {
                        MessageBoxHelper.ErrorBox("房间底单异常", "系统提示");
                        return Flag;
                    }
                    // The bill is loaded by the passed room's bill number and must exist with
                    // status 0 or 1.
                    bill_order_data m_billOrderData_check = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(RoomInfo.v_dd_no);
                    if (m_billOrderData_check == null)
                    {
                        MessageBoxHelper.ErrorBox("未找到相应的底单信息", "系统提示");
                        return Flag;
                    }
                    if (m_billOrderData_check.i_status != 0 && m_billOrderData_check.i_status != 1)
                    {
                        MessageBoxHelper.ErrorBox("底单不合法", "系统提示");
                        return Flag;
                    }
                    break;
                // The hand checks repeat the room checks against the stored hand record, with no
                // reception-pattern shortcut.
                case PatternType.HandPattern://续钟前检测-手牌模式
                    if (HandInfo == null)
                    {
                        return Flag;//验证手牌实时信息
                    }
                    base_hand_info R_HandInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandModel(HandInfo.pk);
                    //1.手牌状态
                    if (R_HandInfo == null)
                    {
                        MessageBoxHelper.ErrorBox("手牌不存在", "系统提示");
                        return Flag;
                    }
                    // Only hand status 1 or 2 passes.
                    if (R_HandInfo.i_status == 1 || R_HandInfo.i_status == 2)
                    {
                    }
                    else
                    {
                        MessageBoxHelper.ErrorBox("手牌异常", "系统提示");
                        return Flag;
                    }
                    //2.关联底单状态
                    if (R_HandInfo.v_dd_no != HandInfo.v_dd_no)
                    {
                        MessageBoxHelper.ErrorBox("手牌底单异常", "系统提示");
                        return Flag;
                    }
                    bill_order_data m_billOrderData_check2 = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(HandInfo.v_dd_no);
                    if (m_billOrderData_check2 == null)
                    {
                        MessageBoxHelper.ErrorBox("未找到相应的底单信息", "系统提示");
                        return Flag;
                    }
                    // As in the room branch, only bill status 0 or 1 is accepted.
                    if (m_billOrderData_check2.i_status != 0 && m_billOrderData_check2.i_status != 1)
                    {
                        MessageBoxHelper.ErrorBox("底单不合法", "系统提示");
                        return Flag;
                    }
                    break;
            }

            return true;
        }

      
        /// <summary>
        /// 检验钟点  返回true 有钟点  返回false 没钟点
        /// </summary>
        /// <param name="DDNO">底单号</param>
        /// <returns></returns>
        public static bool getPrestoreItemsList(string DDNO)
        {

            // Returns true when the bill has no service-classified prestore items, and false when
            // it has one or more.
            bool zdFlag = true;

            // The prestore items are filtered to the service commodity type before counting.
            List<bill_prestore_item> prestoreItemlist =
                 GarviTro.BLL.BillsManagement.BillsManager.Instance
                     .GetPrestoreItemsDDModel(DDNO, false)
                     .Where(x => x.i_item_classify == (int)ElmeVia.Modules.CheckoutManager.CommodityType.service).ToList();

            if (prestoreItemlist!=null&&prestoreItemlist.Count>0)
            {
                zdFlag = false;
            }

            return zdFlag;

        }

        /// <summary>
        /// 修改员工赠送类为到期状态
        /// </summary>
        /// <param name="DDNO">底单号</param>
        public static void editEmpPrestoreItemsList(string DDNO)
        {
            // Only prestore items of the employee-gift type are processed.
            List<bill_prestore_item> prestoreItemlist =
                  GarviTro.BLL.BillsManagement.BillsManager.Instance
                      .GetPrestoreItemsDDModel(DDNO, false)
                      .Where(x => x.i_prestore_type == (int)PrestoreTypeEnum.EmployeeGift).ToList(); 

            // Returns without any change when the bill has no such items.
            if (prestoreItemlist == null || prestoreItemlist.Count == 0)
            {
                return;
            }


            // A null employee list is replaced with an empty one, so no employee is reset.
            List<emp_staff_info> empAllList = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            if (empAllList == null)
            {
                empAllList = new List<emp_staff_info>();
            }
            List<emp_staff_info> empList = null;
            foreach (bill_prestore_item pitem in prestoreItemlist)
            {
                // Each item's staff pk selects matching employees. Every match is reset with
                // RCSynEmpTask.All and logged with 结账到期. A staff member referenced by two items is
                // reset twice.
                empList = empAllList.Where(x => x.pk == pitem.i_emp_staff_pk).ToList();
                if (empList != null && empList.Count > 0)
                {
                    foreach (emp_staff_info emp in empList)
                    {
                        EmpMcbManager.resetEmpInfos(emp, RCSynEmpTask.All);
                        EmpMcbManager.EmpSystemLoggerMessage(emp, null, "结账到期");
                    }
                }
            }

        }

        /// <summary>
        /// 绘制二维码，编码
        /// </summary>
        /// <param name="inStackPanel"></param>
        /// <param name="handOperationHandNo"></param>
        private void AddHandQrCodeImage(StackPanel inStackPanel, string handOperationHandNo)
        {
            // A hand number without a stored QR string adds nothing. The entry is removed after
            // drawing, so a second call for the same hand number adds nothing.
            if (PublicVariables.DicHandShoeQRcode.ContainsKey(handOperationHandNo))
            {
                string strQRCode = PublicVariables.DicHandShoeQRcode[handOperationHandNo];
                // The QR image is generated from the stored string, copied into a Bitmap,
                // converted to a WPF image source, and then both drawing objects are disposed.
                System.Drawing.Image codeImg = QuaviNex.Common.QrCodeGenerate.GenerateQRByThoughtWorks(strQRCode);
                System.Drawing.Bitmap om = new System.Drawing.Bitmap(codeImg);

                System.Windows.Controls.Image qrCodeImg = new System.Windows.Controls.Image();
                // The image is fixed at 90 by 90 with uniform stretch, centred, with a top margin
                // of 20.
                qrCodeImg.Margin = new Thickness(20, 20, 20, 0);
                qrCodeImg.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                qrCodeImg.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                qrCodeImg.Width = 90;
                qrCodeImg.Height = 90;
                qrCodeImg.Stretch = System.Windows.Media.Stretch.Uniform;
                qrCodeImg.Source = ImageSourceHelper.BitmapToBitmapImage(om);
                inStackPanel.Children.Add(qrCodeImg);
                codeImg.Dispose();
                om.Dispose();
                PublicVariables.DicHandShoeQRcode.Remove(handOperationHandNo);

                // A label with the hand number is placed under the image, 30 units below it.
                Label lb = new Label();
                lb.Content = "手牌号：" + handOperationHandNo;
                lb.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                lb.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                lb.FontSize = 14.0;
                lb.Margin = new System.Windows.Thickness(0, 30, 0, 0);
                inStackPanel.Children.Add(lb);
            }
        }
        /// <summary>
        /// Adds a fixed instruction label for the waiter, whether or not a QR image was drawn.
        /// </summary>
        private void AddWaiterTipLabel(StackPanel inStackPanel)
        {
            Label lb = new Label();
            lb.Content = "请服务员将此二维码袋子套在对应的手牌上";
            lb.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            lb.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            lb.FontSize = 12.0;
            lb.Margin = new System.Windows.Thickness(0, 0, 0, 20);
            inStackPanel.Children.Add(lb);
        }
        /// <summary>
        /// 绘制二维码，编码
        /// </summary>
        /// <param name="inStackPanel"></param>
        /// <param name="handOperationHandNo"></param>
        /// <param name="isBold"></param>
        private static void AddHandQrCodeText(StackPanel inStackPanel, string handOperationHandNo, bool isBold = false)
        {
            // The text variant removes the entry before building the label and shows the stored QR
            // string itself, always in bold at size 22.
            if (PublicVariables.DicHandShoeQRcode.ContainsKey(handOperationHandNo))
            {
                string strQRCode = PublicVariables.DicHandShoeQRcode[handOperationHandNo];
                PublicVariables.DicHandShoeQRcode.Remove(handOperationHandNo);
                Label lb = new Label();
                lb.Content = "请顾客将此二维码绑定在手牌上\n"+strQRCode;
                lb.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;                             
                lb.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                lb.FontSize = 22.0;
                lb.FontWeight = FontWeights.Bold;
                inStackPanel.Children.Add(lb);
            }
        }
        /// <summary>
        /// Adds the same kind of waiter instruction as AddWaiterTipLabel, with no margin, whether
        /// or not QR text was added.
        /// </summary>
        private static void AddCustomerTipLabel(StackPanel inStackPanel, bool isBold = false)
        {
            Label lb = new Label();
            lb.Content = "请服务员将本二维码袋子套在对应的手牌上";
            lb.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            lb.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            lb.FontSize = 12.0;
            lb.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            inStackPanel.Children.Add(lb);         
        }
    }
}
