/*
 * Applies a JSON list of member card type settings to local data. Each entry is matched to an
 * existing card type by its number, or a new one is created. It is then filled from its basic
 * settings and from the point, recharge-bonus and gift helpers, and saved. Discount packages,
 * point rules, goods types, goods, service items and cashier ways are loaded once before the loop
 * and shared by every entry. parseMemberTypeBasicSetting decides whether the type counts as
 * deleted for this store, and that flag is written back by card type number after the coupon
 * helper runs. Any exception ends the whole run without a report.
 */
namespace ObleTra.Modules
{
    using System.Collections.Generic;
    using System.Linq;
    using QuaviNex.Common;
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.GoodsManagement;
    using GarviTro.BLL.MarketingProgramManagement;
    using GarviTro.BLL.MemberManagement;
    using GarviTro.Common;
    using ObleTra.Common;
    using ObleTra.ParamManager.ResultParam;
    using ObleTra.EvsaNo;

    public partial class MemberDataManager
    {
        /// <summary>
        /// Entries are handled in payload order and each is saved before the next starts. Because
        /// the catch wraps the whole loop, an exception on one entry leaves the earlier entries
        /// saved and skips all later ones.
        /// </summary>
        public static void parseUpdateDataResultMemberTypeParam(string dataString)
        {
            try
            {
                if (string.IsNullOrEmpty(dataString))
                {
                    return;
                }

                List<MemberTypeParam> MemberTypeParams = JsonHelper.FromJson<List<MemberTypeParam>>(dataString);

                // An empty or null deserialized list ends the call before any lookup data is
                // loaded, so nothing is logged or written.
                if (MemberTypeParams == null || MemberTypeParams.Count == 0)
                {
                    return;
                }

                // Each lookup that comes back null is replaced by an empty list. The helpers below
                // can then search it without null checks, and a missing reference simply finds no
                // match.
                List<sale_discount_package> sale_discount_packageList = MarketingProgramManager.Instance.getFaLBList();

                if (sale_discount_packageList == null)
                {
                    sale_discount_packageList = new List<sale_discount_package>();
                }

                List<mem_type> mem_typeList = MemberProfileManager.Instance.GetAllAndDeleteLxModelList();

                if (mem_typeList == null)
                {
                    mem_typeList = new List<mem_type>();
                }

                List<mem_integration_rule> jifenguizeList = MemberProfileManager.Instance.GetModelListJfGz();

                if (jifenguizeList == null)
                {
                    jifenguizeList = new List<mem_integration_rule>();
                }

                List<base_goods_type> base_goods_typeList = GoodsManagement.Instance.GetGoodsTypeModelList();

                if (base_goods_typeList == null)
                {
                    base_goods_typeList = new List<base_goods_type>();
                }

                List<base_goods_info> base_goods_infoList = GoodsManagement.Instance.GetGoodsModelList();

                if (base_goods_infoList == null)
                {
                    base_goods_infoList = new List<base_goods_info>();
                }

                List<base_server_item_info> base_server_item_infoList = GoodsManagement.Instance.GetServiceItemModelList();

                if (base_server_item_infoList == null)
                {
                    base_server_item_infoList = new List<base_server_item_info>();
                }

                List<base_cashier_way> base_cashier_wayList = CashierWayManager.Instance.GetAllCouponsModelList();

                if (base_cashier_wayList == null)
                {
                    base_cashier_wayList = new List<base_cashier_way>();
                }

                mem_type mem_typeModel = null;

                foreach (var item1 in MemberTypeParams)
                {
                    // The match uses only the list loaded before the loop, and this method never
                    // adds to it. A number that appears twice in one payload and was not already
                    // stored is therefore treated as new both times.
                    mem_typeModel = mem_typeList.FirstOrDefault(e => e.v_no == item1.basicSetting.no);

                    if (mem_typeModel == null)
                    {
                        mem_typeModel = new mem_type();
                        // Only new card types get a creation time; a matched type keeps the one it
                        // already has.
                        mem_typeModel.t_create_time = System.DateTime.Now;
                    }

                    // The basic settings go first and set i_delete on every path. The .Value read
                    // after the save depends on that.
                    parseMemberTypeBasicSetting(item1, ref mem_typeModel, sale_discount_packageList);
                    ApplyIntegralRule(item1, ref mem_typeModel, jifenguizeList, base_goods_typeList);
                    ApplyRechargeGivenRules(item1, ref mem_typeModel);
                    ApplyRechargeGiftItems(item1, ref mem_typeModel, base_goods_infoList, base_server_item_infoList);

                    // Every processed entry, new or existing, is marked with i_web_upload = 1
                    // before it is saved.
                    mem_typeModel.i_web_upload = 1;

                    // A model with a positive pk, which can only be one found in the loaded list,
                    // is updated. Any other model, including a freshly created one, is added. Both
                    // paths write a log line with the name and number first.
                    if (mem_typeModel.pk > 0)
                    {
                        string message = $"会员卡类型:{mem_typeModel.v_name}({mem_typeModel.v_no})已更新";
                        SystemLogger.InsertLoggerToSystem(Constant.UpdateData, message, 0);
                        MemberProfileManager.Instance.lxUpdate(mem_typeModel);
                    }
                    else
                    {
                        string message = $"会员卡类型:{mem_typeModel.v_name}({mem_typeModel.v_no})已新增";
                        SystemLogger.InsertLoggerToSystem(Constant.UpdateData, message, 0);
                        MemberProfileManager.Instance.lxAdd(mem_typeModel);
                    }

                    // Coupons are applied after the add or update, using the same model reference.
                    // No further lxUpdate follows in this method.
                    ApplyRechargeCoupons(item1, ref mem_typeModel, base_cashier_wayList);
                    // The deletion flag is written separately, keyed by card type number rather
                    // than by pk.
                    MemberProfileManager.Instance.UpdateLxDeleteByLxNo(mem_typeModel.v_no, mem_typeModel.i_delete.Value);
                }
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Copies the string fields of basicSetting onto the model through the int, decimal and
        /// timestamp conversion helpers. It also resolves the discount package, marks whether the
        /// type comes from another store, and decides the deletion flag. When the type counts as
        /// deleted, it removes this type's members that have i_web_shop set to 1.
        /// </summary>
        private static void parseMemberTypeBasicSetting(MemberTypeParam item1, ref mem_type mem_typeModel, List<sale_discount_package> sale_discount_packageList)
        {
            mem_typeModel.v_no = item1.basicSetting.no;
            mem_typeModel.v_name = item1.basicSetting.name;
            mem_typeModel.i_card_type = item1.basicSetting.cardType.ConvertStringToInt();
            mem_typeModel.i_kind = item1.basicSetting.kind.ConvertStringToInt();
            mem_typeModel.f_card_money = item1.basicSetting.cardMoney.ConvertStringToDecimal();
            mem_typeModel.f_day_money = item1.basicSetting.dayMoney.ConvertStringToDecimal();
            mem_typeModel.i_zs_type = item1.basicSetting.zsType.ConvertStringToInt();
            mem_typeModel.f_zs_money = item1.basicSetting.zsMoney.ConvertStringToDecimal();
            mem_typeModel.f_zs_rate = item1.basicSetting.zsRate.ConvertStringToDecimal();
            mem_typeModel.f_money = item1.basicSetting.money.ConvertStringToDecimal();
            mem_typeModel.f_sk_rate = item1.basicSetting.skRate.ConvertStringToDecimal();
            mem_typeModel.i_youhui_type = item1.basicSetting.youhuiType.ConvertStringToInt();
            mem_typeModel.i_hy_price_type = item1.basicSetting.hyPriceType.ConvertStringToInt();
            mem_typeModel.i_guding_zhekou = item1.basicSetting.gudingZhekou.ConvertStringToInt();

            // A discount package is linked only when i_youhui_type is 3. For example, with type 3
            // and zkfaNo "P1" matching a package whose pk is 7, i_zkfa_pk becomes 7. If nothing
            // matches, or the type is anything else, i_zkfa_pk is set to 0 so no older link
            // survives.
            if (mem_typeModel.i_youhui_type == 3)
            {
                sale_discount_package sale_discount_package = sale_discount_packageList.FirstOrDefault(e => e.v_no == item1.basicSetting.zkfaNo);

                if (sale_discount_package == null)
                {
                    mem_typeModel.i_zkfa_pk = 0;
                }
                else
                {
                    mem_typeModel.i_zkfa_pk = sale_discount_package.pk;
                }
            }
            else
            {
                mem_typeModel.i_zkfa_pk = 0;
            }

            mem_typeModel.i_time_counts = item1.basicSetting.timeCounts.ConvertStringToInt();
            // Start and end times are parsed to long and then passed through the timestamp helper.
            // The three time windows below use the same pair of conversions.
            mem_typeModel.t_start_time = item1.basicSetting.startTime.ConvertStringTolong().LongTimeStampToDateTime();
            mem_typeModel.t_end_time = item1.basicSetting.endTime.ConvertStringTolong().LongTimeStampToDateTime();
            mem_typeModel.i_day_counts = item1.basicSetting.dayCounts.ConvertStringToInt();
            mem_typeModel.i_first_cons_limit = item1.basicSetting.firstConsLimit.ConvertStringToInt();
            mem_typeModel.f_first_cons_limit_value = item1.basicSetting.firstConsLimitValue.ConvertStringToDecimal();
            mem_typeModel.i_balance_deficiency_hint = item1.basicSetting.balanceDeficiencyHint.ConvertStringToInt();
            mem_typeModel.i_balance_no_slot_card = item1.basicSetting.balanceNoSlotCard.ConvertStringToInt();
            mem_typeModel.i_qk_flag = item1.basicSetting.qkFlag.ConvertStringToInt();
            mem_typeModel.i_balance_no_discount = item1.basicSetting.balanceNoDiscount.ConvertStringToInt();
            mem_typeModel.i_xzfs = item1.basicSetting.xzfs.ConvertStringToInt();
            mem_typeModel.i_xzlx = item1.basicSetting.xzlx.ConvertStringToInt();
            // The three slots are parallel, each with a count, a value, a start and an end. They
            // are copied independently, with no check between them.
            mem_typeModel.i_time1 = item1.basicSetting.time1.ConvertStringToInt();
            mem_typeModel.i_time2 = item1.basicSetting.time2.ConvertStringToInt();
            mem_typeModel.i_time3 = item1.basicSetting.time3.ConvertStringToInt();
            mem_typeModel.f_time1_value = item1.basicSetting.time1Value.ConvertStringToDecimal();
            mem_typeModel.f_time2_value = item1.basicSetting.time2Value.ConvertStringToDecimal();
            mem_typeModel.f_time3_value = item1.basicSetting.time3Value.ConvertStringToDecimal();
            mem_typeModel.t_time1_start = item1.basicSetting.time1Start.ConvertStringTolong().LongTimeStampToDateTime();
            mem_typeModel.t_time2_start = item1.basicSetting.time2Start.ConvertStringTolong().LongTimeStampToDateTime();
            mem_typeModel.t_time3_start = item1.basicSetting.time3Start.ConvertStringTolong().LongTimeStampToDateTime();
            mem_typeModel.t_time1_end = item1.basicSetting.time1End.ConvertStringTolong().LongTimeStampToDateTime();
            mem_typeModel.t_time2_end = item1.basicSetting.time2End.ConvertStringTolong().LongTimeStampToDateTime();
            mem_typeModel.t_time3_end = item1.basicSetting.time3End.ConvertStringTolong().LongTimeStampToDateTime();
            mem_typeModel.i_version = item1.basicSetting.version.ConvertStringToInt();
            mem_typeModel.i_sk_type = item1.basicSetting.skType.ConvertStringToInt();

            // i_web_store is 1 when the issuing store code differs from this store's code, and 0
            // when it matches.
            if (item1.basicSetting.scode != WebSystemManager.Instance.getScode())
            {
                mem_typeModel.i_web_store = 1;
            }
            else
            {
                mem_typeModel.i_web_store = 0;
            }

            mem_typeModel.v_shop_name = item1.basicSetting.scodeName;

            // A type with no shop list counts as deleted here. Otherwise only this store's own
            // entry is checked. For example, with shops [{scode "A", relation "2176"}], a store
            // with code "A" gets i_delete = 1, while a store with code "B" finds no entry and gets
            // 0.
            if (item1.basicSetting.shops == null || item1.basicSetting.shops.Count == 0)
            {
                mem_typeModel.i_delete = 1;
            }
            else
            {
                MemberTypeBasicSettingShops memberTypeBasicSettingShops = item1.basicSetting.shops.FirstOrDefault(e => e.scode == WebSystemManager.Instance.getScode());

                if (memberTypeBasicSettingShops != null && memberTypeBasicSettingShops.relation == "2176")
                {
                    mem_typeModel.i_delete = 1;
                }
                else
                {
                    mem_typeModel.i_delete = 0;
                }
            }

            // This cleanup runs during parsing, before the card type itself is saved by the
            // caller.
            if (mem_typeModel.i_delete == 1)
            {
                List<mem_data> mem_dataList = MemberProfileManager.Instance.getZLModelListByLxNo(mem_typeModel.v_no, 0);

                if (mem_dataList != null && mem_dataList.Count > 0)
                {
                    foreach (var item in mem_dataList)
                    {
                        // Only members with i_web_shop equal to 1 are removed and logged one by
                        // one; the other members of the type are left in place.
                        if (item.i_web_shop == 1)
                        {
                            string message = $"当前会员卡类型:{mem_typeModel.v_name}({mem_typeModel.v_no})与服务器上不存在且发行门店为当前门店,已被删除";
                            SystemLogger.InsertLoggerToSystem(Constant.UpdateData, message, 0);
                            // Passes each matching member's own pk, so every such member record
                            // is removed.
                            MemberProfileManager.Instance.zlDelete(item.pk);
                        }
                    }
                }
            }
        }
    }
}
