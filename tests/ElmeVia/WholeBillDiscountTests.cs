using System.Collections.ObjectModel;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.DiscountManager;
using VallaNia.Models.Model;
using GarviTro;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    public class WholeBillDiscountTests
    {
        public WholeBillDiscountTests()
        {
            TestDatabase.EnsureCreated();
        }

        private static SellProductInfoModel Goods(decimal price, decimal quantity)
        {
            var info = new global::VallaNia.Models.Model.AllProductInfoModel { Productinfo = new base_goods_info { v_no = "SP001", i_rebate_sale = 1 } };
            info.Type = (int)CommodityType.commodity;
            return new SellProductInfoModel { SelectAllProductInfo = info, Price = price, Quantity = quantity };
        }

        [Fact]
        public void WholeBillDiscountSetsPayablePriceOfEachLine()
        {
            var lines = new ObservableCollection<SellProductInfoModel> { Goods(25m, 2m) };

            DiscountManager.Instance.SetDiscountValue(80, ref lines);

            Assert.Equal(80m, lines[0].Discount);
            Assert.Equal(40.00m, lines[0].AfterDiscountPrice);
        }

        [Fact]
        public void GiftLineKeepsItsPrice()
        {
            var gift = Goods(25m, 2m);
            gift.Status = 1;
            gift.AfterDiscountPrice = 50m;
            var lines = new ObservableCollection<SellProductInfoModel> { gift };

            DiscountManager.Instance.SetDiscountValue(80, ref lines);

            Assert.Equal(50m, lines[0].AfterDiscountPrice);
        }
    }
}
