/*
 * Records member account activity for the access gate. It stages an operation-log row in a
 * caller-supplied context and saves a consumption row through the local web manager. It also
 * records points (integral) rows, which are committed through the web service before the local and
 * enterprise copies are updated. saveMemberJifenInfo only sends anything when
 * IsUpdateMemberIntegral reports success, and the consumption row it fills in is the kind
 * saveMenberXfInfo returns. The current user from PublicVariables is stamped as operator on each
 * record, and getUniquenessIDString builds a random-prefixed timestamp string.
 */
using System;
using ZXing;
using ZXing.Common;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.WebManager;
using ObleTra.Common;
using VallaNia.Models.Model;
using GarviTro;
using ElmeVia.Modules.StaticVariables;
using IxdaVio.Model;
using GarviTro.Common;
using QuaviNex.Common;
using IxdaVio;
using IxdaVio.Common;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Printing;

namespace ElmeVia.Modules.AccessGate
{
    public partial class AccessGateOperation
    {
        /// <summary>
        /// Stages an operation row of type 19 that snapshots the member's current balances and time
        /// next to the amounts passed in. It only calls Add, so the row is written only when the
        /// caller saves db. Any exception is swallowed, so a failure leaves no row and gives no
        /// signal.
        /// </summary>
        public static void addMemberOperatorTimeRecord(mem_data hyModel, zenraren_vip_proEntitiesConn db, decimal f_money = 0, string v_mark = "", decimal czScMoney = 0, decimal czZcMoney = 0, decimal czTotalZcMoney = 0, decimal czTime = 0)
        {
            try
            {
                // Caps the remark at 250 characters, so a 300-character remark keeps its first
                // 250; a null remark passes through unchanged.
                if (v_mark != null && v_mark.Length > 250)
                {
                    v_mark = v_mark.Substring(0, 250);
                }
                mem_manage_operation bean = new mem_manage_operation();
                bean.i_mem_pk = hyModel.pk;
                bean.f_sy_total_money = hyModel.f_total_money;
                bean.f_sy_sc_money = hyModel.f_sc_money;
                bean.f_sy_zc_money = hyModel.f_zs_money;
                bean.f_sy_time = (decimal)hyModel.i_total_time;
                bean.f_money = f_money;
                bean.i_operation_type = 19;
                bean.t_create_time = DateTime.Now;
                bean.i_operator_pk = PublicVariables.CurrentUser.pk;
                bean.v_operator_name = PublicVariables.CurrentUser.v_account;
                bean.f_cz_zc_money = czZcMoney;
                bean.f_cz_sc_money = czScMoney;
                // The czTotalZcMoney argument is stored as the changed total money.
                bean.f_cz_total_money = czTotalZcMoney;
                bean.f_cz_time = czTime;
                bean.v_mark = v_mark;
                db.mem_manage_operation.Add(bean);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Creates a consumption row of consume type 1 with every money field set to zero and saves
        /// it locally. It returns the row so saveMemberJifenInfo can later write the points and
        /// totals into it.
        /// </summary>
        public static mem_consumption saveMenberXfInfo(mem_data zlModel, string ddno)
        {
            mem_consumption bean = new mem_consumption();

            bean.i_mem_pk = zlModel.pk;
            bean.v_card_no = zlModel.v_card_no;
            bean.v_name = zlModel.v_name;
            bean.i_type_pk = zlModel.i_type_pk;
            bean.v_phone = zlModel.v_phone;
            bean.v_mem_no = zlModel.v_mem_no;
            bean.v_dd_no = ddno;
            bean.f_zs_money = 0;
            bean.f_bc_qk_money = 0;
            bean.f_sc_money = 0;
            bean.f_total_money = 0;
            bean.f_xiaofei_money = 0;
            bean.t_create_time = DateTime.Now;
            bean.i_consume_type = 1;
            bean.i_hy_cp_pc = zlModel.i_hy_cp_pc;
            bean.i_operator_pk = PublicVariables.CurrentUser.pk;
            bean.v_operator_name = PublicVariables.CurrentUser.v_account;

            LocalWebManager.Instance.addMembXfInfo(bean);

            return bean;
        }

        /// <summary>
        /// 保存会员积分
        /// </summary>
        /// <param name="zlModel"></param>
        /// <param name="lxModel"></param>
        /// <param name="xfModel"></param>
        /// <param name="jifen"></param>
        public static void saveMemberJifenInfo(mem_data zlModel, mem_type lxModel, mem_consumption xfModel, decimal jifen)
        {
            // Nothing is recorded when the member type is missing or its integral kind is 0.
            if (lxModel == null)
            {
                return;
            }

            if (lxModel.i_integral_kind == 0)
            {
                return;
            }

            mem_integral bean = new mem_integral();
            bean.i_mem_pk = zlModel.pk;
            bean.f_value = jifen;
            bean.t_create_time = DateTime.Now;
            bean.i_operator_pk = PublicVariables.CurrentUser.pk;
            bean.v_operator_name = PublicVariables.CurrentUser.v_account;
            bean.i_kind = lxModel.i_integral_kind;
            bean.v_phone = zlModel.v_phone;
            bean.v_card_no = zlModel.v_card_no;
            bean.v_name = zlModel.v_name;
            bean.i_type_pk = zlModel.i_type_pk;

            if (xfModel != null)
            {
                bean.i_consumption_pk = xfModel.pk;
            }

            // The member's total is raised in memory before the remote update, so if that update
            // fails the model still carries the added points.
            zlModel.f_total_jifen = zlModel.f_total_jifen + jifen;
            bool result = IsUpdateMemberIntegral(zlModel, bean);
            // When the remote update fails, no local, enterprise or upload call is made and the
            // consumption row is left untouched.
            if (!result)
            {
                return;
            }

            //发信息出去，更新数据库
            LocalWebManager.Instance.UpdateMemberInfo(zlModel);
            EntWebManager.Instance.addMembIntegralInfo(bean);
            ((WebServiceManager)WebServiceManager.Instance).UploadMemberIntegral(bean.pk);

            if (xfModel != null)
            {
                // Copies the points, the member's total money and the new points total into the
                // consumption row, then saves it again locally.
                xfModel.f_jifen = jifen;
                xfModel.f_last_total_money = zlModel.f_total_money;
                xfModel.f_sum_jifen = zlModel.f_total_jifen;
                LocalWebManager.Instance.UpdateMembXfInfo(xfModel);
            }

        }

        /// <summary>
        /// 判读是否更新积分
        /// </summary>
        /// <param name="zlModel"></param>
        /// <param name="jfModel"></param>
        /// <returns></returns>
        public static bool IsUpdateMemberIntegral(mem_data zlModel, mem_integral jfModel)
        {
            bool result = false;
            string err = "";
            // Only the success flag is returned; the error text in err is discarded.
            result = ((WebServiceManager)WebServiceManager.Instance).UpdateMemberIntegral(zlModel, jfModel, out err);

            return result;
        }

        public static string getUniquenessIDString()
        {
            string strSeconds = "";
            Random rSleep = new Random();
            DateTime currentTime = PublicMethod.GetDateTimeNow();

            try
            {
                strSeconds = currentTime.ToString("yyyyMMddHHmmssfff");
                // Prefixes a random number from 1 to 999 to the 17-digit timestamp, so a prefix of
                // 42 gives a 19-digit string. Because the prefix has 1 to 3 digits, the result is
                // 18 to 20 characters long. If formatting throws, the empty string is returned.
                strSeconds = "" + (rSleep.Next(1, 1000)).ToString() + strSeconds;
            }
            catch
            {

            }
            return strSeconds;
        }

    }


}
