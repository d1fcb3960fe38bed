/*
 * Applies three kinds of server sync messages to local member data. UpdateMemberItemsTimeData
 * reconciles a member's stored item counts with the gift items in a profile sync. It matches items
 * by good number, updates the matches, adds the new ones, and zeroes the count of local items the
 * server no longer sends; an empty server list deletes every local item instead.
 * parseDataResultMemberRollback reads a JSON list of rollback results, deletes the bill request
 * for each succeeded id and passes the failed ids to one checkout request. DeleteMemType reads a
 * JSON list of numbers and deletes each matching local member category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.MemberManagement;
using ObleTra.API.MemberManager.MemberData;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Common;
using GarviTro.Common;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.BillsManagement;
using ObleTra.API;

namespace ObleTra.Modules
{
    public partial class MemberDataManager
    {

        /***
	 * 解析处理会员档案同步回调处理
	 */
        private static void UpdateMemberItemsTimeData(mem_data member, MemberProfileParam obj)
        {

            // Local items are fetched by the member's v_no. A null result is treated as an empty
            // list so that the Count, Where and Remove calls below can run.
            var itemlist = MemberProfileManager.Instance.GetMemModelListItemsTimeData(member.v_no);


            if (itemlist == null)
            {
                itemlist = new List<mem_items_time_data>();
            }

            // A missing or empty gift list means the server holds no items for this member, so
            // each local item is deleted by pk. The method then returns, which skips the zeroing
            // pass at the end.
            if (obj.giftItems == null || obj.giftItems.Count == 0)
            {
                //删除会员卡项
                if (itemlist.Count > 0)
                {
                    var s = (string)StringExpand.GetFormat(ParseResultTagString.ParseMemberProfileClearItems, member.v_card_no, member.v_name);
                    RabbitMqLog.Debug(s);

                    itemlist.ForEach(x => MemberProfileManager.Instance.DeleteItemsTimeData(x.pk));
                }
                return;
            }

            foreach (var giftItem in obj.giftItems)

            {
                // Only the first local item with this good number is matched. Matched items are
                // removed from itemlist further down, so a second gift item with the same number
                // matches the next local duplicate rather than the same row.
                var item = itemlist.Where(x => x.v_good_no.Equals(giftItem.goodNo)).FirstOrDefault();
                if (item == null)
                {
                    item = new mem_items_time_data();
                    item.t_create_time = DateTime.Now;
                    // The type string converted here selects which catalog the switch below
                    // searches to fill i_good_pk.
                    item.i_type = giftItem.type.ConvertStringToInt();
                    item.v_good_no = giftItem.goodNo;
                    item.v_good_name = giftItem.goodName;

                    item.i_total_time = giftItem.amount.ConvertStringToInt();
                    item.f_price = giftItem.price.ConvertStringToDecimal();

                    item.v_hy_name = member.v_name;
                    item.v_card_no = member.v_card_no;
                    item.v_hy_no = member.v_no;

                    //服务器卡项
                    int? t0 = item.i_type;
                    if (t0 != null)
                    {
                        // A type outside 0 to 3, or a lookup that returns null, leaves i_good_pk
                        // unset on the new item.
                        switch ((int)t0)
                        {
                            //服务器卡卡项
                            case 0:
                                base_server_item_info serverinfo = GoodsManagement.Instance.GetServiceItemNoModel(giftItem.goodNo);
                                if (serverinfo != null)
                                {
                                    item.i_good_pk = serverinfo.pk;
                                }
                                break;
                            //电子卡卡项
                            case 1:
                                var electroninfo = GoodsManagement.Instance.GetGoodsNoModel(giftItem.goodNo);
                                if (electroninfo != null)
                                {
                                    item.i_good_pk = electroninfo.pk;
                                }
                                break;
                            //分类卡卡项
                            case 2:
                                base_goods_type typeinfo = GoodsManagement.Instance.GetGoodsTypeModel(giftItem.goodNo);
                                if (typeinfo != null)
                                {
                                    item.i_good_pk = typeinfo.pk;
                                }
                                break;
                            //套餐卡卡项
                            case 3:
                                var sale = MarketingProgramManager.Instance.GetPackageDataModel(giftItem.goodNo);
                                if (sale != null)
                                {
                                    item.i_good_pk = sale.pk;
                                }
                                break;
                        }
                    }
                }
                else
                {
                    //服务器卡项
                    int? t0 = item.i_type;
                    if (t0 != null)
                    {
                        // On an existing item the stored i_type is kept rather than read from the
                        // gift item, so the stored type picks the catalog searched for the new
                        // goodNo.
                        switch ((int)t0)
                        {
                            //服务器卡卡项
                            case 0:
                                base_server_item_info serverinfo = GoodsManagement.Instance.GetServiceItemNoModel(giftItem.goodNo);
                                if (serverinfo != null)
                                {
                                    item.i_good_pk = serverinfo.pk;
                                }
                                break;
                            //电子卡卡项
                            case 1:
                                var electroninfo = GoodsManagement.Instance.GetGoodsNoModel(giftItem.goodNo);
                                if (electroninfo != null)
                                {
                                    item.i_good_pk = electroninfo.pk;
                                }
                                break;
                            //分类卡卡项
                            case 2:
                                base_goods_type typeinfo = GoodsManagement.Instance.GetGoodsTypeModel(giftItem.goodNo);
                                if (typeinfo != null)
                                {
                                    item.i_good_pk = typeinfo.pk;
                                }
                                break;
                            //套餐卡卡项
                            case 3:
                                var sale = MarketingProgramManager.Instance.GetPackageDataModel(giftItem.goodNo);

                                if (sale != null)
                                {
                                    item.i_good_pk = sale.pk;
                                }

                                break;



                        }
                    }

                    // Only the count, good number, name, price and member name are refreshed on an
                    // existing item. Card number and creation time keep their first values.
                    item.i_total_time = giftItem.amount.ConvertStringToInt();
                    // This leaves v_good_no unchanged, because the item was matched on this same
                    // value.
                    item.v_good_no = giftItem.goodNo;
                    item.v_good_name = giftItem.goodName;
                    item.f_price = giftItem.price.ConvertStringToDecimal();
                    item.v_hy_name = member.v_name;

                    // Removing the matched item leaves only local items with no counterpart in the
                    // server list in itemlist, and the loop after this one zeroes those.
                    itemlist.Remove(item);
                }

                // A stored row has a positive pk. Items built above get no pk in this method, so
                // they take the add path while pk is 0 or less.
                if (item.pk > 0)
                {
                    MemberProfileManager.Instance.UpdateItemsTimeData(item);
                }
                else
                {
                    MemberProfileManager.Instance.AddItemsTimeData(item);
                }

            }

            //服务器已不存在的会员卡项次数清零
            foreach (var localItem in itemlist)
            {
                // Only counts above zero are reset and logged. For example, if the server sends
                // only good A while the local rows are A(3), B(2) and C(0), then A is updated, B
                // is set to 0 and logged, and C is not touched. Repeating the same sync therefore
                // writes no further entries for B.
                if (localItem.i_total_time > 0)
                {
                    localItem.i_total_time = 0;

                    var s = (string)StringExpand.GetFormat(ParseResultTagString.ParseMemberProfileResetItem, member.v_card_no, member.v_name, localItem.v_good_name);
                    RabbitMqLog.Debug(s);

                    MemberProfileManager.Instance.UpdateItemsTimeData(localItem);
                }
            }
        }


        /**
         * 解析处理会员档案同步回滚处理
         */
        public static void parseDataResultMemberRollback(string dataString)
        {

            // A null or empty payload is ignored before any JSON parsing takes place.
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }

            // The payload is a JSON array of rollback results, and each element can carry both
            // success ids and error ids.
            var obj = JsonHelper.FromJson<List<MemberRollbackParam>>(dataString);

            if (obj != null)
            {

                foreach (var res in obj)
                {
                    if (res.successIds != null && res.successIds.Count > 0)
                    {

                        foreach (var id in res.successIds)
                        {

                            //日志记录
                            var s = (string)StringExpand.GetFormat(ParseResultTagString.ParseMemberProfileResultRollback1 + id);
                            RabbitMqLog.Debug(s);

                            // Each succeeded id is written to the log before its bill request is
                            // deleted. The id is appended to the tag string rather than passed as
                            // a format argument.
                            BillsManager.Instance.DeleteBillRequest(id);

                        }
                    }
                    if (res.errorIds != null && res.errorIds.Count > 0)
                    {
                        var msg = "";
                        // All error ids of one result are sent in a single call, and msg is filled
                        // through ref. Its text is appended to the log line, so a call that leaves
                        // msg empty logs only the tag.
                        APICheckoutRequest.CheckoutRequest(res.errorIds, ref msg);
                        //日志记录
                        var s = (string)StringExpand.GetFormat(ParseResultTagString.ParseMemberProfileResultRollback2 + msg);
                        RabbitMqLog.Debug(s);
                    }


                }


            }



        }



        /***
	 * 解析处理版本号同步处理
	 */
        public static void DeleteMemType(string dataString)
        {

            // The payload is parsed without an empty check. A null parse result or an empty list
            // leads to no deletes.
            var typelist = JsonHelper.FromJson<List<VersionParam>>(dataString);

            if (typelist != null && typelist.Count() > 0)
            {

                // type is declared once and reassigned on each pass, so the null check always
                // tests the lookup for the current number.
                mem_type type = null;

                foreach (var code in typelist)
                {

                    // Categories are looked up by the number the server sends. Numbers
                    // with no local category are skipped without a log entry.
                    type = MemberProfileManager.Instance.getLxModel(code.no);
                    if (type != null)
                    {
                        var s = (string)StringExpand.GetFormat(ParseResultTagString.ParseDeleteMemType, type.v_name, type.v_no);
                        RabbitMqLog.Debug(s);

                        // The category is removed by its v_no. The delete is logged before the call, so the log entry is written even if the delete fails.
                        var res = MemberProfileManager.Instance.DeleteType(type.v_no);
                    }

                }

            }

        }

    }
}
