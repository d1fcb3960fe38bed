/*
 * Holds one payment style name with its money amount, both kept as strings.
 */
#pragma warning disable 1591

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    public class OrderPayModel
    {
        public string PayStyleName;

        public string PayMoney;
    }
}
