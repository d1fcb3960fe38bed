/*
 * Keeps database connection settings in public static fields, which the static constructor fills
 * before the class is first used. It sets a fixed port, password and database name, and takes the
 * host from EfConstantHelper.GetServerHost; the instance constructor does nothing.
 */
namespace GarviTro.ConfigManagment
{
    using System.Runtime.CompilerServices;
    using GarviTro.Common;
    using GarviTro.Resource;

    public class DatabaseConfig
	{
		public static uint STR_DB_PORT;

		public static string STR_DB_PWD;

		public static string STR_ROOT_PWD;

		public static string STR_DB_HOST;

		public static string STR_DB_NAME;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static DatabaseConfig()
		{
			DatabaseConfig.STR_DB_PORT = 6307;
			DatabaseConfig.STR_DB_PWD = string.Format("<db-password>", new object[0]);
			// MySqlHelper signs in as root with the same password as the program's own account.
			DatabaseConfig.STR_ROOT_PWD = DatabaseConfig.STR_DB_PWD;
			DatabaseConfig.STR_DB_HOST = EfConstantHelper.GetServerHost();
			DatabaseConfig.STR_DB_NAME = "VELTAVIA";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DatabaseConfig()
		{
		}
	}
}
