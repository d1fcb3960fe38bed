using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;
using VallaNia.Common;
using VallaNia.Models.Model;

namespace VallaNia.Modules.PrintBillAdvancePrintManager.PrintBillAdvancePrint
{
    /// <summary>
    /// 预打账单打印设置：本机站点的打印机、份数与纸张（前台参数，键名即其文本）
    /// </summary>
    public class PrintConfigHelper
    {
        public const string PrePrintBillPrinterName = "PrePrintBillPrinterName";
        public const string PrePrintBillCount = "PrePrintBillCount";
        public const string PrePrintBillPaperType = "PrePrintBillPaperType";

        private static readonly PrintConfigHelper instance = new PrintConfigHelper();

        public static PrintConfigHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 读取本机预打账单设置；纸张类型 1 为 80mm，其余为 58mm
        /// </summary>
        public ConfigModel GetPrintConfig()
        {
            string siteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            ConfigModel config = new ConfigModel();
            int printCount = 0;
            int.TryParse(PublicInfoManager.GetParamSettingValue(PrePrintBillCount, siteNo), out printCount);
            config.PrintCount = printCount;
            ConfigModel.PrinterName = PublicInfoManager.GetParamSettingValue(PrePrintBillPrinterName, siteNo);
            ConfigModel.PrintType = PublicInfoManager.GetParamSettingValue(PrePrintBillPaperType, siteNo) == "1" ? EnumManager.EPrintType.Report_80 : EnumManager.EPrintType.Report_58;
            return config;
        }
    }

    /// <summary>
    /// 预打账单打印设置：份数，以及最近一次读取的打印机与纸张
    /// </summary>
    public class ConfigModel
    {
        public int PrintCount { get; set; }

        public static string PrinterName { get; set; }

        public static EnumManager.EPrintType PrintType { get; set; }
    }
}
