/*
 * Compares remote version data, given as JSON, with locally stored records and reports which names
 * need refreshing. The list methods join remote entries to local records by key, collect names
 * whose versions differ, then add remote names with no local record. The type and profile methods
 * also delete local records that have a positive version but no longer appear remotely, and log
 * each deletion. Null or empty input gives an empty result, but for types and profiles it also
 * deletes every such local record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using ObleTra.ParamManager;
using ObleTra.EvsaNo;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using GarviTro.BLL.MemberManagement;
using static ObleTra.EvsaNo.WebSystemManager;
using QuaviNex.Common;
using System.Runtime.CompilerServices;
namespace ObleTra.Modules
{
	public partial class MemberDataManager
	{
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static string parseUpdateDataVersionSmsSettingResult (string dataString)
		{
			// An empty string means no mismatch was found; a non-empty result is the code-3
			// describe text.
			string result = "";
			if (dataString == null) {
				return result;
			}
			Dictionary<string , object> dicResultData = JsonHelper.FromJson<Dictionary<string , object>> (dataString);
			if (dicResultData == null || dicResultData.Count == 0) {
				return result;
			}
			// A missing SMS account parameter counts as a mismatch, so the code-3 text is returned
			// without comparing anything.
			mem_basic_parameter entity = MemberParameterSettingManager.Instance.jccsGetModel (SmsReminderCommon.SmsAccount);
			if (entity == null) {
				result = WebVerisonManager.getParamDescribeByCode (GlobalParam.OR2_RESPONSE_PARAM_CODE_3);
				return result;
			}
			int ? nVersion = entity.i_version;
			// Versions are compared as strings; a null local version becomes "" and so can only
			// equal an empty remote value.
			if (nVersion.ToString () != getDicValue (dicResultData, GlobalParam.DB_SAAS_MEMBERCORE_W_VERSION_COLUMN_NAME)) {
				result = WebVerisonManager.getParamDescribeByCode (GlobalParam.OR2_RESPONSE_PARAM_CODE_3);
			}
			return result;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static List<string> parseUpdateDataVersionMemberParamsResult (string dataString)
		{
			List<string> fail = new List<string> ();
			if (dataString == null) {
				return fail;
			}
			var resultList = JsonHelper.FromJson<List<VersionParam>> (dataString);
			if (resultList == null || resultList.Count == 0) {
				return fail;
			} else {
				// A null local list is replaced by an empty one so the join and Except below still
				// run, and every remote name then counts as missing.
				var mpList = MemberParameterSettingManager.Instance.jccsGetModelList ("");
				if (mpList == null) {
					mpList = new List<mem_basic_parameter> ();
				}
				//交集数据
				var commonList = resultList.Join (mpList, result => result.name , mp => mp.v_key , (result , mp) => new {
					ver = result ,
					mp = mp
				}).Where (join => join.ver.version.ToInt (0) != join.mp.i_version).Select (join => join.ver.name).ToList ();

				// Example: remote A v2 and B v1 against local A v3 gives [A] from the join and [B]
				// here, so the result is [A, B].
				var differenList = resultList.Select (m => m.name).Except (mpList.Select (n => n.v_key)).ToList ();

				// Mismatched names come first, then names missing locally.
				fail.AddRange (commonList);
				fail.AddRange (differenList);
				return fail;
			}
		}
		/// <summary>
		/// 保存会员等级
		/// </summary>
		/// <param name="dataString"></param>
		/// <returns></returns>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static List<string> parseUpdateDataVersionMemberTypeResult (string dataString)
		{
			// This local list is used for comparison and for deletion, so it is loaded before the
			// null check.
			List<mem_type> localVersionList = MemberProfileManager.Instance.GetMemberTypeListWebVersion ();
			if (localVersionList == null) {
				localVersionList = new List<mem_type> ();
			}
			List<string> fail = new List<string> ();
			if (dataString == null) {
				// With no remote data, the whole local list is passed on, so every type with a
				// positive version is deleted.
				deleteUnExistType (localVersionList);
				return fail;
			}
			var resultList = JsonHelper.FromJson<List<VersionParam>> (dataString);
			if (resultList == null || resultList.Count == 0) {
				deleteUnExistType (localVersionList);
				return fail;
			}
			//和本地数据业务规则比较的结果
			var commonList = resultList.Join (localVersionList , netResult => netResult.name , local => local.v_name , (result , mem) => new {
				ver = result ,
				type = mem
			}).Where (join => join.ver.version.ToInt (0) != join.type.i_version).Select (join => join.ver.name).ToList ();
			//差集数据(这里的代码结构是判断web端的数据，而不是会员端的数据)
			var differenList = resultList.Select (m => m.name).Except (localVersionList.Select (n => n.v_name)).ToList ();
			//需要删除的数据
			List<string> deleteList = localVersionList.Select (m => m.v_name).Except (resultList.Select (n => n.name)).ToList ();

			// This keeps only the local types whose names are absent from the remote list, so
			// matched types are never deleted.
			localVersionList = localVersionList.Where (m => deleteList.Contains (m.v_name)).ToList ();
			fail.AddRange (commonList);
			fail.AddRange (differenList);
			deleteUnExistType (localVersionList);
			return fail;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private static void deleteUnExistMember (List<mem_data> localVersionList , List<string> deleteList)
		{
			if (localVersionList == null || localVersionList.Count == 0) {
				return;
			}
			foreach (var mem in localVersionList) {
				// As for levels, only records that came from the web (positive version) are deleted.
				if (mem.i_version > 0) {
					// Members are deleted by primary key, and the log entry records the name and
					// number.
					MemberProfileManager.Instance.zlDelete (mem.pk);
					string content = string.Format ("{0},{1}" , mem.v_name , mem.v_no);
					SystemLogger.InsertLoggerToSystem (UserTypeParam.APP_USER_MEMBER_MANAGE , content , OperateType.DELETE);
				}
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private static void deleteUnExistType (List<mem_type> localVersionList)
		{
			if (localVersionList == null || localVersionList.Count == 0) {
				return;
			}
			foreach (var type in localVersionList) {
				// Types with a null or non-positive version are kept, because a null int? compared
				// with > 0 is false.
				if (type.i_version > 0) {
					MemberProfileManager.Instance.DeleteType (type.v_no);
					string content = string.Format (MemberManagement.MemberLog.UPDATE_MEM_WEB_DELETE_TYPE_FORMAT , MemberManagement.MemberLog.UPDATE_MEM_WEB_DELETE_TYPE ,
						MemberManagement.MemberLog.UPDATE_MEM_WEB_TYPE_DESCRIBE , type.v_name , type.v_no);
					SystemLogger.InsertLoggerToSystem (UserTypeParam.APP_USER_MEMBER_MANAGE , content , OperateType.DELETE);
				}
			}
		}

		/// <summary>
		/// 会员档案
		/// </summary>
		/// <param name="dataString"></param>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static List<string> parseUpdateDataVersionMemberProfileResult (string dataString)
		{
			// Members are keyed by v_no, whereas types are keyed by v_name.
			List<mem_data> localVersionList = MemberProfileManager.Instance.GetMemberInfoListWebVersion ();
			if (localVersionList == null) {
				localVersionList = new List<mem_data> ();
			}
			List<string> fail = new List<string> ();
			if (dataString == null) {
				deleteUnExistMember (localVersionList , null);
				return fail;
			}
			var resultList = JsonHelper.FromJson<List<VersionParam>> (dataString);
			if (resultList == null || resultList.Count == 0) {
				deleteUnExistMember (localVersionList , null);
				return fail;
			}
			// Members without a positive version are dropped before comparison. A remote number
			// that matches only such a member is therefore reported as missing.
			localVersionList = localVersionList.Where (m => m.i_version > 0).ToList ();
			var commonList = resultList.Join (localVersionList , netResult => netResult.name , local => local.v_no , (result , mem) => new {
				ver = result ,
				data = mem
			}).Where (join => join.ver.version.ToInt (0) != join.data.i_version).Select (join => join.ver.name).ToList ();
			var differenList = resultList.Select (m => m.name).Except (localVersionList.Select (n => n.v_no)).ToList ();
			List<string> deleteList = localVersionList.Select (m => m.v_no).Except (resultList.Select (n => n.name)).ToList ();
			// Example: local numbers M1 and M2 against remote M1 leaves only M2 to delete.
			localVersionList = localVersionList.Where (m => deleteList.Contains (m.v_no)).ToList ();
			fail.AddRange (commonList);
			fail.AddRange (differenList);
			deleteUnExistMember (localVersionList , deleteList);
			return fail;
		}
	}
}
