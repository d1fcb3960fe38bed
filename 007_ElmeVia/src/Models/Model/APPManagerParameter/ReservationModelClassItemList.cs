/*
 * Entry type for ReservationModelClass.itemList, with all eleven fields as strings that default to
 * empty.
 */
namespace ElmeVia.Models.Model.APPManagerParameter
{
    public class ReservationModelClassItemList
    {
        public string goodNo = "";

        public string goodName = "";

        public string type = "";

        public string price = "";

        public string amount = "";

        public string integral = "";

        public string discount = "";

        /// <summary>
        /// This value is stored, not computed, so nothing here keeps it consistent with price and
        /// discount.
        /// </summary>
        public string afterDiscountPrice = "";

        public string commissionEmpNo = "";

        public string guid = "";

        public string yyNo = "";


    }
}
