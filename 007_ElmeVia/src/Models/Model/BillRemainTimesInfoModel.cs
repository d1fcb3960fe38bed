/*
 * Plain holder pairing an item name with an integer total count.
 */
using GarviTro;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    public class BillRemainTimesInfoModel
    {
        public string ItemName { get; set; }
        public int ItemTotalTime { get; set; }
    }
}
