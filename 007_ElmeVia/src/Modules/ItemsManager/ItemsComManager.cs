/*
 * Gives away part or all of a prestored bill line's quantity and records the gift.
 * zengSongItemInfo picks a branch: a partial gift lowers the line's quantity and adds a zero-money
 * gift record through AddGiftRecord, while a gift of the whole quantity or more marks the line
 * itself with status 2 and zero money. Package lines (i_item_classify 2) repeat the change on
 * their linked lines. After either branch the bill's money is recalculated.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using GarviTro.BLL.BillsManagement;
using GarviTro;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.ItemsManager
{
    /// <summary>
    /// 收费项 通用管理类
    /// </summary>
    public partial class ItemsComManager
    {
        
        public void zengSongItemInfo(decimal Amount, bill_prestore_item prestoreItem)
        {
            // A null line returns at once, so no bill recalculation happens.
            if (prestoreItem == null)
            {
                return;
            }

            //判断是否修改数量
            if (prestoreItem.f_amount > Amount)
            {
                prestoreItem.f_amount -= Amount;
                prestoreItem.f_total_money = prestoreItem.f_amount * prestoreItem.f_modify_price;

                BillsManager billMgr = new BillsManager();
                // The log entry, the gift record and the linked-line changes happen only when the
                // update of the main line reports success.
                if (billMgr.UpdatePrestoreItem(prestoreItem))
                {
                    // This text goes only to the logger. It holds shop number, operator, line pk
                    // and key.
                    string log = string.Format("DELETE FROM bill_prestore_item WHERE  t_tr_place='{0}' and i_operator_pk='{1}' and i_prestore_item_pk='{2}' and s_code<>'{3}'", new object[] { ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_shop_no, ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_operator_pk, prestoreItem.pk, prestoreItem.v_dishes_key, Amount });
                    QuaviNex.Log.LogHelper.WriteLog("LOG_TITLE", log, 0);

                    // The returned key is passed to each linked line's gift record. If the add
                    // failed it is null, and those records keep the relevance key cloned from
                    // their own line.
                    string giftRecord = AddGiftRecord(prestoreItem, Amount, null);

                    if (prestoreItem.i_item_classify == 2)
                    {
                        // Package lines get i_item_classify 2 in AddPrestoreItem, so only
                        // package lines reach this branch. Each line linked to the package
                        // has the same gifted quantity taken off and gets its own gift record,
                        // chained to the main line's record.
                        List<bill_prestore_item> prestoreItemsColl = new BillsManager().GetPrestoreItemsTaoCanModel(prestoreItem.v_dishes_key);
                        if (prestoreItemsColl != null)
                        {
                            if (prestoreItemsColl.Count() > 0)
                            {
                                foreach (bill_prestore_item item in prestoreItemsColl)
                                {
                                    // Only the quantity of each linked line is lowered. Its total
                                    // money is not recalculated here.
                                    item.f_amount -= Amount;
                                    new BillsManager().UpdatePrestoreItem(item);

                                    AddGiftRecord(item, Amount, giftRecord);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Here f_amount stays as it was, so the log below records the line's full quantity
                // and not the requested Amount.
                prestoreItem.i_status = 2;

                prestoreItem.f_total_money = 0;

                BillsManager billMgr = new BillsManager();
                billMgr.UpdatePrestoreItem(prestoreItem);

                string log = string.Format("DELETE FROM bill_prestore_item WHERE  t_tr_place='{0}' and i_operator_pk='{1}' and i_prestore_item_pk='{2}' and s_code<>'{3}'", new object[] { ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_shop_no, ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_operator_pk, prestoreItem.pk, prestoreItem.v_dishes_key, prestoreItem.f_amount });
                QuaviNex.Log.LogHelper.WriteLog("LOG_TITLE", log, 0);

                LoadItemData(prestoreItem, false);

                // Voiding a package line also voids every line linked to it. Their totals
                // and amounts are left as they are.
                if (prestoreItem.i_item_classify == 2)
                {
                    List<bill_prestore_item> prestoreItemsColl = new BillsManager().GetPrestoreItemsTaoCanModel(prestoreItem.v_dishes_key);
                    if (prestoreItemsColl != null)
                    {
                        if (prestoreItemsColl.Count() > 0)
                        {
                            foreach (bill_prestore_item item in prestoreItemsColl)
                            {
                                item.i_status = 2;

                                new BillsManager().UpdatePrestoreItem(item);

                                LoadItemData(item, false);
                            }
                        }
                    }
                }
            }

            // This runs after either branch, and uses the line's bill number to recompute that
            // bill's money.
            Instance.calculateBillMoeny(prestoreItem.v_bills_no);
        }

        /// <summary>
        /// 赠送记录：赠送的数量作为一行赠送状态（i_status 2，金额 0）的预存项目记入账单，
        /// relevanceKey 不为空时关联到主项目的赠送记录；返回这行的 v_dishes_key
        /// </summary>
        private string AddGiftRecord(bill_prestore_item prestoreItem, decimal Amount, string relevanceKey)
        {
            // Working on a deep copy leaves the source line's fields untouched, because every
            // field set below changes only the copy.
            bill_prestore_item giftItem = GarviTro.Common.CloneExtends.DeepCloneObject(prestoreItem);
            giftItem.pk = 0;
            giftItem.f_amount = Amount;
            giftItem.f_total_money = 0;
            giftItem.i_status = 2;
            giftItem.t_create_time = DateTime.Now;
            // A fresh key gives the record its own identity. This key is what linked lines' gift
            // records store as their relevance key.
            giftItem.v_dishes_key = Guid.NewGuid().ToString();
            if (relevanceKey != null)
            {
                giftItem.v_relevance_key = relevanceKey;
            }
            // On a failed add, the copy is never loaded and null is returned.
            if (!BillsManager.Instance.AddPrestoreItem(giftItem))
            {
                return null;
            }
            LoadItemData(giftItem, true);
            return giftItem.v_dishes_key;
        }
    }

}
