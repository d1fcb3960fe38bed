using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.GarviTro
{
    public class DatabaseJobTests
    {
        public DatabaseJobTests()
        {
            TestDatabase.EnsureCreated();
        }

        [Fact]
        public void PaymentMethodAddedIsListed()
        {
            var way = new base_cashier_way { v_no = CashierWayManager.Instance.MaxGetCashierNo(), v_payment_way = "微信", i_payment_type = 2 };
            Assert.True(CashierWayManager.Instance.AddCashierWay(way));

            var read = CashierWayManager.Instance.GetCashierWayModelByNo(way.v_no);
            Assert.Equal("微信", read.v_payment_way);
            Assert.Contains(CashierWayManager.Instance.GetCashierWayModelList(), w => w.pk == read.pk);
        }
    }
}
