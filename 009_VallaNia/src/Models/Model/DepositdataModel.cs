/*
 * Pairs one bill_deposit_data record with a free-form type string; both are settable with no
 * checks.
 */
using GarviTro;

namespace VallaNia.Models.Model
{
    /// <summary>
    /// 存酒控制器模型
    /// </summary>
    public class DepositdataModel
    {

        public bill_deposit_data depositModel { get; set; }

        public string type { get; set; }

    }
}
