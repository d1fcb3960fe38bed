/*
 * Plain holder pairing a handNo with a product list, which stays null until assigned; nothing here
 * calls OnPropertyChanged.
 */
using System.Collections.Generic;
using GarviTro;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    public class BillItemClass
    {
        public string handNo { get; set; }
        public List<VallaNia.Models.Model.SellProductInfoModel> SellProductInfoModelList { get; set; }
    }
}
