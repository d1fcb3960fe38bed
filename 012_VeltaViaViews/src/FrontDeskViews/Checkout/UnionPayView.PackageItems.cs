/*
 * Builds the list of member time or count balances that the current checkout's items would draw
 * down, with one PackageItemInfo per balance record. GetPackageItemInfoList walks
 * CommodityManger.CurrentCommodityList and filters it to eligible items. For each remaining item
 * it looks up as many as two balance records for the logged-in member through MemberProfileManager
 * and picks which record to charge. Items that land on the same record are merged into one entry,
 * whose UseCount is summed and then capped at that record's i_total_time. A final pass copies
 * UseCount into SyCount and sets Isenabled from a member-management setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ReductionManager;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    public partial class UnionPayView
    {
        /// <summary>
        /// 获取打包计时商品
        /// </summary>
        /// <returns>计时物品集合</returns>
        private List<PackageItemInfo> GetPackageItemInfoList()
        {
            // With no current commodity list the caller gets an empty list rather than null, so it
            // can iterate the result without checking it.
            if (CommodityManger.CurrentCommodityList == null)
            {
                return new List<PackageItemInfo>();
            }
            //如果网咖机器并是网咖机器登录卡,则不扣除计时商品
            if (MemberManager.MemberData.i_web_shop == 1)
            {
                return new List<PackageItemInfo>();
            }

            // temptime and temptimeOne are reused on every iteration to hold the matching entry
            // and the candidate new entry. itemsTimeDataType2 is assigned in both arms of the
            // check below for each eligible item, so no record carries over from an earlier item.
            List<PackageItemInfo> packageItemList = new List<PackageItemInfo>();
            PackageItemInfo temptime = null;
            PackageItemInfo temptimeOne = null;
            GarviTro.mem_items_time_data itemsTimeDataType2 = null;
            foreach (SellProductInfoModel item in CommodityManger.CurrentCommodityList)
            {
                // An item is considered only if it is neither returned nor sent back, IsDerate and
                // IsZDServerItem are both set, I_item_list_type is not 2 and VTradeNo is null or
                // empty. Any other item never touches a balance.
                if (item.Status != (int)SellProductStatus.退货 && item.Status != (int)SellProductStatus.返回 && item.IsDerate && item.IsZDServerItem && item.I_item_list_type != 2 && string.IsNullOrEmpty(item.VTradeNo))
                {
                    ///不能开计时商品
                    if (item.Tickets == 2)
                    {
                        continue;
                    }
                    ///新添加（扣次卡再售一次已经为0扣除则不予扣除）
                    if (item.AfterDiscountPrice == 0)
                    {
                        continue;
                    }
                    ///负数商品不扣次数商品 直接跳过
                    if (((int)item.Quantity) < 0)
                    {
                        continue;
                    }
                    ///获取计时数据
                    GarviTro.mem_items_time_data itemsTimeDataTypePk = MemberProfileManager.Instance.GetModelItemsTimeData(
                   item.Pk,
                                MemberManager.MemberData.v_no,
                   item.Type
                                );

                    // The second record is looked up by the item's own Pk with type 3 when
                    // I_item_list_type is 1, and otherwise by its ItemType with type 2. The first
                    // record, looked up just above, always uses Pk and the item's Type.
                    if (item.I_item_list_type== 1)
                    {
                        itemsTimeDataType2 = MemberProfileManager.Instance.GetModelItemsTimeData(
                        item.Pk,
                                MemberManager.MemberData.v_no,
                        3
                                );
                    }
                    else
                    {
                        itemsTimeDataType2 = MemberProfileManager.Instance.GetModelItemsTimeData(
                        item.ItemType,
                                MemberManager.MemberData.v_no,
                        2
                                );
                    }
              
                    // The branches are tried in order. A list-type-1 item with a positive second
                    // record charges that record. Otherwise the Pk record is charged when only it
                    // is positive. When both records are positive, the Pk record is charged first.
                    // When only the second is positive, it is charged. If neither record has a
                    // positive i_total_time, the item adds nothing.
                    if (item.I_item_list_type == 1&& itemsTimeDataType2!=null&&itemsTimeDataType2.i_total_time > 0 )
                    {
                        // Matching is by Memtimedata == the looked-up record, so two items merge
                        // only when their lookups return records that compare equal with ==.
                        temptime = packageItemList.Where(p => p.Memtimedata == itemsTimeDataType2).FirstOrDefault();
                        temptimeOne = new PackageItemInfo();
                        temptimeOne.Memtimedata = itemsTimeDataType2;
                        // A new entry's UseCount is the quantity, capped at the balance: quantity
                        // 3 against an i_total_time of 5 gives 3, and quantity 7 gives 5.
                        if (item.Quantity < itemsTimeDataType2.i_total_time)
                        {
                            temptimeOne.UseCount = Convert.ToInt32(item.Quantity);
                        }
                        else if (item.Quantity >= itemsTimeDataType2.i_total_time)
                        {
                            temptimeOne.UseCount = (int)itemsTimeDataType2.i_total_time;
                        }

                        // An existing entry grows by the full quantity and is then capped:
                        // UseCount 3 plus quantity 4 gives 7, which against an i_total_time of 5
                        // becomes 5. The temptimeOne built above is dropped in this case.
                        if (temptime != null)
                        {
                            temptime.UseCount += Convert.ToInt32(item.Quantity);
                            if (temptime.UseCount > itemsTimeDataType2.i_total_time)
                            {
                                temptime.UseCount = (int)itemsTimeDataType2.i_total_time;
                            }
                        }
                        else
                            packageItemList.Add(temptimeOne);
                    }
                    else if (itemsTimeDataTypePk != null && itemsTimeDataTypePk.i_total_time > 0 && (itemsTimeDataType2 == null || itemsTimeDataType2.i_total_time == 0))
                    {
                        // This is the same merge-and-cap as the list-type-1 arm, but it charges
                        // the Pk record and is reached only when the second record is missing or
                        // zero.
                        temptime = packageItemList.Where(p => p.Memtimedata == itemsTimeDataTypePk).FirstOrDefault();
                        temptimeOne = new PackageItemInfo();
                        temptimeOne.Memtimedata = itemsTimeDataTypePk;
                        if (item.Quantity < itemsTimeDataTypePk.i_total_time)
                        {
                            temptimeOne.UseCount = Convert.ToInt32(item.Quantity);
                        }
                        else if (item.Quantity >= itemsTimeDataTypePk.i_total_time)
                        {
                            temptimeOne.UseCount = (int)itemsTimeDataTypePk.i_total_time;
                        }

                        if (temptime != null)
                        {
                            temptime.UseCount += Convert.ToInt32(item.Quantity);
                            if (temptime.UseCount > itemsTimeDataTypePk.i_total_time)
                            {
                                temptime.UseCount = (int)itemsTimeDataTypePk.i_total_time;
                            }

                        }
                        else
                            packageItemList.Add(temptimeOne);
                    }
                    else if (itemsTimeDataTypePk != null && itemsTimeDataTypePk.i_total_time > 0 && itemsTimeDataType2 != null && itemsTimeDataType2.i_total_time > 0)
                    {
                        // With both records positive, the first item on this Pk record creates an
                        // entry for that record alone, and the second record is not charged at
                        // that point.
                        temptime = packageItemList.Where(p => p.Memtimedata == itemsTimeDataTypePk).FirstOrDefault();
                        temptimeOne = new PackageItemInfo();
                        temptimeOne.Memtimedata = itemsTimeDataTypePk;
                        if (item.Quantity < itemsTimeDataTypePk.i_total_time)
                        {
                            temptimeOne.UseCount = Convert.ToInt32(item.Quantity);
                        }
                        else if (item.Quantity >= itemsTimeDataTypePk.i_total_time)
                        {
                            temptimeOne.UseCount = (int)itemsTimeDataTypePk.i_total_time;
                        }
                        if (temptime != null)
                        {
                            temptime.UseCount += Convert.ToInt32(item.Quantity);
                            // The second record comes into play only when an already-present Pk
                            // entry goes past its i_total_time after adding this item's quantity.
                            if (temptime.UseCount > itemsTimeDataTypePk.i_total_time)
                            {
                                temptime.UseCount = (int)itemsTimeDataTypePk.i_total_time;

                                // That overflow is charged against the second record using the
                                // item's whole quantity, not the amount left over after the Pk
                                // cap. It merges into an existing entry for that record or adds a
                                // new capped one.
                                var temptimeOnew = packageItemList.Where(p => p.Memtimedata == itemsTimeDataType2).FirstOrDefault();
                                temptimeOne = new PackageItemInfo();
                                temptimeOne.Memtimedata = itemsTimeDataType2;
                                if (item.Quantity < itemsTimeDataType2.i_total_time)
                                {
                                    temptimeOne.UseCount = Convert.ToInt32(item.Quantity);
                                }
                                else if (item.Quantity >= itemsTimeDataType2.i_total_time)
                                {
                                    temptimeOne.UseCount = (int)itemsTimeDataType2.i_total_time;
                                }

                                if (temptimeOnew != null)
                                {
                                    temptimeOnew.UseCount += Convert.ToInt32(item.Quantity);
                                    if (temptimeOnew.UseCount > itemsTimeDataType2.i_total_time)
                                    {
                                        temptimeOnew.UseCount = (int)itemsTimeDataType2.i_total_time;
                                    }

                                }
                                else
                                    packageItemList.Add(temptimeOne);

                            }
                        }
                        else
                            packageItemList.Add(temptimeOne);
                    }
                    else if ((itemsTimeDataTypePk == null || itemsTimeDataTypePk.i_total_time == 0) && itemsTimeDataType2 != null && itemsTimeDataType2.i_total_time > 0)
                    {
                        // This arm is reached when the Pk record is missing or zero and the second
                        // record is positive. A list-type-1 item in that state is already taken by
                        // the first arm, so this arm serves items of other list types. It builds
                        // the candidate entry before searching, the reverse of the other arms,
                        // with the same outcome.
                        temptimeOne = new PackageItemInfo();
                        temptimeOne.Memtimedata = itemsTimeDataType2;
                        if (item.Quantity < itemsTimeDataType2.i_total_time)
                        {
                            temptimeOne.UseCount = Convert.ToInt32(item.Quantity);
                        }
                        else if (item.Quantity >= itemsTimeDataType2.i_total_time)
                        {
                            temptimeOne.UseCount = (int)itemsTimeDataType2.i_total_time;
                        }

                        var qq = packageItemList.Where(p => p.Memtimedata == itemsTimeDataType2).FirstOrDefault();
                        if (qq != null)
                        {
                            qq.UseCount += Convert.ToInt32(item.Quantity);
                            if (qq.UseCount > itemsTimeDataType2.i_total_time)
                            {
                                qq.UseCount =(int)itemsTimeDataType2.i_total_time;
                            }

                        }
                        else
                            packageItemList.Add(temptimeOne);
                    }
                }

            }

            if (packageItemList != null && packageItemList.Count > 0)
            {
                // The setting is read once, and only when there is at least one entry.
                string allowUpdateNumber = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_consume_time_update_number);
                foreach (PackageItemInfo packageItem in packageItemList)
                {
                    // SyCount starts equal to each entry's final UseCount, after merging and
                    // capping.
                    packageItem.SyCount = packageItem.UseCount;
                    // Isenabled is true only when the setting value equals the empty string. Any
                    // other value, null included, leaves the entry disabled.
                    if (allowUpdateNumber == "")
                    {
                        packageItem.Isenabled = true;
                    }
                    else
                    {
                        packageItem.Isenabled = false;
                    }
                }
            }

            // Entries keep the order in which their balance record was first charged.
            return packageItemList;
        }
    }
}
