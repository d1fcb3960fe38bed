/*
 * Holds one report's figures as public decimal fields under member and revenue headings; there are
 * no methods, so whatever fills it sets every total and average itself.
 */
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    public class BusinessStatisticsDetailReport
    {
        //会员
        public decimal hyczShiChongMoney;
        public decimal hyczZengSongMoney;
        /// <summary>
        /// Stored directly rather than summed from the two fields above, so it reads 0 until
        /// assigned.
        /// </summary>
        public decimal hyczTatolMoney;

        public decimal hyChongCiMoney;
        public decimal hyHuanKuanMoney;
        public decimal hyTuiXianMoney;
        public decimal hyQuKuanMoney;

        public decimal hychShiShouMoney;
        public decimal hychZengSongMoney;
        public decimal hychTatolMoney;

        public decimal hyMoney;

      //营收
        public decimal yingShouMoney;
        public decimal yishouMoney;
        public decimal youhuiMoney;
        public decimal zheKouMoney;
        public decimal zengSongMoney;
        public decimal mianDanMoney;
        public decimal moLingMoney;
        public decimal shouRuTotalMoney;
        public decimal peopleAmount;
        public decimal notMoney;
        /// <summary>
        /// Assigned as-is; this class does no division.
        /// </summary>
        public decimal renJunMoney;
        public decimal roomAmount;
        public decimal roomJunMoney;
        public decimal youHuiQuanAmount;



    }
}
