/*
 * Handles two client requests, a shift handover and a group door-card setup, each arriving as an
 * untyped object that is cast to its request model. Both read and update shift records through
 * HandInfoManager and BllHandInfoManager. On success they broadcast a text summary to UDPMiaoPort
 * and then reply through ConnectBase.SendHttpResult to the shared ipendpoint. Every path through
 * either method sends exactly one HTTP reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElmeVia.Models.Model.APPManagerParameter;
using ElmeVia.Modules.StaticVariables;
using GarviTro.BLL.BaseDataManagement;
using static ElmeVia.Modules.StaticVariables.PublicVariables;
using ElmeVia.Modules.HandManagers;
using BelleRa.Model;
using GarviTro;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.Printing;

namespace ElmeVia.Modules.APPManager
{
    /// <summary>
    /// 客户端直接通信
    /// </summary>
    public partial class WebManagerAPP
    {
        #region 1.2.1	交接班
        /// <summary>
        /// 交接班
        /// </summary>
        /// <param name="e"></param>
        private static void HandTransferAccounts(object e)
        {
            //1. 获取订单数据
            base_hand_info oldData = null, handData = null;
            var remark = "";
            // Fills oldData and handData by ref and sets remark; on failure remark becomes the
            // text of the fail reply.
            bool iResult = HandInfoManager.IsTransferAccountsHand(((Models.Model.APPManagerParameter.HandTransferAccountsModelClass)e).pastHandNo, ((Models.Model.APPManagerParameter.HandTransferAccountsModelClass)e).handNo, ref oldData, ref handData, out remark);

            //2. 返回结果
            Dictionary<string, object> response;
            StringBuilder stringResult = new StringBuilder();
            if (iResult)
            {
                // The summary is built only on success, because it reads fields of oldData and
                // handData.
                stringResult.Append($"交接班为: {CurrentUser.f_user_name}({CurrentUser.f_user_id}), ");
                stringResult.Append($"上一班: {oldData.f_hand_no},");
                stringResult.Append($"金额: {oldData.f_dd_money.Value}, 人员: {oldData.f_user_name}; ");
                stringResult.Append($"当前班: {handData.f_hand_no},");
                // The difference is current minus previous money, formatted to two decimals; for
                // example, 150.5 − 100 gives "50.50".
                stringResult.Append($"金额: {handData.f_dd_money.Value}, 人员: {handData.f_user_name}, 差额: {(handData.f_dd_money.Value - oldData.f_dd_money.Value).ToString("0.00")}");
                if (((Models.Model.APPManagerParameter.HandTransferAccountsModelClass)e).retainHand != "无")
                {
                    stringResult.Append($"; 留存班次: {oldData.f_hand_no}");
                }
                string userName;
                userName = oldData.f_user_name;
                bool isRetainHand = ((Models.Model.APPManagerParameter.HandTransferAccountsModelClass)e).retainHand == "无" ? false : true;
                HandInfoManager.UpdateINfo(((HandManager)BllHandInfoManager).GetModel(), oldData, handData, isRetainHand);
                sendUdp(UDPMiaoPort, stringResult.ToString(), 0);

                remark = "交接班成功";
                response = CreateResponse(((Models.Model.APPManagerParameter.HandTransferAccountsModelClass)e).bizNo, InfoStatusType.success, remark);
                response.Add("pastHandNo", oldData.f_hand_no);
                response.Add("pastUserName", userName);
                response.Add(HAND_NO, handData.f_hand_no);
                response.Add(USERNAME, handData.f_user_name);
                response.Add(RETAIN_HAND, ((Models.Model.APPManagerParameter.HandTransferAccountsModelClass)e).retainHand);
                // If the reloaded record is null, SYSTEM_OPERATION is sent as an empty string
                // instead of a user name.
                oldData = (base_hand_info)((HandManager)BllHandInfoManager).GetModel(oldData.f_hand_no);
                if (oldData == null)
                {
                    response.Add(SYSTEM_OPERATION, "");
                }
                else
                {
                    response.Add(SYSTEM_OPERATION, oldData.f_user_name);
                }
            }
            else
            {
                response = CreateResponse(((Models.Model.APPManagerParameter.HandTransferAccountsModelClass)e).bizNo, InfoStatusType.fail, remark);
            }
            ConnectBase.SendHttpResult((ipendpoint), response);
        }
        #endregion

        #region 1.2.2 开关班组门卡
        /// <summary>
        /// 开关班组门卡
        /// </summary>
        /// <param name="e"></param>
        private static void HandGroupCards(object e)
        {
            string remark = "";
            base_hand_info handData;
            List<string> idHand;

            List<base_hand_info> resultData;
            Dictionary<string, object> response = null;

            // An unknown shift number ends the request with a fail reply.
            if ((handData = (base_hand_info)(((HandManager)BllHandInfoManager).GetModel(((Models.Model.APPManagerParameter.HandGroupCardsModelClass)e).handNo))) == null)
            {
                //班次号不存在
                remark = "班次号不存在";
                response = CreateResponse(((Models.Model.APPManagerParameter.HandGroupCardsModelClass)e).bizNo, InfoStatusType.fail, remark);
                ConnectBase.SendHttpResult((ipendpoint), response);
                return;
            }
            // The group number is required because it is copied onto every accepted shift below.
            if (string.IsNullOrEmpty(handData.f_zuhao))
            {
                remark = "班组号不存在";
                response = CreateResponse(((Models.Model.APPManagerParameter.HandGroupCardsModelClass)e).bizNo, InfoStatusType.fail, remark);
                ConnectBase.SendHttpResult((ipendpoint), response);
                return;
            }

            List<base_hand_info> _data = new List<base_hand_info>();

            foreach (Models.Model.APPManagerParameter.OpenHandModelClassDataHandList x in ((Models.Model.APPManagerParameter.HandGroupCardsModelClass)e).handList)
            {
                base_hand_info updateData = (base_hand_info)((HandManager)BllHandInfoManager).GetModel(x.handNo);
                if (!HandInfoManager.IsGroupHandCardMessage(updateData, handData.f_zuhao, out (remark)))
                {
                    continue;
                }
                _data.Add(updateData);
            }

            var allHandNo = "";
            idHand = new List<string>();
            // The requesting shift goes first, so for request A with accepted B and C the reply's
            // zuhao is "A,B,C".
            idHand.Add(handData.f_hand_no);
            foreach (var item in _data)
            {
                idHand.Add(item.f_hand_no);
                // Each accepted record takes the group number and is saved one at a time.
                item.f_zuhao = handData.f_zuhao;
                ((HandManager)BllHandInfoManager).Update(item);
                // Entries are formatted as userId_handNo followed by a comma, and the trailing
                // comma is kept here, unlike in oldHandNo.
                allHandNo = $"{allHandNo}{item.f_user_id}_{item.f_hand_no},";
            }

            var oldHandNo = "";
            // This query runs after the Update calls above. A null or empty result leaves
            // oldHandNo as an empty string in the broadcast.
            if ((resultData = ((HandManager)Modules.StaticVariables.PublicVariables.BllHandInfoManager).GetZuHaoNoHandModel(handData.f_zuhao)) != null && resultData.Count > 0)
            {
                foreach (var item in resultData)
                {
                    oldHandNo = $"{oldHandNo}{item.f_user_id}_{item.f_hand_no},";
                }
                // The trailing comma left by the loop is removed.
                oldHandNo = oldHandNo.TrimEnd(',');
            }

            sendUdp(UDPMiaoPort, string.Format("采集卡触发班组, 操作员: {0}({1}), 班次: {2} 班组: {3}, 原班次: {4}", CurrentUser.f_user_name, CurrentUser.f_user_id, allHandNo, handData.f_zuhao, oldHandNo), 0);
            remark = "班组设置成功";
            response = CreateResponse(((Models.Model.APPManagerParameter.HandGroupCardsModelClass)e).bizNo, InfoStatusType.success, remark);
            response.Add("zuhao", string.Join(",", idHand));
            ConnectBase.SendHttpResult((ipendpoint), response);
        }
        #endregion
    }
}
