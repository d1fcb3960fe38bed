/*
 * Drives batch uploads of local data to the web side. loadBatchUploadData runs only when the web
 * service model reports status 1; it reads a bit mask to choose which upload kinds to run, fetches
 * a record for each kind from WebSystemManager, starts the uploads and then polls four static done
 * flags until all are true or the wait runs out. getWebUpgradeRecord instead walks pending upgrade
 * records, starts the upload matching each record's type and marks the record handled. Both
 * methods use the same Start helpers and kind codes passed to GetWebSjscj.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.BatchUploadManager
{
    /// <summary>批量数据上传中心</summary>
    public partial class APIBatchUploadData
    {
        /// <summary>
        /// 加载批量上传数据
        /// </summary>
        /// <param name="ztsc">ztsc</param>
        public static Boolean loadBatchUploadData(Int32 ztsc)
        {
            // result stays false unless every done flag turns true within the wait below.
            Boolean result = false;
            try
            {
                web_fw fwModel = (web_fw)WebUploadRecordManager.Instance.GetWebFwModel();
                // A missing model or any status other than 1 returns false before any flag is
                // reset or any upload is started.
                if (fwModel == null || fwModel.i_fw_status != 1) { return false; }

                #region 获取基本状态信息

                // The binary text is padded to at least 8 digits so each flag can be read by its
                // position from the right; e.g. ztsc 5 gives "00000101", so fflag is "1", ftype
                // "0", sflag "1", ptype "0" and pflag "0". Values above 255 give a longer string,
                // and the flags are still read from its end.
                String str = Convert.ToString(ztsc, 2).PadLeft(8, '0');

                String sflag = str.Substring(str.Length - 3, 1);
                String ftype = str.Substring(str.Length - 2, 1);
                String fflag = str.Substring(str.Length - 1, 1);
                String ptype = str.Substring(str.Length - 4, 1);
                String pflag = str.Substring(str.Length - 5, 1);

                // The flags are reset before anything starts so the wait below cannot see a true
                // value left from an earlier run.
                basicPayUploadDone = false;
                businessUploadDone = false;
                publicUploadDone = false;
                memberUploadDone = false;

                #endregion

                Boolean b = true;

                // Bit 0 runs the basic upload first and synchronously, and its outcome in b gates
                // every later upload.
                if (fflag == "1")
                {
                    web_sjscjl jlModel = WebSystemManager.Instance.GetWebSjscj(6, "", 0);
                    HttpRequestParam param = new HttpRequestParam();
                    param.jlModel = jlModel;
                    param.jsonParam = getBasicInfo2(jlModel);
                    if (param.jsonParam != null)
                    {
                        b = UploadBasicData(param);
                    }
                    else
                    {
                        // When no JSON body could be built, the fetched record is deleted and b is
                        // set false, so none of the other uploads start.
                        WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                        b = false;
                    }
                }

                // If b is false, no flag is set here, so unless other code sets them the wait
                // below times out and the method returns false.
                if (b)
                {
                    // Each remaining bit either starts its upload or marks that kind done at once,
                    // so skipped kinds never hold up the wait.
                    if (ftype == "1")
                    {
                        StartBasedataPayUpload(WebSystemManager.Instance.GetWebSjscj(7, "", 0));
                    }
                    else
                    {
                        basicPayUploadDone = true;
                    }

                    if (sflag == "1")
                    {
                        StartBusinessUpload(WebSystemManager.Instance.GetWebSjscj(8, "", 0));
                    }
                    else
                    {
                        businessUploadDone = true;
                    }

                    if (ptype == "1")
                    {
                        StartPublicUpload(WebSystemManager.Instance.GetWebSjscj(9, "", 0));
                    }
                    else
                    {
                        publicUploadDone = true;
                    }

                    if (pflag == "1")
                    {
                        StartMemberUpload(WebSystemManager.Instance.GetWebSjscj(10, "", 0));
                    }
                    else
                    {
                        memberUploadDone = true;
                    }
                }

                //等待各类数据上传完成
                Int32 count = 0;
                // The flags are checked up to six times with 5-second sleeps between, about 25
                // seconds in all: count reaches 6 on the sixth failed check and the loop exits
                // with false. Flags for started uploads must be set true by other code while this
                // thread sleeps.
                while (true)
                {
                    if (basicPayUploadDone && businessUploadDone && publicUploadDone && memberUploadDone)
                    {
                        DateTime now = DateTime.Now;
                        // Only on full success is startDate moved to one day before the current
                        // time and the upload requests cleared.
                        APIGetUpdateData.startDate = now.AddDays(-1d);
                        ClearUploadRequest(WebSystemManager.Instance);
                        result = true;
                        break;
                    }

                    count++;
                    if (count > 5)
                    {
                        result = false;
                        break;
                    }

                    System.Threading.Thread.Sleep(5000);
                }
            }
            catch (Exception ex)
            {
                result = false;
                // After a failure every flag is set true, the same state a completed run leaves.
                basicPayUploadDone = true;
                businessUploadDone = true;
                publicUploadDone = true;
                memberUploadDone = true;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(APIBatchUploadData), "" + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 获取web端的升级记录
        /// </summary>
        public static void getWebUpgradeRecord()
        {
            // Any exception stops the loop and is swallowed, so records after the failing one stay
            // unmarked and the caller gets no signal.
            try
            {
                // bret starts true and nothing in this method sets it false, so every listed
                // record, including one of an unhandled type, is marked with status 1.
                var bret = true;

                List<web_upgrade_record> retModel = WebUploadRecordManager.Instance.GetWebSjscjlList();
                if (retModel != null && retModel.Count > 0)
                {
                    foreach (web_upgrade_record model in retModel)
                    {
                        // Record types map to kind codes: 1 to kind 6 (basic upload), 2 and 5 to
                        // kind 7, 3 to kind 10, and 4, 6 and 7 to kind 9; any other type starts
                        // nothing.
                        switch (model.i_type)
                        {
                            case 1:
                                {
                                    web_sjscjl jlModel = WebSystemManager.Instance.GetWebSjscj(6, "", 0);
                                    HttpRequestParam param = new HttpRequestParam();
                                    param.jlModel = jlModel;
                                    param.jsonParam = getBasicInfo2(jlModel);
                                    if (jlModel != null)
                                    {
                                        // getBasicInfo2 has already run before jlModel is checked,
                                        // and the return value of UploadBasicData is not used
                                        // here.
                                        UploadBasicData(param);
                                        bret = true;
                                    }
                                    else
                                    {
                                        WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                                    }
                                }
                                break;

                            case 2:
                            case 5:
                                {
                                    web_sjscjl jlModel = WebSystemManager.Instance.GetWebSjscj(7, "", 0);
                                    if (jlModel != null)
                                    {
                                        // The Start calls in this method are not followed by any
                                        // wait on the done flags, unlike loadBatchUploadData.
                                        StartBasedataPayUpload(jlModel);
                                        bret = true;
                                    }
                                    else
                                    {
                                        WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                                    }
                                }
                                break;

                            case 3:
                                {
                                    web_sjscjl jlModel = WebSystemManager.Instance.GetWebSjscj(10, "", 0);
                                    if (jlModel != null)
                                    {
                                        StartMemberUpload(jlModel);
                                        bret = true;
                                    }
                                    else
                                    {
                                        WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                                    }
                                }
                                break;

                            case 4:
                            case 6:
                            case 7:
                                {
                                    web_sjscjl jlModel = WebSystemManager.Instance.GetWebSjscj(9, "", 0);
                                    if (jlModel != null)
                                    {
                                        StartPublicUpload(jlModel);
                                        bret = true;
                                    }
                                    else
                                    {
                                        WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                                    }
                                }
                                break;

                            default:
                                break;
                        }

                        if (bret)
                        {
                            // The status is saved for each record right after its upload is
                            // started, so a later exception leaves earlier records already marked.
                            model.i_status = 1;
                            WebUploadRecordManager.Instance.UpdateWebUpgradeModel(model);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
