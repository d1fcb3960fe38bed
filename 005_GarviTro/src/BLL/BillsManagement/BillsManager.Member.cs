using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        /// <summary>
        /// 会员消费明细：时间段内会员消费记录（卡号、会员编号或姓名含关键字）的账单明细，每条明细一行；
        /// 账单的第一行带消费单号与实收额，其余行不带，按单号计数、按实收额合计时每单只算一次
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="memNo">关键字（空为全部会员）</param>
        public List<MemberConsumptionModel> GetMemberConsumptionRecord(DateTime startTime, DateTime endTime, string memNo)
        {
            List<MemberConsumptionModel> modelList = new List<MemberConsumptionModel>();
            string key = memNo ?? "";
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                List<mem_consumption> consumptions = db.mem_consumption.Where(a => a.t_create_time >= startTime && a.t_create_time <= endTime)
                    .OrderBy(a => a.t_create_time).ToList()
                    .Where(a => (a.v_card_no ?? "").Contains(key) || (a.v_hy_no ?? "").Contains(key) || (a.v_hy_name ?? "").Contains(key)).ToList();
                List<string> ddnos = consumptions.Where(a => !string.IsNullOrEmpty(a.v_dd_no)).Select(a => a.v_dd_no).Distinct().ToList();
                List<bill_order_item> items = db.bill_order_item.Where(a => ddnos.Contains(a.v_bill_no)).OrderBy(a => a.pk).ToList();
                foreach (mem_consumption consumption in consumptions)
                {
                    List<bill_order_item> billItems = items.Where(a => a.v_bill_no == consumption.v_dd_no).ToList();
                    if (billItems.Count == 0)
                    {
                        modelList.Add(NewMemberConsumptionModel(consumption, null, true));
                        continue;
                    }
                    for (int i = 0; i < billItems.Count; i++)
                    {
                        modelList.Add(NewMemberConsumptionModel(consumption, billItems[i], i == 0));
                    }
                }
            }
            return modelList;
        }

        private static MemberConsumptionModel NewMemberConsumptionModel(mem_consumption consumption, bill_order_item item, bool isFirst)
        {
            MemberConsumptionModel model = new MemberConsumptionModel();
            model.MemNo = consumption.v_hy_no;
            model.MemName = consumption.v_hy_name;
            model.MemCardNo = consumption.v_card_no;
            model.MemTypeName = consumption.v_hy_lx_name;
            model.OperatorName = consumption.v_operator_name;
            model.Time = consumption.t_create_time.GetValueOrDefault();
            if (isFirst)
            {
                model.BillsNo = consumption.v_dd_no;
                model.SKMoney = consumption.f_xiaofei_money.GetValueOrDefault().ToString();
            }
            if (item == null)
            {
                return model;
            }
            model.GoodsNo = item.v_goods_no;
            model.GoodsName = item.v_goods_name;
            model.GoodsTypeName = item.v_type_name;
            model.GoodsAmount = item.f_amount.GetValueOrDefault();
            model.GoodsSpecs = item.v_specs;
            model.GoodsPrice = item.f_price.GetValueOrDefault();
            model.GoodsMemPrice = item.f_member_price.GetValueOrDefault();
            model.GoodsDiscount = item.i_discount.GetValueOrDefault().ToString();
            model.SSMoney = item.f_total_money.GetValueOrDefault();
            model.EmpCommissionInfor = item.v_commission_staff_name;
            model.SalesInfor = item.i_order_operator_name;
            // 商品（i_goods_type 1）计入商品额，服务项目（0）计入服务额
            if (item.i_goods_type == 1)
            {
                model.SPMoney = model.SSMoney;
            }
            else if (item.i_goods_type == 0)
            {
                model.FWMoney = model.SSMoney;
            }
            return model;
        }
    }
}
