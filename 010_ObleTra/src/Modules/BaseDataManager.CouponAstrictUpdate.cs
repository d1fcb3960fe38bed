/*
 * Applies a JSON batch of coupon restriction settings from data sync to the local coupons. Each
 * entry is matched to a cashier-way coupon by number. That coupon's type, points-exchange and
 * version fields are overwritten and its stored restriction rows are deleted. New rows are then
 * built from the entry's details, resolving goods, service items and goods types against lists
 * loaded once before the loop. The coupon is logged and saved, then its new rows are inserted one
 * by one; entries or details that cannot be resolved are skipped without error.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using ObleTra.ParamManager.ResultParam;
using GarviTro.BLL;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using ObleTra.ParamManager;
using System.Runtime.CompilerServices;
using GarviTro.Common;
using static ObleTra.ParamManager.BaseParam;

namespace ObleTra.Modules
{
   public partial class BaseDataManager
    {
        /// <summary>
        /// Null or empty input, JSON that yields no entries, and entries whose coupon number is
        /// unknown all return or continue without any database write for them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultCouponsAstrict(string dataString)
        {
            if (string.IsNullOrEmpty(dataString)) return;
            List<CouponsAstrictParam> CouponsAstrictModels = JsonHelper.FromJson<List<CouponsAstrictParam>>(dataString);
            if (CouponsAstrictModels == null || CouponsAstrictModels.Count() == 0) return;
            List<base_cashier_way> SaleCouponModels = new CashierWayManager().GetAllCouponsModelList();
            // A null coupon list becomes empty, so the lookup below skips every entry instead of
            // failing.
            if (SaleCouponModels == null)
            {
                SaleCouponModels = new List<base_cashier_way>();
            }
            // Reference lists are read once per call, and every lookup in the loop runs against
            // these in-memory copies.
            List<base_goods_info> GoodsModels = new GoodsManagement().GetGoodsModelList();
            List<base_server_item_info> ServerItemModels = new GoodsManagement().GetServiceItemModelList();
            List<base_goods_type> GoodsTypeModels = new GoodsManagement().GetGoodsTypeModelList();
            // This snapshot is not refreshed after the deletes below, so it only tells whether a
            // coupon had rows when the call began.
            List<sale_coupons_astrict> DbSaleCouponAstricts = new MarketingProgramManager().GetCouponsAstrictModelList();
            foreach (CouponsAstrictParam model in CouponsAstrictModels)
            {
                base_cashier_way Coupon = SaleCouponModels.FirstOrDefault(q => q.v_no == model.cashierWayNo);
                if (Coupon == null) continue;
                //修改优惠券数据
                Coupon.i_djq_type = model.category.ConvertStringToInt();
                Coupon.i_mem_integral_exchange = model.memIntegralExchange.ConvertStringToInt();
                Coupon.f_integral_exchange = model.integralExchange.ConvertStringToDecimal();
                Coupon.i_yhq_version = model.version.ConvertStringToInt();
                var astricts = DbSaleCouponAstricts.Where(q => q.i_syfs_pk == Coupon.pk).ToList();
                // Old rows are removed before the new set is built, so an entry with no usable
                // details leaves the coupon with no restriction rows at all.
                if(astricts!=null && astricts.Count > 0)
                {
                    new MarketingProgramManager().DeleteCouponsAstrictBySyfsPKandCategory(Coupon.pk);
                }
                //添加优惠券限定数据

                List<sale_coupons_astrict> itemModels = new List<sale_coupons_astrict>();
                if (model.details != null && model.details.Count() > 0)
                {
                    foreach (CouponsAstrictDetail detailmodel in model.details)
                    {
                        sale_coupons_astrict itemModel = new sale_coupons_astrict();
                        base_goods_info goodModel = null;
                        base_server_item_info serviceModel = null;
                        base_goods_type goodTypeModel = null;
                        // Without any goods types no detail can be resolved, so each one is
                        // skipped.
                        if (GoodsTypeModels == null || GoodsTypeModels.Count() == 0) continue;
                        // Type 2 restricts single goods or service items. The item, found by
                        // goodsNo, and its type, found by typeNo, must both exist by number,
                        // otherwise the detail is dropped.
                        if (Coupon.i_djq_type == 2)
                        {
                            itemModel.i_category = 1;
                            // goodType 1 means the number refers to a service item. The goods type
                            // is the one the detail names by number.
                            if (detailmodel.goodType.ConvertStringToInt() == 1)
                            {
                                if (ServerItemModels == null || ServerItemModels.Count() == 0) continue;
                                serviceModel = ServerItemModels.FirstOrDefault(q => q.v_no == detailmodel.goodsNo);
                                if (serviceModel == null) continue;
                                goodTypeModel = GoodsTypeModels.FirstOrDefault(q => q.v_no == detailmodel.typeNo);
                                if (goodTypeModel == null) continue;
                            }
                            else
                            {
                                if (GoodsModels == null || GoodsModels.Count() == 0) continue;
                                goodModel = GoodsModels.FirstOrDefault(q => q.v_no == detailmodel.goodsNo);
                                if (goodModel == null) continue;
                                // For a goods item too, the type is the one the detail names.
                                goodTypeModel = GoodsTypeModels.FirstOrDefault(q => q.v_no == detailmodel.typeNo);
                                if (goodTypeModel == null) continue;
                            }
                        }
                        else
                        {
                            // Other coupon types restrict a whole goods type, found by primary key
                            // equal to the numeric goodType. For example, goodType "7" selects the
                            // type whose pk is 7, and no goods pk is set.
                            itemModel.i_category = 0;
                            goodTypeModel = GoodsTypeModels.FirstOrDefault(q => q.pk == detailmodel.goodType.ConvertStringToInt());
                            if (goodTypeModel == null) continue;
                        }
                        itemModel.i_enable_mark_comm = detailmodel.enableMarkComm.ConvertStringToInt();
                        itemModel.i_enable_mem_discount = detailmodel.enableMemDiscount.ConvertStringToInt();
                        itemModel.i_enable_server_comm = detailmodel.enableServerComm.ConvertStringToInt();
                        itemModel.i_type = detailmodel.type.ConvertStringToInt();
                        itemModel.i_syfs_pk = Coupon.pk;
                        itemModel.t_create_time = DateTime.Now;
                        itemModel.i_good_type = detailmodel.goodType.ConvertStringToInt();
                        // Only the item branch sets a goods pk, and at most one of the goods or
                        // service lookups succeeds for a detail.
                        if (goodModel != null)
                        {
                            itemModel.i_goods_pk = goodModel.pk;
                        }
                        else if (serviceModel != null)
                        {
                            itemModel.i_goods_pk = serviceModel.pk;
                        }
                        itemModel.i_type_pk = goodTypeModel.pk;
                        itemModels.Add(itemModel);
                    }
                }
                // The log entry is written before the coupon is saved and names its payment way
                // and pk.
                var stringInfo = "修改优惠券" + Coupon.v_payment_way + "(id:" + Coupon.pk + ")";
                Common.SystemLogger.InsertLoggerToSystem("系统同步信息", stringInfo, 0);
                // The coupon update is issued after its old restrictions were already deleted. The
                // new rows follow, each inserted through a fresh manager instance.
                new CashierWayManager().UpdateCashierWay(Coupon);
                foreach (sale_coupons_astrict item in itemModels)
                {
                    new MarketingProgramManager().AddCouponsAstrict(item);
                }

            }
        }
    }
}
