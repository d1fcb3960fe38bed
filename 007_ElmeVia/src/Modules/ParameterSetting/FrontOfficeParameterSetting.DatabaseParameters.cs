/*
 * Maintains front-office parameter records stored through FrontOfficeParameterSettingManager.
 * UpdateParameterSettingFromDatabase deletes every fetched row after the first, then refreshes
 * general, device and succession-check settings on a background task. CreateParameter and
 * IsExistDataParameterByKey look records up by the key together with a machine tag from
 * GetLoaclMacParamSettingKey. That tag is the local machine's site number for four description
 * keys and the key itself otherwise.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.FrontSettingManagement;

namespace ElmeVia.Modules.ParameterSetting
{
	/// <summary>
	/// 前台参数设置
	/// </summary>
	public partial class FrontOfficeParameterSetting
	{
		public static void UpdateParameterSettingFromDatabase()
		{
			List<business_parameter_setting> list = FrontOfficeParameterSettingManager.Instance.GetParameterModelList();

			// Starting at index 1 keeps only the first row. With three rows, the rows at indexes 1
			// and 2 are deleted. A failed delete is swallowed so the remaining rows are still
			// tried.
			for (int i = 1; i < list.Count; i++)
			{
				try
				{
					FrontOfficeParameterSettingManager.Instance.DeleteParameter(list[i].pk);
				}
				catch
				{
				}
			}
			// The list is not reloaded after the deletes, so this only stops the refresh when
			// nothing was fetched at all.
			if (list.Count <= 0)
			{
				return;
			}

			// The three loaders run in this order on a thread-pool task, and the caller returns
			// before they finish.
			Task.Factory.StartNew(() =>
			{
				UpdateGeneralSettingFromDatabase();
				UpdateDeviceSettingFromDatabase();
				UpdateCheckForSuccessionSettingFromDatabase();
			});
		}

		/// <summary>
		/// 检查参数是否存在,不存在则创建
		/// </summary>
		private static void CheckParameterIfExist()
		{
			#region 通用设置

			#endregion

			#region 界面显示设置

			#endregion

			#region 费用设置

			#endregion

			#region 场地状态填充设置

			#endregion
		}

		#region 功能方法

		/// <summary>
		/// (key,value)类型的参数:是否存在
		/// </summary>
		/// <param name="key">key</param>
		/// <returns>是否存在</returns>
		public static bool IsExistDataParameterByKey(string key)
		{
			return FrontOfficeParameterSettingManager.Instance.IsExistParameterDataByKey(GetLoaclMacParamSettingKey(key), key);
		}

		/// <summary>
		/// 创建参数,不存在的时候创建
		/// </summary>
		/// <param name="v_key">键</param>
		/// <param name="v_value">值</param> 
		public static void CreateParameter(string v_key, string v_value)
		{
			try
			{
				// The existence check and the stored v_mac use the same tag. While the tag stays
				// the same, a second call with the same key adds nothing.
				if (!FrontOfficeParameterSettingManager.Instance.IsExistParameterDataByKey(GetLoaclMacParamSettingKey(v_key), v_key))
				{
					business_parameter_setting bim = new business_parameter_setting();
					bim.v_key = v_key;
					bim.v_value = v_value;
					bim.v_mac = GetLoaclMacParamSettingKey(v_key);

					FrontOfficeParameterSettingManager.Instance.AddParameter(bim);
				}
			}
			catch (Exception e)
			{
				// Failures are logged with the key appended to the resource message and are not
				// rethrown.
				LogHelper.WriteErrorLog(typeof(FrontOfficeParameterSetting), ResourceManager.SysParameterSettingErrorWithKeyInfo + v_key, e);
			}

		}

		/// <summary>
		/// 按键移除参数
		/// </summary>
		public static void RemoveParameterByKey(string key)
		{
			FrontOfficeParameterSettingManager.Instance.RemoveParamsForKey(key);
		}

		/// <summary>
		/// 更新界面
		/// </summary>
		/// <param name="startRow">起点行索引</param>
		public static void UpdateBackgroundUI(double startRow)
		{
			Dispatcher dispatcher = System.Windows.Application.Current.MainWindow.Dispatcher;
			if (dispatcher != null)
			{
				// BeginInvoke queues the delegate on the main window's UI thread and returns
				// without waiting.
				dispatcher.BeginInvoke(new Action(delegate ()
				{

				}
				));
			}
		}

		#endregion

		#region 内部方法

		/// <summary>
		/// 封装获取无记名参数的安装机设备码方法
		/// </summary>
		/// <param name="macStr"></param>
		/// <returns></returns>
		private static string GetLoaclMacParamSettingKey(string macStr)
		{
			// A null or empty key yields an empty tag rather than an exception.
			if (string.IsNullOrEmpty(macStr))
			{
				return string.Empty;
			}
			string v_mac = macStr;
			{
				// Each of these four description keys maps to the site number of this machine's
				// MAC address. Any other key, such as "x", is returned unchanged as its own tag.
				if (v_mac == FrontOfficeParameterSetting.v_bank_description)
				{
					return v_mac = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
				}
				if (v_mac == FrontOfficeParameterSetting.v_cash_description)
				{
					return v_mac = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
				}
				if (v_mac == FrontOfficeParameterSetting.v_mis_description)
				{
					return v_mac = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
				}
				if (v_mac == FrontOfficeParameterSetting.v_face_show_description)
				{
					return v_mac = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
				}
			}
			return macStr;

		}

		#endregion
	}
}
