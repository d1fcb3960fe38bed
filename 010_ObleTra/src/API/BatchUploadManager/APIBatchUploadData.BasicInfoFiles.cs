/*
 * Builds shop configuration data for batch upload and saves request parameters as compressed
 * files. createUploadPath writes a request's JSON parameter text into a ShopConfigData folder
 * under the application base directory, zips it with the store code, then deletes the uncompressed
 * file; each stage logs its errors instead of throwing. getSaleBasicInfo2 and getBasicInfo2 each
 * load lists from business-layer managers and pass them, with the caller's object, to builder
 * methods. Each builder result goes into a dictionary keyed by table-name constants, which is
 * returned as one JSON string. Lists such as units, service items, staff and duties are loaded
 * once and shared by several builders.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.ServerRulesManagment;
using GarviTro.BLL.SystemManagement;
using ObleTra.Common;
using System;
using QuaviNex.Log;
namespace ObleTra.API.BatchUploadManager
{
    public partial class APIBatchUploadData
    {
        /// <summary>
        /// 创建本地 json 文件夹
        /// </summary>
        /// <param name="param">参数</param>
        /// <param name="pathName">路径名称</param>
        public static void createUploadPath(HttpRequestParam param, string pathName)
        {
            // The store-code prefix keeps each shop's parameter and zip files apart in the
            // shared ShopConfigData folder. It is also passed to the compressor.
            pathName = EvsaNo.WebSystemManager.Instance.getScode() + "_" + pathName;
            // For example, with store code "S01" and pathName "goods", this gives
            // "S01_goods参数.json" and later the zip "S01_goods.zip", both in the same folder.
            string fileName = pathName + "参数.json";
            // The folder is resolved from the AppDomain base directory, not the current working
            // directory, so its location does not depend on how the process was started.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ShopConfigData");
            // CreateDirectory also creates any missing parent folders, so one call is enough on a
            // first run.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string jsonFile = Path.Combine(path, fileName);
            //参数
            try
            {
                // WriteAllText replaces any existing file of the same name, so a repeated call
                // with the same pathName overwrites the earlier parameters before they are zipped.
                File.WriteAllText(jsonFile, param.jsonParam, Encoding.UTF8);
                // The zip is written next to the JSON source, under the prefixed name without the
                // 参数.json suffix.
                string zipFile = Path.Combine(path, pathName + ".zip");
                //压缩
                FileUtility.CompressFile(jsonFile, zipFile, EvsaNo.WebSystemManager.Instance.getScode());
            }
            catch (Exception e)
            {
                // The error is only logged and execution continues, so the caller gets no
                // exception and the cleanup below still runs, even when compression failed.
                Type type = typeof(APIBatchUploadData);
                LogHelper.WriteLog(type, "写入参数.json失败" + fileName + "错误" + e.ToString());
            }
            //删除未压缩的文件
            try
            {
                // Cleanup has its own try block, so a failed delete is logged separately and does
                // not hide an earlier write or compression error.
                if (File.Exists(jsonFile))
                {
                    // The attributes decide whether the path is removed recursively as a folder or
                    // as a single file.
                    FileAttributes attr = File.GetAttributes(jsonFile);
                    if (attr == FileAttributes.Directory)
                    {
                        Directory.Delete(jsonFile, true);
                    }
                    else
                    {
                        File.Delete(jsonFile);
                    }
                    File.Delete(jsonFile);
                }
            }
            catch (Exception e)
            {
                Type type = typeof(APIBatchUploadData);
                LogHelper.WriteLog(type, "创建文件路径失败" + fileName + "错误" + e.ToString());
            }
            // Nothing is returned, so the caller cannot tell from the call whether the zip was
            // produced.
            return;
        }

        /// <summary>
        /// 获取销售相关基础数据
        /// </summary>
        /// <param name="o">对象</param>
        /// <returns></returns>
        private static string getSaleBasicInfo2(object o)
        {
            // Dictionary.Add throws on a duplicate key, so every FdTableNamesDefind constant used
            // below must have a distinct value or the whole build fails.
            Dictionary<string, object> p = new Dictionary<string, object>();
            // Argument 0 loads project types and 1 loads goods types, going by the inline
            // comments; gt and gty are both reused by the package and cashier-way sections.
            List<base_goods_type> gt = GoodsManagement.Instance.GetGoodTypeModelList(0);//项目类型
            // item_unit feeds both the reservation-rule section and the goods section.
            List<base_goods_unit> item_unit = GoodsManagement.Instance.GetGoodsUnitModelList();//单位
            List<base_server_item_info> bsit = GoodsManagement.Instance.GetServiceItemModelList();//项目服务
            List<base_server_work_role> sro = RulesManager.Instance.GetReservationInfoModelList();//项目角色
            // Reservation rules combine service items, units and work roles in one section.
            p.Add(FdTableNamesDefind.serverRulesReservation, getApiItemInfoListData(o, bsit, item_unit, sro));//预约规则
            List<base_goods_type> gty = GoodsManagement.Instance.GetGoodTypeModelList(1);//商品类型
            List<base_goods_info> gi = GoodsManagement.Instance.GetGoodsModelList();//商品列表
            List<inv_supplier_info> si = GoodsManagement.Instance.GetSupplierInfoList();//进销存供应商
            List<base_goods_unit_relation> gsu = GoodsManagement.Instance.GetGoodsUnitRelationModelList();//商品单位转换
            p.Add(FdTableNamesDefind.projectServices, getApiGoodsInfoListData(o, gi, gty, item_unit, si, gsu));
            p.Add(FdTableNamesDefind.setKeyInf, GetSystemParameterData(o));//基础信息
            List<emp_goods_push_money> emp = EmployeeManager.Instance.GetItemPushMoneyModelList(0);//项目提成
            // esi and bdi are shared by the four staff sections that follow: project points, goods
            // points, performance and member commission.
            List<emp_staff_info> esi = EmployeeManager.Instance.GetAllEmployeeInfoModelLists(0);//员工资料
            List<base_duty_info> bdi = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModelList();//职务
            p.Add(FdTableNamesDefind.keyProjectsPlanServer, UploadItemByWorkShop(emp, esi, bdi));//员工项目加点
            // Argument 1 selects goods commission, as opposed to the project commission loaded
            // with 0 above.
            List<emp_goods_push_money> emp1 = EmployeeManager.Instance.GetItemPushMoneyModelList(1);//商品提成
            p.Add(FdTableNamesDefind.raisesPlanServer, UploadItemByPersonal(emp1, esi, bdi));//员工商品加点方案
            List<emp_performance_commission> empp = EmployeeManager.Instance.GetPerformanceCommissionModelList();//员工绩效设置
            p.Add(FdTableNamesDefind.performanceSetting, UploadAmountByPersonal(empp, esi, bdi));//绩效设置
            List<emp_member_commission> emc = EmployeeManager.Instance.GetEmpMemberModelList();
            p.Add(FdTableNamesDefind.memberMaoney, GetMemberCommissionUploadData(o, emc, esi, bdi));//会员提成计算
            p.Add(FdTableNamesDefind.payBasiSetting, GetUnionPaySettingUploadData(o, ZENRARENPaymentManager.Instance.GetPayBasicSettingModelList()));//通码配置
            p.Add(FdTableNamesDefind.controlConfigInformation, GetOtherPaySettingUploadData(o));//控台配置
            //package 套餐
            List<sale_package_data> spd = MarketingProgramManager.Instance.GetPackageDataModelList(0);
            // Package lists 0 and 1 go to different builders, and each builder gets both type
            // lists.
            p.Add(FdTableNamesDefind.markUpPackage, GetPackageUploadData(o, spd, gt, gty));//活动商品配置
            List<sale_package_data> spd1 = MarketingProgramManager.Instance.GetPackageDataModelList(1);
            p.Add(FdTableNamesDefind.packageSetting, BuildPackageArray(o, spd1, gt, gty));
            List<sale_discount_package> spd2 = MarketingProgramManager.Instance.getFaLBList();
            p.Add(FdTableNamesDefind.discountPackage, BuildDiscountArray(o, spd2, gt, gty));//折扣商品配置
            //有价平台
            List<base_cashier_way> pay_way = CashierWayManager.Instance.GetAllCouponsModelList();
            // The object is cast to web_sjscjl here and at the coupon call. Any other runtime type
            // throws InvalidCastException, but only after all earlier lists have been loaded and
            // built.
            p.Add(FdTableNamesDefind.valuablePlatform, GetCashierWayUploadData((web_sjscjl)o, pay_way, bsit, gi, gt, gty));
            List<base_coupons_info> bcs = GarviTro.BLL.BaseDataManagement.ThirdPartyPlatformManager.Instance.GetCouponsInfoModelList();//优惠券
            p.Add(FdTableNamesDefind.coupons, GetCouponsInfoUploadData((web_sjscjl)o, bcs));
            // Each section is serialized as whatever its builder returned, nested under its
            // table-name key.
            string js = JsonConvert.SerializeObject(p);
            return js;
        }
        /// <summary>
        /// 获取基础数据
        /// </summary>
        /// <param name="o">对象</param>
        /// <returns></returns>
        private static string getBasicInfo2(object o)
        {
            // Service items are loaded first because the consume-rule, hand-type and hand-rule
            // sections all use them.
            List<base_server_item_info> bsit = GoodsManagement.Instance.GetServiceItemModelList();
            Dictionary<string, object> d = new Dictionary<string, object>();
            //付款方式
            List<base_cashier_way> pay_way = CashierWayManager.Instance.GetCashierWayModelList();
            d.Add(FdTableNamesDefind.paymentType, getBaseBrenchData(o, pay_way));
            //单位设置
            List<base_goods_unit> gu = GoodsManagement.Instance.GetGoodsUnitModelList();
            d.Add(FdTableNamesDefind.projectUnit, getBaseGoodsUnitData(o, gu));
            //部门档案
            List<base_department_info> bdm = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetAllDepartmentModelList();
            d.Add(FdTableNamesDefind.departmentFiles, getBaseBranchUintData(o, bdm));
            //职务
            List<base_duty_info> bdi = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModelList();
            d.Add(FdTableNamesDefind.posts, getBaseDutyData(o, bdi));
            //房间区域
            List<base_room_area> brt = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModelList();
            d.Add(FdTableNamesDefind.roomArea, getBaseRoomareaData(o, brt));
            // Only the project types (0) are kept in a variable; goods types (1) are loaded inline
            // for their single use.
            List<base_goods_type> bgt = GoodsManagement.Instance.GetGoodTypeModelList(0);
            //项目类别
            d.Add(FdTableNamesDefind.projectTypeInf, getApiGoodsTypeInfoListData(o, bgt));
            //商品类型
            d.Add(FdTableNamesDefind.goodsType, getBaseRoomTyeData(o, GoodsManagement.Instance.GetGoodTypeModelList(1)));
            List<base_room_type> rt = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModelList();
            // The consume rules are passed both to the room-type batch and to their own
            // consume-rule section.
            List<base_room_consume_rule> rcr = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomConsumeRuleModelList();//房间消费规则
            List<guest_room_rule_info> po = GuestRoomManager.Instance.GetGuestRoomRuleList();
            d.Add(FdTableNamesDefind.ServiceStaffRelations, BuildRoomTypeBatch(o, rt, rcr, po));//房间档案
            d.Add(FdTableNamesDefind.roomConsumeRule, BuildConsumeRuleBatch(o, rcr, bsit));
            //手牌
            List<base_hand_type> ht = HandManager.Instance.GetHandTypeModelList();//手牌类别
            // Hand rules feed both the hand-type section and the separate hand-rule section.
            List<base_hand_role> hr = HandManager.Instance.GetHandRolesList();//手牌规则
            d.Add(FdTableNamesDefind.hand, BuildHandTypeBatch(o, ht, hr, bsit));
            d.Add(FdTableNamesDefind.handRule, _InputStaffHandInfo(o, hr, bsit));
            //次卡规则
            List<base_time_rules> btr = TimeRulesManager.Instance.GetTimeRulesModelList();
            List<base_time_rules_session> tslist = TimeRulesManager.Instance.GetTimeSessionModelList();
            List<base_time_rules_exceed_billing> erb = TimeRulesManager.Instance.GetTimeExceedBillingModelList();//超时计费
            List<base_time_rules_fee> brf = TimeRulesManager.Instance.GetTimeRulesFeeModelList();//计次规则 超时交费
            // Four time-rule lists (rules, sessions, fees, overtime billing) are combined into a
            // single section.
            d.Add(FdTableNamesDefind.serverRulesProject, _InputTimeBillingInfo(o, btr, tslist, brf, erb));
            string js = JsonConvert.SerializeObject(d);
            return js;
        }
    }
}
