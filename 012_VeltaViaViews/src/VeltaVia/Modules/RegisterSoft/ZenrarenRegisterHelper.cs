/*
 * Holds process-wide registration and login state as public static fields that any code can read
 * or overwrite, with no locking. The static constructor runs once, before the class is first used,
 * filling MEMBER_VIP_PRO, the four CLIENT_ fields, the software name and the station name from
 * ProtectedStrings and setting every flag to false.
 */
using System.Runtime.CompilerServices;

namespace VeltaVia.Modules.RegisterSoft
{
	public static class ZenrarenRegisterHelper
	{
		public static string MEMBER_VIP_PRO;

		public static string CLIENT_BACKGROUND_MANAGER;

		public static string CLIENT_TOUCH_MODEL_MANAGER;

		public static string CLIENT_GENERAL_MODEL_MANAGER;

		public static string CLIENT_ROOM_TABLE_MODEL_MANAGER;

		public static string m_strSoftwareName;

		public static string m_strRegInfo;

		public static bool m_bLoginSuccess;

		public static bool m_bIsRegister;

		public static string m_strStationName;

		public static string m_strDogID;

		public static string m_strStoreName;

		public static bool m_bTypeMainInvoke;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ZenrarenRegisterHelper()
		{
			RuntimeSupport.RuntimeInitializer.Initialize();
			ZenrarenRegisterHelper.MEMBER_VIP_PRO = ProtectedStrings.Get(33616);
			ZenrarenRegisterHelper.CLIENT_BACKGROUND_MANAGER = ProtectedStrings.Get(3482);
			ZenrarenRegisterHelper.CLIENT_TOUCH_MODEL_MANAGER = ProtectedStrings.Get(3684);
			ZenrarenRegisterHelper.CLIENT_GENERAL_MODEL_MANAGER = ProtectedStrings.Get(7308);
			ZenrarenRegisterHelper.CLIENT_ROOM_TABLE_MODEL_MANAGER = ProtectedStrings.Get(7314);
			ZenrarenRegisterHelper.m_strSoftwareName = ProtectedStrings.Get(431852);
			// m_strRegInfo starts as an empty string while m_strDogID and m_strStoreName start
			// null, so code reading them must handle both forms.
			ZenrarenRegisterHelper.m_strRegInfo = "";
			ZenrarenRegisterHelper.m_bLoginSuccess = false;
			ZenrarenRegisterHelper.m_bIsRegister = false;
			ZenrarenRegisterHelper.m_strStationName = ProtectedStrings.Get(431870);
			ZenrarenRegisterHelper.m_strDogID = null;
			ZenrarenRegisterHelper.m_strStoreName = null;
			ZenrarenRegisterHelper.m_bTypeMainInvoke = false;
		}
	}
}
