/*
 * Keeps a process-wide, in-memory catalogue of sellable items for checkout, held entirely in
 * static lists. LoadItemsInfo pulls service items, goods types, goods and packages from the
 * business layer into the raw lists, refreshing at most once every 300 seconds unless forced.
 * loadAllProductInfoList calls it first, then flattens the three item kinds into
 * AllProductInfoList as one model type, optionally filtered by type, and sorts the result by
 * ShotNum. Each load stage swallows its own exceptions, so a failing source leaves that list as it
 * was while the other stages still run.
 */
namespace ElmeVia.Modules.CheckoutManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GarviTro;
    using GarviTro.BLL.GoodsManagement;
    using GarviTro.BLL.MarketingProgramManagement;
    using GarviTro.Common;

    public class CommodityManger
    {
        /// <summary>
        /// Created empty by the static constructor; none of the methods here read or fill it.
        /// </summary>
        public static List<VallaNia.Models.Model.SellProductInfoModel> CurrentCommodityList;
        /// <summary>
        /// Flattened, sorted catalogue rebuilt by loadAllProductInfoList; Type is 0 for service
        /// items, 1 for goods and 2 for packages.
        /// </summary>
        public static List<VallaNia.Models.Model.AllProductInfoModel> AllProductInfoList;
        public static List<base_server_item_info> AllServerModels;
        public static List<base_goods_type> AllItemTypes;
        public static List<base_goods_info> AllGoodsModels;
        public static List<sale_package_data> AllPackageModels;
        /// <summary>
        /// Time of the last refresh attempt; it starts at DateTime.MinValue, so the first
        /// LoadItemsInfo call always loads.
        /// </summary>
        private static DateTime LoadItmeTime;
        /// <summary>
        /// Set to true once the package list has been fetched without an exception.
        /// </summary>
        private static bool PackageFlag;
        /// <summary>
        /// 线上支付标记：结账时放入商品 PaymentList，表示该商品已在线上支付
        /// </summary>
        public const string Base_Payment_On = "线上";

        /// <summary>
        /// Pass showType 1 with a comma-separated list of type keys in strShowType to keep only
        /// matching service items and goods; a true showGood leaves out goods and packages and
        /// keeps only service items.
        /// </summary>
        public static void loadAllProductInfoList(int showType, string strShowType, bool showGood = false)
        {
            // Refreshes the raw lists first, subject to the 300-second cache window.
            LoadItemsInfo(false, false);
            // The existing list is emptied in place before it is rebuilt, so anything holding this
            // instance sees it empty at that point.
            AllProductInfoList.Clear();
            List<base_server_item_info> serviceItemList = null;
            List<base_goods_type> itemTypes = null;
            try
            {
                if (AllServerModels != null)
                {
                    // Works on a copy of the shared list, so a refresh that swaps the static field
                    // does not disturb this loop.
                    serviceItemList = AllServerModels.ToList<base_server_item_info>();
                }
                else
                {
                    serviceItemList = new List<base_server_item_info>();
                }
                if (AllItemTypes != null)
                {
                    itemTypes = AllItemTypes.ToList<base_goods_type>();
                }
                else
                {
                    itemTypes = new List<base_goods_type>();
                }
                if ((serviceItemList != null) && (serviceItemList.Count > 0))
                {
                    foreach (base_server_item_info currentItem in serviceItemList)
                    {
                        if ((showType == 1) && !string.IsNullOrEmpty(strShowType))
                        {
                            // Matching is an exact string comparison on each split piece, so "3,7"
                            // keeps type keys 3 and 7, while "3, 7" yields " 7", which matches no
                            // key.
                            string[] showTypeList = strShowType.Split(new char[] { ',' });
                            if (!showTypeList.Contains<string>(currentItem.i_type_pk.ToString()))
                            {
                                continue;
                            }
                        }
                        VallaNia.Models.Model.AllProductInfoModel m = new VallaNia.Models.Model.AllProductInfoModel();
                        m.Productinfo = currentItem;
                        m.Name = currentItem.v_name;
                        m.No = currentItem.v_no;
                        m.ShortCode = currentItem.v_short_code;
                        m.Type = 0;
                        if ((itemTypes != null) && (itemTypes.Count > 0))
                        {
                            // The type number comes from a linear search of the type list for each
                            // item; it stays unset when no type has a matching pk.
                            base_goods_type refer = itemTypes.Where<base_goods_type>(e => e.pk == currentItem.i_type_pk).FirstOrDefault<base_goods_type>();
                            if (refer != null)
                            {
                                m.TypeNo = refer.v_no;
                            }
                        }
                        if (currentItem.i_pxxh != null)
                        {
                            m.ShotNum = currentItem.i_pxxh.Value;
                        }
                        m.BarCodes = currentItem.v_barcode;
                        if (currentItem.f_retail_price == null)
                        {
                            // A missing retail price is written back as zero on the cached source
                            // item itself, not only on the flattened model.
                            currentItem.f_retail_price = new decimal?(decimal.Zero);
                        }
                        m.Price = currentItem.f_retail_price.Value;
                        m.TypeName = currentItem.v_type_name;
                        m.Unit = currentItem.v_unit_name;
                        AllProductInfoList.Add(m);
                    }
                }
            }
            catch
            {
            }
            try
            {
                // When AllGoodsModels is null, ToList throws, the catch below swallows it and no
                // goods are added.
                List<base_goods_info> goodModelList = AllGoodsModels.ToList<base_goods_info>();
                if (!showGood && (goodModelList != null) && (goodModelList.Count > 0))
                {
                    foreach (base_goods_info item in goodModelList)
                    {
                        if ((showType == 1) && !string.IsNullOrEmpty(strShowType))
                        {
                            string[] showTypeList = strShowType.Split(new char[] { ',' });
                            if (!showTypeList.Contains<string>(item.i_type_pk.ToString()))
                            {
                                continue;
                            }
                        }
                        VallaNia.Models.Model.AllProductInfoModel m2 = new VallaNia.Models.Model.AllProductInfoModel();
                        m2.Productinfo = item;
                        m2.Name = item.v_name;
                        m2.No = item.v_no;
                        m2.ShortCode = item.v_short_code;
                        m2.Type = 1;
                        if (item.i_pxxh != null)
                        {
                            m2.ShotNum = item.i_pxxh.Value;
                        }
                        if ((itemTypes != null) && (itemTypes.Count > 0))
                        {
                            base_goods_type ptr3 = itemTypes.Where<base_goods_type>(e => e.pk == item.i_type_pk).FirstOrDefault<base_goods_type>();
                            if (ptr3 != null)
                            {
                                m2.TypeNo = ptr3.v_no;
                            }
                        }
                        m2.BarCodes = item.v_barcode;
                        // A missing goods price becomes zero in the model only; the source item
                        // keeps its null.
                        m2.Price = item.f_retail_price.GetValueOrDefault();
                        m2.TypeName = item.v_type_name;
                        m2.Unit = item.v_unit_name;
                        AllProductInfoList.Add(m2);
                    }
                }
            }
            catch
            {
            }
            try
            {
                List<sale_package_data> packageModelList = AllPackageModels.ToList<sale_package_data>();
                if (!showGood && (packageModelList != null) && (packageModelList.Count > 0))
                {
                    foreach (sale_package_data currentItem in packageModelList)
                    {
                        if ((showType == 1) && !string.IsNullOrEmpty(strShowType))
                        {
                            string[] showTypeList = strShowType.Split(new char[] { ',' });
                            if (!showTypeList.Contains<string>(""))
                            {
                                continue;
                            }
                        }
                        VallaNia.Models.Model.AllProductInfoModel m3 = new VallaNia.Models.Model.AllProductInfoModel();
                        m3.Productinfo = currentItem;
                        m3.Name = currentItem.v_name;
                        m3.No = currentItem.v_no;
                        m3.ShortCode = currentItem.v_shortcodes;
                        m3.Type = 2;
                        // Packages have no sort field, so their sort position is taken from the
                        // package number.
                        m3.ShotNum = DataExtensions.ConvertObjectToInt(currentItem.v_no);
                        m3.Price = currentItem.f_price;
                        m3.TypeName = "";
                        AllProductInfoList.Add(m3);
                    }
                }
            }
            catch
            {
            }
            try
            {
                // OrderBy is a stable sort, so items with equal ShotNum keep their insertion
                // order: service items first, then goods, then packages.
                List<VallaNia.Models.Model.AllProductInfoModel> sortList = (from c in AllProductInfoList
                                                      orderby c.ShotNum
                                                      select c).ToList<VallaNia.Models.Model.AllProductInfoModel>();
                // The field now points to a new list; a reference taken before this line keeps the
                // unsorted entries.
                AllProductInfoList = new List<VallaNia.Models.Model.AllProductInfoModel>(sortList);
            }
            catch
            {
            }
        }

        public static object getCommodityDBModel(int commodityType, string commodityNo)
        {
            VallaNia.Models.Model.AllProductInfoModel model = AllProductInfoList.FirstOrDefault<VallaNia.Models.Model.AllProductInfoModel>(m => (m.Type == commodityType) && (m.No == commodityNo));
            return null;
        }

        /// <summary>
        /// updateFlag forces a reload inside the cache window; isTouch is not read.
        /// </summary>
        public static void LoadItemsInfo(bool updateFlag = false, bool isTouch = false)
        {
            // Skips reloading within 300 seconds of the last attempt. For a refresh at time T,
            // calls at T+299s and T+300s return early and a call at T+301s reloads.
            if ((LoadItmeTime.AddSeconds(300.0) >= DateTime.Now) && !updateFlag)
            {
                return;
            }
            // The timestamp is set before any fetch, so a failed fetch is not retried until the
            // window passes or updateFlag is true.
            LoadItmeTime = DateTime.Now;
            try
            {
                // Service items are sorted by i_pxxh but not filtered.
                List<base_server_item_info> serviceItems = (from c in GoodsManagement.Instance.GetServiceItemModelList() orderby c.i_pxxh select c).ToList<base_server_item_info>();
                // The lock is taken on the current list object, which must be non-null; the static
                // constructor ensures this for the first call.
                lock (AllServerModels)
                {
                    AllServerModels = serviceItems.ToList<base_server_item_info>();
                    if (AllServerModels == null)
                    {
                        AllServerModels = new List<base_server_item_info>();
                    }
                }
            }
            catch
            {
            }
            try
            {
                List<base_goods_type> itemTypes = GoodsManagement.Instance.GetGoodsTypeModelList();
                lock (AllItemTypes)
                {
                    AllItemTypes = itemTypes.ToList<base_goods_type>();
                    if (AllItemTypes == null)
                    {
                        AllItemTypes = new List<base_goods_type>();
                    }
                }
            }
            catch
            {
            }
            try
            {
                // Only goods whose i_deactivate is 0 are kept, ordered by i_pxxh.
                List<base_goods_info> goodsInfos = (from c in GoodsManagement.Instance.GetGoodsModelList() where c.i_deactivate == 0 orderby c.i_pxxh select c).ToList<base_goods_info>();
                lock (AllGoodsModels)
                {
                    AllGoodsModels = goodsInfos.ToList<base_goods_info>();
                    if (AllGoodsModels == null)
                    {
                        AllGoodsModels = new List<base_goods_info>();
                    }
                }
            }
            catch
            {
            }
            try
            {
                List<sale_package_data> packages = MarketingProgramManager.Instance.GetPackageDataModelList(0);
                lock (AllPackageModels)
                {
                    AllPackageModels = packages.ToList<sale_package_data>();
                    if (AllPackageModels == null)
                    {
                        AllPackageModels = new List<sale_package_data>();
                    }
                }
                PackageFlag = true;
            }
            catch
            {
            }
        }

        public CommodityManger()
        {
        }

        /// <summary>
        /// Every list starts empty and non-null, so the first lock and ToList calls in the load
        /// methods have an object to work on.
        /// </summary>
        static CommodityManger()
        {
            CurrentCommodityList = new List<VallaNia.Models.Model.SellProductInfoModel>();
            AllProductInfoList = new List<VallaNia.Models.Model.AllProductInfoModel>();
            AllServerModels = new List<base_server_item_info>();
            AllItemTypes = new List<base_goods_type>();
            AllGoodsModels = new List<base_goods_info>();
            AllPackageModels = new List<sale_package_data>();
            PackageFlag = false;
        }
    }
}
