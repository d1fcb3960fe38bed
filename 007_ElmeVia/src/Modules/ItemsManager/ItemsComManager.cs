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
        
        /// <summary>
        /// Gifts Amount of a bill line. If it is less than the line's quantity, the amount is
        /// reduced. Otherwise the line is voided. The change is saved, logged and passed on to
        /// linked package lines. A null line is ignored.
        /// </summary>
        public void zengSongItemInfo(decimal Amount, bill_prestore_item prestoreItem)
        {
            if (prestoreItem == null)
            {
                return;
            }

            //判断是否修改数量
            if (prestoreItem.f_amount > Amount)
            {
                prestoreItem.f_amount -= Amount;
                // The total is recomputed from the edited price, not the list price. For example,
                // with 5 at 12.00, gifting 2 leaves 3 and a total of 36.00.
                prestoreItem.f_total_money = prestoreItem.f_amount * prestoreItem.f_modify_price;

                BillsManager billMgr = new BillsManager();
                if (billMgr.EditBillPrestore(prestoreItem))
                {
                    // The log text is only written to the log. It is not run against the database.
                    string log = string.Format("DELETE FROM bill_prestore_item WHERE  t_tr_place='{0}' and i_operator_pk='{1}' and i_prestore_item_pk='{2}' and s_code<>'{3}'", new object[] { ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_place_pk, ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_operator_pk, prestoreItem.i_prestore_item_pk, prestoreItem.s_code, Amount });
                    QuaviNex.IOCHelper.TzxWriteLog("LOG_TITLE", log, 0);

                    // The returned record is passed to the gift records for the linked lines, so
                    // they point back to this gift.
                    string giftRecord = AddGiftRecord(prestoreItem, Amount, null);

                    if (prestoreItem.s_promotion_info == "双童")
                    {
                        // Package lines are tagged with this promotion value in AddPrestoreItem,
                        // so only package lines reach this branch. Each linked line in the room
                        // has the same gifted quantity taken off and gets its own gift record,
                        // chained to the main line's record.
                        List<bill_prestore_item> prestoreItemsColl = new BillsManager().GetPrestoreItemsTaoCanModel(prestoreItem.s_room_pk);
                        if (prestoreItemsColl != null)
                        {
                            if (prestoreItemsColl.Count() > 0)
                            {
                                foreach (bill_prestore_item item in prestoreItemsColl)
                                {
                                    item.f_amount -= Amount;
                                    new BillsManager().EditBillPrestore(item);

                                    AddGiftRecord(item, Amount, giftRecord);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // The gifted quantity covers the whole line (equal to or above f_amount), so the
                // line is voided with status 2 and zero total instead of being brought to zero or
                // below. f_amount keeps its old value.
                prestoreItem.i_status = 2;

                prestoreItem.f_total_money = 0;

                BillsManager billMgr = new BillsManager();
                billMgr.EditBillPrestore(prestoreItem);

                string log = string.Format("DELETE FROM bill_prestore_item WHERE  t_tr_place='{0}' and i_operator_pk='{1}' and i_prestore_item_pk='{2}' and s_code<>'{3}'", new object[] { ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_place_pk, ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_operator_pk, prestoreItem.i_prestore_item_pk, prestoreItem.s_code, prestoreItem.f_amount });
                QuaviNex.IOCHelper.TzxWriteLog("LOG_TITLE", log, 0);

                LoadItemData(prestoreItem, false);

                // Voiding a package line also voids every linked line in the room. Their totals
                // and amounts are left as they are.
                if (prestoreItem.s_promotion_info == "双童")
                {
                    List<bill_prestore_item> prestoreItemsColl = new BillsManager().GetPrestoreItemsTaoCanModel(prestoreItem.s_room_pk);
                    if (prestoreItemsColl != null)
                    {
                        if (prestoreItemsColl.Count() > 0)
                        {
                            foreach (bill_prestore_item item in prestoreItemsColl)
                            {
                                item.i_status = 2;

                                new BillsManager().EditBillPrestore(item);

                                LoadItemData(item, false);
                            }
                        }
                    }
                }
            }

            // This runs for both branches, including when the save in the reducing branch returns
            // false.
            DBComManager.Instance.RefreshPrestoreItem(prestoreItem.i_prestore_item_pk);
        }
    }

}
