/*
 * Applies version numbers received as JSON text to stored base records. Each private static method
 * casts its object argument to a string and deserializes it into a list of VersionParam entries.
 * For each entry it finds the record whose number equals the entry's no, overwrites that record's
 * i_version with the converted version, and saves it through a business-layer manager. A null or
 * empty list does nothing, and entries with no matching record are skipped. Entries are handled in
 * list order and each save stands alone, so a failure partway leaves earlier saves in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using QuaviNex.Common;
using ObleTra.ParamManager;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.API.BatchUploadManager
{
    public partial class APIBatchUploadData
    {
        /// <summary>
        /// 以基础服务分类内容数组版本号为依据，批量更新基础服务分类
        /// </summary>
        /// <param name="o">内容体</param>
        private static  void UpdateServiceTypeVersion( object o )
        {
 
            // The cast needs o to be a string or null; any other type throws InvalidCastException
            // before any record is touched.
            List<VersionParam> list = JsonHelper.FromJson<List<VersionParam>>( (string)o );
            if ( list != null && list.Count > 0 )
            {
                // The type list is fetched once, with argument 0, before the loop. Each entry is
                // then matched in memory rather than by a query per entry.
                List<base_goods_type> typeList = new GoodsManagement().GetTypeModelList( 0 );
                foreach ( VersionParam item in list )
                {
                    // FirstOrDefault takes only the first type whose v_no equals item.no. If the
                    // payload repeats a number, the same object is updated and saved again, so the
                    // last version in the list wins.
                    base_goods_type typeInfo = typeList.FirstOrDefault( z => z.v_no == item.no );

                    if ( typeInfo != null )
                    {
                        // There is no catch around the conversion. If Convert.ToInt32 throws on an
                        // entry, the loop ends, and entries saved before it keep their new
                        // versions.
                        typeInfo.i_version = Convert.ToInt32( item.version );
                        new GoodsManagement().UpdateGoodsType( typeInfo );
                    }
                }
            }
        }
        /// <summary>
        /// 以基础服务项目内容数组版本号为依据，批量更新基础服务项目
        /// </summary>
        /// <param name="o">内容体</param>
        private static  void UpdateServerItemVersion( object o )
        {
 

            List<VersionParam> list = JsonHelper.FromJson<List<VersionParam>>( (string)o );
            if ( list != null && list.Count > 0 )
            {
                foreach ( VersionParam item in list )
                {
                    // Unlike the type methods, each entry is looked up by its own query, with a
                    // new GoodsManagement instance for the lookup and another for the save.
                    base_server_item_info model = new GoodsManagement().GetServiceItemNoModel( item.no );

                    if ( model != null )
                    {
                        model.i_version = Convert.ToInt32( item.version );
                        new GoodsManagement().UpdateServiceItem( model );
                    }
                }
            }
        }
        /// <summary>
        /// 以基础服务商品内容数组版本号为依据，批量更新基础服务商品
        /// </summary>
        /// <param name="o">内容体</param>
        private static  void UpdateGoodsInfoVersion( object o )
        {
 

            List<VersionParam> list = JsonHelper.FromJson<List<VersionParam>>( (string)o );
            if ( list != null && list.Count > 0 )
            {
                foreach ( VersionParam item in list )
                {
                    // This follows the same per-entry lookup-then-save pattern as service items,
                    // but through GetGoodsNoModel and UpdateGoods.
                    base_goods_info model = new GoodsManagement().GetGoodsNoModel( item.no );

                    if ( model != null )
                    {
                        model.i_version = Convert.ToInt32( item.version );
                        new GoodsManagement().UpdateGoods( model );
                    }
                }
            }
        }
        /// <summary>
        /// 以职务内容数组版本号为依据，批量更新职务信息
        /// </summary>
        /// <param name="o">内容体</param>
        private static void UpdateDutyInfoVersion( object o )
        {
            List<VersionParam> list = JsonHelper.FromJson<List<VersionParam>>((string)o);
            if (list != null && list.Count > 0)
            {
                foreach (VersionParam item in list)
                {
                    // Duty records come from DutyManager instead of GoodsManagement, but the flow
                    // is the same: look up by number, set i_version, save.
                    base_duty_info model = new GarviTro.BLL.BaseDataManagement.DutyManager().GetDutyInfoModel(item.no);

                    if (model != null)
                    {
                        model.i_version = Convert.ToInt32(item.version);
                        new GarviTro.BLL.BaseDataManagement.DutyManager().UpdateDutyInfo(model);
                    }
                }
            }
        }
        /// <summary>
        /// 以基础服务区域内容数组版本号为依据，批量更新基础服务区域
        /// </summary>
        /// <param name="o">内容体</param>
        private static  void UpdateRoomAreaVersion( object o )
        {
 
            List<VersionParam> list = JsonHelper.FromJson<List<VersionParam>>( (string)o );
            if ( list != null && list.Count > 0 )
            {
                foreach ( VersionParam item in list )
                {
                    // Areas, room types and rooms are each looked up by their own RoomInfoManager
                    // method, and each is saved by its own update method.
                    base_room_area model = new GarviTro.BLL.BaseDataManagement.RoomInfoManager().GetRoomAreaModel(item.no);

                    if ( model != null )
                    {
                        model.i_version = Convert.ToInt32( item.version );
                        new GarviTro.BLL.BaseDataManagement.RoomInfoManager().UpdateRoomArea(model);
                    }
                }
            }
        }
        /// <summary>
        /// 以基础服务房间类别内容数组版本号为依据，批量更新基础服务房间类别
        /// </summary>
        /// <param name="o">内容体</param>
        private static void UpdateRoomTypeVersion(object o )
        {
            List<VersionParam> list = JsonHelper.FromJson<List<VersionParam>>((string)o);
            if (list != null && list.Count > 0)
            {
                foreach (VersionParam item in list)
                {
                    // Room types are matched with GetRoomTypeModelByNo and saved with
                    // UpdateRoomType. A new RoomInfoManager is created for each call.
                    base_room_type model = new GarviTro.BLL.BaseDataManagement.RoomInfoManager().GetRoomTypeModelByNo(item.no);

                    if (model != null)
                    {
                        model.i_version = Convert.ToInt32(item.version);
                        new GarviTro.BLL.BaseDataManagement.RoomInfoManager().UpdateRoomType(model);
                    }
                }
            }
        }
        /// <summary>
        /// 以基础服务房间内容数组版本号为依据，批量更新基础服务房间
        /// </summary>
        /// <param name="o">内容体</param>
        private static  void UpdateRoomInfoVersion( object o )
        {
            List<VersionParam> list = JsonHelper.FromJson<List<VersionParam>>( (string)o );
            if ( list != null && list.Count > 0 )
            {
                foreach ( VersionParam item in list )
                {
                    // Rooms are looked up through getCzzlLbModelByNo, which takes the entry's no,
                    // and are saved with UpdateRoomInfo.
                    base_room_Info model = new GarviTro.BLL.BaseDataManagement.RoomInfoManager().getCzzlLbModelByNo(item.no);

                    if ( model != null )
                    {
                        model.i_version = Convert.ToInt32( item.version );
                        new GarviTro.BLL.BaseDataManagement.RoomInfoManager().UpdateRoomInfo( model );
                    }
                }
            }
        }
        /// <summary>
        /// 以基础服务商品类别内容数组版本号为依据，批量更新基础服务商品类别
        /// </summary>
        /// <param name="o">内容体</param>
        private static void UpdateGoodsTypeVersion(object o)
        {
            List<VersionParam> list = JsonHelper.FromJson<List<VersionParam>>((string)o);
            if (list != null && list.Count > 0)
            {
                // This mirrors UpdateServiceTypeVersion but loads the type list with argument 1
                // instead of 0. Matching by v_no and saving through UpdateGoodsType are the same,
                // so the argument alone decides which types can be updated.
                List<base_goods_type> typeList = new GoodsManagement().GetTypeModelList(1);
                foreach (VersionParam item in list)
                {
                    // A number present only in the list loaded with argument 0 gets no match here
                    // and is skipped.
                    base_goods_type typeInfo = typeList.FirstOrDefault(z => z.v_no == item.no);

                    if (typeInfo != null)
                    {
                        typeInfo.i_version = Convert.ToInt32(item.version);
                        new GoodsManagement().UpdateGoodsType(typeInfo);
                    }
                }
            }
        }
    }
}
