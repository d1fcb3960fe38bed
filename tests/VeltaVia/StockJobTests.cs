using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.InventoryManagement;
using VeltaVia.Modules.Common;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.VeltaVia
{
    /// <summary>
    /// Stock jobs of the inventory screens: an audited stock count (InventoryMain.AuditOrder) and an
    /// audited transfer (TransferOrder) post their lines through InventoryRecordHelper, which keeps a
    /// running count per warehouse and goods item.
    /// </summary>
    public class StockJobTests
    {
        public StockJobTests()
        {
            TestDatabase.EnsureCreated();
            PublicVariables.CurrentUser = new base_user_account { pk = 1, v_no = "001", v_name = "库管" };
        }

        private static int AddWarehouse(string name)
        {
            var house = new inv_warehouse_info { v_no = "CK" + Guid.NewGuid().ToString("N").Substring(0, 6), v_name = name, i_enable = 1 };
            Assert.True(InventoryManager.Instance.AddWarehouse(house));
            return InventoryManager.Instance.GetWarehouseModelList().Single(w => w.v_no == house.v_no).pk;
        }

        private static inv_warehouse_num_records Latest(int warehouse, int goods)
        {
            return InventoryManager.Instance.GetInvRecordsModelList()
                .Where(r => r.i_warehouse == warehouse && r.i_goods == goods).OrderByDescending(r => r.pk).First();
        }

        [Fact]
        public void StockCountSetsTheCountAndRecordsTheDifference()
        {
            int house = AddWarehouse("盘点仓");
            int goods = new Random().Next(100000, 900000);
            InventoryRecordHelper.ChangeInvertoryRecord("RK001", house, goods, 0, 10m, EInvRecordsType.InputType, 0, 5m, 50m);

            // InventoryMain.CreateInvertoryRecord: the counted amount of each line.
            InventoryRecordHelper.ChangeInvertoryRecord("PD001", house, goods, 0, 7m, EInvRecordsType.InventoryType, 1, 5m, 35m);

            inv_warehouse_num_records counted = Latest(house, goods);
            Assert.Equal(7m, counted.f_cost_num);
            Assert.Equal(3m, counted.f_change_num);
        }

        [Fact]
        public void SavingADraftStockCountAgainKeepsItsEditedLine()
        {
            int house = AddWarehouse("盘点仓");
            var sheet = new inv_inventory_check { v_no = "PD" + Guid.NewGuid().ToString("N").Substring(0, 10), v_guid = Guid.NewGuid().ToString(), i_warehouse = house, i_state = 0 };
            var line = new inv_inventory_check_item { i_goods = 1, v_goods = "矿泉水", f_sys_amount = 10m, f_inventory_amount = 7m };
            sheet = InventoryManager.Instance.AddCheckOrder(sheet, new List<inv_inventory_check_item> { line });
            Assert.NotNull(sheet);

            // InventoryMain.PackOrderItem: the edited line carries its key but not the sheet's.
            var edited = new inv_inventory_check_item { pk = line.pk, i_goods = 1, v_goods = "矿泉水", f_sys_amount = 10m, f_inventory_amount = 8m };
            Assert.True(InventoryManager.Instance.UpdataCheckOrder(sheet, new List<inv_inventory_check_item> { edited }));

            var saved = Assert.Single(InventoryManager.Instance.GetCheckItemModelList(sheet.pk));
            Assert.Equal(8m, saved.f_inventory_amount);
            Assert.Equal(sheet.v_no, saved.v_check_no);
        }

        [Fact]
        public void TransferMovesStockFromOneWarehouseToTheOther()
        {
            int from = AddWarehouse("主仓");
            int to = AddWarehouse("吧台仓");
            int goods = new Random().Next(100000, 900000);
            InventoryRecordHelper.ChangeInvertoryRecord("RK002", from, goods, 0, 10m, EInvRecordsType.InputType, 0, 5m, 50m);

            // TransferOrder's audit: plus into the input warehouse, minus out of the output one.
            InventoryRecordHelper.ChangeInvertoryRecord("DB001", to, goods, 0, 4m, EInvRecordsType.TransferType, 1, 5m, 20m);
            InventoryRecordHelper.ChangeInvertoryRecord("DB001", from, goods, 0, -4m, EInvRecordsType.TransferType, 1, 5m, -20m);

            Assert.Equal(6m, Latest(from, goods).f_cost_num);
            Assert.Equal(4m, Latest(to, goods).f_cost_num);
        }
    }
}
