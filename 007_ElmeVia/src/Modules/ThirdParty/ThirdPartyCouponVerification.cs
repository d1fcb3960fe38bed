/*
 * Decides whether third-party coupon activity is enabled for the shop, and whether an order holds
 * third-party coupon redemptions. GetThirdPartyCouponStatus relies on
 * GetThirdPartyPlatformStatusForShopInfo, which decodes the shop's registration code as JSON and
 * picks the "MTTG" entry. For orders, IsDishesYqjlList and the batch method czzlIsDishesYqjlList
 * wrap getDishesYqjlList. That method keeps type-1 coupon records whose trade numbers do not
 * appear in the order's prestore items. All methods are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Models.Model.CouponVerification;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.SystemManagement;
using QuaviNex.Common;

namespace ElmeVia.Modules.ThirdParty
{
    public class ThirdPartyCouponVerification
    {

        /// <summary>
        /// 获取第三方营销活动的状态，比如美团团购，或者景区门票
        /// </summary>
        /// <returns></returns>
        public static bool GetThirdPartyCouponStatus()
        {
            bool result = false;
            ThirdPartyPlatformResultModel shopSingle = GetThirdPartyPlatformStatusForShopInfo();

            if(shopSingle != null)
            {
                // Status "1" or the second literal counts as enabled. Any other status, or a null
                // model, gives false.
                if(shopSingle.status == "1" || shopSingle.status == "STATUS_PLACEHOLDER")
                {
                    result = true;
                }
            }

            return result;

        }

        /// <summary>
        /// 根据本地商户信息自动验证正常就可以返回一个ThirdPartyPlatformResultModel,否则null
        /// </summary>
        /// <returns></returns>
        public static ThirdPartyPlatformResultModel GetThirdPartyPlatformStatusForShopInfo()
        {
            ThirdPartyPlatformResultModel result = null;
            var shopinfo = SoftShopManagement.Instance.GetShopInfoModel();

            // A missing shop record returns null before any decoding is tried.
            if (shopinfo == null)
                return result;

            // Any exception from decoding or parsing is swallowed, and null is returned. One
            // example is a decoded object with no "fwTypeList" key, where the dictionary indexer
            // throws.
            try
            {
                String regcode = shopinfo.v_reg_code;

                string res = QuaviNex.Common.CEncoder.Decode(regcode);

                // An empty decode result, or this exact literal, means there is no platform data.
                if (string.IsNullOrEmpty(res) || res == "REG_CODE_PLACEHOLDER")
                {
                    return null;
                }

                var resJObject = JsonHelper.FromJson<Dictionary<string, Object>>(res);
                List<ThirdPartyPlatformResultModel> shopList = null;
                if (resJObject != null)
                {
                    // The "fwTypeList" value is turned back into text with ToString and parsed a
                    // second time as a typed list.
                    shopList = JsonHelper.FromJson<List<ThirdPartyPlatformResultModel>>(resJObject["fwTypeList"].ToString());
                }

                // Only the first entry whose fwType is "MTTG" is returned. If no entry matches,
                // FirstOrDefault leaves the result null.
                if (shopList == null || shopList.Count == 0)
                {
                    return null;
                }
                else
                {
                    //先获取美团团购的
                    result = shopList.Where(a => a.fwType == "MTTG").FirstOrDefault();
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// 获取用于控制是否允许续菜的记录（现在基本是第三方营销活动的记录）
        /// </summary>
        /// <param name="ddNo"></param>
        /// <returns></returns>
        public static List<bill_coupon_verification_record> getDishesYqjlList(string ddNo)
        {
            // A null or empty result from BillsManager is returned unchanged, so callers must
            // handle null.
            List<bill_coupon_verification_record> list = BillsManager.Instance.GetCouponVerificationByDdNoList(ddNo, 0);

            if (list == null || list.Count == 0)
            {
                return list;
            }

            //只查询美团验券的记录
            list = list.Where(a => a.i_coupon_type == 1).ToList();

            //获取“预付款使用记录”数据（营销活动）
            List<bill_prestore_item> prestoreList = BillsManager.Instance.GetPrestoreItemsDDModel(ddNo, false);
            // With no prestore items, every record of coupon type 1 is returned without further
            // filtering.
            if (prestoreList == null || prestoreList.Count == 0)
            {
                return list;
            }

            //排除营销里的，剩下的才是美团团购券
            List<bill_coupon_verification_record> resList = new List<bill_coupon_verification_record>();
            bill_prestore_item prestoreSingle = null;

            // Records are matched on v_trade_no equality. For example, with coupon records A and B
            // and one prestore item A, only B is returned.
            foreach (bill_coupon_verification_record tgItem in list)
            {
                //预付款使用记录里只要包含，就是营销活动
                prestoreSingle = prestoreList.FirstOrDefault(a => a.v_trade_no == tgItem.v_trade_no);
                if (prestoreSingle == null)
                {
                    //没有就是美团团购
                    resList.Add(tgItem);
                }
            }

            return resList;
        }

        /// <summary>
        /// 自助机批量查询用，根据传入的房间信息整理是否可以续菜
        /// </summary>
        /// <param name="czzlLbModel"></param>
        /// <param name="czzlLbList"></param>
        /// <returns></returns>
        public static bool czzlIsDishesYqjlList(base_room_Info czzlLbModel, List<base_room_Info> czzlLbList)
        {
            // A non-null list takes priority, and czzlLbModel is ignored. The loop stops at the
            // first order that has records. An empty list gives false without checking the model.
            bool result = false;

            if (czzlLbList != null)
            {
                foreach (base_room_Info czzlLb in czzlLbList)
                {
                    result = ThirdPartyCouponVerification.IsDishesYqjlList(czzlLb.v_dd_no);
                    if (result)
                    {
                        break;
                    }
                }
            }
            else if (czzlLbModel != null)
            {
                result = ThirdPartyCouponVerification.IsDishesYqjlList(czzlLbModel.v_dd_no);
            }

            return result;
        }

        /// <summary>
        /// 根据订单号查询是否有美团团购验券记录。获取到就返回true，反之false
        /// </summary>
        /// <param name="ddNo"></param>
        /// <returns></returns>
        public static bool IsDishesYqjlList(string ddNo)
        {
            bool result = false;

            // The result is true only when at least one record remains. A null list counts as
            // false.
            List<bill_coupon_verification_record> list = ThirdPartyCouponVerification.getDishesYqjlList(ddNo);
            if (list != null && list.Count > 0)
            {
                result = true;
            }
            return result;
        }
    }
}
