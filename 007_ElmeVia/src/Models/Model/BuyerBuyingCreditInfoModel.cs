/*
 * Plain holder of a name and a decimal amount, with no OnPropertyChanged calls.
 */
using GarviTro;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    public class BuyerBuyingCreditInfoModel
    {
        public string BuyerBuyingCreditName { get; set; }
        public decimal BuyerBuyingCreditMoney { get; set; }
    }
}
