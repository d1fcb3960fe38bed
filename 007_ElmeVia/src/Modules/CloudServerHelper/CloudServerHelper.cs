/*
 * Reads the shop's registration record, passes its v_reg_code through CEncoder.Decode, parses the
 * decoded text as a JSON object and pulls either one setting or a device list out of a named
 * property. The record is cached in PublicVariables.CurrentShopData. GetNeedBackupDataStatus
 * reloads the cache whenever it finds a record, while every other method loads it only when the
 * cache is null and otherwise reuses it. Those other methods therefore see a changed record only
 * after that call or another assignment to the cache. Within each try block, any exception is
 * swallowed, so a bad registration code shows up as a zero, false, empty or shortened result.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuaviNex.Common;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.CloudServerHelper {
	/// <summary>
	/// All members are static, and the only state they share is PublicVariables.CurrentShopData.
	/// The List&lt;int&gt; methods and DataTable methods that read the same property expect
	/// different item shapes: bare numbers for the lists and two-property Name/ID objects for the
	/// tables.
	/// </summary>
	public class CloudServerHelper {
		/// <summary>
		/// 获取需要备份的单据状态
		/// </summary>
		public static int GetNeedBackupDataStatus() {
			// 0 is returned when there is no shop record, when the decoded text is empty or NULL,
			// or when SheetBackup cannot be read.
			int status = 0;
			// The record is fetched from SoftShopManagement on every call. A null record returns 0
			// before the cache is touched, so a record cached earlier is kept.
			sys_shop_reg_info shop = SoftShopManagement.Instance.GetShopInfoModel();
			if (shop == null) {
				return status;
			}
			// Unlike the other methods, this overwrites the cache each time a record is found, so
			// it also refreshes what the list methods read.
			PublicVariables.CurrentShopData = shop;//更新静态数据
			try {
				string rgc = shop.v_reg_code;
				string jsonstr = CEncoder.Decode(rgc);
				// The comparison here is case-sensitive, so only the exact text NULL counts as
				// absent; the other methods upper-case the text first.
				if (string.IsNullOrEmpty(jsonstr) || jsonstr == @"NULL") {
					return status;
				}
				var res = JsonConvert.DeserializeObject(jsonstr);
				// A top-level array or scalar makes the cast yield null, and status stays 0.
				JObject regCodeObj = res as JObject;
				if (regCodeObj != null) {
					// A missing SheetBackup gives a null token, so ToString throws and the empty
					// catch leaves 0. A non-numeric value also gives 0 because TryParse writes 0
					// on failure. For example, "SheetBackup":"2" or 2 gives 2, while "two" gives
					// 0.
					int.TryParse(regCodeObj[@"SheetBackup"].ToString(), out status);
				}
			} catch {
			}
			return status;
		}
		/// <summary>
		/// 获取开卡机列表
		/// </summary>
		public static List<int> GetSmartLockList() {
			var ret = new List<int>();
			// The store is queried only when the cache is empty. A non-null cache is used as is,
			// even if the stored record has changed since it was loaded.
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			// If neither the cache nor the store has a record, the empty list is returned without
			// logging.
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						// The decoded text is logged before the empty list is returned, so an
						// unusable registration code can be traced in the debug log.
						LogHelper.WriteDebugLog(typeof(CloudServerHelper), "雲端序號解析結果淨HELLO空值或空字符串，解析結果內容：" + jsonstr);
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					// Both a missing property and a non-object root end with an empty list.
					if (jobj == null || jobj[@"ControllerList"] == null) {
						LogHelper.WriteDebugLog(typeof(CloudServerHelper), "雲端序號獲取控制器失敗：" + jsonstr + " ，原始數據："+ jobj[@"ControllerList"]?.ToString());
						return ret;
					}
					// The property value is turned back into text and parsed again, so both a real
					// array and a string holding array text work. "ControllerList":[4,9] and
					// "ControllerList":"[4,9]" both give a JArray of 4 and 9.
					var control = JsonConvert.DeserializeObject((jobj[@"ControllerList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						LogHelper.WriteDebugLog(typeof(CloudServerHelper), "雲端序號獲取控制器失敗：" + jsonstr + " ，原始數據：" + (jobj[@"ControllerList"]).ToString());
						return ret;
					}
					// Every element is added, even one that fails to parse, because TryParse
					// leaves 0 in id. So ["5","x",7] gives [5, 0, 7]. Duplicates are kept, and the
					// order follows the array.
					foreach (var item in arr) {
						int id;
						int.TryParse(item.ToString(), out id);
						ret.Add(id);
					}
				} catch {
				}
			}
			// If an exception occurs part-way through the loop, the IDs added before it are still
			// returned.
			return ret;
		}
		/// <summary>
		/// 获取上线的开卡机列表
		/// </summary>
		public static List<int> GetOnlineSmartLockList() {
			// Follows the same path as GetSmartLockList, including its debug logging, but reads
			// OnlineControllerList.
			var ret = new List<int>();
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						LogHelper.WriteDebugLog(typeof(CloudServerHelper), "雲端序號解析結果淨HELLO空值或空字符串，解析結果內容：" + jsonstr);
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"OnlineControllerList"] == null) {
						LogHelper.WriteDebugLog(typeof(CloudServerHelper), "雲端序號獲取控制器失敗：" + jsonstr + " ，原始數據：" + jobj[@"OnlineControllerList"]?.ToString());
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"OnlineControllerList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						LogHelper.WriteDebugLog(typeof(CloudServerHelper), "雲端序號獲取控制器失敗：" + jsonstr + " ，原始數據：" + (jobj[@"OnlineControllerList"]).ToString());
						return ret;
					}
					foreach (var item in arr) {
						int id;
						int.TryParse(item.ToString(), out id);
						ret.Add(id);
					}
				} catch {
				}
			}
			return ret;
		}
		/// <summary>
		/// 获取楼层控制器列表
		/// </summary>
		public static List<int> GetLighControlList() {
			// Follows the same path as GetSmartLockList over LAndDControllerList, but without
			// logging. Unlike GetLighControlListDataTable, no ID is filtered out here.
			var ret = new List<int>();
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"LAndDControllerList"] == null) {
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"LAndDControllerList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						return ret;
					}
					foreach (var item in arr) {
						int id;
						int.TryParse(item.ToString(), out id);
						ret.Add(id);
					}
				} catch {
				}
			}
			return ret;
		}
		/// <summary>
		/// 获取语音播报权限
		/// </summary>
		public static bool GetVoiceElectricAuthority() {
			// The result stays false unless every step succeeds and the first element of
			// LAndDControllerList has the text 1V.
			var ret = false;
			sys_shop_reg_info shop;
			if (PublicVariables.CurrentShopData == null) {
				shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"LAndDControllerList"] == null) {
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"LAndDControllerList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						return ret;
					}
					// Only the first element is checked, and ToString on a string element gives
					// its raw text. So ["1V",2] gives true, while [2,"1V"] or ["1v"] gives false.
					string res = arr.FirstOrDefault().ToString();
					if (res == @"1V") {
						ret = true;
					}
				} catch {
				}
			}
			return ret;
		}
		/// <summary>
		/// 获取门禁控制器列表
		/// </summary>
		public static List<int> GetAccessGateList() {
			// Follows the same path as GetSmartLockList over MGControllerList.
			var ret = new List<int>();
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"MGControllerList"] == null) {
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"MGControllerList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						return ret;
					}
					foreach (var item in arr) {
						int id;
						int.TryParse(item.ToString(), out id);
						ret.Add(id);
					}
				} catch {
				}
			}
			return ret;
		}
		/// <summary>
		/// 獲取開卡機列表
		/// </summary>
		/// <returns></returns>
		public static DataTable GetSmartLockListDataTable() {
			var ret = new DataTable();
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			// The columns are added before any check, so even an empty or failed result carries
			// the string name column and the int ID column.
			ret.Columns.Add(@"用户端状态", typeof(string));
			ret.Columns.Add(@"编号", typeof(int));
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"ControllerList"] == null) {
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"ControllerList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						return ret;
					}
					// val is shared across iterations, but each TryParse overwrites it, with 0
					// when parsing fails.
					int val = 0;
					foreach (var item in arr) {
						// Each element is re-parsed from its text as an object. A bare number or
						// string is not an object, so the cast gives null and the method stops
						// with the rows added so far.
						var robj = JsonConvert.DeserializeObject((item).ToString()) as JObject;
						if (robj == null || robj.Count == 0) {
							return ret;
						}
						// An element must have exactly two properties, and one with a different
						// count ends the whole loop instead of being skipped. For example,
						// [{Name:A,ID:1},{Name:B,ID:2,X:0},{Name:C,ID:3}] yields only the row for
						// A.
						if (robj.Count != 2) {
							return ret;
						}
						DataRow row = ret.NewRow();
						// If Name or ID is absent, the indexer gives null, ToString throws, and
						// the catch returns the rows added before this element.
						row[@"用户端状态"] = robj[@"Name"].ToString();
						int.TryParse(robj[@"ID"].ToString(), out val);
						row[@"编号"] = val;
						ret.Rows.Add(row);
					}
				} catch {
				}
			}
			// The table always has its two columns, but rows exist only for elements processed
			// before any stop.
			return ret;
		}
		/// <summary>
		/// 獲取在線的開卡機列表
		/// </summary>
		/// <returns></returns>
		public static DataTable GetOnlineLockListDataTable() {
			// Builds rows the same way as GetSmartLockListDataTable, but over
			// OnlineControllerList.
			var ret = new DataTable();
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			ret.Columns.Add(@"用户端状态", typeof(string));
			ret.Columns.Add(@"编号", typeof(int));
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"OnlineControllerList"] == null) {
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"OnlineControllerList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						return ret;
					}
					int val = 0;
					foreach (var item in arr) {
						var robj = JsonConvert.DeserializeObject((item).ToString()) as JObject;
						if (robj == null || robj.Count == 0) {
							return ret;
						}
						if (robj.Count != 2) {
							return ret;
						}
						DataRow row = ret.NewRow();
						row[@"用户端状态"] = robj[@"Name"].ToString();
						int.TryParse(robj[@"ID"].ToString(), out val);
						row[@"编号"] = val;
						ret.Rows.Add(row);
					}
				} catch {
				}
			}
			return ret;
		}
		/// <summary>
		/// 获取车库开关控制器列表（第二代）
		/// </summary>
		/// <returns></returns>
		public static DataTable GetSmartDoorCarkLockListDataTable() {
			// Builds rows the same way over SmartDoorControllerList; GetSmartDoorCardLockList
			// reads the same property as bare IDs.
			var ret = new DataTable();
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			ret.Columns.Add(@"用户端状态", typeof(string));
			ret.Columns.Add(@"编号", typeof(int));
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"SmartDoorControllerList"] == null) {
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"SmartDoorControllerList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						return ret;
					}
					int val = 0;
					foreach (var item in arr) {
						var robj = JsonConvert.DeserializeObject((item).ToString()) as JObject;
						if (robj == null || robj.Count == 0) {
							return ret;
						}
						if (robj.Count != 2) {
							return ret;
						}
						DataRow row = ret.NewRow();
						row[@"用户端状态"] = robj[@"Name"].ToString();
						int.TryParse(robj[@"ID"].ToString(), out val);
						row[@"编号"] = val;
						ret.Rows.Add(row);
					}
				} catch {
				}
			}
			return ret;
		}
		/// <summary>
		/// 获取车库开关控制器列表（第二代）
		/// </summary>
		public static List<int> GetSmartDoorCardLockList() {
			// Follows the same path as GetSmartLockList over SmartDoorControllerList.
			var ret = new List<int>();
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"SmartDoorControllerList"] == null) {
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"SmartDoorControllerList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						return ret;
					}
					foreach (var item in arr) {
						int id;
						int.TryParse(item.ToString(), out id);
						ret.Add(id);
					}
				} catch {
				}
			}
			return ret;
		}
		/// <summary>
		/// 灯控器列表
		/// </summary>
		/// <returns></returns>
		public static DataTable GetLighControlListDataTable() {
			// Builds rows the same way as GetSmartLockListDataTable over LAndDControllerList, with
			// one extra filter on the parsed ID.
			var ret = new DataTable();
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			ret.Columns.Add(@"用户端状态", typeof(string));
			ret.Columns.Add(@"编号", typeof(int));
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"LAndDControllerList"] == null) {
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"LAndDControllerList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						return ret;
					}
					int val = 0;
					foreach (var item in arr) {
						var robj = JsonConvert.DeserializeObject((item).ToString()) as JObject;
						if (robj == null || robj.Count == 0) {
							return ret;
						}
						if (robj.Count != 2) {
							return ret;
						}
						DataRow row = ret.NewRow();
						row[@"用户端状态"] = robj[@"Name"].ToString();
						int.TryParse(robj[@"ID"].ToString(), out val);
						// An element whose ID parses to 3 is skipped without ending the loop, so
						// [{Name:A,ID:1},{Name:B,ID:3},{Name:C,ID:5}] yields rows for 1 and 5. The
						// row created by NewRow for the skipped element is never added to the
						// table.
						if (val != 3) {
							row[@"编号"] = val;
							ret.Rows.Add(row);
						}
					}
				} catch {
				}
			}
			return ret;
		}
		/// <summary>
		/// 获取门禁控制器列表
		/// </summary>
		/// <returns></returns>
		public static DataTable GetAccessGateListDataTable() {
			// Builds rows the same way over MGControllerList.
			var ret = new DataTable();
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			ret.Columns.Add(@"用户端状态", typeof(string));
			ret.Columns.Add(@"编号", typeof(int));
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"MGControllerList"] == null) {
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"MGControllerList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						return ret;
					}
					int val = 0;
					foreach (var item in arr) {
						var robj = JsonConvert.DeserializeObject((item).ToString()) as JObject;
						if (robj == null || robj.Count == 0) {
							return ret;
						}
						if (robj.Count != 2) {
							return ret;
						}
						DataRow row = ret.NewRow();
						row[@"用户端状态"] = robj[@"Name"].ToString();
						int.TryParse(robj[@"ID"].ToString(), out val);
						row[@"编号"] = val;
						ret.Rows.Add(row);
					}
				} catch {
				}
			}
			return ret;
		}
		/// <summary>
		/// 自动售货机控制器列表
		/// </summary>
		/// <returns></returns>
		public static DataTable GetVendingMachineListDataTable() {
			// Builds rows the same way over VendingMachineControllerList.
			var ret = new DataTable();
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			ret.Columns.Add(@"用户端状态", typeof(string));
			ret.Columns.Add(@"编号", typeof(int));
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"VendingMachineControllerList"] == null) {
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"VendingMachineControllerList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						return ret;
					}
					int val = 0;
					foreach (var item in arr) {
						var robj = JsonConvert.DeserializeObject((item).ToString()) as JObject;
						if (robj == null || robj.Count == 0) {
							return ret;
						}
						if (robj.Count != 2) {
							return ret;
						}
						DataRow row = ret.NewRow();
						row[@"用户端状态"] = robj[@"Name"].ToString();
						int.TryParse(robj[@"ID"].ToString(), out val);
						row[@"编号"] = val;
						ret.Rows.Add(row);
					}
				} catch {
				}
			}
			return ret;
		}
		/// <summary>
		/// 自动售货机控制器列表
		/// </summary>
		/// <returns></returns>
		public static List<int> GetVendingMachineList() {
			// Follows the same path as GetSmartLockList over VendingMachineControllerList.
			var ret = new List<int>();
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"VendingMachineControllerList"] == null) {
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"VendingMachineControllerList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						return ret;
					}
					foreach (var item in arr) {
						int id;
						int.TryParse(item.ToString(), out id);
						ret.Add(id);
					}
				} catch {
				}
			}
			return ret;
		}
		/// <summary>
		/// 获取人脸设备列表
		/// </summary>
		/// <returns></returns>
		public static DataTable GetFaceDeviceListDataTable() {
			var ret = new DataTable();
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			ret.Columns.Add(@"用户端状态", typeof(string));
			ret.Columns.Add(@"编号", typeof(int));
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"FaceDeviceList"] == null) {
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"FaceDeviceList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						return ret;
					}
					int val = 0;
					foreach (var item in arr) {
						var robj = JsonConvert.DeserializeObject((item).ToString()) as JObject;
						// There is no two-property check here, so an object with extra properties
						// still becomes a row when Name and ID are present. For example,
						// {Name:A,ID:7,Ip:x} gives the row A, 7.
						if (robj == null || robj.Count == 0) {
							return ret;
						}
						DataRow row = ret.NewRow();
						row[@"用户端状态"] = robj[@"Name"].ToString();
						int.TryParse(robj[@"ID"].ToString(), out val);
						row[@"编号"] = val;
						ret.Rows.Add(row);
					}
				} catch {
				}
			}
			return ret;
		}
		/// <summary>
		/// 获取人脸设备列表
		/// </summary>
		/// <returns></returns>
		public static List<int> GetFaceDeviceList() {
			// Follows the same path as GetSmartLockList over FaceDeviceList; object elements parse
			// to 0 here, since TryParse fails on their text.
			var ret = new List<int>();
			if (PublicVariables.CurrentShopData == null) {
				var shop = SoftShopManagement.Instance.GetShopInfoModel();
				if (shop != null) {
					PublicVariables.CurrentShopData = shop;//更新静态数据
				}
			}
			if (PublicVariables.CurrentShopData != null) {
				try {
					string rgc = PublicVariables.CurrentShopData.v_reg_code;
					string jsonstr = CEncoder.Decode(rgc);
					if (string.IsNullOrEmpty(jsonstr) || jsonstr.ToUpper() == @"NULL") {
						return ret;
					}
					var data = JsonConvert.DeserializeObject(jsonstr);
					var jobj = data as JObject;
					if (jobj == null || jobj[@"FaceDeviceList"] == null) {
						return ret;
					}
					var control = JsonConvert.DeserializeObject((jobj[@"FaceDeviceList"]).ToString());
					var arr = control as JArray;
					if (arr == null || arr.Count == 0) {
						return ret;
					}
					foreach (var item in arr) {
						int id;
						int.TryParse(item.ToString(), out id);
						ret.Add(id);
					}
				} catch {
				}
			}
			return ret;
		}
	}
}
