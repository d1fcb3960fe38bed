using System.Collections.Generic;
using System.IO;
using GarviTro;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ObleTra.Common
{
    /// <summary>
    /// 数据导出到Excel
    /// </summary>
    public static class ExcelDataExportHelper
    {
        /// <summary>
        /// 会员资料导出到Excel（.xls）
        /// </summary>
        public static void memberExportToExcel(string path, List<mem_data> memlist)
        {
            IWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("mem_data");
            string[] titles = { "会员编号", "会员卡号", "会员姓名", "会员类型", "手机号码", "总金额", "赠送金额", "储值金额", "积分", "创建时间" };
            IRow head = sheet.CreateRow(0);
            for (int i = 0; i < titles.Length; i++)
            {
                head.CreateCell(i).SetCellValue(titles[i]);
            }
            int rowIndex = 1;
            foreach (mem_data mem in memlist)
            {
                IRow row = sheet.CreateRow(rowIndex++);
                row.CreateCell(0).SetCellValue(mem.v_no ?? "");
                row.CreateCell(1).SetCellValue(mem.v_card_no ?? "");
                row.CreateCell(2).SetCellValue(mem.v_name ?? "");
                row.CreateCell(3).SetCellValue(mem.v_hy_lx_name ?? "");
                row.CreateCell(4).SetCellValue(mem.v_mobile ?? "");
                row.CreateCell(5).SetCellValue((double)(mem.f_total_money ?? 0));
                row.CreateCell(6).SetCellValue((double)(mem.f_zs_money ?? 0));
                row.CreateCell(7).SetCellValue((double)(mem.f_sc_money ?? 0));
                row.CreateCell(8).SetCellValue((double)(mem.f_total_jifen ?? 0));
                row.CreateCell(9).SetCellValue(mem.t_create_time.HasValue ? mem.t_create_time.Value.ToString("yyyy-MM-dd HH:mm:ss") : "");
            }
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
        }
    }
}
