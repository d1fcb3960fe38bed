/*
 * Reconciles locally stored measuring units and departments with code/version lists and records
 * received as JSON. The two version methods compare the server's codes and versions with the local
 * rows, return codes whose versions differ or which have no local row, and delete local rows the
 * server no longer lists. When the input is null or parses to nothing, they delete every local row
 * with a positive version instead. parseUpdateDataResultUnit upserts unit rows by code, and
 * deleteUnit removes units by code. Every add, update or delete is written to the system log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.BaseDataManagement;
using ObleTra.API.DataManager.Param;
using QuaviNex.Common;

namespace ObleTra.Modules
{
    public partial class BaseDataManager
    {
        /// <summary>
        /// 解析更新数据中的数据版本信息中的计量单位信息
        /// </summary>
        /// <param name="dataString"></param>
        public static List<string> parseUpdateDataVersionUnitResult(string dataString)
        {
            List<string> errList = new List<string>();
            // Loaded before the null check so that a null input can still delete the local units.
            var list = GoodsManagement.Instance.GetGoodsUnitModelListWebVersion();

            // A null string, and below a null or empty parsed list, both delete every local unit
            // whose version is positive and report no codes.
            if (dataString == null)
            {
                deleteUnitVersion(list);
                return errList;
            }

            var versionList = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (versionList == null || versionList.Count == 0)
            {
                deleteUnitVersion(list);
                return errList;
            }

            // With no local units, the join and the deletion set are empty and every server code
            // goes to deleteList.
            if (list == null)
            {
                list = new List<base_goods_unit>();
            }

            // Outdated check: pairs each server entry with the local unit of the same code and keeps
            // the local code (v_no) when the versions differ. For example, server {A:v2, B:v1}
            // against local {A:v1, C:v3} yields A's code here, "B" in deleteList, and C is
            // deleted.
            var updateList = versionList.Join(list, e => e.no, j => j.v_no, (e, j) => new { j, e }).Where(e => e.j.i_version != Convert.ToInt32(e.e.version)).Select(e => e.j.v_no).ToList();
            // Server codes with no local unit. These are reported as they are, so errList
            // holds codes only.
            var deleteList = versionList.Select(e => e.no).Except(list.Select(e => e.v_no)).ToList();

            // Local codes the server no longer lists. Only these are passed on for deletion.
            var deleteInfoList = list.Select(e => e.v_no).Except(versionList.Select(e => e.no)).ToList();

            // Keeps only the unlisted local rows; matched rows stay in the database here even when
            // their versions differ.
            list = list.Where(e => deleteInfoList.Contains(e.v_no)).ToList();
            // Mismatched codes come first, then missing ones; Except yields distinct codes, but a
            // code held by two local rows can appear twice from the join.
            errList.AddRange(updateList);
            errList.AddRange(deleteList);

            deleteUnitVersion(list);
            return errList;
        }

        private static void deleteUnitVersion(List<base_goods_unit> list)
        {
            // Null and empty lists both mean there is nothing to delete.
            if (list == null || list.Count == 0)
            {
                return;
            }

            foreach (var entity in list)
            {
                // Rows with version 0 or less are kept; for example a unit at version 0 that the
                // server does not list stays.
                if (entity.i_version > 0)
                {
                    // Deletes by pk, as deleteUnit does.
                    GoodsManagement.Instance.DeleteGoodsUnit(entity.pk);
                    string notice = string.Format("接口：【{0}】，错误：【{1}】，计量单位信息名称【{2}】，编码【{3}】数据不存在", "api/Basic/GetMeasuringUnit", "数据库不存在", entity.v_name, entity.v_no);
                    SystemLogger.InsertLoggerToSystem("系统同步信息", notice, 0);
                }
            }
        }

        /// <summary>
        /// 解析更新的返回结果集并缓存
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseUpdateDataResultUnit(string dataString)
        {
            // Blank input is ignored, so existing units are neither changed nor removed.
            if (String.IsNullOrWhiteSpace(dataString))
                return;

            List<UnitParam> unitList = JsonHelper.FromJson<List<UnitParam>>(dataString);
            if (unitList == null)
                return;
            if (unitList.Count == 0)
                return;

            List<base_goods_unit> basicUnitList = null;
            basicUnitList = GoodsManagement.Instance.GetGoodsUnitModelList();

            if (basicUnitList == null)
                basicUnitList = new List<base_goods_unit>();

            foreach (UnitParam entity in unitList)
            {
                base_goods_unit basicEntity = null;
                // The first local unit with the same code is reused; no match starts a new entity
                // with the server's values.
                basicEntity = basicUnitList.FirstOrDefault(e => e.v_no == entity.no);
                if (basicEntity == null)
                {
                    basicEntity = new base_goods_unit();
                }

                basicEntity.v_no = entity.no;
                basicEntity.v_name = entity.name;
                // int.Parse throws on a null or non-numeric version, ending the loop after earlier
                // units have already been saved.
                basicEntity.i_version = int.Parse(entity.version);
                basicEntity.v_remark = entity.remark;

                // The choice between update and add turns on pk, not on whether a match was found,
                // so a matched row without a positive pk is added again.
                if (basicEntity.pk > 0)
                {
                    string notice = string.Format("更新计量单位信息名称：【{0}】，编码：【{1}】", basicEntity.v_name, basicEntity.v_no);
                    SystemLogger.InsertLoggerToSystem("系统同步信息", notice, 0);
                    GoodsManagement.Instance.UpdateGoodsUnit(basicEntity);
                }
                else
                {
                    string notice = string.Format("新增计量单位信息名称：【{0}】，编码：【{1}】", basicEntity.v_name, basicEntity.v_no);
                    SystemLogger.InsertLoggerToSystem("系统同步信息", notice, 0);
                    GoodsManagement.Instance.AddGoodsUnit(basicEntity);
                }
            }
        }

        public static void deleteUnit(string dataString)
        {
            // Unlike parseUpdateDataResultUnit, there is no blank-string check here; codes with no
            // local unit are skipped.
            List<VersionParam> unitList = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (unitList == null || unitList.Count == 0) return;
            List<base_goods_unit> basicUnitList = GoodsManagement.Instance.GetGoodsUnitModelList();
            if (basicUnitList == null) basicUnitList = new List<base_goods_unit>();
            foreach (VersionParam entity in unitList)
            {
                // Only the first local unit with the code is deleted; any other row sharing that
                // code stays.
                base_goods_unit basicEntity = basicUnitList.FirstOrDefault(e => e.v_no == entity.no);
                if (basicEntity == null)
                {
                    continue;
                }
                string notice = string.Format("删除计量单位信息名称：【{0}】，编码：【{1}】", basicEntity.v_name, basicEntity.v_no);
                SystemLogger.InsertLoggerToSystem("系统同步信息", notice, 0);
                GoodsManagement.Instance.DeleteGoodsUnit(basicEntity.pk);
            }
        }
        #region v3.2.0.6 同步数据时增加数据版本进行数据更新和本地科室更新
        /// <summary>
        /// 解析更新数据中的数据版本信息中的科室信息
        /// </summary>
        /// <param name="dataString"></param>
        public static List<string> parseUpdateDataVersionDepartmentResult(string dataString)
        {
            List<string> errList = new List<string>();
            // Departments follow the same flow as the unit methods above, using DepartmentManager
            // rows.
            var list = DepartmentManager.Instance.GetAllDepartmentModelList();

            // A null string or a null or empty parsed list deletes every local department whose
            // version is positive and returns no codes.
            if (dataString == null)
            {
                deleteDepartmentVersion(list);
                return errList;
            }

            var versionList = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (versionList == null || versionList.Count == 0)
            {
                deleteDepartmentVersion(list);
                return errList;
            }

            if (list == null)
            {
                list = new List<base_department_info>();
            }

            // Same rule as for units: the local code is reported when versions differ, and server
            // codes missing locally are reported as they are.
            var updateList = versionList.Join(list, e => e.no, j => j.v_no, (e, j) => new { j, e }).Where(e => e.j.i_version != Convert.ToInt32(e.e.version)).Select(e => e.j.v_no).ToList();
            // Server codes with no local department are reported once each, because Except yields
            // distinct codes.
            var deleteList = versionList.Select(e => e.no).Except(list.Select(e => e.v_no)).ToList();

            var deleteInfoList = list.Select(e => e.v_no).Except(versionList.Select(e => e.no)).ToList();

            // Only departments the server no longer lists reach the deletion step; outdated ones
            // are just reported.
            list = list.Where(e => deleteInfoList.Contains(e.v_no)).ToList();
            errList.AddRange(updateList);
            errList.AddRange(deleteList);

            deleteDepartmentVersion(list);
            return errList;
        }

        private static void deleteDepartmentVersion(List<base_department_info> list)
        {
            if (list == null || list.Count == 0)
            {
                return;
            }

            foreach (var entity in list)
            {
                // Departments with version 0 or less were never synced from the server, so they
                // are kept even when unlisted.
                if (entity.i_version > 0)
                {
                    // Deletes by pk, and the log entry is written after the delete using the
                    // entity values already in memory.
                    DepartmentManager.Instance.DeleteDepartment(entity.pk);
                    string notice = string.Format("接口：【{0}】，错误：【{1}】，科室信息名称【{2}】，编码【{3}】数据不存在", "ws/department/editDepartment", "数据库不存在", entity.v_name, entity.v_no);
                    SystemLogger.InsertLoggerToSystem("系统同步信息", notice, 0);
                }
            }
        }
        #endregion
    }
}
