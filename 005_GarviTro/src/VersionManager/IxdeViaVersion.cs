/*
 * Maps each SoftVersionType edition to its text settings: a display name, a port string and a
 * database name, each chosen by its own switch. VersionManage calls the name and database lookups
 * while it is constructed. The public static fields hold the same database names as the literals
 * in getCurrentVersionDBName.
 */
namespace GarviTro.VersionManager
{
    using System.Runtime.CompilerServices;
    using GarviTro.Resource;

    public class IxdeViaVersion
	{
		public static string SoftVersionTypeVipPro = "VELTAVIA";

		public static string SoftVersionTypeFootBath = "ZENRAREN_CYZX";

		public static string SoftVersionTypeBeautySalons = "ZENRAREN_HONEYBEE";

		public static string SoftVersionTypeBathCenter = "ZENRAREN_YYZX";

		public static string SoftVersionGuestRoom = "ZENRAREN_KF";

		public static string SoftVersionBilliards = "ZENRAREN_TQT";

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string getCurrentSoftVersionTypeSuffix(SoftVersionType enumSoftVersion)
		{
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string getCurrentSoftVersionTypeName(SoftVersionType enumSoftVersion)
		{
			// An edition value that matches none of the six cases keeps this default, the same
			// name SoftVersionTypeVipPro gets.
			string str = "宇业乡镇";
			switch (enumSoftVersion)
			{
				case SoftVersionType.SoftVersionTypeVipPro:
					{
						str = "宇业乡镇";
						break;
					}
				case SoftVersionType.SoftVersionTypeFootBath:
					{
						str = "宇业经典";
						break;
					}
				case SoftVersionType.SoftVersionTypeBeautySalons:
					{
						str = "宇业小蜜蜂";
						break;
					}
				case SoftVersionType.SoftVersionTypeBathCenter:
					{
						str = "宇业专业";
						break;
					}
				case SoftVersionType.SoftVersionGuestRoom:
					{
						str = "宇业旅馆房管";
						break;
					}
				case SoftVersionType.SoftVersionBilliards:
					{
						str = "宇业台球厅";
						break;
					}
			}
			return str;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string getCurrentAuthServicePort(SoftVersionType enumSoftVersion)
		{
			// The port is returned as text, not a number. A value outside the six cases falls back
			// to the SoftVersionTypeVipPro port.
			string str = "48";
			switch (enumSoftVersion)
			{
				case SoftVersionType.SoftVersionTypeVipPro:
					{
						str = "48";
						break;
					}
				case SoftVersionType.SoftVersionTypeFootBath:
					{
						str = "55";
						break;
					}
				case SoftVersionType.SoftVersionTypeBeautySalons:
					{
						str = "78";
						break;
					}
				case SoftVersionType.SoftVersionTypeBathCenter:
					{
						str = "66";
						break;
					}
				case SoftVersionType.SoftVersionGuestRoom:
					{
						str = "95";
						break;
					}
				case SoftVersionType.SoftVersionBilliards:
					{
						str = "96";
						break;
					}
			}
			return str;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string getCurrentVersionDBName(SoftVersionType enumSoftVersion)
		{
			// The default branch also gives the SoftVersionTypeVipPro name, so this empty string
			// is never returned. string.Format with no arguments returns each literal unchanged,
			// because none contains braces.
			string str = "";
			switch (enumSoftVersion)
			{
				case SoftVersionType.SoftVersionTypeVipPro:
					{
						str = string.Format("VELTAVIA", new object[0]);
						break;
					}
				case SoftVersionType.SoftVersionTypeFootBath:
					{
						str = string.Format("ZENRAREN_CYZX", new object[0]);
						break;
					}
				case SoftVersionType.SoftVersionTypeBeautySalons:
					{
						str = string.Format("ZENRAREN_HONEYBEE", new object[0]);
						break;
					}
				case SoftVersionType.SoftVersionTypeBathCenter:
					{
						str = string.Format("ZENRAREN_YYZX", new object[0]);
						break;
					}
				case SoftVersionType.SoftVersionGuestRoom:
					{
						str = string.Format("ZENRAREN_KF", new object[0]);
						break;
					}
				case SoftVersionType.SoftVersionBilliards:
					{
						str = string.Format("ZENRAREN_TQT", new object[0]);
						break;
					}
				default:
					{
						str = string.Format("VELTAVIA", new object[0]);
						break;
					}
			}
			return str;
		}
	}
}
