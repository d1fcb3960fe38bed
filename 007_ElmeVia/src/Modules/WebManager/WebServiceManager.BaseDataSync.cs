/*
 * Forwards changes to base and configuration data, and uploads member records, to web services.
 * Most methods pass the record's key and a fixed integer code to GetWebSjscj, with one code per
 * kind of record and per action. AddSysParams first packs its key and a type into a JSON string.
 * AddSysParamsHardwareSerial uses a three-argument call that also carries a site. The
 * single-record member methods call the ObleTra member API and, on failure, prefix the returned
 * message with the record's card number. The two Boss upload methods check two upload switches
 * before handing a card number to GetMemberInfoWebSjscj.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using GarviTro;
using ElmeVia.Modules;

namespace ElmeVia.Modules.WebManager
{
    /// <summary>
    /// web接口管理
    /// </summary>
    public partial class WebServiceManager
    {
        #region 系统设置
        /// <summary>
        /// 添加web收费处
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddCashierWay(string no)
        {
            // Cashier codes are grouped as 11 delete, 12 add and 13 update. The key is forwarded
            // with no null or blank check, so whatever the caller passes reaches GetWebSjscj
            // unchanged.
            GetWebSjscj(12, no);
        }

        /// <summary>
        /// 修改web收费处
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateCashierWay(string no)
        {
            // Update takes 13, the last code of the cashier block.
            GetWebSjscj(13, no);
        }

        /// <summary>
        /// 删除web收费处
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteCashierWay(string no)
        {
            // Delete takes the lowest code of its block. Every block from 11 to 57 in this class
            // follows the order delete, add, update, so within that range the code alone fixes the
            // action.
            GetWebSjscj(11, no);
        }

        /// <summary>
        /// 添加web计量单位
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddUnit(string no)
        {
            // Units of measure use codes 14 to 16; add is the middle code, 15.
            GetWebSjscj(15, no);
        }

        /// <summary>
        /// 修改web计量单位
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateUnit(string no)
        {
            // Code 16 closes the unit block. Like the add and delete calls, the update call sends
            // only the key, not the changed values.
            GetWebSjscj(16, no);
        }

        /// <summary>
        /// 删除web计量单位
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteUnit(string no)
        {
            // Unit delete takes 14, directly after the cashier block's 13.
            GetWebSjscj(14, no);
        }

        /// <summary>
        /// 添加web部门
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddDepartment(string no)
        {
            // Departments use codes 17 to 19; add is 18.
            GetWebSjscj(18, no);
        }

        /// <summary>
        /// 修改web部门
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateDepartment(string no)
        {
            // Department update is 19.
            GetWebSjscj(19, no);
        }

        /// <summary>
        /// 删除web部门
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteDepartment(string no)
        {
            // Department delete is 17.
            GetWebSjscj(17, no);
        }

        /// <summary>
        /// 添加web操作员部门
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddOperDepartment(string no)
        {
            // Operator departments use 137 add, 138 update and 139 delete. This reverses the
            // delete-first order of the blocks numbered 11 to 57, so a code here cannot be
            // inferred from that pattern.
            GetWebSjscj(137, no);
        }

        /// <summary>
        /// 修改web操作员部门
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateOperDepartment(string no)
        {
            // Operator department update is 138.
            GetWebSjscj(138, no);
        }

        /// <summary>
        /// 删除web操作员部门
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteOperDepartment(string no)
        {
            // Operator department delete takes the highest code of its block, 139.
            GetWebSjscj(139, no);
        }

        /// <summary>
        /// 添加web职务
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddDuty(string no)
        {
            // Duties use codes 20 to 22; add is 21.
            GetWebSjscj(21, no);
        }

        /// <summary>
        /// 修改web职务
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateDuty(string no)
        {
            // Duty update is 22.
            GetWebSjscj(22, no);
        }

        /// <summary>
        /// 删除web职务
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteDuty(string no)
        {
            // Duty delete is 20.
            GetWebSjscj(20, no);
        }

        /// <summary>
        /// 添加web区域
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddArea(string no)
        {
            // Areas use codes 23 to 25; add is 24.
            GetWebSjscj(24, no);
        }

        /// <summary>
        /// 修改web区域
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateArea(string no)
        {
            // Area update is 25.
            GetWebSjscj(25, no);
        }

        /// <summary>
        /// 删除web区域
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteArea(string no)
        {
            // Area delete is 23.
            GetWebSjscj(23, no);
        }

        /// <summary>
        /// 添加web服务类型
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddServiceType(string no)
        {
            // Service types use codes 26 to 28; add is 27.
            GetWebSjscj(27, no);
        }

        /// <summary>
        /// 修改web服务类型
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateServiceType(string no)
        {
            // Service type update is 28.
            GetWebSjscj(28, no);
        }

        /// <summary>
        /// 删除web服务类型
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteServiceType(string no)
        {
            // Service type delete is 26.
            GetWebSjscj(26, no);
        }

        /// <summary>
        /// 添加web服务信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddServiceInfo(string no)
        {
            // Service info uses 29 delete, 30 add and 31 update; the batch update that follows
            // takes the extra code 32.
            GetWebSjscj(30, no);
        }

        /// <summary>
        /// 修改web服务信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateServiceInfo(string no)
        {
            // Single service-info update is 31. The batch form uses 32 instead.
            GetWebSjscj(31, no);
        }

        /// <summary>
        /// 删除web服务信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteServiceInfo(string no)
        {
            // Service info delete is 29.
            GetWebSjscj(29, no);
        }

        /// <summary>
        /// 批量修改web服务信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void BatchUpdateServiceInfo(string no)
        {
            // A null, empty or whitespace-only key returns before anything is sent. Among the
            // methods that only forward a key, this is the only one with such a guard.
            if (string.IsNullOrWhiteSpace(no))
            {
                // The caller gets no signal that nothing was sent; the method simply ends.
                return;
            }
            // Code 32 follows the service-info block 29 to 31.
            GetWebSjscj(32, no);
        }

        /// <summary>
        /// 添加web商品类别
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddGoodType(string no)
        {
            // Goods categories use codes 33 to 35; add is 34.
            GetWebSjscj(34, no);
        }

        /// <summary>
        /// 修改web商品类别
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateGoodType(string no)
        {
            // Goods category update is 35.
            GetWebSjscj(35, no);
        }

        /// <summary>
        /// 删除web商品类别
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteGoodType(string no)
        {
            // Goods category delete is 33.
            GetWebSjscj(33, no);
        }

        /// <summary>
        /// 添加web商品信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddGoodInfo(string no)
        {
            // Goods info uses 36 delete, 37 add and 38 update, with batch update at 39.
            GetWebSjscj(37, no);
        }

        /// <summary>
        /// 修改web商品信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateGoodInfo(string no)
        {
            // Single goods-info update is 38.
            GetWebSjscj(38, no);
        }

        /// <summary>
        /// 删除web商品信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteGoodInfo(string no)
        {
            // Goods info delete is 36.
            GetWebSjscj(36, no);
        }


        /// <summary>
        /// 批量修改web商品信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void BatchUpdateGoodInfo(string no)
        {
            // The batch goods update takes 39, right after the goods block. Unlike
            // BatchUpdateServiceInfo it passes a blank or null key through.
            GetWebSjscj(39, no);
        }

        /// <summary>
        /// 添加web房型
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddRoomType(string no)
        {
            // Room types use codes 40 to 42; add is 41.
            GetWebSjscj(41, no);
        }

        /// <summary>
        /// 修改web房型
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateRoomType(string no)
        {
            // Room type update is 42.
            GetWebSjscj(42, no);
        }

        /// <summary>
        /// 删除web房型
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteRoomType(string no)
        {
            // Room type delete is 40.
            GetWebSjscj(40, no);
        }

        /// <summary>
        /// 添加web房间信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddRoomInfo(string no)
        {
            // Room info uses codes 43 to 45; add is 44.
            GetWebSjscj(44, no);
        }

        /// <summary>
        /// 修改web房间信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateRoomInfo(string no)
        {
            // Room info update is 45.
            GetWebSjscj(45, no);
        }

        /// <summary>
        /// 删除web房间信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteRoomInfo(string no)
        {
            // Room info delete is 43.
            GetWebSjscj(43, no);
        }

        /// <summary>
        /// 添加web房间价格
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddRoomRule(string no)
        {
            // Room prices use codes 46 to 48; add is 47.
            GetWebSjscj(47, no);
        }

        /// <summary>
        /// 修改web房间价格
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateRoomRule(string no)
        {
            // Room price update is 48.
            GetWebSjscj(48, no);
        }

        /// <summary>
        /// 删除web房间价格
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteRoomRule(string no)
        {
            // Room price delete is 46.
            GetWebSjscj(46, no);
        }

        /// <summary>
        /// 添加web计价规则
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddHandRule(string no)
        {
            // Pricing rules take 55 delete, 56 add and 57 update. That numbering comes after the
            // pricing type block (49 to 51) and the pricing info block (52 to 54), even though
            // those methods appear later in the class.
            GetWebSjscj(56, no);
        }

        /// <summary>
        /// 修改web计价规则
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateHandRule(string no)
        {
            // Pricing rule update is 57, the highest code in the delete-add-update range.
            GetWebSjscj(57, no);
        }

        /// <summary>
        /// 删除web计价规则
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteHandRule(string no)
        {
            // Pricing rule delete is 55.
            GetWebSjscj(55, no);
        }

        /// <summary>
        /// 添加web计价类别
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddHandType(string no)
        {
            // Pricing types use codes 49 to 51; add is 50.
            GetWebSjscj(50, no);
        }

        /// <summary>
        /// 修改web计价类别
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateHandType(string no)
        {
            // Pricing type update is 51.
            GetWebSjscj(51, no);
        }

        /// <summary>
        /// 删除web计价类别
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteHandType(string no)
        {
            // Pricing type delete is 49.
            GetWebSjscj(49, no);
        }

        /// <summary>
        /// 添加web计价信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddHandInfo(string no)
        {
            // Pricing info uses codes 52 to 54; add is 53.
            GetWebSjscj(53, no);
        }

        /// <summary>
        /// 修改web计价信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateHandInfo(string no)
        {
            // Pricing info update is 54.
            GetWebSjscj(54, no);
        }

        /// <summary>
        /// 删除web计价信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteHandInfo(string no)
        {
            // Pricing info delete is 52.
            GetWebSjscj(52, no);
        }

        /// <summary>
        /// 添加web充值规则
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddRulesInfo(string no)
        {
            // Recharge rules use 123 add, 124 update and 125 delete, the same add-first order as
            // the operator blocks.
            GetWebSjscj(123, no);
        }

        /// <summary>
        /// 修改web充值规则
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateRulesInfo(string no)
        {
            // Recharge rule update is 124.
            GetWebSjscj(124, no);
        }

        /// <summary>
        /// 删除web充值规则
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteRulesInfo(string no)
        {
            // Recharge rule delete is 125.
            GetWebSjscj(125, no);
        }

        /// <summary>
        /// 添加web操作员
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddOper(string no)
        {
            // Operators use 140 add, 141 update and 142 delete.
            GetWebSjscj(140, no);
        }

        /// <summary>
        /// 修改web操作员
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateOper(string no)
        {
            // Operator update is 141.
            GetWebSjscj(141, no);
        }

        /// <summary>
        /// 删除web操作员
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteOper(string no)
        {
            // Operator delete is 142, the highest code in this class's operator ranges.
            GetWebSjscj(142, no);
        }

        /// <summary>
        /// 修改web限领张数
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateCouponsAstrict(string no)
        {
            // Code 126 is a lone update. This class has no add or delete for this record, and the
            // code sits between the recharge-rule block and the package blocks.
            GetWebSjscj(126, no);
        }
        /// <summary>
        /// 添加web折扣套餐
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddDiscountPackage(string no)
        {
            // Discount packages use 127 add, 128 delete and 129 update. Here delete comes before
            // update, unlike the operator and recharge-rule blocks.
            GetWebSjscj(127, no);
        }
        /// <summary>
        /// 删除web折扣套餐
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteDiscountPackage(string no)
        {
            // Discount package delete is 128.
            GetWebSjscj(128, no);
        }
        /// <summary>
        ///  修改web折扣套餐
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateDiscountPackage(string no)
        {
            // Discount package update is 129.
            GetWebSjscj(129, no);
        }
        /// <summary>
        /// 添加web折时套餐
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddTimePackage(string no)
        {
            // Time packages follow the same add, delete, update order as discount packages, with
            // codes 130 to 132.
            GetWebSjscj(130, no);
        }
        /// <summary>
        /// 删除web折时套餐
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteTimePackage(string no)
        {
            // Time package delete is 131.
            GetWebSjscj(131, no);
        }
        /// <summary>
        /// 修改折时套餐
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateTimePackage(string no)
        {
            // Time package update is 132.
            GetWebSjscj(132, no);
        }
        /// <summary>
        /// 添加套餐折扣
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddCombinationPackage(string no)
        {
            // Combination packages use 133 add, 134 delete and 135 update.
            GetWebSjscj(133, no);
        }
        /// <summary>
        /// 删除套餐折扣
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteCombinationPackage(string no)
        {
            // Combination package delete is 134.
            GetWebSjscj(134, no);
        }
        /// <summary>
        /// 修改套餐折扣
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateCombinationPackage(string no)
        {
            // Combination package update is 135.
            GetWebSjscj(135, no);
        }


        /// <summary>
        /// 添加web系统配置参数
        /// </summary>
        /// <param name="no"></param>
        /// <param name="type">类型1:
        /// 7：设置默认的充值规则
        /// 8：验证成功是否自动开门
        /// 9：无证件号码是否可以办理
        /// 10：启用条码扫描
        /// 11：切换界面时重新验证 ，2:
        /// 20：启用会员挂失功能
        /// 21：启用会员批量办卡功能
        /// 22：启用会员注销功能
        /// 23：启用卡号范围验证
        /// 26：充值挂失时是否删除未退款的充值记录
        /// 27：挂失延期后，有效时间开始时间增加总延时天数，
        /// 28：挂失延期后，有效时间结束时间增加总延时天数
        /// 29延期时是否计算有效期剩余时长
        /// 3：
        /// 31：验证会员资料，注册手机号，是否验重
        /// 32：验证会员资料，会员证件号，是否验重
        /// 33：获取身份证信息自动识别回车
        /// 34：限制餐饮退单操作
        /// 35：是否允许删除超收余额
        /// 4：</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddSysParams(string no, int type)
        {
            // The key and the type travel together in one string because this GetWebSjscj call
            // takes a single payload after the code. The param documentation lists the type
            // values.
            Dictionary<string, object> menu = new Dictionary<string, object>();
            // The entry name "v_no" is what the serialized payload carries for the key. The two
            // entry names differ, so Dictionary.Add does not throw for a duplicate.
            menu.Add("v_no", no);
            menu.Add("type", type);
            // Json.NET turns the dictionary into an object. For example, no "P01" with type 2
            // gives {"v_no":"P01","type":2}, with type written as a JSON number. A null no is
            // written as null, because Json.NET includes null values by default.
            GetWebSjscj(58, JsonConvert.SerializeObject(menu));
        }

        /// <summary>
        /// 添加web系统配置信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddSysParamsHardware(string no)
        {
            // Code 60 sends a plain key. It comes right after code 58 used by AddSysParams, but
            // without the JSON wrapping.
            GetWebSjscj(60, no);
        }

        /// <summary>
        ///添加web系统配置信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddSysParamsHardwareSerial(string no, string site)
        {
            // This is the only call in the class that uses the three-argument form, passing site
            // alongside the key under code 165.
            GetWebSjscj(165, no, site);
        }

        /// <summary>
        ///添加web门次配置信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddMdzSysParamsHardware(string no)
        {
            // Door-count settings use 61 add, 62 update and 63 delete.
            GetWebSjscj(61, no);
        }
        /// <summary>
        ///修改web门次配置信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateMdzSysParamsHardware(string no)
        {
            // Door-count update is 62.
            GetWebSjscj(62, no);
        }
        /// <summary>
        ///删除web门次配置信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteMdzSysParamsHardware(string no)
        {
            // Door-count delete is 63.
            GetWebSjscj(63, no);
        }
        /// <summary>
        ///添加web门次配置信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddDoorMdzSysParamsHardware(string no)
        {
            // The second door-count block continues straight on from 63, with 64 add, 65 update
            // and 66 delete.
            GetWebSjscj(64, no);
        }
        /// <summary>
        ///修改web门次配置信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateDoorMdzSysParamsHardware(string no)
        {
            // Update in this block is 65.
            GetWebSjscj(65, no);
        }
        /// <summary>
        ///删除web门次配置信息
        /// </summary>
        /// <param name="no"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteDoorMdzSysParamsHardware(string no)
        {
            // Delete in this block is 66.
            GetWebSjscj(66, no);
        }

        /// <summary>
        /// 添加web短信配置信息
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddSmsSetting()
        {
            // Code 59 sits between the system-parameter codes 58 and 60. The method takes no
            // arguments, so every call sends the same request.
            GetWebSjscj(59, "");//短信没有主键值
        }
        #endregion
        #region 新建会员
        /// <summary>
        /// 修改web会员参数设置
        /// </summary>
        /// <param name="strKey"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateMemberParams(string strKey)
        {
            // Member parameter settings have a single update code, 67, keyed by strKey.
            GetWebSjscj(67, strKey);
        }
        /// <summary>
        /// 修改web会员类型
        /// </summary>
        /// <param name="strNo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateMemberType(string strNo)
        {
            // Member types use 68 update, 69 add and 70 delete, which puts update first, unlike
            // every other block here.
            GetWebSjscj(68, strNo);
        }
        /// <summary>
        /// 添加web会员类型
        /// </summary>
        /// <param name="strNo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddMemberType(string strNo)
        {
            // Member type add is 69.
            GetWebSjscj(69, strNo);
        }
        /// <summary>
        /// 删除web会员类型
        /// </summary>
        /// <param name="strNo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteMemberType(string strNo)
        {
            // Member type delete is 70.
            GetWebSjscj(70, strNo);
        }

        /// <summary>
        /// 添加web会员资料
        /// </summary>
        /// <param name="zlModel"></param>
        /// <param name="auxiliaryInformationModel"></param>
        /// <param name="memCardPayRecord"></param>
        /// <param name="memMarketStaffRecord"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool addWebMemberInfo(mem_data zlModel, mem_auxiliary_information auxiliaryInformationModel, mem_handlecard_pay_record memCardPayRecord, mem_market_staff_record memMarketStaffRecord, ref string message)
        {
            // isAdd starts false, so if the API call throws before assigning it, the method
            // returns false.
            bool isAdd = false;
            try
            {
                // The message is passed by ref so the API can write a failure reason that the code
                // below then builds on. The payment record and marketing-staff record go along
                // with the profile in the same call.
                isAdd = ObleTra.API.MemberManager.MemberData.APIAddMemberProfile.AddUpdateMemProfileData(zlModel, ref message, auxiliaryInformationModel, memCardPayRecord, memMarketStaffRecord, null);
                if (!isAdd)
                {
                    // The default text is used only when the API left the message null, empty or
                    // whitespace. Any reason the API supplied is kept.
                    if (string.IsNullOrWhiteSpace(message))
                    {
                        message = "会员上传失败";
                    }
                    // Both non-null branches build the same prefix from v_card_no; pk only decides
                    // which branch runs. For example, card "A001" with the default text becomes
                    // "第A001条记录，会员上传失败".
                    if (zlModel != null && zlModel.pk > 0)
                    {
                        message = "第" + zlModel.v_card_no + "条记录，" + message;
                    }
                    else if (zlModel != null)
                    {
                        message = "第" + zlModel.v_card_no + "条记录，" + message;
                    }
                    else
                    {
                        // With no model there is no card number, so the prefix uses 0.
                        message = "第 0 条记录，" + message;
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception the text is appended to whatever message already holds, not
                // placed in front of it. The exception's details are not kept, and isAdd is still
                // false.
                message = message + "第 0 条记录，";
            }
            // The result is true only when the API reported success. In that case this method
            // leaves message exactly as the API returned it.
            return isAdd;
        }

        /// <summary>
        /// 添加web会员资料带续费信息
        /// </summary>
        /// <param name="zlModel"></param>
        /// <param name="auxiliaryInformationModel"></param>
        /// <param name="memCardPayRecord"></param>
        /// <param name="memMarketStaffRecord"></param>
        /// <param name="timeDataList"></param>
        /// <param name="couponList"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool addRepeatWebMemberInfo(mem_data zlModel, mem_auxiliary_information auxiliaryInformationModel, mem_handlecard_pay_record memCardPayRecord, mem_market_staff_record memMarketStaffRecord, List<mem_items_time_data> timeDataList, List<mem_discount_coupon> couponList, ref string message)
        {
            // isAdd starts false, so an exception from the API call leads to a false return.
            bool isAdd = false;
            try
            {
                // This differs from addWebMemberInfo by also sending the time-item list and the
                // coupon list in the same API call.
                isAdd = ObleTra.API.MemberManager.MemberData.APIAddMemberProfile.AddUpdateRepeatMemProfileData(zlModel, ref message, auxiliaryInformationModel, memCardPayRecord, memMarketStaffRecord, timeDataList, couponList, null);
                if (!isAdd)
                {
                    // Unlike the other single-record methods, this check uses IsNullOrEmpty. A
                    // whitespace-only message from the API is kept rather than replaced, and then
                    // receives the prefix.
                    if (string.IsNullOrEmpty(message))
                    {
                        message = "会员上传失败";
                    }
                    // The test is inverted compared with addWebMemberInfo, but the outcome is the
                    // same. Any model yields a card-number prefix, and a null model yields the 0
                    // prefix.
                    if (zlModel == null || zlModel.pk <= 0)
                    {
                        if (zlModel != null)
                        {
                            message = "第" + zlModel.v_card_no + "条记录，" + message;
                        }
                        else
                        {
                            // A null model yields the prefix "第 0 条记录，" in front of the message.
                            message = "第 0 条记录，" + message;
                        }
                    }
                    else
                    {
                        // A model with pk above 0 gets the same card-number prefix as one without.
                        message = "第" + zlModel.v_card_no + "条记录，" + message;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike addWebMemberInfo's handler, this appended text has no trailing comma.
                message = message + "第 0 条记录";
            }
            return isAdd;
        }

        /// <summary>
        /// 新建会员上传
        /// </summary>
        /// <param name="cardNo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void addBossWebMemberInfo(string cardNo)
        {
            // The upload goes ahead only when isBossAllowUpload returns true and isAllowUpload
            // returns false. With short-circuit ||, isAllowUpload is not called at all once the
            // first check fails.
            if (!isBossAllowUpload() || isAllowUpload())
            {
                return;
            }
            // The member upload goes through GetMemberInfoWebSjscj, not GetWebSjscj, keyed by card
            // number under code 71.
            GetMemberInfoWebSjscj(71, cardNo);
        }

        /// <summary>
        /// 批量添加web会员资料
        /// </summary>
        /// <param name="memDataList"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool batchAddWebMemberInfo(ref List<mem_data> memDataList, ref string message)
        {
            // isAdd starts false so that an exception from the batch call yields false.
            bool isAdd = false;
            try
            {
                // The list is passed by ref, so the API can replace or modify the list object the
                // caller holds. The caller should read memDataList again after the call.
                isAdd = ObleTra.API.MemberManager.MemberData.APIBatchAddMemberProfile.BatchAddMemberProfileData(ref memDataList, ref message);
                if (!isAdd)
                {
                    // Unlike the single-record methods, no per-record prefix is added here; only
                    // an empty or blank message is replaced by the default text.
                    if (string.IsNullOrWhiteSpace(message))
                    {
                        message = "会员上传失败";
                    }
                }
            }
            catch
            {
                // On an exception the zero-record text is appended to the existing message, and
                // the method returns false.
                message = message + "第 0 条记录";
            }
            return isAdd;
        }

        /// <summary>
        /// 修改web会员资料
        /// </summary>
        /// <param name="zlModel"></param>
        /// <param name="auxiliaryInformationModel"></param>
        /// <param name="message"></param>
        /// <param name="isCheckOut"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool UpdateWebMemberInfo(mem_data zlModel, mem_auxiliary_information auxiliaryInformationModel, ref string message, bool isCheckOut = false)
        {
            // isUpdate starts false, so a thrown API call makes the method return false.
            bool isUpdate = false;
            try
            {
                // isCheckOut is passed straight to the API, defaulting to false. The fourth
                // argument is always null here.
                isUpdate = ObleTra.API.MemberManager.MemberData.APIUpdateMemberProfile.UpdateMemProfileData(zlModel, ref message, auxiliaryInformationModel, null, isCheckOut);
                if (!isUpdate)
                {
                    // A reason supplied by the API is kept; only a missing or blank one is
                    // replaced.
                    if (string.IsNullOrWhiteSpace(message))
                    {
                        message = "会员上传失败";
                    }
                    // As in addWebMemberInfo, any non-null model gets a card-number prefix
                    // whatever its pk, for example "第A001条记录，" followed by the reason.
                    if (zlModel != null && zlModel.pk > 0)
                    {
                        message = "第" + zlModel.v_card_no + "条记录，" + message;
                    }
                    else if (zlModel != null)
                    {
                        message = "第" + zlModel.v_card_no + "条记录，" + message;
                    }
                    else
                    {
                        // A null model yields the 0 prefix.
                        message = "第 0 条记录，" + message;
                    }
                }
            }
            catch
            {
                // The exception text is appended without a trailing comma, and false is returned.
                message = message + "第 0 条记录";
            }
            return isUpdate;
        }

        /// <summary>
        /// 修改会员上传
        /// </summary>
        /// <param name="cardNo"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateBossWebMemberInfo(string cardNo)
        {
            // This is the same gate as addBossWebMemberInfo: it proceeds only when the first check
            // is true and the second is false.
            if (!isBossAllowUpload() || isAllowUpload())
            {
                return;
            }
            // Code 72 follows the 71 used for new-member upload, through the same
            // GetMemberInfoWebSjscj path.
            GetMemberInfoWebSjscj(72, cardNo);
        }
        #endregion
    }
}
