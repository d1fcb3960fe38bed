/*
 * Exports member records to an .xls file named after the current time, inside a "导出会员数据" folder
 * under the application base directory. DeleteWebUploadMemberType exports the full list fetched
 * from MemberProfileManager and only then calls deleteHyglzlLxValue, while
 * DeleteWebUploadMemberList exports a caller-supplied list and deletes nothing. Both methods log
 * any exception through LogHelper instead of rethrowing it.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using ObleTra.Common;
using QuaviNex.Log;

namespace ElmeVia.Modules.MemberManager
{
    public class MemberExportToExcel
    {
        /// <summary>
        /// 删除有web端中导入的会员类型类型
        /// </summary>
        public static void DeleteWebUploadMemberType()
        {
            try
            {
                // The whole list is read and written to file before the delete below runs.
                List<mem_data> modelList = MemberProfileManager.Instance.getAllZLList();
                var filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "导出会员数据");
                if (!System.IO.Directory.Exists(filePath))
                {
                    // The folder is created on first export so the file write does not fail on a
                    // missing directory.
                    System.IO.Directory.CreateDirectory(filePath);
                }
                var time = DateTime.Now;
                // The name has one-second resolution and the .xls extension.
                var fileName = time.ToString("yyyy年MM月dd日 HH时mm分ss秒") + ".xls";
                filePath = System.IO.Path.Combine(filePath, fileName);
                ExcelDataExportHelper.memberExportToExcel(filePath, modelList);
                // Reached only when the export returned without throwing; an export error jumps to
                // the catch and leaves the values in place.
                MemberProfileManager.Instance.deleteHyglzlLxValue();
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(typeof(MemberExportToExcel), "导出会员数据到excel出错，错误提示：" + ex.Message);
            }
        }
        /// <summary>
        /// 导出会员列表到excel
        /// </summary>
        public static void DeleteWebUploadMemberList(List<mem_data> modelList)
        {
            try
            {
                // A null or empty list returns before any folder or file is created.
                if (modelList == null||modelList.Count==0)
                {
                    return;
                }
                var filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "导出会员数据");
                if (!System.IO.Directory.Exists(filePath))
                {
                    System.IO.Directory.CreateDirectory(filePath);
                }
                var time = DateTime.Now;
                var fileName = time.ToString("yyyy年MM月dd日 HH时mm分ss秒") + ".xls";  
                filePath = System.IO.Path.Combine(filePath, fileName);
                ExcelDataExportHelper.memberExportToExcel(filePath, modelList);
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(typeof(MemberExportToExcel), "导出会员数据到excel出错，错误提示：" + ex.Message);
            }
        }
    }
}
