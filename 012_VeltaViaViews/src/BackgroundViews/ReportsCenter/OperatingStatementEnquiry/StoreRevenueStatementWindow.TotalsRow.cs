/*
 * Builds the totals row for the store revenue grid by folding a list of revenue rows into one
 * DataGridRevenueStatment labelled 汇总. Every count and money column is summed across the rows,
 * except TicketPrice, which is averaged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using VeltaVia.ViewModels;
using GarviTro;
using System.Windows.Threading;
using FenteTia.Template;
using System.Linq.Expressions;


namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    /// <summary>
    /// 门店营收统计表
    /// </summary>
    public partial class StoreRevenueStatementWindow : WindowBase
    {


        /// <summary>
        /// Each column comes from its own LINQ pass over e, so the list is read once per field. A
        /// column added to DataGridRevenueStatment keeps whatever the new object starts with unless
        /// a matching line is added here.
        /// </summary>
        private DataGridRevenueStatment GetTongJi(List<DataGridRevenueStatment> e)
        {
            DataGridRevenueStatment result = new DataGridRevenueStatment();
            // YyData is the only text field set here, and it marks this row as the totals row.
            result.YyData = "汇总";
            result.JBCount = e.Sum(p => p.JBCount);
            result.JYCount = e.Sum(p => p.JYCount);
            result.BusinessAccounts = e.Sum(p => p.BusinessAccounts);
            result.ShiShouBusiness = e.Sum(p => p.ShiShouBusiness);
            // TicketPrice is a plain mean of the row values, not weighted by JBCount or JYCount.
            // For example, rows priced 10 and 30 give 20, however many tickets each row covered.
            result.TicketPrice = e.Average(p => p.TicketPrice);
            result.YouHuiBusiness = e.Sum(p => p.YouHuiBusiness);
            result.ZheKouBusiness = e.Sum(p => p.ZheKouBusiness);
            result.ZengSongBusiness = e.Sum(p => p.ZengSongBusiness);
            result.DXCBusiness = e.Sum(p => p.DXCBusiness);
            result.PLBusiness = e.Sum(p => p.PLBusiness);
            result.MianDanBusiness = e.Sum(p => p.MianDanBusiness);
            result.MoLingBusiness = e.Sum(p => p.MoLingBusiness);
            result.JianMianRoomBusiness = e.Sum(p => p.JianMianRoomBusiness);
            result.XJMoney = e.Sum(p => p.XJMoney);
            result.HYKMoney = e.Sum(p => p.HYKMoney);
            result.YHKMoney = e.Sum(p => p.YHKMoney);
            result.WXMoney = e.Sum(p => p.WXMoney);
            result.ZFBMoney = e.Sum(p => p.ZFBMoney);
            result.XZFMoney = e.Sum(p => p.XZFMoney);

            result.YHJMoney = e.Sum(p => p.YHJMoney);
            result.MemCardCount = e.Sum(p => p.MemCardCount);
            result.MemBalance = e.Sum(p => p.MemBalance);
            result.MemSCMoney = e.Sum(p => p.MemSCMoney);
            result.MemZSMoney = e.Sum(p => p.MemZSMoney);

            result.MemCCMoney = e.Sum(p => p.MemCCMoney);
            result.MemXJSSMoney = e.Sum(p => p.MemXJSSMoney);
            result.MemXJZSMoney = e.Sum(p => p.MemXJZSMoney);
            result.MemWXSSMoney = e.Sum(p => p.MemWXSSMoney);
            result.MemWXZSMoney = e.Sum(p => p.MemWXZSMoney);
            result.MemZFBSSMoney = e.Sum(p => p.MemZFBSSMoney);

            result.MemZFBZSMoney = e.Sum(p => p.MemZFBZSMoney);
            result.MemYHKSSMoney = e.Sum(p => p.MemYHKSSMoney);
            result.MemYHKZSMoney = e.Sum(p => p.MemYHKZSMoney);
            result.MemLKSSMoney = e.Sum(p => p.MemLKSSMoney);
            result.MemLKZSMoney = e.Sum(p => p.MemLKZSMoney);
            result.MemXZFSSMoney = e.Sum(p => p.MemXZFSSMoney);
            result.MemXZFZSMoney = e.Sum(p => p.MemXZFZSMoney);
            // The fields are independent sums, so their order does not matter. The object is
            // returned fresh and is not linked to e.
            result.MemJFDHMoney = e.Sum(p => p.MemJFDHMoney);
            return result;
        }

      
    }
}
