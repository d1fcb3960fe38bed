/*
 * Recomputes checkout data for the hands on the front-desk checkout list and publishes the results
 * to the labels and to static fields of CheckoutManager. When a package is ticked, the hand's
 * order lines are rebuilt so the dishes it covers cost nothing. The other methods build the room
 * list, the room-name text and the hand-number string, and total room, service and minimum-charge
 * money over the checked hands. loadRoomData fills m_roomInfoList and
 * CheckoutManager.m_roomHnadCountDictionary, and CalTimeMoneyTotalData reads both, so it gives
 * room charges only after loadRoomData has run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.CheckoutManager;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// Checkout_NewHandProductListUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class Checkout_NewHandProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// 刷新界面数据.
        /// </summary>
        /// <param name="listHandModelList"></param>
        private void RefrushListHandModelList(List<ListHandModel> listHandModelList)
        {
            // A null or empty list leaves every hand's lines and totals as they are.
            if (listHandModelList == null || listHandModelList.Count == 0)
            {
                return;
            }
            foreach (ListHandModel item in listHandModelList)
            {
                bool ischange = false;
                //根据手牌.
                var finddata = SellProductInfoList.FirstOrDefault(t => t.HandData.pk == item.HandData.pk);
                if (finddata == null)
                {
                    continue;
                }
                //获取全部的订单商品信息.
                var model = finddata.SellProductInfoModelList.Select(t => t.PrestoreItem).ToList();
                //找到对应的套餐.
                foreach (SellProductInfoModel itemSellProduct in item.sellProductInfoModelList)
                {
                    // ischange stays false when no package of this hand is ticked, so that hand is
                    // not reloaded or recalculated.
                    if (!itemSellProduct.IsChecked)
                    {//没有选中的套餐不操作.
                        continue;
                    }
                    ischange = true;
                    //添加选中套餐.
                    model.Add(itemSellProduct.PrestoreItem);
                    //修改套餐中的内容.
                    foreach (var key in itemSellProduct.KeyList)
                    {
                        // Only the first item whose v_list_pk equals the key is changed, so a key
                        // that appears twice leaves the second item at full price.
                        var find=model.FirstOrDefault(t => t.v_list_pk == key);
                        //套餐中有菜单,进行修改.
                        if (find != null)
                        {
                            // The item is taken out and put back after its changes, which moves it
                            // to the end of the list. It becomes type "7", costs 0, and is linked
                            // to the package through the package's v_dishes_key.
                            model.Remove(find);
                            find.i_item_list_type = "7";
                            find.f_total_money = 0;
                            find.v_relevance_key = itemSellProduct.PrestoreItem.v_dishes_key;
                            model.Add(find);
                        }
                    }
                }
                if (ischange)
                {//如果选中套餐修改.
                    //重新加载一遍.
                    finddata.SellProductInfoModelList = new ObservableCollection<SellProductInfoModel>(CheckoutManager.loadCheckOutItem(model));
                    //重新计算金额.
                    //总优惠金额.
                    var yhTotalMoney = finddata.SellProductInfoModelList.Where(t => t.SelectedCouponsId > 0).Sum(t => t.TotalVIPPreferentialMoney +
                        t.TotalPreferentialMoney + t.TotalHandPassPreferentialMoney + t.TotalActPreferentialMoney + t.TotalActHandMoney);
                    //优惠后金额.
                    var yhMoney = yhTotalMoney - finddata.SellProductInfoModelList.Where(t => !t.IsdishBan).Sum(t => t.TotalMoney);
                    //重新计算菜单金额.
                    finddata.TotalMoney = finddata.SellProductInfoModelList.Where(t => t.FromType == 1).Sum(t => t.TotalMoney);
                    //重新计算房费+服务费.
                    finddata.TotalMoney += finddata.HandData.f_room_money.Value + finddata.HandData.f_fwf_money.Value;
                    // Math.Round with two digits uses banker's rounding by default, so 10.125
                    // becomes 10.12.
                    finddata.TotalMoney = Math.Round(finddata.TotalMoney, 2);
                    //重新加载颜色数据.
                    finddata.ColorStr = "菜单" + yhTotalMoney.ToString("0.00") + "优惠前金额" + yhMoney.ToString("0.00") +
                        "优惠后金额:" + (finddata.HandData.f_room_money.Value + finddata.HandData.f_fwf_money.Value);
                }
            }
        }

        /// <summary>
        /// 加载房间信息.
        /// </summary>
        private void loadRoomData()
        {
            //加载选中房间信息.
            //找到所有手牌中绑定的房间.
            m_roomInfoList.Clear();
            // Distinct room keys from the hands that are bound to a room. Hands with no room are
            // dropped before grouping.
            var roomPkList = m_handInfoList.Where(t => t.i_room_pk != null).GroupBy(t => t.i_room_pk).Select(t => t.Key).ToList();
            if (roomPkList != null && roomPkList.Count > 0)
            {
                foreach (int? roomPk in roomPkList)
                {
                    var roomInfo = RoomInfoManager.Instance.GetRoomInfoModel(roomPk.Value);
                    // Only rooms with status 1 or 2 are counted. Rooms with any other status get
                    // no name text and no hand count, and CalTimeMoneyTotalData gives them no room
                    // charges.
                    if (roomInfo.i_status == 1 || roomInfo.i_status == 2)
                    {//只有正常才统计.
                        m_roomInfoList.Add(roomInfo);
                    }
                }
            }

            //更新房间对应的手牌数据.
            CheckoutManager.m_roomHnadCountDictionary.Clear();
            // Every kept room name is followed by "/", so the string always ends with a separator
            // when it is not empty.
            string roomName = "";
            foreach (base_room_Info roomInfo in m_roomInfoList)
            {
                if (roomInfo.i_status == 1 || roomInfo.i_status == 2)
                {
                    roomName += roomInfo.v_name + "/";
                    if (!CheckoutManager.m_roomHnadCountDictionary.ContainsKey(roomInfo.pk))
                    {
                        //找到房间绑定的手牌数量.
                        List<base_hand_info> HandInfoModelList = HandManager.Instance.GetRoomPkHandInfoModelList(roomInfo.pk);
                        // This count covers all hands HandManager binds to the room, not only the
                        // ones on this list. CalTimeMoneyTotalData uses it to find the last hand
                        // of each room.
                        CheckoutManager.m_roomHnadCountDictionary.Add(roomInfo.pk, HandInfoModelList.Count);
                    }

                }
            }
            // With more than two rooms, the joined names are replaced by the first two names and
            // "等".
            if (m_roomInfoList != null && m_roomInfoList.Count > 2)
            {
                roomName = m_roomInfoList[0].v_name + "/" + m_roomInfoList[1].v_name + "等";
            }
            if (!string.IsNullOrEmpty(roomName))
            {
                // Drops the final character. With one or two rooms this is the trailing "/", so
                // "A/B/" becomes "A/B".
                this.tbxRoomNo.Text = roomName.Substring(0, roomName.Length - 1);
            }
            else
            {
                this.tbxRoomNo.Text = "";
            }
        }

        /// <summary>
        /// 加载手牌信息.
        /// </summary>
        private string loadHandData()
        {
            string slectHandStr = "";
            // A null hand list on CheckoutManager gives an empty string, not an exception.
            if (CheckoutManager.m_handInfoList == null)
            {
                return slectHandStr;
            }

            var handStrList = CheckoutManager.m_handInfoList.Select(x => x.v_no);
            // Hand numbers are joined with "/". For example, hands 01 and 02 with group G give
            // "01/02 手牌组号：G".
            slectHandStr = String.Join("/", handStrList);
            if (CheckoutManager.m_handGroupNO != null)
            {
                slectHandStr += " 手牌组号：" + CheckoutManager.m_handGroupNO;
            }
            return slectHandStr;
        }

        /// <summary>
        /// 计算房间服务费数据.
        /// </summary>
        public void CalTimeMoneyTotalData()
        {
            decimal totalMoneyZheKou = 0;
            decimal totalRoomMoney = 0;
            decimal totalfsvMoney = 0;
            decimal gdTotalRoomMoney = 0;
            decimal gdTotalDetaRoomMoney = 0;
            decimal guestRoomMoney = 0;
            decimal bindRoomMoney = 0;
            decimal gdRoomNumber = 0;
            decimal tatalHandMoney = 0;
            int tmpRoomHandCount = 0;
            decimal jfguizejf = 0;
            decimal jfVguizejf = 0;
            decimal itemNotsupportVipZsMemPreferentialMoney = 0;
            decimal cbuMemberMoney = 0;
            decimal tmpRoomMoney = 0;
            decimal tmpfwfMoney = 0;

            // The shared totals are reset first because the rule overload adds into them.
            // m_SelectHandInfoList is cleared because it counts how many hands of each room have
            // been handled so far.
            CheckoutManager.checkoutFwfMoney = 0;         //服务费
            CheckoutManager.checkoutRoomMoney = 0;        //房费
            CheckoutManager.jfgzjrjfMoney = 0;            //积分规则 积分金额
            CheckoutManager.jfgzbjrjfMoney = 0;           //积分规则 积分倍金额
            m_SelectHandInfoList.Clear();
            List<base_time_rules> rlist = TimeRulesManager.Instance.GetTimeRulesModelList();
            // A null rule list is swapped for an empty one so the overload is never handed null.
            if (rlist == null)
            {
                rlist = new List<base_time_rules>();
            }
            foreach (var item in SellProductInfoList)
            {
                decimal memberYhMoney = 0;
                if (item.IsCheckBox && item.HandData != null)
                {//房间费用与服务费不需要优惠.
                    // The hand's own service fee goes into gdRoomNumber, which is published as
                    // CheckoutManager.fwfMoney, next to the room-level service fees added below.
                    tatalHandMoney += item.HandData.f_room_money.Value;           //手牌房费
                    gdRoomNumber += item.HandData.f_fwf_money.Value;
                    // The overload adds the hand's rule-based amounts through the ref totals,
                    // using the hand's RoomJfMoney and fwfJfMoney. memberYhMoney starts at zero
                    // again for each hand.
                    CalTimeMoneyTotalData(rlist, item.HandData.i_jfgz_pk.Value, item.RoomJfMoney, item.fwfJfMoney, ref jfguizejf, ref jfVguizejf, ref itemNotsupportVipZsMemPreferentialMoney, ref cbuMemberMoney, ref memberYhMoney);

                    // A checked hand that is not bound to a room skips the room charges below.
                    if (item.HandData.i_room_pk.HasValue && CheckoutManager.m_roomHnadCountDictionary.ContainsKey(item.HandData.i_room_pk.Value))
                    {
                        // The current hand is added to m_SelectHandInfoList only later, so this
                        // count covers earlier checked hands of the same room.
                        tmpRoomHandCount = m_SelectHandInfoList.Where(x => x.i_room_pk == item.HandData.i_room_pk).ToList().Count;
                        //这是最后一个手牌.
                        if (tmpRoomHandCount + 1 == CheckoutManager.m_roomHnadCountDictionary[item.HandData.i_room_pk.Value])
                        {
                            //是操作最后一次的数据.
                            //找到绑定房间数据.
                            m_roomInfo = m_roomInfoList.FirstOrDefault(t => t.pk == item.HandData.i_room_pk.Value);
                            if (m_roomInfo != null)
                            {//对应的房间信息.
                                tmpRoomMoney = 0;
                                tmpfwfMoney = 0;
                                var jfguize = m_roomInfo.i_jfgz_pk;
                                if (jfguize != null && jfguize > 0)
                                {//只有积分规则才统计.
                                    var rule = TimeRulesManager.Instance.GetTimeRulesModel(m_roomInfo.i_jfgz_pk.Value);
                                    if (rule != null && rule.i_jfgz_discount == 1)
                                    {//会员折扣才统计.
                                        // With a member-discount rule, the part taken off is
                                        // collected. For a room fee of 200 and m_roomZheKouValue
                                        // of 80, 200 × (1 − 0.8) = 40 is added.
                                        tmpRoomMoney = m_roomInfo.f_room_money.Value * (decimal.One - m_roomZheKouValue * 0.01M);
                                        tmpfwfMoney = m_roomInfo.f_fwf_money.Value * (decimal.One - m_serveZheKouValue * 0.01M);

                                        totalMoneyZheKou += tmpRoomMoney + tmpfwfMoney;
                                    }
                                    // The kept part (200 × 0.8 = 160 in the same example) goes to
                                    // the overload whether or not the rule's discount flag is set.
                                    tmpRoomMoney = m_roomInfo.f_room_money.Value * (m_roomZheKouValue * 0.01M);
                                    tmpfwfMoney = m_roomInfo.f_fwf_money.Value * (m_serveZheKouValue * 0.01M);
                                    CalTimeMoneyTotalData(rlist, m_roomInfo.i_jfgz_pk.Value, tmpRoomMoney, tmpfwfMoney, ref jfguizejf, ref jfVguizejf, ref itemNotsupportVipZsMemPreferentialMoney, ref cbuMemberMoney, ref memberYhMoney);
                                }

                                // These three totals use the full room amounts, before any
                                // discount.
                                totalRoomMoney += m_roomInfo.f_room_money.Value;           //房费
                                totalfsvMoney += m_roomInfo.f_fwf_money.Value;             //服务费
                                guestRoomMoney += m_roomInfo.f_guest_room_money.Value;     //趟次费.
                                // Minimum-charge handling. memberYhMoney adds the total of the
                                // hand's lines tied to the room's v_hand_key, on top of what the
                                // overload already put into it.
                                if (m_roomInfo.f_kt_room_money > decimal.Zero)
                                {//低消扣除费用.
                                    //获取这个房间下对应的所有套餐的总金额.
                                    memberYhMoney += item.SellProductInfoModelList.Where(x => x.HandPK == m_roomInfo.v_hand_key).Sum(x => x.TotalMoney);
                                    //如果套餐金额大于低消额度.且低消额度大于0.
                                    if (memberYhMoney > m_roomInfo.f_mfj_money && m_roomInfo.f_mfj_money > decimal.Zero)
                                    {
                                        // Spending above a positive f_mfj_money moves the whole
                                        // f_kt_room_money into the waived total.
                                        gdTotalDetaRoomMoney += m_roomInfo.f_kt_room_money.Value;
                                    }
                                    else
                                    {
                                        // With i_kt_fjf_discount 0, the whole minimum charge is
                                        // billed.
                                        if (m_roomInfo.i_kt_fjf_discount == 0)
                                        {
                                            gdTotalRoomMoney += m_roomInfo.f_kt_room_money.Value;
                                        }
                                        else
                                        {
                                            // Otherwise the minimum charge is split by
                                            // m_gdRoomZheKouValue. For 100 at 90, 90 is billed and
                                            // 10 is waived.
                                            gdTotalRoomMoney += m_roomInfo.f_kt_room_money.Value * (m_gdRoomZheKouValue * 0.01M);
                                            gdTotalDetaRoomMoney += m_roomInfo.f_kt_room_money.Value * (decimal.One - m_gdRoomZheKouValue * 0.01M);
                                        }
                                    }
                                }
                                bindRoomMoney += m_roomInfo.f_room_money.Value;            //房费
                                gdRoomNumber += m_roomInfo.f_fwf_money.Value;
                            }
                        }
                    }
                    //统计选中的手牌数据.
                    m_SelectHandInfoList.Add(item.HandData);
                }
            }
            //房费.
            labRoomMoney.Content = totalRoomMoney;
            //服务费.
            labfwfMoney.Content = totalfsvMoney;
            // The totals are published to CheckoutManager fields. roomMoney holds only the room
            // fees of rooms completed above, while handMoney holds the checked hands' own room
            // fees.
            m_roomZheKouMoney = totalMoneyZheKou;
            CheckoutManager.m_yhjYouHuiTimeMoney = jfguizejf;
            CheckoutManager.roomMoney = bindRoomMoney;           //房费总
            CheckoutManager.fwfMoney = gdRoomNumber;
            CheckoutManager.handMoney = tatalHandMoney;         //手牌房费
            CheckoutManager.roomKtMoney = gdTotalRoomMoney;
            CheckoutManager.roomJmKtMoney = gdTotalDetaRoomMoney;
            CheckoutManager.m_guestRoomMoney = guestRoomMoney;
            CheckoutManager.cyDxcMoney = jfVguizejf;
            CheckoutManager.timeNotsupportMemPayMoney = itemNotsupportVipZsMemPreferentialMoney;
            CheckoutManager.timeNotsupportMemZSPayMoney = cbuMemberMoney;
        }
    }
}
