/*
 * Records points earned on a member's spending and can turn those points into stored balance.
 * saveMemberJifenInfo works out the points, sends the member and the point record to the web
 * service, and saves them locally only if the service accepts them. It then copies the new totals
 * onto the consumption record named by PublicVariables.CurrentConsumptionPk. When the member type
 * turns on automatic conversion, it passes the points to integralAutoChangeBalance. That method
 * turns the points into gift money and records the conversion as a recharge through
 * saveIntegralRechargeRecord.
 */
using System;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using ElmeVia.Modules.WebManager;
using QuaviNex;
using QuaviNex.Log;
namespace ElmeVia.Modules.AccessGate
{
    public partial class AccessGateOperation
    {
        /// <summary>
        /// 保存会员积分数据
        /// </summary>
        /// <param name="zlModel">资料信息</param>
        /// <param name="jifen">积分</param>
        /// <param name="isFastConsumption">是否快速输入 true 是   false 不是</param>
        /// <param name="xiaoFeiMoney">快速消费金额</param>
        public static void saveMemberJifenInfo(mem_data zlModel, mem_type lxModel, decimal jifen, bool isFastConsumption = false, decimal xiaoFeiMoney = 0)
        {
            mem_integral integralModel;
            mem_consumption xfModel;
            mem_integration_rule integralRuleModel;
            // Stays zero when the type's rule says spending earns no points, so the ratio below
            // then gives zero points.
            decimal integral = default(decimal);
            int intKind = 1;
            // This is zero with two decimal places. Decimal comparison ignores scale, so it works
            // the same as a plain 0.
            decimal minValule = new decimal(0, 0, 0, false, 2);
            string result;
            integralModel = new mem_integral();
            integralModel.i_operator_pk = PublicVariables.CurrentUser.i_pk;
            integralModel.vch_operator_name = PublicVariables.CurrentUser.vch_name;
            integralModel.t_create_time = DateTime.Now;
            integralModel.vch_consumption_pk = PublicVariables.CurrentConsumptionPk;
            integralModel.vch_member_pk = zlModel.vch_pk;
            integralModel.i_kind = lxModel.i_integral_kind;
            integralModel.vch_card_no = zlModel.vch_card_no;
            integralModel.vch_member_name = zlModel.vch_member_name;
            integralModel.vch_local_pk = zlModel.vch_local_pk;
            integralModel.f_xf_money = xiaoFeiMoney;
            integralModel.vch_local_name = zlModel.vch_local_name;
            // In fast entry the caller's jifen is kept as given. It is also kept when no rule
            // exists or the type's integral kind is not 1.
            if (isFastConsumption == false)
            {
                // The rule is looked up by the member type's key. At most one rule is used per
                // type.
                integralRuleModel = ZenrarenDatabaseEntityManager.Instance.queryEntity<mem_integration_rule>((f) => f.i_leixing_pk == lxModel.i_pk);
                if (integralRuleModel != null)
                {
                    if (integralRuleModel.i_hyxf_bjf == 0)
                        integral = xiaoFeiMoney;
                    else
                        integral = 0;
                    if (lxModel.i_integral_kind == intKind)
                    {
                        // Both ratio values must be positive, which also keeps the division below
                        // from dividing by zero. Otherwise jifen is left as passed in.
                        if (integralRuleModel.f_xiaofei_money > minValule && integralRuleModel.f_jifei_value > minValule)
                        {
                            // Points are spending divided by the money step, times the points per
                            // step. Spending 50 with a rule of 10 money to 2 points gives 50 / 10
                            // * 2 = 10 points.
                            jifen = Convert.ToDecimal(integral / integralRuleModel.f_xiaofei_money * integralRuleModel.f_jifei_value);
                        }
                        // The result of limitMemberIntegral replaces the points before any
                        // rounding.
                        jifen = limitMemberIntegral(jifen, integralRuleModel, zlModel);
                        if (lxModel.i_jfqz == intKind)
                        {
                            // Formatting with "0" rounds to a whole number, so 12.5 becomes 13.
                            // Zero formats as "0", which Convert.ToDecimal parses.
                            jifen = Convert.ToDecimal(jifen.ToString("0"));
                        }
                    }
                }
            }
            // The record stores the final points after the ratio, the limit and any rounding.
            integralModel.f_value = jifen;
            // The member's running total is raised here before the remote call. It is only saved
            // locally if that call succeeds.
            zlModel.f_total_jifen = (zlModel.f_total_jifen + jifen);
            result = "";
            // A false result from the web service ends the method. No point record is added, the
            // consumption record is not touched and no conversion runs.
            if (((WebServiceManager)ZenrarenDatabaseEntityManager.Instance).UpdateMemberIntegral(zlModel, integralModel, out result) == false)
                return;
            // The point record is added locally and then uploaded by its key.
            ZenrarenDatabaseEntityManager.Instance.addEntity(integralModel);
            ZenrarenDatabaseEntityManager.Instance.updateEntity(zlModel);
            ((WebServiceManager)ZenrarenDatabaseEntityManager.Instance).UploadMemberIntegral(integralModel.vch_pk);

            //更新消费记录
            xfModel = ZenrarenDatabaseEntityManager.Instance.queryEntity<mem_consumption>((f) => f.vch_pk == PublicVariables.CurrentConsumptionPk);
            // The consumption record gets the points earned this time and snapshots of the
            // member's money and point totals after this change.
            xfModel.f_jifen = jifen;
            xfModel.f_last_total_money = zlModel.f_total_money;     //最终剩余总金额
            xfModel.f_sum_jifen = zlModel.f_total_jifen;
            ZenrarenDatabaseEntityManager.Instance.updateEntity(xfModel);

            // Conversion runs only after the earned points are fully saved. It is handed the
            // points from this visit only, not the member's whole total.
            if (lxModel.i_zdzye == intKind)//积分自动转余额
            {
                integralAutoChangeBalance(lxModel, zlModel, jifen);
            }
        }

        /// <summary>
        /// 积分自动兑换余额
        /// </summary>
        public static void integralAutoChangeBalance(mem_type hylxModel, mem_data modelMemberInfo, decimal integral)
        {
            mem_integral integralModel;
            string result;
            decimal minValue = new decimal(0, 0, 0, false, 2);

            // With either model missing, nothing is recorded.
            if (hylxModel == null || modelMemberInfo == null)
                return;
            // Zero points or a zero conversion rate ends the method early, which also keeps the
            // division below from dividing by zero.
            if (integral == 0 || hylxModel.f_jf_zcz == minValue)
                return;

            //------积分记录------
            integralModel = new mem_integral();
            integralModel.t_create_time = DateTime.Now;
            integralModel.vch_card_no = modelMemberInfo.vch_card_no;
            integralModel.vch_member_name = modelMemberInfo.vch_member_name;
            integralModel.vch_local_pk = modelMemberInfo.vch_local_pk;
            integralModel.vch_local_name = modelMemberInfo.vch_local_name;
            integralModel.vch_member_pk = modelMemberInfo.vch_pk;
            integralModel.vch_operator_name = PublicVariables.CurrentUser.vch_name;
            integralModel.i_operator_pk = PublicVariables.CurrentUser.i_pk;
            // The kind is set to 7 here instead of using the member type's kind as
            // saveMemberJifenInfo does.
            integralModel.i_kind = 7;
            integralModel.f_value = Convert.ToDecimal(integral);
            // Money is points divided by the rate: 100 points at a rate of 10 gives 10.
            integralModel.f_exchange_money = integral / hylxModel.f_jf_zcz;
            // The converted money goes to both the total balance and the gift money balance.
            modelMemberInfo.f_total_money = modelMemberInfo.f_total_money + integralModel.f_exchange_money;
            modelMemberInfo.f_zs_money = modelMemberInfo.f_zs_money + integralModel.f_exchange_money;

            // f_value holds the converted points as a positive amount and is taken away from the
            // point total.
            modelMemberInfo.f_total_jifen = (modelMemberInfo.f_total_jifen - integralModel.f_value);
            result = "";

            // If the service rejects the change, no recharge or point record is saved locally, and
            // the method returns without logging.
            if (((WebServiceManager)ZenrarenDatabaseEntityManager.Instance).UpdateMemberIntegral(modelMemberInfo, integralModel, out result) == false)
                return;

            //------充值记录------
            saveIntegralRechargeRecord(integralModel, modelMemberInfo);
            ZenrarenDatabaseEntityManager.Instance.addEntity(integralModel);
            ((WebServiceManager)ZenrarenDatabaseEntityManager.Instance).UploadMemberIntegral(integralModel.vch_pk);
            //更新会员表
            ZenrarenDatabaseEntityManager.Instance.updateEntity(modelMemberInfo);
            // Logs the member key with an empty message.
            LogHelper.writeLog("", modelMemberInfo.vch_pk + "", 0);
        }

        /// <summary>
        /// 保存积分兑换的充值记录
        /// </summary>
        private static void saveIntegralRechargeRecord(mem_integral integralModel, mem_data modelMemberInfo)
        {
            // The amount for this time, the donated amount and the paid amount all equal the
            // converted money. The totals are read from the member after the conversion, so they
            // are balances after the recharge.
            mem_recharge_record rechargeModel = new mem_recharge_record()
            {
                f_benci_money = integralModel.f_exchange_money,
                f_donate_money = integralModel.f_exchange_money,
                f_sc_total_money = modelMemberInfo.f_sc_money,
                f_zs_total_money = modelMemberInfo.f_zs_money,
                //充值后总金额
                f_total_money = modelMemberInfo.f_total_money,
                //操作员
                i_operator_pk = integralModel.i_operator_pk,
                vch_card_no = modelMemberInfo.vch_card_no,
                vch_member_name = modelMemberInfo.vch_member_name,
                //营业区
                vch_local_pk = modelMemberInfo.vch_local_pk,
                vch_local_name = modelMemberInfo.vch_local_name,
                vch_mcc_member_pk = modelMemberInfo.vch_pk,
                vch_operator_name = integralModel.vch_operator_name,
                vch_bz = integralModel.vch_pk,
                vch_pay_name = "",
                i_pay_kind = 4,
                t_pay_time = DateTime.Now,
                f_pay_money = integralModel.f_exchange_money,
                i_operation_type = 15
            };
            // The record is saved locally first and then uploaded by its key.
            ZenrarenDatabaseEntityManager.Instance.addEntity(rechargeModel);
            ((WebServiceManager)ZenrarenDatabaseEntityManager.Instance).UploadRechargeRecord(rechargeModel.vch_pk);
        }
    }
}
