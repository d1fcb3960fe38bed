using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.StaticVariables;
using FenteTia.MessageBoxs;
using VallaNia.Models.Model;
using VeltaVia.Modules.DataOperation;

namespace VeltaVia.Modules.MemberManager
{
    /// <summary>
    /// 会员查找、会员结账（扣款拆分、消费和积分记录）、会员导出
    /// </summary>
    public partial class MemberManager
    {
        #region 会员查找
        /// <summary>
        /// 按卡号/手机/输入码/姓名查找会员。找到一条返回它；找到多条时取卡号完全相同的那条，
        /// 没有则提示输入更准确的信息。isShowWindow 为 true 表示已弹出提示，调用方不再处理。
        /// </summary>
        public static mem_data searchMemberModel(string keyName, Window owner, ref bool isShowWindow)
        {
            isShowWindow = false;
            if (string.IsNullOrEmpty(keyName))
            {
                return null;
            }
            List<mem_data> list = MemberProfileManager.Instance.getZLModelListByKey(keyName);
            if (list == null || list.Count == 0)
            {
                ZenrarenMessageBox.ShowWarning("未找到会员信息！", "温馨提示");
                isShowWindow = true;
                return null;
            }
            if (list.Count == 1)
            {
                return list[0];
            }
            mem_data model = list.FirstOrDefault(p => p.v_card_no == keyName);
            if (model == null)
            {
                ZenrarenMessageBox.ShowWarning("找到" + list.Count + "个会员，请输入更准确的卡号或手机号！", "温馨提示");
                isShowWindow = true;
            }
            return model;
        }

        /// <summary>
        /// 按手机号模糊查找会员（status 为会员状态，-1 不限）。只找到一条时返回它。
        /// </summary>
        public static mem_data getMemberModelByFuzzyTel(string tel, Window owner, int status)
        {
            List<mem_data> list = MemberProfileManager.Instance.getZLModelByFuzzyMobile(tel, status);
            if (list == null || list.Count == 0)
            {
                ZenrarenMessageBox.ShowWarning("未找到会员信息！", "温馨提示");
                return null;
            }
            if (list.Count > 1)
            {
                mem_data model = list.FirstOrDefault(p => p.v_mobile == tel);
                if (model == null)
                {
                    ZenrarenMessageBox.ShowWarning("找到" + list.Count + "个会员，请输入完整的手机号！", "温馨提示");
                }
                return model;
            }
            return list[0];
        }

        /// <summary>
        /// 人脸识别结果找会员：人脸设备上的人员编号是会员卡号。找不到时 isReturn 为 true。
        /// </summary>
        public static mem_data searchFaceMember(string traceId, ref bool isReturn)
        {
            isReturn = false;
            mem_data model = string.IsNullOrEmpty(traceId) ? null : MemberProfileManager.Instance.getZLModelByCardNoModel(traceId);
            if (model == null)
            {
                isReturn = true;
            }
            return model;
        }

        /// <summary>
        /// 显示会员计次账户的剩余次数
        /// </summary>
        public static void showMemberMeteringSurplus(mem_data memData)
        {
            if (memData == null)
            {
                return;
            }
            List<mem_items_time_data> list = MemberProfileManager.Instance.GetMemModelListItemsTimeData(memData.v_no);
            if (list == null)
            {
                return;
            }
            list = list.Where(p => p.i_total_time.GetValueOrDefault() > 0).ToList();
            if (list.Count == 0)
            {
                return;
            }
            string text = string.Join("\n", list.Select(p => p.v_good_name + "：剩余" + p.i_total_time.Value + "次"));
            ZenrarenMessageBox.Show(text, "会员[" + memData.v_name + "]计次余量");
        }
        #endregion

        #region 会员资料
        /// <summary>
        /// 本地保存会员资料：pk 对应的会员已存在则修改，否则新增。
        /// </summary>
        public static bool AddMemberInfo(mem_data model)
        {
            if (model == null)
            {
                return false;
            }
            if (model.pk > 0 && MemberProfileManager.Instance.getZLModel(model.pk) != null)
            {
                return MemberProfileManager.Instance.zlUpdate(model);
            }
            return MemberProfileManager.Instance.zlAdd(model);
        }

        /// <summary>
        /// 门店绑定后，本店的会员类型编号前加上门店编号，会员资料上的类型编号随之修改；
        /// 其他门店共享的类型（i_web_store 1）和已带门店编号的类型不变。
        /// </summary>
        public static void modifyBindingMemberTypeNo(string shopId)
        {
            if (string.IsNullOrEmpty(shopId))
            {
                return;
            }
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                List<mem_type> typeList = db.mem_type.Where(p => p.i_web_store != 1).ToList();
                foreach (mem_type type in typeList)
                {
                    if (string.IsNullOrEmpty(type.v_no) || type.v_no.StartsWith(shopId))
                    {
                        continue;
                    }
                    string oldNo = type.v_no;
                    string newNo = shopId + oldNo;
                    type.v_no = newNo;
                    foreach (mem_data member in db.mem_data.Where(p => p.v_hy_lx_no == oldNo).ToList())
                    {
                        member.v_hy_lx_no = newNo;
                    }
                }
                db.SaveChanges();
            }
        }

        /// <summary>
        /// 会员导出到 Excel（列名与会员导入相同），返回写入的行数，失败返回 -1。
        /// </summary>
        public static int memberExportToExcel(string fileName, List<mem_data> memberList)
        {
            DataTable table = new DataTable();
            foreach (string name in new string[] { "会员编号", "会员卡号", "会员姓名", "性别", "手机号码", "会员类型", "充值余额", "赠送余额", "总余额", "会员积分", "剩余次数", "身份证号", "家庭地址", "有效期", "备注" })
            {
                table.Columns.Add(name);
            }
            if (memberList != null)
            {
                foreach (mem_data m in memberList)
                {
                    table.Rows.Add(m.v_no, m.v_card_no, m.v_name, m.i_sex == 1 ? "女" : "男", m.v_mobile, m.v_hy_lx_name,
                        m.f_sc_money.GetValueOrDefault().ToString("0.00"), m.f_zs_money.GetValueOrDefault().ToString("0.00"), m.f_total_money.GetValueOrDefault().ToString("0.00"),
                        m.f_total_jifen.GetValueOrDefault().ToString("0.00"), m.i_total_time.GetValueOrDefault().ToString(), m.v_id_card, m.v_address,
                        m.t_youxiao_time.HasValue ? m.t_youxiao_time.Value.ToString("yyyy-MM-dd") : "", m.v_remark);
                }
            }
            ExcelDataExportHelper helper = new ExcelDataExportHelper(fileName);
            return helper.DataTableToExcelMember(table, "会员资料", true);
        }
        #endregion

        #region 会员消费检查
        /// <summary>
        /// 会员点单：会员余额（加可欠款额度）不够付该项目金额时提示并返回 false。没有会员时不检查。
        /// </summary>
        public static bool JudgeMemberMoney(mem_data memData, bill_prestore_item prestoreItem)
        {
            if (memData == null || prestoreItem == null)
            {
                return true;
            }
            decimal itemMoney = prestoreItem.f_total_money ?? (prestoreItem.f_price.GetValueOrDefault() * prestoreItem.f_amount.GetValueOrDefault());
            decimal usableMoney = memData.f_total_money.GetValueOrDefault();
            if (memData.i_qiankuan == 1)
            {
                usableMoney += memData.f_max_qk_money.GetValueOrDefault() - memData.f_current_qk_money.GetValueOrDefault();
            }
            if (usableMoney < itemMoney)
            {
                ZenrarenMessageBox.ShowWarning(string.Format("会员余额不足！可用金额：{0}，项目金额：{1}", usableMoney.ToString("0.00"), itemMoney.ToString("0.00")), "温馨提示");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 当前操作员是否有该权限，没有时提示。
        /// </summary>
        public static bool MemberAuthority(string authorityNo)
        {
            if (PublicVariables.CurrentUser == null || !AuthorityManager.Instance.CheckCZYQX(authorityNo, PublicVariables.CurrentUser.pk))
            {
                ZenrarenMessageBox.ShowWarning("当前操作员没有此权限！", "温馨提示");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 单据有未完成的线上会员结账请求时不能反结账。
        /// </summary>
        public bool isAllowReCheckout(string billNo)
        {
            List<bill_checkout_request> requestList = BillsManager.Instance.GetBillRequestList();
            if (requestList != null && requestList.Any(p => p.v_dd_no == billNo))
            {
                ZenrarenMessageBox.ShowWarning("该单据的会员结账请求尚未完成，不能反结账！", "温馨提示");
                return false;
            }
            return true;
        }
        #endregion

        #region 会员结账
        /// <summary>
        /// 结账清空：当前会员和会员结账标记复位。
        /// </summary>
        public void clearMemberCheckoutInfo()
        {
            MemberData = null;
            BuiltCodeNo = "";
            onlyMemberIntegral = false;
            IsMemberCheckout = false;
        }

        /// <summary>
        /// 把当前会员的折扣用到一个商品上
        /// </summary>
        public void memberDataDiscountToItems(SellProductInfoModel productInfo)
        {
            if (MemberData == null || productInfo == null)
            {
                return;
            }
            mem_type lxModel = MemberProfileManager.Instance.getLxModel(MemberData.v_hy_lx_no);
            if (lxModel == null)
            {
                return;
            }
            DiscountManager.Instance.memberDiscount(lxModel, MemberData, new ObservableCollection<SellProductInfoModel> { productInfo }, null);
        }

        /// <summary>
        /// 按当前会员重新计算当前消费商品的积分（后台执行，不卡界面）。
        /// </summary>
        public void memberCheckoutItemInfo()
        {
            mem_data memData = MemberData;
            List<SellProductInfoModel> commodityList = CommodityManger.CurrentCommodityList;
            if (memData == null || commodityList == null || commodityList.Count == 0)
            {
                return;
            }
            Task.Factory.StartNew(() =>
            {
                mem_type lxModel = MemberProfileManager.Instance.getLxModel(memData.v_hy_lx_no);
                IntegralManager.Instance.memberIntegral(lxModel, memData, new ObservableCollection<SellProductInfoModel>(commodityList));
            });
        }

        /// <summary>
        /// 会员卡付款时拆分扣赠送余额和充值余额：先扣赠送（不超过可用赠送金额），其余扣充值。
        /// 付款金额不超过未付金额；余额不够时提示并返回 false。不是会员卡付款时不处理。
        /// </summary>
        public bool calMemberXFMoneyOfKF(VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel payWayModel, mem_data memData, decimal lastMoney, decimal memZsMoney, ref decimal money)
        {
            if (payWayModel == null || memData == null || !payWayModel.IsMember)
            {
                return true;
            }
            if (money > lastMoney)
            {
                money = lastMoney;
            }
            decimal zsMoney = Math.Min(Math.Min(memZsMoney, memData.f_zs_money.GetValueOrDefault()), money);
            if (zsMoney < 0m)
            {
                zsMoney = 0m;
            }
            decimal scMoney = money - zsMoney;
            decimal scUsable = memData.f_sc_money.GetValueOrDefault();
            if (memData.i_qiankuan == 1)
            {
                scUsable += memData.f_max_qk_money.GetValueOrDefault() - memData.f_current_qk_money.GetValueOrDefault();
            }
            if (scMoney > scUsable)
            {
                ZenrarenMessageBox.ShowWarning(string.Format("会员卡余额不足！可付金额：{0}", (zsMoney + scUsable).ToString("0.00")), "温馨提示");
                return false;
            }
            payWayModel.ZsMoney = zsMoney;
            payWayModel.ScMoney = scMoney;
            payWayModel.MemZsMoney = memZsMoney;
            return true;
        }

        /// <summary>
        /// 触摸屏会员付款：整单由会员卡付，先扣赠送余额再扣充值余额。余额不够时提示并返回 false。
        /// </summary>
        public bool calMemberXFMoneyOfKFTouch(mem_data memData, decimal shouldIncomeMoney, ref decimal payMoney, ref decimal usedZSMoney, ref decimal usedYEMoney)
        {
            if (memData == null)
            {
                return false;
            }
            decimal usable = memData.f_total_money.GetValueOrDefault();
            if (memData.i_qiankuan == 1)
            {
                usable += memData.f_max_qk_money.GetValueOrDefault() - memData.f_current_qk_money.GetValueOrDefault();
            }
            if (usable < shouldIncomeMoney)
            {
                ZenrarenMessageBox.ShowWarning(string.Format("会员卡余额不足！可用金额：{0}，应付金额：{1}", usable.ToString("0.00"), shouldIncomeMoney.ToString("0.00")), "温馨提示");
                return false;
            }
            usedZSMoney = Math.Min(memData.f_zs_money.GetValueOrDefault(), shouldIncomeMoney);
            if (usedZSMoney < 0m)
            {
                usedZSMoney = 0m;
            }
            usedYEMoney = shouldIncomeMoney - usedZSMoney;
            payMoney = shouldIncomeMoney;
            return true;
        }

        /// <summary>
        /// 会员结账时写会员消费记录（加到 db，随调用方保存）。
        /// </summary>
        public void saveMemberConsumeInfo(mem_data zlModel, decimal scMoney, decimal zsMoney, decimal qkMoney, decimal XiaoFei, decimal ssMoney, zenraren_vip_proEntitiesConn db)
        {
            if (zlModel == null)
            {
                return;
            }
            mem_consumption consumeModel = new mem_consumption();
            consumeModel.v_dd_no = OrderBillManager.CurrentBillsNo;
            consumeModel.v_hy_lx_name = zlModel.v_hy_lx_name;
            consumeModel.v_hy_lx_no = zlModel.v_hy_lx_no;
            consumeModel.v_hy_name = zlModel.v_name;
            consumeModel.v_hy_no = zlModel.v_no;
            if (PublicVariables.CurrentUser != null)
            {
                consumeModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                consumeModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            }
            consumeModel.f_sc_money = scMoney;
            consumeModel.f_zs_money = zsMoney;
            consumeModel.f_bc_qk_money = qkMoney;
            consumeModel.f_xiaofei_money = XiaoFei;
            consumeModel.f_total_money = ssMoney;
            consumeModel.f_last_total_money = zlModel.f_total_money;
            consumeModel.f_last_sc_money = zlModel.f_sc_money;
            consumeModel.f_last_zs_money = zlModel.f_zs_money;
            consumeModel.f_sum_jifen = zlModel.f_total_jifen;
            consumeModel.t_create_time = DateTime.Now;
            consumeModel.v_card_no = zlModel.v_card_no;
            consumeModel.v_mobile = zlModel.v_mobile;
            consumeModel.i_hy_cp_pc = zlModel.i_hy_cp_pc;
            consumeModel.i_consume_type = 0;
            consumeModel.i_delete = 0;
            consumeModel.f_sum_time = zlModel.i_total_time == null ? null : (decimal?)zlModel.i_total_time.Value;
            List<SellProductInfoModel> commodityList = CommodityManger.CurrentCommodityList;
            if (commodityList != null)
            {
                foreach (SellProductInfoModel info in commodityList)
                {
                    consumeModel.v_consume_content += info.Name + info.Quantity.ToString() + (info.SelectAllProductInfo != null ? info.SelectAllProductInfo.Unit : "份") + ";";
                }
            }
            db.mem_consumption.Add(consumeModel);
        }

        /// <summary>
        /// 会员结账积分：本次积分（checkoutMemberModel.jifen）记入积分明细并加到会员总积分，
        /// 明细另放进 jfScheduleList 交给线上会员结账。
        /// </summary>
        public void saveMemberJifenInfo(mem_data zlModel, mem_type lxModel, VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckoutMemberParam checkoutMemberModel, zenraren_vip_proEntitiesConn db, ref List<Dictionary<string, object>> jfScheduleList, decimal ssMoney)
        {
            if (zlModel == null || checkoutMemberModel == null || checkoutMemberModel.jifen == 0m)
            {
                return;
            }
            mem_integral jifenModel = new mem_integral();
            if (PublicVariables.CurrentUser != null)
            {
                jifenModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                jifenModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            }
            jifenModel.t_create_time = DateTime.Now;
            jifenModel.v_dd_no = OrderBillManager.CurrentBillsNo;
            jifenModel.v_hy_no = zlModel.v_no;
            jifenModel.i_kind = lxModel == null ? null : lxModel.i_integral_kind;
            jifenModel.v_card_no = zlModel.v_card_no;
            jifenModel.v_hy_lx_name = zlModel.v_hy_lx_name;
            jifenModel.v_hy_lx_no = zlModel.v_hy_lx_no;
            jifenModel.v_hy_name = zlModel.v_name;
            jifenModel.f_xf_money = ssMoney;
            jifenModel.f_value = checkoutMemberModel.jifen;
            jifenModel.i_delete = 0;
            db.mem_integral.Add(jifenModel);
            zlModel.f_total_jifen = zlModel.f_total_jifen.GetValueOrDefault() + checkoutMemberModel.jifen;
            mem_data dbModel = db.mem_data.Find(zlModel.pk);
            if (dbModel != null)
            {
                dbModel.f_total_jifen = zlModel.f_total_jifen;
            }
            if (jfScheduleList == null)
            {
                jfScheduleList = new List<Dictionary<string, object>>();
            }
            Dictionary<string, object> jfDic = new Dictionary<string, object>();
            jfDic.Add("ddNo", jifenModel.v_dd_no);
            jfDic.Add("memberNo", jifenModel.v_hy_no);
            jfDic.Add("cardNo", jifenModel.v_card_no);
            jfDic.Add("integral", jifenModel.f_value);
            jfDic.Add("consumeMoney", jifenModel.f_xf_money);
            jfDic.Add("totalIntegral", zlModel.f_total_jifen);
            jfScheduleList.Add(jfDic);
            db.SaveChanges();
        }

        /// <summary>
        /// 会员只积分不付款的结账：写积分，线上会员结账数据里放积分明细。
        /// </summary>
        public void MemberOnlyMemberIntegral(VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckoutMemberParam checkParam, decimal allOrderBillMoney, bool isSendBillSms, zenraren_vip_proEntitiesConn db, ref Dictionary<string, object> webMemberByConfirmCheckoutDic)
        {
            if (MemberData == null || checkParam == null)
            {
                return;
            }
            List<Dictionary<string, object>> jfScheduleList = new List<Dictionary<string, object>>();
            saveMemberJifenInfo(MemberData, checkParam.lxModel, checkParam, db, ref jfScheduleList, allOrderBillMoney);
            if (webMemberByConfirmCheckoutDic == null)
            {
                webMemberByConfirmCheckoutDic = new Dictionary<string, object>();
            }
            webMemberByConfirmCheckoutDic["jfScheduleList"] = jfScheduleList;
        }
        #endregion
    }
}
