/*
 * The constructor starts the first two nullable purchase prices at 10 and 20 and leaves the third
 * null.
 */
using System;

namespace ElmeVia.Models.Model
{
    public class TestModel
    {
        public Nullable<decimal> f_purchase_price1 { get; set; }
        public Nullable<decimal> f_purchase_price2 { get; set; }
        public Nullable<decimal> f_purchase_price3 { get; set; }
        public TestModel()
        {
            f_purchase_price1 = 10;
            f_purchase_price2 = 20;
        }
    }
}
