/*
 * Works out the loyalty points a member earns on each line of a sale and writes them back onto the
 * line. memberIntegral walks the sale lines, casts each product to its concrete model and calls
 * calMemberIntegral. That method looks up the member's type and points rule through
 * MemberProfileManager, computes base points, applies the largest active bonus multiplier and
 * rounds to two decimals. calculateItemsToCanIntegral then scales fixed-point packages by
 * quantity. calCheckoutMemberTypeIntegral gives a checkout path that takes the type and rule from
 * the caller and applies no multiplier.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using ElmeVia.Modules.CheckoutManager;
using VallaNia.Models.Model;
using GarviTro;
using GarviTro.BLL.MemberManagement;

namespace ElmeVia.Modules.MemberManager
{
      public class IntegralManager
      {
        /// <summary>
        /// Created once, when the class is first used, and returned by Instance, so every caller
        /// shares the same object; the class keeps no other state.
        /// </summary>
        private static IntegralManager _instance = new IntegralManager();
        public static IntegralManager Instance
        {
            get { return _instance; }

        }

        /// <summary>
        /// 会员积分
        /// </summary>
        /// <param name="lxModel"></param>
        /// <param name="memData"></param>
        /// <param name="SellProductInfoList"></param>
        public void memberIntegral(mem_type lxModel,mem_data memData,ObservableCollection<SellProductInfoModel> SellProductInfoList)
        {

            // lxModel is checked here and not used again: calMemberIntegral looks the member type
            // up afresh from memData.v_hy_lx_no.
            if (lxModel==null|| SellProductInfoList==null||SellProductInfoList.Count==0||memData==null)
            {
                return;
            }
           
            foreach (var item in SellProductInfoList)
            {
               if (item.SelectAllProductInfo != null)
                {
                    int type = item.SelectAllProductInfo.Type;

                    // The raw Type value picks the model class to cast to. A product whose object
                    // is not that class, or a Type outside these three cases, leaves Productinfo
                    // null, and calMemberIntegral then yields 0 for that line.
                    CommodityType CommodityType = (CommodityType)type;
                    object Productinfo = null;
                    switch (CommodityType)
                    {
                        case CommodityType.service:
                            base_server_item_info productService = item.SelectAllProductInfo.Productinfo as base_server_item_info;
                            Productinfo = productService;
                            break;
                        case CommodityType.commodity:
                            base_goods_info productGoods = item.SelectAllProductInfo.Productinfo as base_goods_info;

                            Productinfo = productGoods;
                            break;
                        case CommodityType.package:
                            sale_package_data productPackage = item.SelectAllProductInfo.Productinfo as sale_package_data;

                            Productinfo = productPackage;
                            break;
                    }
                    // The raw int type is passed along and calMemberIntegral switches on it as 0,
                    // 1 or 2. Points are based on the discounted price, and the string round trip
                    // keeps two decimals, e.g. 9.4567 becomes 9.46.
                    item.Integral = calMemberIntegral(memData, Productinfo, type, item.AfterDiscountPrice);
                       item.Integral = Convert.ToDecimal(item.Integral.ToString("f2"));
                    // Must run after Integral is set, because it multiplies the value just stored.
                    calculateItemsToCanIntegral(item);
                }
               
            }
        }

        /// <summary>
        /// 计算会员积分
        /// </summary>
        /// <param name="memData"></param>
        /// <param name="productModel"></param>
        /// <param name="productType"></param>
        /// <param name="afterDiscountMoney"></param>
        /// <returns></returns>
        public decimal calMemberIntegral(mem_data memData, object productModel, int productType,decimal afterDiscountMoney)
        {
            decimal jifen = 0;
            if (memData == null|| productModel==null)
            {
                return jifen;
            }
           
            // Base points need three things in turn: the member's type, a positive integral kind
            // and that type's points rule. Any missing one ends with 0.
            var lxModel = MemberProfileManager.Instance.getLxModel(memData.v_hy_lx_no);
            if (lxModel == null)
            {
                return jifen;
            }
            int? yealrtj = lxModel.i_integral_kind;
            // A null i_integral_kind compares false here, so it passes on; CalMemberTypeIntegral
            // then sees no value and returns 0.
            if (yealrtj <= 0)
            {
                return jifen;
            }
            mem_integration_rule jfgzModel = MemberProfileManager.Instance.getLxJfgzModel(lxModel.v_no);
            if (jfgzModel == null)
            {
                return 0;
            }
            int type_pk=0 ;
            sale_package_data productPackage = null;
           
            switch (productType)
            {
                case 0:
                    var productService = productModel as base_server_item_info;
                    if (productService != null)
                    {
                        type_pk = productService.i_type_pk;
                    }
                    break;
                case 1:
                    //1商品

                   var productGoods = productModel as base_goods_info;
                    if (productGoods != null)
                    {
                        type_pk = productGoods.i_type_pk;
                    }
                    break;
                case 2:
                    //2套餐
                    productPackage = productModel as sale_package_data;
                    break;
                default:
                    break;
            }
            // Packages take their own path because they may carry a fixed point count; services
            // and goods use the price-based rules with the category key found above.
            if (productType == 2)
            {
                jifen = CalPackageMemberIntegral(productPackage, lxModel, jfgzModel);
            }
            else
            {
                jifen = CalMemberTypeIntegral(lxModel, jfgzModel, afterDiscountMoney, productType, type_pk);
            }
            // The bonus multiplier is applied to the base points before the final rounding to two
            // decimals.
            jifen = calJifenDouble(jifen, jfgzModel, memData);
            jifen = Convert.ToDecimal(jifen.ToString("f2"));

            return jifen;
        }

        /// <summary>
        /// 计算  会员类型 积分
        /// </summary>
        /// <param name="memTypeModel"></param>
        /// <param name="productModel"></param>
        /// <param name="productType"></param>
        /// <param name="afterDiscountMoney"></param>
        /// <param name="Amount"></param>
        /// <param name="memIntegrationRule"></param>
        /// <returns></returns>
        public decimal calCheckoutMemberTypeIntegral(mem_type memTypeModel ,object productModel,int productType,decimal afterDiscountMoney,decimal Amount, mem_integration_rule memIntegrationRule)
        {
            // Unlike calMemberIntegral, the type and rule come from the caller, and neither the
            // bonus multiplier nor rounding to two decimals is applied.
            decimal jifen = 0;
            int type_pk;
            int? yealrtj;
            if (memTypeModel == null)
            {
                return jifen;
            }
            if (productModel == null)
            {
                return jifen;
            }
            yealrtj = memTypeModel.i_integral_kind;
            if (yealrtj <= 0)
            {
                return jifen;
            }
            type_pk = 0;
            sale_package_data productPackage = null;
            switch (productType)
            {
                case 0:
                    var productService = productModel as base_server_item_info;
                    if (productService != null)
                    {
                        type_pk = productService.i_type_pk;
                    }
                    break;

                case 1: //1商品
                    var productGoods = productModel as base_goods_info;
                    if (productGoods != null)
                    {
                        type_pk = productGoods.i_type_pk;
                    }
                    break;

                case 2: //2套餐
                    productPackage = productModel as sale_package_data;
                    break;
            }
            if (productType == 2)
            {
                // When the type's integral kind is 2, package points are multiplied by Amount.
                // CalPackageMemberIntegral returns nonzero for kind 2 only through a package's
                // fixed count, e.g. 50 fixed points × Amount 3 gives 150.
                jifen = CalPackageMemberIntegral(productPackage, memTypeModel, memIntegrationRule);
                if (yealrtj == 2)
                {
                    jifen = jifen * Amount;
                }
                return jifen;
            }
            // A null memIntegrationRule gives 0 under kind 1, because the rule is null-checked
            // there.
            jifen = CalMemberTypeIntegral(memTypeModel, memIntegrationRule, afterDiscountMoney, productType, type_pk);
            return jifen;
        }

        /// <summary>
        /// 按会员类型积分规则或商品类别积分规则计算积分
        /// </summary>
        /// <param name="lxModel"></param>
        /// <param name="jfgzModel"></param>
        /// <param name="afterDiscountMoney"></param>
        /// <param name="productType"></param>
        /// <param name="type_pk"></param>
        /// <returns></returns>
        private decimal CalMemberTypeIntegral(mem_type lxModel,  mem_integration_rule jfgzModel, decimal afterDiscountMoney, int productType, int type_pk)
        {
            // Kind 1 spreads one ratio over every product; kind 2 uses a per-category ratio. Any
            // other kind, or none, gives 0.
            if (lxModel == null)
            {
                return 0;
            }
            decimal jifen = 0;
            int? integralKind = lxModel.i_integral_kind;
            if (integralKind.HasValue)
            {
                switch (integralKind.Value)
                {
                    case 1:  //按会员类型积分规则
                        if (jfgzModel != null && jfgzModel.f_xiaofei_money > 0 && jfgzModel.f_jifei_value > 0)
                        {
                            // Points are the money divided by the spend unit, times the points per
                            // unit. E.g. unit 10, value 1 and money 95 give 9.5.
                            jifen = (afterDiscountMoney / (decimal)jfgzModel.f_xiaofei_money) * (decimal)jfgzModel.f_jifei_value;//消费金额*（积分/消费金额）
                        }
                        break;
                    case 2: //按商品类别积分规则
                        {
                            List<mem_goodtype_integration_rule> jfgzModelList = MemberProfileManager.Instance.getAllLxCplbgzModelList(lxModel.v_no);
                            if (jfgzModelList == null)
                            {
                                return 0;
                            }
                            if (jfgzModelList.Count == 0)
                            {
                                return 0;
                            }
                            // The first rule whose product type and category key both match is
                            // used; with no match the line earns 0.
                            mem_goodtype_integration_rule cplbModel = jfgzModelList.FirstOrDefault(e => e.i_type.Value == productType && e.i_good_type_pk == type_pk);
                            if (cplbModel != null && cplbModel.f_xiaofei_money.HasValue && cplbModel.f_xiaofei_money.Value > 0)
                            {
                                jifen = (afterDiscountMoney / (decimal)cplbModel.f_xiaofei_money) * (decimal)cplbModel.f_jifei_value;//消费金额*（积分/消费金额）
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            // When i_jfqz is 1, base points are cut to two decimals here, before any multiplier.
            if (lxModel.i_jfqz == 1)
            {
                jifen = Convert.ToDecimal(jifen.ToString("f2"));
            }
            return jifen;
        }

        /// <summary>
        /// 套餐计算会员积分
        /// </summary>
        /// <param name="package"></param>
        /// <param name="lxModel"></param>
        /// <param name="jfgzModel"></param>
        /// <returns></returns>
        private decimal CalPackageMemberIntegral(sale_package_data package, mem_type lxModel, mem_integration_rule jfgzModel)
        {
            decimal jifen = 0;
            if (package == null || lxModel == null)
            {
                return 0;
            }
            int? useIntegral = package.i_enable_integral;
            // A package with integral enabled returns its fixed f_integral_number whatever the
            // member type's kind is; the price-based rule is never consulted for it.
            if (useIntegral.GetValueOrDefault() == 1)
            {
                return package.f_integral_number;
            }
            int? integralKind = lxModel.i_integral_kind;
            // Only kind 1 gives price-based points for a package; kind 2 has no per-category path
            // for packages, so it yields 0 here.
            if (!integralKind.HasValue || integralKind.Value != 1)
            {
                return jifen;
            }
            if (jfgzModel == null)
            {
                return jifen;
            }
            var number = package.f_price;
            if (jfgzModel.f_xiaofei_money.Value > 0 && jfgzModel.f_jifei_value.Value > 0)
            {
                // Uses the package's list price f_price, not a discounted amount, with the same
                // ratio as the kind 1 rule above.
                jifen = ((decimal)number / (decimal)jfgzModel.f_xiaofei_money) * (decimal)jfgzModel.f_jifei_value;//消费金额*（积分/消费金额）
            }
            return jifen;
        }

        /// <summary>
        /// 计算会员积分倍数（生日、本月生日、每月指定日、每周指定日、时段、日期段，取最大倍数）
        /// </summary>
        /// <param name="jifen"></param>
        /// <param name="jfgzModel"></param>
        /// <param name="zlModel"></param>
        /// <returns></returns>
        public decimal calJifenDouble(decimal jifen, mem_integration_rule jfgzModel, mem_data zlModel)
        {
            // Starts the multiplier at 1 and raises it to the largest bonus whose condition holds
            // today. Bonuses of 1 or less never lower it, and a null bonus value compares false
            // and is skipped.
            decimal jifenValue = 0;
            int i;

            if (jfgzModel == null)
            {
                return jifen;
            }
            if (zlModel == null)
            {
                return jifen;
            }
            // The result is jifen × i at the end, so with no active bonus the points come back
            // unchanged.
            i = 1;
            // With neither birthday string set, the birthday rules do not apply. The v_yl_birthday
            // value takes priority over v_nl_birthday. A string that DateTime.Parse rejects throws
            // here.
            DateTime birthDay = DateTime.Today;
            bool hasBirthday = false;
            if (!string.IsNullOrEmpty(zlModel.v_yl_birthday))
            {
                birthDay = DateTime.Parse(zlModel.v_yl_birthday);
                hasBirthday = true;
            }
            else if (!string.IsNullOrEmpty(zlModel.v_nl_birthday))
            {
                birthDay = DateTime.Parse(zlModel.v_nl_birthday);
                hasBirthday = true;
            }

            //生日
            if (hasBirthday && jfgzModel.i_birthday_day == 1 && birthDay.ToString("") == DateTime.Now.ToString(""))
            {
                if (jfgzModel.i_birthday_day_jf > i)
                {
                    i = jfgzModel.i_birthday_day_jf.Value;
                }
            }

            //本月生日
            if (hasBirthday && jfgzModel.i_birthday_month == 1 && birthDay.Month == DateTime.Now.Month)
            {
                if (jfgzModel.i_birthday_month_jf > i)
                {
                    i = jfgzModel.i_birthday_month_jf.Value;
                }
            }

            //每月指定日
            if (jfgzModel.i_month == 1 && jfgzModel.i_month_day == DateTime.Now.Day)
            {
                if (jfgzModel.i_month_day_jf > i)
                {
                    i = jfgzModel.i_month_day_jf.Value;
                }
            }

            //每周指定日
            int currentDayCount = (int)DateTime.Now.DayOfWeek;
            if (currentDayCount == 0)
            {
                currentDayCount = 7;
            }
            if (jfgzModel.i_week == 1 && jfgzModel.i_week_day == currentDayCount)
            {
                if (jfgzModel.i_week_day_jf > i)
                {
                    i = jfgzModel.i_week_day_jf.Value;
                }
            }

            //时段
            if (jfgzModel.i_time == 1
                && DateTime.Parse(jfgzModel.t_start_time.Value.ToString("")) <= DateTime.Parse(DateTime.Now.ToString(""))
                && DateTime.Parse(jfgzModel.t_end_time.Value.ToString("")) >= DateTime.Parse(DateTime.Now.ToString("")))
            {
                if (jfgzModel.i_time_jf > i)
                {
                    i = jfgzModel.i_time_jf.Value;
                }
            }

            //日期段
            if (jfgzModel.i_date == 1
                && DateTime.Parse(jfgzModel.t_start_time.Value.ToString("")) <= DateTime.Parse(DateTime.Now.ToString(""))
                && DateTime.Parse(jfgzModel.t_end_time.Value.ToString("")) >= DateTime.Parse(DateTime.Now.ToString("")))
            {
                if (jfgzModel.i_date_jf > i)
                {
                    i = jfgzModel.i_date_jf.Value;
                }
            }

            // E.g. 9.5 base points with a month-day bonus of 2 and a week-day bonus of 3 give 9.5
            // × 3 = 28.5, since only the largest bonus counts.
            jifenValue = jifen * i;
            return jifenValue;
        }

        /// <summary>
        /// 计算套餐按数量可获得的积分
        /// </summary>
        public void calculateItemsToCanIntegral(SellProductInfoModel sellProductInfo)
        {
           
            if (sellProductInfo == null)
            {
                return;
            }
            
            if (sellProductInfo.SelectAllProductInfo == null)
            {
                return;
            }

            if (sellProductInfo.SelectAllProductInfo.Productinfo == null)
            {
                return;
            }
            
            // Only packages are scaled. Services and goods already carry their full line value,
            // because their points come from the line's discounted price.
            switch ((CommodityType)sellProductInfo.SelectAllProductInfo.Type)
            {
                case CommodityType.package:
                    int enableIntegral;
                    sale_package_data item = sellProductInfo.SelectAllProductInfo.Productinfo as sale_package_data;
                    if (item == null)
                    {
                        return;
                    }
                    var yesNo = item.i_enable_integral;
                    enableIntegral = 1;

                    // A fixed-point package earns its count once per unit sold, so Integral is
                    // multiplied by Quantity. E.g. 50 points × 2 units gives 100. A price-based
                    // package is not scaled.
                    if (yesNo.GetValueOrDefault() == enableIntegral)
                    {
                        sellProductInfo.Integral = sellProductInfo.Integral * sellProductInfo.Quantity;
                        sellProductInfo.Integral = Convert.ToDecimal(sellProductInfo.Integral.ToString("f2"));
                    }
                    break;
                    
                default:
                    break;
            }
        }
    }
}
